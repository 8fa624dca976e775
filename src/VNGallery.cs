/*
 * Runs the gallery menu with four categories, each tied by its enum value to a button, a panel and
 * a label, and for the first three to a VNGalleryScript. Start locks the epilogue category in demo
 * builds or when no ending is unlocked, records default button sprites, opens the background
 * category and writes progress labels. Choosing a category shows its panel, sends that category's
 * starting batch to its gallery script and highlights its button.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using ObriTro;

public class VNGallery : MonoBehaviour
{

    /// <summary>
    /// Values are cast to int to index m_CategoryButtons, and the same order is used for the panels
    /// and the label keys.
    /// </summary>
    private enum VNGalleryCategory
    {
        BG,
        ItemSprites,
        CG,
        EpilogueCG,
    }


    [SerializeField] Button[] m_CategoryButtons;
    [SerializeField] Text[] m_ButtonTexts;
    string[] categoryNameLocalizationKeys = { "backgroundText", "itemSpritesText", "cgsText", "epiloguesText"};
    [SerializeField] GameObject[] m_CategoryPanels;
    [SerializeField] RotationPingPongScript chandelierScript;
    [SerializeField] VNGalleryScript m_VNBGGalleryScript;
    [SerializeField] VNGalleryScript m_VNItemGalleryScript;
    [SerializeField] VNGalleryScript m_VNBChapterGalleryScript;
    List<Sprite> m_ExtrasDefaultSprite = new List<Sprite>();

    private VNGalleryCategory m_CurrentCategory = VNGalleryCategory.EpilogueCG;

    int lastCGSelection;

    // Use this for initialization
    void Start()
    {

        if (ObriTro.GameData.isBuildType(ObriTro.BUILD_TYPE_ENUM.DEMO))
        {
            // Index 3 is the EpilogueCG button.
            m_CategoryButtons[3].interactable = false;
            m_CategoryButtons[3].GetComponent<CanvasGroup>().alpha = 0.5f;
        }
        else
        {
            if (!GameUtility.GetGameData().isAnyEndingUnlocked())
            {
                m_CategoryButtons[3].interactable = false;
                m_CategoryButtons[3].GetComponent<CanvasGroup>().alpha = 0.5f;
            }

        }

        for (int i = 0; i < m_CategoryButtons.Length; i++)
        {
            m_ExtrasDefaultSprite.Add(m_CategoryButtons[i].image.sprite);
        }

        InitiateSelectedSection(VNGalleryCategory.BG);
        DisplayProgress();
        
    }

    private void DisplayProgress()
    {

        List<int[]> progressRanges = new List<int[]>();
        // Each pair is a first and last batch index for one category, in category order; the
        // starts match batches 9 and 16 sent to the background and item gallery scripts below.
        progressRanges.Add(new int[] { 9, 15 }); // bgs.. b_ prefix
        progressRanges.Add(new int[] { 16, 22 }); // item sprites
        progressRanges.Add(new int[] { 0, 8 }); //CGs
    
        for (int i = 0; i < m_ButtonTexts.Length; i++)
        {
            string localizedText = ObriTro.Service.Get<ObriTro.LocalizationService>().GetLocalizedText(categoryNameLocalizationKeys[i]);
            if (localizedText != categoryNameLocalizationKeys[i])
            {
                m_ButtonTexts[i].text = localizedText;
            }

            // Indexes 0 to 2 use a batch range, so i = 1 reports batches 16 to 22; index 3 uses
            // the separate epilogue progress.
            if (i < 3)
            {
                m_ButtonTexts[i].text += " - " + ProgressTracker.GetGalleryUnlockedProgressBatches(progressRanges[i][0], progressRanges[i][1]);
            }
            else
            {
                m_ButtonTexts[i].text += " - " + ProgressTracker.GetCGEpilogueProgress();
            }
        }
    }

    private void InitiateSelectedSection(VNGalleryCategory _WhatSelected)
    {
        m_CurrentCategory = _WhatSelected;

        for (int i = 0; i < m_CategoryPanels.Length; i++)
        {
            m_CategoryPanels[i].SetActive(false);
        }

        // The mapping follows the enum values, so BG shows panel 0 and EpilogueCG shows panel 3.
        int panelIdx = 0;

        if (_WhatSelected == VNGalleryCategory.BG)
        {
            panelIdx = 0;
        }

        if (_WhatSelected == VNGalleryCategory.ItemSprites)
        {
            panelIdx = 1;
        }
        else if (_WhatSelected == VNGalleryCategory.CG)
        {
            panelIdx = 2;
        }
        else if (_WhatSelected == VNGalleryCategory.EpilogueCG)
        {
            panelIdx = 3;
        }

        m_CategoryPanels[panelIdx].SetActive(true);

        switch (_WhatSelected) {
            case VNGalleryCategory.BG:

                m_VNBGGalleryScript.SelectedBatch(9);
                break;

            case VNGalleryCategory.ItemSprites:
                m_VNItemGalleryScript.SelectedBatch(16);
                break;

            case VNGalleryCategory.CG:
                // The CG category opens the batch held in lastCGSelection, which starts at 0.
                m_VNBChapterGalleryScript.SelectedBatch(lastCGSelection);
                break;


            case VNGalleryCategory.EpilogueCG:
                // The epilogue panel needs no batch call.
                break;
        }

        for (int i = 0; i < m_CategoryButtons.Length; i++)
        {
            // Only interactable buttons are reset to full white, so a locked button keeps whatever
            // color it already has.
            if(m_CategoryButtons[i].IsInteractable()){
                m_CategoryButtons[i].image.color = new Color(1f, 1f, 1f, 1f);
            }     
            m_CategoryButtons[i].image.sprite = m_ExtrasDefaultSprite[i];
        }

        // The chosen button gets its highlighted sprite and 0.75 alpha to mark the current
        // category.
        Button _selectedButton = m_CategoryButtons[(int)_WhatSelected];
        _selectedButton.image.sprite = m_CategoryButtons[(int)_WhatSelected].spriteState.highlightedSprite;
        _selectedButton.image.color = new Color(1f, 1f, 1f, 0.75f);

    }

    public void SelectCategory(int _IndexSelected)
    {
        // Repeat clicks on the current category are ignored.
        if (_IndexSelected != (int)m_CurrentCategory)
        {
            InitiateSelectedSection((VNGalleryCategory)_IndexSelected);
        }
    }

    public void ClosePanel()
    {
        Service.Get<SoundService>().PlayOneShot("MouseButtonClick");
        gameObject.SetActive(false);
    }


}
