/*
 * Builds the endings screen from the endings data: each selection button maps by index to one
 * endings tab, and that tab's items become a grid of VNEndingsImage cells cloned from a hidden
 * template. Start locks tabs with no unlocked ending, takes the first tab that has one as the
 * current batch, lights its glow, fills the grid and writes the progress labels. SelectedBatch
 * later moves the glow and rebuilds the grid only when the tab changes.
 */
using System.Collections.Generic;
using ObriTro;
using UnityEngine;
using UnityEngine.UI;

public class VNEndings : MonoBehaviour
{

    [SerializeField] Image[] m_glowImg;
    [SerializeField] GameObject m_SingleImage;
    [SerializeField] UnlockableButtonScript[] m_SelectionButtons;
    [SerializeField] RectTransform m_ImagesRect;
    [SerializeField] ProgressTracker.ProgressText[] m_ButtonTexts;
    [SerializeField] string[] buttonNameLocalizationKeys;
    List<GameObject> m_CurrentImages = new List<GameObject>();


    /// <summary>
    /// -1 means no tab chosen yet; Start replaces it with the index of the first tab holding an
    /// unlocked ending.
    /// </summary>
    int m_CurrentBatch = -1;
    bool isFirstUnlocked = true;

    private void Start()
    {
        for (int i = 0; i < m_SelectionButtons.Length; i++)
        {
            // Tabs are read by the button index, so the endings data needs at least as many tabs
            // as there are selection buttons.
            VNEndingsTabs _tab = GameUtility.GetEndingsData().VNEndingsTabs[i];
            bool _doUnlock = false;


            // In demo builds the check is skipped, so _doUnlock stays false and every tab is
            // locked.
            if (!GameData.isBuildType(BUILD_TYPE_ENUM.DEMO))
            {
                for (int x = 0; x < _tab.VNEndingsItems.Count; x++)
                {
                    if (GameUtility.GetGameData().isEndingUnlocked(_tab.VNEndingsItems[x].id.ToString()))
                    {
                        if (m_CurrentBatch == -1)
                        {
                            m_CurrentBatch = i;
                        }
                        _doUnlock = true;
                        break;
                    }
                }
            }

            if (!_doUnlock)
            {
                m_SelectionButtons[i].CheckToUnlock(false);
            }
        }

        // The template is hidden so that only its clones appear in the grid.
        m_SingleImage.SetActive(false);

        ResetGlow();
        m_glowImg[m_CurrentBatch].enabled = true;

        isFirstUnlocked = true;
        PopulateCollection(m_CurrentBatch);
        DisplayProgress();
    }

    private void DisplayProgress()
    {
        for (int i = 0; i < m_ButtonTexts.Length; i++)
        {

            string localizedText = ObriTro.Service.Get<ObriTro.LocalizationService>().GetLocalizedText(buttonNameLocalizationKeys[i]);
            // A result equal to the key is treated as an untranslated entry, so the label keeps
            // its existing text; the progress suffix after " - " is appended either way.
            if (localizedText != buttonNameLocalizationKeys[i])
            {
                m_ButtonTexts[i].targetText.text = localizedText;
            }

            m_ButtonTexts[i].targetText.text += " - " + ProgressTracker.GetCGEpilogueProgressByBatch(m_ButtonTexts[i].id);
        }
    }

    private void PopulateCollection(int _GetBatch)
    {
        foreach (GameObject _obj in m_CurrentImages)
        {
            Destroy(_obj);
        }
        m_CurrentImages.Clear();

        // Same as _GetBatch >= Count: with three tabs, batch 3 gives 3 + 1 > 3, logs an error and
        // leaves the grid empty.
        if (_GetBatch + 1 > GameUtility.GetEndingsData().VNEndingsTabs.Count)
        {
            D.Error("WARNING NO SUCH BATCH AVAILABLE", true);
            return;
        }

        VNEndingsTabs _endTabs = GameUtility.GetEndingsData().VNEndingsTabs[_GetBatch];

        for (int i = 0; i < _endTabs.VNEndingsItems.Count; i++)
        {

            GameObject _GetImageHolder = Instantiate(m_SingleImage);

            _GetImageHolder.SetActive(true);
            // Passing false keeps the clone's local layout values instead of preserving its world
            // position under the new parent.
            _GetImageHolder.transform.SetParent(m_ImagesRect, false);
            m_CurrentImages.Add(_GetImageHolder);

            VNEndingsItems _galBatch = _endTabs.VNEndingsItems[i];

            if (GameUtility.GetGameData().isEndingUnlocked(_galBatch.id.ToString()))
            {
                string _Asset = _galBatch.GetAssetName();
                // The thumbnail is the item's asset name with "_Thumbnail" appended, loaded from
                // the "cgepilogue" group.
                _Asset += "_Thumbnail";
                Sprite _GetSprite = ObriTro.Service.Get<ObriTro.AssetService>().GetRegularAsset<Sprite>("cgepilogue", _Asset);

                _GetImageHolder.GetComponent<VNEndingsImage>().Init(_galBatch, _GetSprite, _galBatch.GetAssetName(), _endTabs.tabName, _galBatch.EndingName);
            }
            else
            {
                Debug.Log("Item is still locked: " + _galBatch.GetAssetName());
                // Locked cells get no item, sprite or name, so clicking them does nothing.
                _GetImageHolder.GetComponent<VNEndingsImage>().Init(null, null, null, null, string.Empty);
            }

        }
    }
   
    public void SelectedBatch(int _WhichSelected)
    {
        isFirstUnlocked = true;
        ResetGlow();
        m_glowImg[_WhichSelected].enabled = true;

        // The glow moves on every call, but scrolling back to the top and rebuilding the grid
        // happen only for a different tab.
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
