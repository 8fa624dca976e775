/*
 * Animated menu button: hovering pops its scale to 1.1 and shows its label, and Update eases the
 * scale back toward 1 every frame. Hover events come from an EventTrigger that the script adds in
 * Start. Journal or Relationship buttons also hide the sidebar's "new" indicator while hovered and
 * restore it on exit, as long as VNManager still reports something new.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuButtonScript : MonoBehaviour
{
    /// <summary>
    /// Chooses which sidebar "new" indicator, if any, this button hides while hovered.
    /// </summary>
    public enum SpecialButton
    {
        Normal,
        Journal,
        Relationship
    }

    public CanvasGroup m_CanvasGroup;

    [SerializeField]
    private GameObject m_ButtonText;

    [SerializeField]
    private RectTransform m_RectTransform;

    [HideInInspector]
    public bool m_ToInitiate = false;

    [SerializeField]
    public SpecialButton specialButton = SpecialButton.Normal;

    // Update is called once per frame
    void Update()
    {
        // Exponential ease toward 1. At 60 fps the factor is about 0.067, so a 1.1 scale becomes
        // about 1.093 after one frame, and most of the pop is gone within a second even while the
        // pointer stays on the button.
        m_RectTransform.localScale = Vector2.Lerp(m_RectTransform.localScale, new Vector2(1.0f, 1.0f), Time.deltaTime * 4.0f);
    }

    void OnEnable()
    {
        // Hidden on every enable so the label shows only during a hover.
        m_ButtonText.SetActive(false);
    }

    void Start()
    {
        // Start runs once per component, so exactly one EventTrigger with these two entries is
        // added.
        UnityEngine.EventSystems.EventTrigger trigger = gameObject.AddComponent<UnityEngine.EventSystems.EventTrigger>();

        // Pointer Enter
        UnityEngine.EventSystems.EventTrigger.Entry pointerEnter = new UnityEngine.EventSystems.EventTrigger.Entry();
        pointerEnter.eventID = UnityEngine.EventSystems.EventTriggerType.PointerEnter;
        pointerEnter.callback.AddListener((UnityEngine.EventSystems.BaseEventData eventData) => { HoveredFunction(true); });
        
        trigger.triggers.Add(pointerEnter);

        // Pointer Exit
        UnityEngine.EventSystems.EventTrigger.Entry pointerExit = new UnityEngine.EventSystems.EventTrigger.Entry();
        pointerExit.eventID = UnityEngine.EventSystems.EventTriggerType.PointerExit;
        pointerExit.callback.AddListener((UnityEngine.EventSystems.BaseEventData eventData) => { HoveredFunction(false); });

        trigger.triggers.Add(pointerExit);
    }

    void HoveredFunction(bool _isEntered)
    {
        m_ButtonText.SetActive(_isEntered);

        if (_isEntered)
        {
            m_RectTransform.localScale = new Vector2(1.1f, 1.1f);

            // Only the indicator is hidden and the VNManager flag stays set, so exiting shows the
            // indicator again.
            if (specialButton == SpecialButton.Relationship && VNManager.Instance.m_NewRelationshipFound)
            {
                if (VNManager.Instance.vnSideBarScript != null && VNManager.Instance.vnSideBarScript.NewRelationshipTextObject != null)
                {
                    VNManager.Instance.vnSideBarScript.NewRelationshipTextObject.SetActive(false);
                }
            }
            else if (specialButton == SpecialButton.Journal && VNManager.Instance.m_NewJournalFound)
            {
                if (VNManager.Instance.vnSideBarScript != null && VNManager.Instance.vnSideBarScript.NewJournalTextObject != null)
                {
                    VNManager.Instance.vnSideBarScript.NewJournalTextObject.SetActive(false);
                }
            }

            // Requires a Button on the same object. Non-interactable buttons skip the sound but
            // still scale and show their label.
            if (gameObject.GetComponent<Button>().IsInteractable())
            {
                ObriTro.Service.Get<SoundService>().PlayOneShot("MouseHoverButton", null, 0.35f, 1.0f);
            }
        }
        else
        {
            if (specialButton == SpecialButton.Relationship && VNManager.Instance.m_NewRelationshipFound)
            {
                if (VNManager.Instance.vnSideBarScript != null && VNManager.Instance.vnSideBarScript.NewRelationshipTextObject != null)
                {
                    VNManager.Instance.vnSideBarScript.NewRelationshipTextObject.SetActive(true);
                }

            }
            else if (specialButton == SpecialButton.Journal && VNManager.Instance.m_NewJournalFound)
            {
                if (VNManager.Instance.vnSideBarScript != null && VNManager.Instance.vnSideBarScript.NewJournalTextObject != null)
                {
                    VNManager.Instance.vnSideBarScript.NewJournalTextObject.SetActive(true);
                }
            }
        }

    }
}
