// Stand-in for the Unity engine's UI (UnityEngine.UI): graphics, buttons, toggles and their groups,
// sliders, outlines. Only the members the game's scripts use; clicks come from the host through the
// pointer interfaces, as the event system sends them.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        [SerializeField] private Color m_Color = Color.white;
        public Color color { get { return m_Color; } set { m_Color = value; } }
    }

    public class Image : Graphic
    {
        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private float m_FillAmount = 1f;
        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp(value, 0f, 1f); } }
    }

    public class Text : Graphic
    {
        [SerializeField] private string m_Text = string.Empty;
        public string text { get { return m_Text; } set { m_Text = value; } }
    }

    [Serializable]
    public struct SpriteState
    {
        [SerializeField] private Sprite m_HighlightedSprite;
        [SerializeField] private Sprite m_PressedSprite;
        public Sprite highlightedSprite { get { return m_HighlightedSprite; } set { m_HighlightedSprite = value; } }
        public Sprite pressedSprite { get { return m_PressedSprite; } set { m_PressedSprite = value; } }
    }

    public class Selectable : Behaviour
    {
        [SerializeField] private bool m_Interactable = true;
        [SerializeField] private Graphic m_TargetGraphic;
        [SerializeField] private SpriteState m_SpriteState;

        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
        public Image image { get { return m_TargetGraphic as Image; } set { m_TargetGraphic = value; } }
        public SpriteState spriteState { get { return m_SpriteState; } set { m_SpriteState = value; } }

        // As in the engine: a canvas group above that is not interactable makes this one not.
        public bool IsInteractable()
        {
            // Unlike Unity, this walk does not stop at a group with ignoreParentGroups set, and it
            // is redone on every call rather than cached.
            for (Transform t = transform; t != null; t = t.parent)
            {
                CanvasGroup g = t.gameObject.GetComponent<CanvasGroup>();
                if (g != null && g.enabled && !g.interactable) return false;
            }
            return m_Interactable;
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

        /// <summary>
        /// Any pointer button clicks here, since eventData is ignored; Unity's Button reacts only
        /// to the left button.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            if (isActiveAndEnabled && IsInteractable()) m_OnClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool> { }

        [SerializeField] private bool m_IsOn;
        [SerializeField] private ToggleGroup m_Group;
        public ToggleEvent onValueChanged = new ToggleEvent();

        public ToggleGroup group
        {
            get { return m_Group; }
            set { m_Group = value; if (m_IsOn && value != null) value.TurnOthersOff(this); }
        }

        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value) return;
                if (!value && m_Group != null && !m_Group.allowSwitchOff && m_Group.IsOnlyOneOn(this)) return;
                m_IsOn = value;
                if (value && m_Group != null) m_Group.TurnOthersOff(this);
                onValueChanged.Invoke(value);
            }
        }

        /// <summary>
        /// As with Button, eventData is ignored here, while Unity's Toggle switches only on a left
        /// click.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            if (isActiveAndEnabled && IsInteractable()) isOn = !isOn;
        }
    }

    public class ToggleGroup : Behaviour
    {
        [SerializeField] private bool m_AllowSwitchOff;
        public bool allowSwitchOff { get { return m_AllowSwitchOff; } set { m_AllowSwitchOff = value; } }

        private static IEnumerable<Toggle> Members(ToggleGroup group)
        {
            foreach (GameObject o in StandIn.objects.ToArray())
                foreach (Component c in o.components)
                    if (c is Toggle t && t.group == group) yield return t;
        }

        internal void TurnOthersOff(Toggle on)
        {
            foreach (Toggle t in Members(this))
                if (t != on && t.isOn) { bool allow = m_AllowSwitchOff; m_AllowSwitchOff = true; t.isOn = false; m_AllowSwitchOff = allow; }
        }

        internal bool IsOnlyOneOn(Toggle toggle)
        {
            foreach (Toggle t in Members(this))
                if (t != toggle && t.isOn) return false;
            return true;
        }
    }

    public class Slider : Selectable
    {
        [SerializeField] private float m_MaxValue = 1f;
        [SerializeField] private float m_Value;
        public float value { get { return m_Value; } set { m_Value = Mathf.Clamp(value, 0f, m_MaxValue); } }
    }

    /// <summary>
    /// An empty class here, while Unity's Outline is a Shadow mesh effect that draws an outline.
    /// </summary>
    public class Outline : Behaviour { }
}
