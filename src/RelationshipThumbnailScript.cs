/*
 * One thumbnail in the relationship chart: avatar and name are set once from a profile, then a
 * colored fill bar, a slider and a "new" marker are updated on each refresh.
 */
using UnityEngine;
using UnityEngine.UI;

public class RelationshipThumbnailScript : MonoBehaviour {
    [SerializeField] private Image m_Avatar;
    [SerializeField] private Text m_NameText;
    [SerializeField] private Image m_BarImage;
    [SerializeField] private Slider m_SliderComponent;
    [SerializeField] private GameObject m_NewText;

    public void InitiateRelationshipThumbnail(RelationshipProfile _GetProfile) {
        m_Avatar.sprite = _GetProfile.m_Avatar;
        m_NameText.text = _GetProfile.m_Name;
    }

    /// <summary>
    /// The default grey color marks the selected character's own bar and hides the slider; any
    /// other color shows it.
    /// </summary>
    public void RefillBar(string _GetHexColor = "323232FF", float _GetBarMeter = 1f, float _GetInitialValue = 0f) {
        m_SliderComponent.gameObject.SetActive(_GetHexColor == "323232FF" ? false : true);
        m_SliderComponent.value = _GetInitialValue;
        Color tColoring;
        ColorUtility.TryParseHtmlString("#" + _GetHexColor, out tColoring);
        m_BarImage.fillAmount = _GetBarMeter;
        m_BarImage.color = tColoring;
    }

    public void SetNewRelationship(bool isNew) {
        m_NewText.SetActive(isNew);
    }
}
