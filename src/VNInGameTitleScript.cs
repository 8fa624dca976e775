/*
 * Shows a title and subtitle that fade in, stay for a set time, then fade out before the popup is
 * closed and a callback runs. Init sets the texts and starts the forward fade. Each call to
 * OnFadeComplete advances one stage: the first starts the wait and the reverse fade, and the
 * second closes the popup and calls the callback.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityExtensions;
using ObriTro;

public class VNInGameTitleScript : MonoBehaviour
{
    [SerializeField] private Text m_text = null;
    [SerializeField] private Text m_subText = null;
    [SerializeField] private float m_waitTimeTillFade = 0.0f;
    [SerializeField] private TweenFade m_fadeScript = null;
    private BELRENEXAction m_callback = null;
    /// <summary>
    /// Tells OnFadeComplete which fade just ended; Init resets it so the object can be reused.
    /// </summary>
    private bool haveFadedIn = false;

    public void Init(string text,string subText,BELRENEXAction callback)
    {
        this.m_text.text = text;
        this.m_subText.text = subText;
        this.m_callback = callback;
        haveFadedIn = false;
        m_fadeScript.isInverse = false;
        this.m_fadeScript.enabled = true;        
    }

    private IEnumerator waitAndFade()
    {
        yield return new WaitForSeconds(m_waitTimeTillFade);
        m_fadeScript.isInverse = true;
        this.m_fadeScript.enabled = true;        
    }

    public void OnFadeComplete()
    {
        if(haveFadedIn)
        {
            Service.Get<PopupService>().CloseTopestPopup();
            m_callback(true,"showingametitle");
        }
        else
        {
            this.StartTask(waitAndFade());
            haveFadedIn = true;
        }        
    }
}
