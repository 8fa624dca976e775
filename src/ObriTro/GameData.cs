using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

namespace ObriTro
{
    public enum BUILD_TYPE_ENUM
    {
        DEMO,
        EXCLUSIVE,
        DRM_FREE,
        STEAM,
        MOBILE
    }

    /// <summary>
    /// The game's settings file, Resources/settings: the build's flags and the game server's address.
    /// </summary>
    [XmlRoot("GameSettings")]
    public class GameSettings
    {
        [XmlElement("BuildType")]
        public List<BUILD_TYPE_ENUM> buildTypes = new List<BUILD_TYPE_ENUM>();

        [XmlElement("ServerUrl")]
        public string serverUrl;
    }

    public class VNVariable
    {
        [XmlAttribute]
        public string name;

        [XmlAttribute]
        public int value;
    }

    /// <summary>
    /// What outlives a save: unlocked chapters, gallery items, endings, achievements and branch-tree
    /// icons, the game's variables, the discount timer and the player's keys. It is the file
    /// gamedata.xml under the persistent data path; a change marks saveData dirty, and the game
    /// state manager writes it.
    /// </summary>
    public class GameData
    {
        public const string GAME_VERSION = "1.0.0";
        public const string PLAYER_PREFS_VERSION = "v1_";

        private static GameSettings settings;

        public List<string> unlockedChapters = new List<string>();
        public List<string> unlockedGallery = new List<string>();
        public List<string> unlockedEndings = new List<string>();
        public List<string> unlockedAchievements = new List<string>();
        /// <summary>
        /// Entries are "chapter:id".
        /// </summary>
        public List<string> unlockedBranchTreeIcons = new List<string>();
        public List<VNVariable> gameVariables = new List<VNVariable>();
        /// <summary>
        /// The sale's start in Unix seconds, as text; null when there is none.
        /// </summary>
        public string DiscountTimer;
        public string playerKey;
        public string refresh_token;
        /// <summary>
        /// Store receipts not yet accepted or refused by the game's server, oldest first.
        /// </summary>
        public List<IAPReceiptData> receipts = new List<IAPReceiptData>();

        [XmlIgnore]
        public SaveDataVariables saveData = new SaveDataVariables();

        public static GameSettings Settings
        {
            get
            {
                if (settings == null)
                {
                    settings = (GameSettings)new XmlSerializer(typeof(GameSettings)).Deserialize(new StringReader(Resources.Load<TextAsset>("settings").text));
                }
                return settings;
            }
        }

        public static bool isBuildType(BUILD_TYPE_ENUM buildType)
        {
            return Settings.buildTypes.Contains(buildType);
        }

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "gamedata.xml"); }
        }

        public static GameData Load()
        {
            if (!File.Exists(FilePath))
            {
                return new GameData();
            }
            using (StreamReader reader = new StreamReader(FilePath))
            {
                return (GameData)new XmlSerializer(typeof(GameData)).Deserialize(reader);
            }
        }

        public void Write()
        {
            saveData.StartWriting();
            using (StreamWriter writer = new StreamWriter(FilePath))
            {
                new XmlSerializer(typeof(GameData)).Serialize(writer, this);
            }
            saveData.EndWritting();
        }

        public IAPReceiptData GetUnprocessedReceipt()
        {
            return receipts.Count > 0 ? receipts[0] : null;
        }

        public void ClearUnprocessedReceipt()
        {
            receipts.RemoveAt(0);
            saveData.MarkDirty();
        }

        public void ProcessSessionResponse(SessionResponse session)
        {
            playerKey = session.player_key;
            refresh_token = session.refresh_token;
            saveData.MarkDirty();
        }

        /// <summary>
        /// Unlocks the chapters the server answered for the oldest receipt, which is then done.
        /// </summary>
        public void ProcessIAPResponse(IAPResponse response)
        {
            foreach (string chapter in response.chapters)
            {
                if (!unlockedChapters.Contains(chapter))
                {
                    unlockedChapters.Add(chapter);
                }
            }
            ClearUnprocessedReceipt();
        }

        public bool isDLCUnlocked(string chapter)
        {
            return unlockedChapters.Contains(chapter);
        }

        /// <summary>
        /// The first chapter is always there.
        /// </summary>
        public int GetHighestUnlockedChapter()
        {
            int highest = 1;
            foreach (string chapter in unlockedChapters)
            {
                highest = System.Math.Max(highest, int.Parse(chapter));
            }
            return highest;
        }

        public bool isGalleryUnlocked(string assetName)
        {
            return unlockedGallery.Contains(assetName);
        }

        public bool isEndingUnlocked(string id)
        {
            return unlockedEndings.Contains(id);
        }

        public bool isAnyEndingUnlocked()
        {
            return unlockedEndings.Count > 0;
        }

        public bool isAchivementUnlocked(string id)
        {
            return unlockedAchievements.Contains(id);
        }

        public bool isBranchTreeIconUnlocked(string chapter, string id)
        {
            return unlockedBranchTreeIcons.Contains(chapter + ":" + id);
        }

        public int getGameVNVariable(string name)
        {
            VNVariable variable = gameVariables.Find(v => v.name == name);
            return variable == null ? 0 : variable.value;
        }
    }
}
