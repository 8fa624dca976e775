/*
 * Gives the rest of the game its XML data tables and its state. Each table is read from the
 * "xmlfiles" group through AssetService on first request and kept for later calls. Game data and
 * the current player come from the GameStateManager service on every call.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using ObriTro;
using UnityEngine;

public static class GameUtility
{
    /// <summary>
    /// Holds every table read so far, keyed by file name alone. A missing file is stored as null,
    /// so it is looked up only once.
    /// </summary>
    private static readonly Dictionary<string, object> data = new Dictionary<string, object>();

    /// <summary>
    /// The game's XML data file of that name, read once; null when there is no such file.
    /// </summary>
    private static T GetData<T>(string name) where T : class
    {
        object loaded;
        if (!data.TryGetValue(name, out loaded))
        {
            TextAsset file = Service.Get<AssetService>().GetRegularAsset<TextAsset>("xmlfiles", name);
            // A missing asset skips the XmlSerializer and caches null, so every later call for
            // that name returns null at once.
            data[name] = loaded = file == null ? null : new XmlSerializer(typeof(T)).Deserialize(new StringReader(file.text));
        }
        return (T)loaded;
    }

    public static VNGalleryData GetGalleryData()
    {
        return GetData<VNGalleryData>("gallery");
    }

    public static VNEndingsData GetEndingsData()
    {
        return GetData<VNEndingsData>("endings");
    }

    public static VNAchievementsData GetAchivementsData()
    {
        return GetData<VNAchievementsData>("achievements");
    }

    public static VNBranchTreeData GetBranchTreeData(int chapter)
    {
        // Chapter 3 reads "xmlfiles/branchtree3". Each chapter is cached under its own name.
        return GetData<VNBranchTreeData>("branchtree" + chapter);
    }

    public static VNMusicData GetMusicData()
    {
        return GetData<VNMusicData>("music");
    }

    public static VNJournalData GetJournalData()
    {
        return GetData<VNJournalData>("journal");
    }

    public static VNRelationshipChartData GetRelationshipData()
    {
        return GetData<VNRelationshipChartData>("relationships");
    }

    public static GameData GetGameData()
    {
        return Service.Get<GameStateManager>().gameData;
    }

    public static GamePlayer GetGamePlayer()
    {
        return Service.Get<GameStateManager>().gamePlayer;
    }

    public static GameStateManager GetGameStateManager()
    {
        return Service.Get<GameStateManager>();
    }
}
