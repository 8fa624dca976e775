/*
 * Hover styling for a main-menu button. Entering shows the decorative lines, fades the label to
 * 55% alpha and plays a hover sound; exiting hides the lines and restores full opacity. Both react
 * only while the Button is interactable.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainMenuButtonScript : MonoBehaviour
{
    [SerializeField]
    private GameObject m_Lines;

    [SerializeField]
    private Text m_TextComponent;

    [SerializeField]
    private Button m_ButtonComponent;

    void Start()
    {
        m_Lines.SetActive(false);
        m_TextComponent.color = new Color(1f, 1f, 1f, 1f);
    }

    public void MouseEnter()
    {
        if(m_ButtonComponent.interactable)
        {
            m_Lines.SetActive(true);
            m_TextComponent.color = new Color(1f, 1f, 1f, 0.55f);
            ObriTro.Service.Get<SoundService>().PlayOneShot("MouseHoverButton", null, 0.35f, 1.0f);
        }
    }

    public void MouseExit()
    {
        if (m_ButtonComponent.interactable)
        {
            m_Lines.SetActive(false);
            m_TextComponent.color = new Color(1f, 1f, 1f, 1f);
        }
    }
}
