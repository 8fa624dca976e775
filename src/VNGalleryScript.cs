/*
 * Builds one gallery panel: selection buttons each name a gallery batch, and the chosen batch's
 * items become a grid of VNGalleryImage cells cloned from a hidden template. Start locks selector
 * buttons whose batch has no unlocked item, lights the first glow, fills the grid for the
 * inspector-set starting batch and writes progress labels. Batch changes arrive from VNGallery
 * through SelectedBatch or from a VNGallerySelectorScript click through a static event, and the
 * grid is rebuilt only when the batch differs.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class VNGalleryScript : MonoBehaviour
{
    [SerializeField] Image[] m_glowImg;
    /// <summary>
    /// Batch ids in the same order as m_glowImg: the position of a batch id in this list is the
    /// glow image to light.
    /// </summary>
    [SerializeField] List<int> m_glowIds;
    [SerializeField] UnlockableButtonScript[] m_SelectionButtons;
    [SerializeField] string[] buttonNameLocalizationKeys;
    [SerializeField] ProgressTracker.ProgressText[] m_ButtonTexts;
    [SerializeField] GameObject m_SingleImage;
    [SerializeField] RectTransform m_ImagesRect;
    [SerializeField] int m_CurrentBatch; //backgrounds = batch 9
    List<GameObject> m_CurrentImages = new List<GameObject>();
    private void OnEnable()
    {
        // Subscribing on enable and unsubscribing on disable means only active panels react to
        // selector clicks, and every active panel receives each click.
        VNGallerySelectorScript.clickAction += selectorClickButton;
    }

    private void OnDisable()
    {
        VNGallerySelectorScript.clickAction -= selectorClickButton;
    }

    void selectorClickButton(object[] param)
    {
        // param[0] is the boxed batchNo sent by VNGallerySelectorScript.
        SelectedBatch((int)param[0]);
    }

    private void Start()
    {
        // Starting at 1 leaves the first selection button unlocked whatever the unlock state.
        for (int i = 1; i < m_SelectionButtons.Length; i++)
        {
            int _collectionNo = m_SelectionButtons[i].GetComponent<VNGallerySelectorScript>().batchNo;

            // Batches are looked up by each button's batchNo, not by the button index.
            VNGalleryBatch _colBatch = GameUtility.GetGalleryData().VNGalleryBatches[_collectionNo];

            bool _doUnlock = false;
            if (!ObriTro.GameData.isBuildType(ObriTro.BUILD_TYPE_ENUM.DEMO))
            {
                for (int x = 0; x < _colBatch.VNGalleryItems.Count; x++)
                {
                    if (GameUtility.GetGameData().isGalleryUnlocked(_colBatch.VNGalleryItems[x].AssetName))
                    {
                        _doUnlock = true;
                        break;
                    }
                }
            }
            
            if(!_doUnlock)
            {
                m_SelectionButtons[i].CheckToUnlock(false);
            }

        }

        m_SingleImage.SetActive(false);

        ResetGlow();
        // The first glow is lit to match the first selection button.
        m_glowImg[0].enabled = true;

        PopulateCollection(m_CurrentBatch);
        DisplayProgress();
    }

    private void DisplayProgress()
    {
        for (int i = 0; i < m_ButtonTexts.Length; i++)
        {


            string localizedText = ObriTro.Service.Get<ObriTro.LocalizationService>().GetLocalizedText(buttonNameLocalizationKeys[i]);
            if (localizedText != buttonNameLocalizationKeys[i])
            {
                m_ButtonTexts[i].targetText.text = localizedText;
            }

            m_ButtonTexts[i].targetText.text += " - " + ProgressTracker.GetGalleryUnlockedProgressByBatch(m_ButtonTexts[i].id);
        }
    }

    private void PopulateCollection(int _GetBatch)
    {
        foreach (GameObject _obj in m_CurrentImages)
        {
            // Old cells are destroyed and the list cleared before rebuilding, so cells do not pile
            // up across batch changes.
            Destroy(_obj);
        }
        m_CurrentImages.Clear();

        // Same as _GetBatch >= Count: with 23 batches, batch 23 logs an error and leaves the grid
        // empty.
        if (_GetBatch + 1 > GameUtility.GetGalleryData().VNGalleryBatches.Count)
        {
            D.Error("WARNING NO SUCH BATCH AVAILABLE", true);
            return;           
        }

        VNGalleryBatch _galbatch = GameUtility.GetGalleryData().VNGalleryBatches[_GetBatch];

        for(int i=0; i < _galbatch.VNGalleryItems.Count;i++)
        {
            GameObject _GetImageHolder = Instantiate(m_SingleImage);

            _GetImageHolder.SetActive(true);
            _GetImageHolder.transform.SetParent(m_ImagesRect, false);
            m_CurrentImages.Add(_GetImageHolder);

            VNGalleryItem _galItem = _galbatch.VNGalleryItems[i];

            if (GameUtility.GetGameData().isGalleryUnlocked(_galItem.AssetName))
            {

                // Thumbnails are loaded as shared assets under "Gallery/" plus the item's
                // ThumbnailName.
                string _Asset = "Gallery/";
                _Asset += _galItem.ThumbnailName;

                Sprite _GetSprite = ObriTro.Service.Get<ObriTro.AssetService>().GetSharedAsset(_Asset);

                float _GetX = 0;
                float _GetY = 0;
                string _actionID = string.Empty;

                // Positions are stored as strings, with a dot whatever the player's culture; float.Parse
                // throws on text it cannot read.
                if(_galItem.posX != null)
                {
                    _GetX = float.Parse(_galItem.posX, System.Globalization.CultureInfo.InvariantCulture);
                }

                if (_galItem.posY != null)
                {
                    _GetY = float.Parse(_galItem.posY, System.Globalization.CultureInfo.InvariantCulture);
                }

                // Missing position or action values fall back to 0 and an empty action.
                if (_galItem.BGAction != null)
                {
                    _actionID = _galItem.BGAction;
                }
                
                _GetImageHolder.GetComponent<VNGalleryImage>().Init(_GetSprite, _galItem.AssetName, _GetX, _GetY, _actionID, _galItem.ItemType);
            }
            else
            {
                Debug.Log("Item is still locked: " + _galItem.AssetName);
                // Locked cells get an empty path, so clicking them does nothing.
                _GetImageHolder.GetComponent<VNGalleryImage>().Init(null, string.Empty, 0, 0, string.Empty, VNGalleryItem.VNGalleryItemType.CGS);
            }
           
        }
    }

    public void SelectedBatch(int _WhichSelected)
    {
        ResetGlow();
        // With m_glowIds [9, 10, 11], selecting 10 lights glow 1; an id not in the list leaves
        // every glow off.
        if (m_glowIds.Contains(_WhichSelected))
        {
            m_glowImg[m_glowIds.IndexOf(_WhichSelected)].enabled = true;
        }

        // Repeat selections only refresh the glow; a new batch scrolls the grid to the top and
        // rebuilds it.
        if (_WhichSelected != m_CurrentBatch)
        {
            m_ImagesRect.anchoredPosition = new Vector2(0, 0);

            m_CurrentBatch = _WhichSelected;
            PopulateCollection(_WhichSelected);
        }
    }

    private void ResetGlow()
    {
        foreach (Image _img in m_glowImg)
        {
            _img.enabled = false;
        }
    }

}
