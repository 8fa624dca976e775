/*
 * Swaps m_TargetImage between the on and off sprites to match the state of the Toggle on the same
 * object.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Toggle))]
public class ToggleSpriteSwap : MonoBehaviour
{
    [SerializeField]
    private Sprite m_OffSprite;
    [SerializeField]
    private Sprite m_OnSprite;
    [SerializeField]
    private Image m_TargetImage;

    private Toggle toggle;

    /// <summary>
    /// Cached in Awake so the toggle is ready even if a state callback runs before Start.
    /// </summary>
    void Awake()
    {
        toggle = GetComponent<Toggle>();
    }

    void Start()
    {
    }

    void Update()
    {
    }

    public void OnToggleChangeState()
    {
        if (toggle.isOn)
        {
            m_TargetImage.sprite = m_OnSprite;
        }
        else
        {
            m_TargetImage.sprite = m_OffSprite;
        }
    }
}
