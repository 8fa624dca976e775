/*
 * Opens or closes the mobile menu by sliding the menu and control panels together. The full-screen
 * button is active only while the menu is open.
 */
using UnityEngine;
using UnityEngine.UI;

public class MobileMenuButtonsController : MonoBehaviour
{
    [SerializeField]
    private SlideTransition m_ControlPanelSlideTransition;
    [SerializeField]
    private SlideTransition m_MenuPanelSlideTransition;
    [SerializeField] private Button screenButton;

    /// <summary>
    /// Slide(false) moves a panel out to its offset position, and Slide(true) moves it back.
    /// </summary>
    public void OpenMenu()
    {
        m_MenuPanelSlideTransition.Slide(false);
        m_ControlPanelSlideTransition.Slide(false);
        screenButton.gameObject.SetActive(true);
    }

    public void CloseMenu()
    {
        m_MenuPanelSlideTransition.Slide(true);
        m_ControlPanelSlideTransition.Slide(true);
        screenButton.gameObject.SetActive(false);
    }


}
