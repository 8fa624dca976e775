/*
 * Quick-time-event skip setting. Toggle index 0 means don't skip and index 1 means skip, matching
 * the enum order. Start reflects the stored PlayerPrefs value, SetDefault saves and shows "don't
 * skip", and CheckForSetting reports the chosen toggle without saving it.
 */
using UnityEngine;
using UnityEngine.UI;

public class QTEsettingsScript : MonoBehaviour
{
    private enum QTEsettings
    {
        DontSkip,
        Skip
    };

    public Toggle[] m_Toggles;

    [SerializeField]
    private ToggleGroup m_ToggleGroup;

    void Start()
    {
        //  Checking Ingame Settings
        if (PlayerPrefs.GetInt(GameData.PLAYER_PREFS_VERSION + "SkipQuickTime") == 1)
        {
            m_Toggles[((int)QTEsettings.Skip)].isOn = true;
        }
        else
        {
            // A missing key reads as 0, so new players start on "don't skip".
            m_Toggles[((int)QTEsettings.DontSkip)].isOn = true;
        }
    }

    public void SetDefault()
    {

        PlayerPrefs.SetInt(GameData.PLAYER_PREFS_VERSION + "SkipQuickTime", 0);
        m_Toggles[((int)QTEsettings.DontSkip)].isOn = true;

    }

    public int CheckForSetting()
    {
        //  Our default and whatsoever
        int i = (int)QTEsettings.DontSkip;

        // Returns the index of the first toggle that is on, or 0 if none is.
        for (int j = 0; j < m_Toggles.Length; j++)
        {
            if (m_Toggles[j].isOn == true)
            {
                i = j;
                break;
            }
        }

        return i;
    }
}
