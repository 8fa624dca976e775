using System.Collections.Generic;
using UnityEngine;

namespace ObriTro
{
    /// <summary>
    /// The game's texts by key, from the table in Resources/localization (a key, a tab, the text, a
    /// line each). An unknown key comes back as the key itself.
    /// </summary>
    public class LocalizationService : MonoBehaviour
    {
        private Dictionary<string, string> m_Table;

        public string GetLocalizedText(string key)
        {
            if (m_Table == null)
            {
                m_Table = new Dictionary<string, string>();
                foreach (string line in Resources.Load<TextAsset>("localization").text.Split('\n'))
                {
                    string[] entry = line.TrimEnd('\r').Split('\t');
                    if (entry.Length == 2)
                    {
                        m_Table[entry[0]] = entry[1].Replace("\\n", "\n");
                    }
                }
            }
            string text;
            return m_Table.TryGetValue(key, out text) ? text : key;
        }

        /// <summary>
        /// The object asking is named in the log when its key is missing.
        /// </summary>
        public string GetLocalizedText(string key, GameObject requester)
        {
            string text = GetLocalizedText(key);
            if (text == key)
            {
                D.Log("No localized text for " + key + " at " + requester.name);
            }
            return text;
        }
    }
}
