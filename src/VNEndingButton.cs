/*
 * Shows one ending thumbnail in a locked or unlocked state and, for unlocked ones only, reveals a
 * replay element while the pointer is over it.
 */
using UnityEngine;
using UnityEngine.UI;

public class VNEndingButton : MonoBehaviour {

    [SerializeField] Image m_EndingImage;
    [SerializeField]GameObject[] m_LockedObjects;
    [SerializeField] Text m_SceneTitle;
    [SerializeField] private GameObject m_ReplayObject;

    private bool m_IsUnlocked;

    public void InitiateEndingButton(Sprite _GetSprite, bool _isUnlocked = false)
    {
        // The replay element always starts hidden; unlocked shows the title and hides every lock
        // overlay, and locked does the reverse.
        m_ReplayObject.SetActive(false);
        m_IsUnlocked = _isUnlocked;
        m_EndingImage.sprite = _GetSprite;
        if (_isUnlocked)
        {
            m_SceneTitle.gameObject.SetActive(true);
            foreach(GameObject _g in m_LockedObjects)
            {
                _g.SetActive(false);
            }
        }
        else
        {
            m_SceneTitle.gameObject.SetActive(false);
            foreach (GameObject _g in m_LockedObjects)
            {
                _g.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Called with true on pointer enter and false on exit; locked buttons ignore both calls, so
    /// their replay element stays hidden.
    /// </summary>
    public void MouseTrigger(bool _isEntered)
    {
        if(m_IsUnlocked)
        {
            if (_isEntered)
            {
                m_ReplayObject.SetActive(true);
            }else
            {
                m_ReplayObject.SetActive(false);
            }
        }
    }

}
