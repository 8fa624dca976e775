/*
 * Scans a range of numbered stage XML assets and logs, per chapter, each background name used and
 * how many times it is used. Scan loads each stage through LoadStageData into m_currentStageData,
 * then AddToList records the stage background and the values of items whose id is 11, all tagged
 * BG. Chapters keep first-seen order in chapterNames, and ChapterData keeps the counts per item.
 * Data builds up across Scan calls until ResetData clears it, and Start runs one scan over the
 * inspector range start to end.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;
using ObriTro;

public class ScriptScanner : MonoBehaviour
{
    /// <summary>
    /// Category tag for a counted item. Scan only ever assigns BG, and the report prints only BG
    /// entries.
    /// </summary>
    enum Type
    {
        BG,
        SFX
    }

    private class ItemData
    {
        public Type type;
        public int count;

        public ItemData(Type type, int count)
        {
            this.type = type;
            this.count = count;
        }
    }

    /// <summary>
    /// Per-chapter tally: itemNames keeps the keys for sorting and printing, and items maps each
    /// name to its type and count.
    /// </summary>
    private class ChapterData
    {
        public List<string> itemNames = new List<string>();
        public Dictionary<string, ItemData> items = new Dictionary<string, ItemData>();

        /// <summary>
        /// The type is taken from the first insertion only; later calls for the same name just add
        /// one to its count.
        /// </summary>
        public void AddItem(string item, Type type)
        {
            // update count
            if (itemNames.Contains(item))
            {
                ItemData data = items[item];
                data.count++;
                items[item] = data;
            }
            else
            {
                ItemData data = new ItemData(type, 1);
                items.Add(item, data);
                itemNames.Add(item);
            }
        }
    }
    public int start;
    public int end;
    private VNStageData m_currentStageData;
    private List<string> chapterNames = new List<string>();
    private Dictionary<string, ChapterData> chapterDataDict = new Dictionary<string, ChapterData>();

    private void Start()
    {
        Scan(start, end);
    }

    private void Update()
    {
    }

    /// <summary>
    /// Both bounds are inclusive, and a reversed range returns before loading anything. Example:
    /// Scan(3, 5) loads the assets "3", "4" and "5".
    /// </summary>
    public void Scan(int from, int to)
    {
        if (to < from)
        {
            return;
        }

        for (int i = from; ; i++)
        {
            if (i <= to)
            {
                LoadStageData(i);
                // The stage background is counted once per stage, before that stage's id-11 items.
                AddToList(m_currentStageData.ChapterName, m_currentStageData.Background, Type.BG);

                for (int j = 0; j < m_currentStageData.items.Length; j++)
                {
                    if (m_currentStageData.items[j].id == 11)
                    {
                        AddToList(m_currentStageData.ChapterName, m_currentStageData.items[j].Value, Type.BG);
                    }
                }
            }
            else
            {
                break;
            }
        }

        // Builds one log string: each chapter name on its own line, followed by its item names in
        // alphabetical order with type and count.
        string chapter = string.Empty;
        int itemCount = 0;
        foreach (string chapterName in chapterNames)
        {
            ChapterData chapterData = chapterDataDict[chapterName];
            chapterData.itemNames.Sort();
            chapter += chapterName + "\n";

            foreach (string itemName in chapterData.itemNames)
            {
                ItemData itemData = chapterData.items[itemName];
                if (itemData.type == Type.BG)
                {
                    itemCount ++;
                    chapter += "Item: " + itemName + ", Type: " + itemData.type + ", Count: " + itemData.count + "\n";
                }
            }
        }
        Debug.Log(chapter);
    }

    public void ResetData()
    {
        chapterNames.Clear();
        chapterDataDict.Clear();
    }

    /// <summary>
    /// The asset name is the stage number as text, taken from the "xmlfiles" group. The result
    /// replaces m_currentStageData, which Scan reads straight after this call.
    /// </summary>
    private void LoadStageData(int stageNumber)
    {
        XmlSerializer xmlSerializer = new XmlSerializer(typeof(VNStageData));
        TextAsset textAsset = Service.Get<AssetService>().GetRegularAsset<TextAsset>("xmlfiles", stageNumber.ToString());
        StringReader reader = new StringReader(textAsset.text);
        m_currentStageData = (VNStageData)xmlSerializer.Deserialize(reader);
    }

    /// <summary>
    /// An item is credited to the earliest chapter that already holds it, so each name is listed
    /// under one chapter only. Example: if chapter A counted "park" and chapter B later uses "park"
    /// twice, A's count rises by 2 and B lists nothing for it.
    /// </summary>
    private void AddToList(string chapterName, string item, Type type)
    {
        ChapterData data;
        // New chapters are appended, so their index is the last one and the search below covers
        // every earlier chapter.
        if (!chapterNames.Contains(chapterName))
        {
            data = new ChapterData();
            chapterDataDict.Add(chapterName, data);
            chapterNames.Add(chapterName);
        }

        int index = chapterNames.IndexOf(chapterName);
        for (int i = 0; i < index; i++)
        {
            if (chapterDataDict[chapterNames[i]].items.ContainsKey(item))
            {
                data = chapterDataDict[chapterNames[i]];
                data.AddItem(item, type);
                chapterDataDict[chapterNames[i]] = data;
                return;
            }
        }

        data = chapterDataDict[chapterName];
        data.AddItem(item, type);
        chapterDataDict[chapterName] = data;
    }
}
