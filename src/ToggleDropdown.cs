/*
 * Shows m_DropDownObject while the Toggle on the same object is on and hides it when off; SetState
 * sets the toggle from code.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Toggle))]
public class ToggleDropdown : MonoBehaviour
{
    [SerializeField]
    private GameObject m_DropDownObject;

    private Toggle toggle;

    /// <summary>
    /// The toggle is cached in Start, so SetState and OnToggleChangeState need Start to have run
    /// first.
    /// </summary>
    void Start()
    {
        toggle = GetComponent<Toggle>();
    }

    void Update()
    {

    }

    public void OnToggleChangeState()
    {
        if (toggle.isOn)
        {
            m_DropDownObject.SetActive(true);
        }
        else
        {
            m_DropDownObject.SetActive(false);
        }
    }

    public void SetState(bool value)
    {
        toggle.isOn = value;
    }
}
