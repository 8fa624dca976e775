/*
 * One gallery cell that shows a thumbnail or a padlock and, on click, opens a full-screen view
 * chosen by item type.
 */
using UnityEngine;
using UnityEngine.UI;

public class VNGalleryImage : MonoBehaviour
{

    [SerializeField] Image m_ImageComponent;
    [SerializeField] GameObject m_Padlock;

    string m_resPath;
    float m_posX;
    float m_posY;
    string m_BGAction;
    VNGalleryItem.VNGalleryItemType m_ItemType;

    /// <summary>
    /// Position, action and type are stored even for padlocked cells, but m_resPath is set only
    /// with a sprite, so OnClick does nothing for those cells.
    /// </summary>
    public void Init(Sprite _GetImage = null , string resPath = "", float posX = 0, float posY = 0, string BGAction = "", VNGalleryItem.VNGalleryItemType itemType = VNGalleryItem.VNGalleryItemType.CGS)
    {
        if (_GetImage != null)
        {
            m_ImageComponent.sprite = _GetImage;
            m_Padlock.SetActive(false);
            m_resPath = resPath;
        }
        else
        {
            m_Padlock.SetActive(true);
        }

        m_posX = posX;
        m_posY = posY;
        m_BGAction = BGAction;
        m_ItemType = itemType;
    }

    public void OnClick()
    {
        if (!string.IsNullOrEmpty(m_resPath))
        {
            // CGS and BACKGROUNDS open the full-screen view with the stored offsets and action;
            // FOCUSOBJECTS opens the focus-object view with the path alone; any other type does
            // nothing.
            switch (m_ItemType)
            {
                case VNGalleryItem.VNGalleryItemType.CGS:
                case VNGalleryItem.VNGalleryItemType.BACKGROUNDS:
                    ObriTro.Service.Get<ObriTro.PopupService>().ShowGalleryFullScreen(m_resPath, m_posX, m_posY, m_BGAction, m_ItemType);
                    break;
                case VNGalleryItem.VNGalleryItemType.FOCUSOBJECTS:
                    ObriTro.Service.Get<ObriTro.PopupService>().ShowGalleryFocusObjectFullScreen(m_resPath);
                    break;
            }
               
        }
    }
}
