/*
 * One cell of the endings grid: Init shows either the ending's thumbnail and name or a padlock,
 * and a click opens the epilogue popup only for a cell given a sprite and a non-empty name.
 */
using UnityEngine;
using UnityEngine.UI;

public class VNEndingsImage : MonoBehaviour {

    [SerializeField] Image m_ImageComponent;
    [SerializeField] Text m_TextComponent;
    [SerializeField] GameObject m_Padlock;

    string m_Name;

    VNGalleryItem.VNGalleryItemType m_ItemType;
    VNEndingsItems epilogueItems;
    
    public void Init(VNEndingsItems epiItems, Sprite _GetImage = null ,string name ="", string tab ="", string endingName ="" )
    {
        epilogueItems = epiItems;
        if (_GetImage != null)
        {
            m_ImageComponent.sprite = _GetImage;
            m_ImageComponent.gameObject.SetActive(true);
            m_Padlock.SetActive(false);            
            m_Name = name;

            m_TextComponent.text = endingName;
            m_TextComponent.gameObject.SetActive(true);
        }
        else
        {
            m_ImageComponent.enabled = false;
            m_ImageComponent.enabled = true;
            m_Padlock.SetActive(true);
        }

    }

    public void OnClick()
    {
        // m_Name is assigned only in the sprite branch of Init, so padlocked cells fail this check
        // and stay inert.
        if (!string.IsNullOrEmpty(m_Name))
        {
            ObriTro.Service.Get<ObriTro.PopupService>().ShowExtrasEpilogue(epilogueItems);
        }
    }
}
