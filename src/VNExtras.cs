/*
 * Runs the extras menu, whose buttons and panels are indexed by the VNExtrasList values. Music
 * room and achievements are panel sections that become the current section and get the highlighted
 * look, while trailer, credits and the letter only open popups. Start records each button's
 * default sprite, selects achievements, greys out locked entries and writes the achievements
 * progress label.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ObriTro;

public class VNExtras : MonoBehaviour {

    /// <summary>
    /// Each value is cast to int to index both m_ExtrasButtons and m_ExtrasPanels, so their order
    /// must match this order.
    /// </summary>
    private enum VNExtrasList
    {
        MusicRoom,
        Trailer,
        Achievements,
        Credits,
        TheLetter
    }

    [SerializeField] Button[] m_ExtrasButtons;
    [SerializeField] GameObject[] m_ExtrasPanels;
    [SerializeField] RotationPingPongScript chandelierScript;
    [SerializeField] ProgressTracker.ProgressText AchievementProgressText;

    VNExtrasList m_CurrentSection;
    List<Sprite> m_ExtrasDefaultSprite = new List<Sprite>();

    private void Awake()
    {
        // The music room button becomes fully visible and clickable only when Steam is initialized
        // and reports the given DLC app as installed; otherwise it keeps its prefab look.
        if (SteamManager.Initialized && Steamworks.SteamApps.BIsDlcInstalled(new Steamworks.AppId_t(740370)))
        {
            m_ExtrasButtons[(int)VNExtrasList.MusicRoom].GetComponent<CanvasGroup>().alpha = 1.0f;
            m_ExtrasButtons[(int)VNExtrasList.MusicRoom].interactable = true;
        }
    }

    // Use this for initialization
    void Start () {

        for (int i = 0; i < m_ExtrasButtons.Length; i++)
        {
            // Default sprites must be captured before InitiateSelectedSection, which reads them
            // back by index to undo the highlight.
            m_ExtrasDefaultSprite.Add(m_ExtrasButtons[i].image.sprite);
        }

        InitiateSelectedSection(VNExtrasList.Achievements);

        // A VN variable of 0 disables the entry and draws it at half alpha.
        if (GameUtility.GetGameData().getGameVNVariable("GameTrailer") == 0)
        {
            m_ExtrasButtons[(int)VNExtrasList.Trailer].interactable = false;
            m_ExtrasButtons[(int)VNExtrasList.Trailer].GetComponent<Image>().color = new Color(1, 1, 1, 0.5f);
        }

        if(GameUtility.GetGameData().getGameVNVariable("GameLetter") == 0)
        {
            m_ExtrasButtons[(int)VNExtrasList.TheLetter].interactable = false;
            m_ExtrasButtons[(int)VNExtrasList.TheLetter].GetComponent<Image>().color = new Color(1, 1, 1, 0.5f);
        }

        string localizedText = ObriTro.Service.Get<ObriTro.LocalizationService>().GetLocalizedText("achievementsButton");
        if (localizedText != "achievementsButton")
        {
            AchievementProgressText.targetText.text = localizedText;
        }

        AchievementProgressText.targetText.text += "- " + ProgressTracker.GetAchievementProgress();
    }

    private void InitiateSelectedSection(VNExtrasList _WhatSelected)
    {

        //if select music room or achievements highlight the button
        if (_WhatSelected == VNExtrasList.Achievements || _WhatSelected == VNExtrasList.MusicRoom)
        {
            int _CurrentInt = 0;
            // m_CurrentSection still holds the previous section here, so this restores that
            // button's color; on the first call it holds MusicRoom, the enum's default value.
            m_ExtrasButtons[(int)m_CurrentSection].image.color = Color.white;
            m_CurrentSection = _WhatSelected;

            foreach (Button _btn in m_ExtrasButtons)
            {
                _btn.image.sprite = m_ExtrasDefaultSprite[_CurrentInt];
                _CurrentInt++;
            }
            
            foreach (GameObject _g in m_ExtrasPanels)
            {
                // Popup-only entries may have no panel, hence the null checks here and below.
                if (_g != null)
                {
                    _g.SetActive(false);
                }

            }

            if (m_ExtrasPanels[(int)_WhatSelected] != null)
            {
                m_ExtrasPanels[(int)_WhatSelected].SetActive(true);
            }

            Button _selectedButton = m_ExtrasButtons[(int)_WhatSelected];
            _selectedButton.image.sprite = m_ExtrasButtons[(int)_WhatSelected].spriteState.highlightedSprite;
            _selectedButton.image.color = new Color(1f,1f,1f,0.75f);
        }

        // Popup entries leave m_CurrentSection unchanged, so the same trailer, credits or letter
        // button can be clicked again, while ExtrasButtonSelected filters repeat clicks on the
        // current panel section.
        switch (_WhatSelected)
        {
            case VNExtrasList.Trailer:

                Service.Get<PopupService>().ShowTrailerFullScreen(chandelierScript);

                break;
            case VNExtrasList.Achievements:
                m_ExtrasPanels[(int)_WhatSelected].GetComponent<VNAchievementScript>().Init();
                break;
            case VNExtrasList.Credits:
                // The chandelier sound is toggled off before the credits and toggled back in the
                // close callback, which also restarts the "LetterMainTheme" music.
                chandelierScript.ToggleSound();
                Service.Get<PopupService>().ShowCreditsCanvas((param)=> {
                    Service.Get<SoundService>().playBGM("LetterMainTheme");
                    chandelierScript.ToggleSound();
                });
                break;
            case VNExtrasList.TheLetter:
                Service.Get<PopupService>().ShowEndOfGameLetterCanvas(true);
                break;
        }
    }

    public void ExtrasButtonSelected(int _IndexSelected)
    {
        if (_IndexSelected != (int)m_CurrentSection)
        {
            InitiateSelectedSection((VNExtrasList)_IndexSelected);
        }
        
    }

    public void ClosePanel()
    {
        Service.Get<SoundService>().PlayOneShot("MouseButtonClick");
        gameObject.SetActive(false);
    }

}
