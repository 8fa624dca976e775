/*
 * Sets up a resolution toggle as unchecked with the caption width X height, and keeps the given
 * ScreenResolutionSize in the public size field.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScreenResoToggleScript : MonoBehaviour {
    [SerializeField] private Toggle m_ToggleComponent;
    [SerializeField] private Text m_ToggleCaption;
    public ScreenResolutionSize size;

    public void InitiateToggle(ScreenResolutionSize _size) {
        m_ToggleComponent.isOn = false;
        m_ToggleCaption.text = _size.m_Width + " X " + _size.m_Height;
        size = _size;
    }
}
