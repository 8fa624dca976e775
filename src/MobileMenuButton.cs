/*
 * Gives a mobile menu button pressed feedback by swapping its icon to a highlighted sprite and
 * turning on its outline while the pointer is held. If the held pointer leaves the button, the
 * normal look comes back, and it highlights again on re-entry, until the pointer is released.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MobileMenuButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField]
    private Image m_Icon;
    [SerializeField]
    private Outline m_Outline;
    [SerializeField]
    private Sprite m_HighlightedIcon;
    private Sprite normalIcon;
    private bool isPressed;

    /// <summary>
    /// The sprite assigned in the editor is cached here so OnButtonUp can restore it.
    /// </summary>
    void Start()
    {
        normalIcon = m_Icon.sprite;
    }

    public void OnButtonDown()
    {
        // With no highlighted sprite set, only the outline marks the pressed state.
        if (m_HighlightedIcon != null)
        {
            m_Icon.sprite = m_HighlightedIcon;
        }
        m_Outline.enabled = true;
    }

    public void OnButtonUp()
    {
        m_Icon.sprite = normalIcon;
        m_Outline.enabled = false;
    }

    #region UNITY_EVENT_                

    public void OnPointerDown(PointerEventData eventData)
    {
        OnButtonDown();
        isPressed = true;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        OnButtonUp();
        isPressed = false;
    }

    /// <summary>
    /// isPressed stays true while the pointer is dragged off, so coming back re-highlights without
    /// a new press.
    /// </summary>
    public void OnPointerEnter(PointerEventData eventData)
    {
        if (isPressed)
        {
            OnButtonDown();
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (isPressed)
        {
            OnButtonUp();
        }
    }
    #endregion
}
