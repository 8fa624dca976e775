using System.IO;
using System.Xml.Serialization;
using ObriTro;
using UnityEngine;

public static class GameConstants
{
    public const int GAME_AUTOSAVE_SAVE_SLOT = 0;
    public const int GAME_CHECKPOINT_SAVE_SLOT = 99;
}

/// <summary>
/// Reads save slots, the files save_&lt;slot&gt;.xml under the persistent data path.
/// </summary>
public class GameLoader
{
    public static readonly GameLoader Instance = new GameLoader();

    public static string SlotFile(int slot)
    {
        return Path.Combine(Application.persistentDataPath, "save_" + slot + ".xml");
    }

    /// <summary>
    /// The slot becomes the current player; an empty slot leaves the player as it is.
    /// </summary>
    public bool LoadGame(int slot)
    {
        if (!File.Exists(SlotFile(slot)))
        {
            D.Warn("No saved game in slot " + slot);
            return false;
        }
        using (StreamReader reader = new StreamReader(SlotFile(slot)))
        {
            GameUtility.GetGameStateManager().gamePlayer = (GamePlayer)new XmlSerializer(typeof(GamePlayer)).Deserialize(reader);
        }
        return true;
    }
}

public static class VNSaveLoadHandler
{
    /// <summary>
    /// Loads the slot and goes to the VN scene, marked as a loaded game.
    /// </summary>
    public static void LoadGameFlow(int slot)
    {
        GameLoader.Instance.LoadGame(slot);
        GameUtility.GetGamePlayer().isLoadGame = true;
        Service.Get<SceneService>().VNSceneScreen();
    }
}
