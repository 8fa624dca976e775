/*
 * Drives the relationship chart popup: a row of character thumbnails whose bars show how the
 * selected character relates to each other character. Start picks the starting character from the
 * current chapter name, groups the relationship data rows by main character, creates one thumbnail
 * per profile, and then refreshes the portrait, bars and name. Selecting a character by card or by
 * the next and previous arrows updates m_CurrentCharacter and repeats those three refreshes.
 * Profiles beyond the player's unlocked count stay locked, and arrow navigation wraps within the
 * unlocked range.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ObriTro;

public class RelationshipControllerScript : MonoBehaviour {
    /// <summary>
    /// Member order must match m_RelationshipProfiles, m_glowImages, names and the grouped status
    /// list, because the int value indexes all four.
    /// </summary>
    public enum CharactersList {
        Isabella,
        Hannah,
        Zachary,
        Marianne,
        Rebecca,
        Ashton,
        Luke,
				Epilogue = 6,
        CharCount,
    }

    [SerializeField] private Text characterName;
    [SerializeField] private RelationshipProfile[] m_RelationshipProfiles;
    [SerializeField] private RectTransform m_CharactersRect;
    [SerializeField] private GameObject m_CharacterThumbnail;
    [SerializeField] private Image[] m_glowImages;
    private string[] names = {
        "Isabella Santos",
        "Hannah Wright",
        "Zachary Steele",
        "Marianne McCollough",
        "Rebecca Gales",
        "Ashton Frey",
        "Luke Wright"
    };

    [SerializeField] private GameObject[] m_NavigationButtonObjects;

    private VNManager m_CurrentChapter = new VNManager();
    private CharactersList m_CurrentCharacter;
    private List<RelationshipThumbnailScript> m_RelationshipBars = new List<RelationshipThumbnailScript>();
    private List<RelationshipStatus> m_RelationshipStatus = new List<RelationshipStatus>();
    [SerializeField] private Image m_WholeBodySprite;
    private VNRelationshipChartData m_relationshipData;

    private void Start() {
        if (m_CurrentChapter.CurrentChapterName == "Prologue") {
            m_CurrentCharacter = CharactersList.Isabella;
        }
        else {
            // Chapter names other than "Prologue" must spell an enum member exactly; Enum.Parse
            // throws otherwise.
            m_CurrentCharacter = (CharactersList) Enum.Parse(typeof(CharactersList), m_CurrentChapter.CurrentChapterName);
        }

        m_relationshipData = GameUtility.GetRelationshipData();

        m_CharacterThumbnail.SetActive(false);

        ParseXMLDataToList();
        PopulateCharacters();
        RefreshCharacter();
        RefreshBars(m_CurrentCharacter);
        ChangeCharacterName((int)m_CurrentCharacter);

        // Locks every profile first, then unlocks the first getUnlockedRelationship() profiles in
        // order.
        for (int i = 0; i < m_RelationshipProfiles.Length; i++) {
            m_RelationshipProfiles[i].m_Button.CheckToUnlock(false);
        }

        for (int i = 0; i < GameUtility.GetGamePlayer().getUnlockedRelationship(); i++) {
            m_RelationshipProfiles[i].m_Button.CheckToUnlock(true);
        }

        // With one or no unlocked character, the arrows have nowhere to go, so they are hidden.
        if (GameUtility.GetGamePlayer().getUnlockedRelationship() <= 1) {
            foreach (var item in m_NavigationButtonObjects) {
                item.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Groups consecutive rows that share a main value into one RelationshipStatus; a change of
    /// main starts a new group and restarts meter numbering. Example: mains A, A, B give group 0
    /// with meters 0 and 1, and group 1 with meter 0. Rows for one main that are not adjacent form
    /// separate groups.
    /// </summary>
    private void ParseXMLDataToList() {
        string previousMainVar = "none";
        int mainVarLastIndex = 0;
        int subVarLastIndex = 0;
        for (int i = 0; i < m_relationshipData.relationshipstatus.Length; i++) {
            var newVariable = m_relationshipData.relationshipstatus[i];
            if (newVariable.main != previousMainVar) {
                m_RelationshipStatus.Add(new RelationshipStatus(mainVarLastIndex++, newVariable.main, new List<RelationshipMeter>()));
                previousMainVar = newVariable.main;
                subVarLastIndex = 0;
            }
            m_RelationshipStatus[mainVarLastIndex - 1].m_RelationshipMeters.Add(new RelationshipMeter(subVarLastIndex++, newVariable.name, newVariable.initialvalue, newVariable.maxvalue, newVariable.variable));
        }
    }

    private void PopulateCharacters() {
        for (int i = 0; i < m_RelationshipProfiles.Length; i++) {
            GameObject tObj = Instantiate(m_CharacterThumbnail);
            tObj.SetActive(true);
            tObj.transform.SetParent(m_CharactersRect, false);
            m_RelationshipBars.Add(tObj.GetComponent<RelationshipThumbnailScript>());
            m_RelationshipBars[i].InitiateRelationshipThumbnail(m_RelationshipProfiles[i]);
        }
    }

    private void RefreshBars(CharactersList _CharacterSelected) {
        ResetGlow();
        m_glowImages[(int)_CharacterSelected].enabled = true;
        int index = 0;
        // The selected character has no meter for itself, so index advances only on the other
        // bars. Example: with character 2 selected, meters 0, 1 and 2 fill bars 0, 1 and 3.
        for (int i = 0; i < m_RelationshipBars.Count; i++) {
            if (i != (int)_CharacterSelected) {
                RelationshipMeter currentMeter = m_RelationshipStatus[(int)_CharacterSelected].m_RelationshipMeters[index];
                // Bar fill is the player's current value divided by the maximum, e.g. 30 of 60
                // gives 0.5; the slider shows the initial value on the same scale.
                float tMeter = (float)GameUtility.GetGamePlayer().getPlayerVNVariable(currentMeter.m_Variable) / (float)currentMeter.m_MaxValue;
                float initMeter = (float)(currentMeter.m_InitialValue) / (float)currentMeter.m_MaxValue;
                m_RelationshipBars[i].SetNewRelationship(GameUtility.GetGamePlayer().isNewPlayerRelationship(currentMeter.m_Variable));
                m_RelationshipBars[i].RefillBar("5E0000FF", tMeter, initMeter);
                index++;
            }
            else {
                m_RelationshipBars[i].SetNewRelationship(false);
                // The default arguments draw the selected character's own bar grey and full, with
                // the slider hidden.
                m_RelationshipBars[i].RefillBar();
            }
        }
    }

    //navigate cards
    public void CharacterSelected(int _CharIndex) {
        // Choosing the current card again skips the refresh but still plays the click.
        if (_CharIndex != (int)m_CurrentCharacter) {
            m_CurrentCharacter = (CharactersList)_CharIndex;
            RefreshCharacter();
            RefreshBars(m_CurrentCharacter);
            ChangeCharacterName((int)m_CurrentCharacter);
        }
        Service.Get<SoundService>().PlayOneShot("MouseButtonClick");
    }

    //navigate characters
    public void ChangeCharacter(bool _isNext) {
        if (_isNext) {
            // Wraps within the unlocked characters: with 3 unlocked, next from 2 goes to 0 and
            // previous from 0 goes to 2.
            if ((int)m_CurrentCharacter < GameUtility.GetGamePlayer().getUnlockedRelationship() - 1)
                m_CurrentCharacter++;
            else
                m_CurrentCharacter = CharactersList.Isabella;
        }
        else {
            if ((int)m_CurrentCharacter > 0)
                m_CurrentCharacter--;
            else
                m_CurrentCharacter = (CharactersList)GameUtility.GetGamePlayer().getUnlockedRelationship() - 1;
        }

        RefreshCharacter();
        RefreshBars(m_CurrentCharacter);
        ChangeCharacterName((int)m_CurrentCharacter);
    }

    public void Close() {
        VNManager.Instance.ChangePopup(VNUIManager.VNPopupScreen.NONE);
        Service.Get<SoundService>().PlayOneShot("MouseButtonClick");
    }

    private void RefreshCharacter() {
        m_WholeBodySprite.sprite = m_RelationshipProfiles[(int)m_CurrentCharacter].m_WholeBodyPic;
    }

    /// <summary>
    /// Turns off the glow of every character
    /// </summary>
    private void ResetGlow() {
        foreach (var item in m_glowImages) {
            item.enabled = false;
        }
    }

    private void ChangeCharacterName(int id) {
        if (characterName == null) {
            return;
        }
        characterName.text = names[id];
    }
}
