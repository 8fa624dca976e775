/*
 * Checks the journal and relationship chart screens against entries and variables placed in
 * GamePlayer before the screens wake. Objects, Texts, Faded and Chart build the serialized
 * references each controller expects, and every fading view gets a CanvasGroup and a disabled
 * TweenFade running from alpha 1 to 0. The journal test follows one panel through page turns, the
 * mansion and profile sections, a timeline jump and closing through VNManager. The chart test
 * rebuilds the chart for three chapters and checks the chosen character, bar fills, locked buttons
 * and navigation arrows.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class JournalTests : SceneTest
{
    private static GameObject[] Objects(int n)
    {
        return Enumerable.Range(0, n).Select(i => new GameObject("o" + i)).ToArray();
    }

    private static string Texts(Transform side)
    {
        // Joins every Text under one page side with "|" in hierarchy order, so a whole page
        // compares as one string.
        return string.Join("|", side.GetComponentsInChildren<Text>().Select(t => t.text));
    }

    private static T Faded<T>(T c) where T : Component
    {
        Add<CanvasGroup>(c.gameObject);
        // The fade is disabled at first so it only runs when the controller starts it.
        Add<TweenFade>(c.gameObject, "m_Enabled", false, "fromAlpha", 1f, "toAlpha", 0f);
        return c;
    }

    private static VNManager PopupScreens(GameObject journal, GameObject chart)
    {
        return Make<VNManager>(null, "m_PopupScreens", new[] { journal, chart });
    }

    [Fact]
    public void JournalShowsTimelineSpreadsMansionAndProfiles()
    {
        GamePlayer player = GameUtility.GetGamePlayer();
        // Category 1 holds timeline entries 1 and 2, category 2 the six mansion rooms, and
        // category 3 profiles 0 and 1.
        foreach (int id in new[] { 1, 2 }) player.journalEntries.Add(new JournalEntry { category = 1, id = id });
        for (int id = 1; id <= 6; id++) player.journalEntries.Add(new JournalEntry { category = 2, id = id });
        foreach (int id in new[] { 0, 1 }) player.journalEntries.Add(new JournalEntry { category = 3, id = id });

        CanvasGroup panel = Faded(Make<CanvasGroup>());
        Transform left = Child(panel.transform, "Left").transform, right = Child(panel.transform, "Right").transform;
        GameObject[] controls = Objects(3), sequence = Objects(2), sectionNew = Objects(3), timelineNew = Objects(17);
        foreach (GameObject control in controls) Faded(Add<JournalDefaultButtonScript>(control, "toggleDefault", Make<Toggle>(control.transform)));
        JournalTimelineHeader header = Make<JournalTimelineHeader>();
        Text title = Make<Text>(header.transform), month = Make<Text>(header.transform), day = Make<Text>(header.transform);
        GameObject headerNew = Child(header.transform, "new");
        Set(header, "m_Title", title, "m_MonthText", month, "m_DayText", day, "m_NewIndicator", headerNew);
        Image flip = Make<Image>();
        // Two empty frames, 0.1 seconds apart, make up the page-flip animation, which stays
        // disabled until a page turns.
        Add<UIFrameByFrameAnimation>(flip.gameObject, "m_Enabled", false, "m_Frames", new Sprite[2], "m_SecondsForNextFrame", 0.1f);
        JournalController journal = Make<JournalController>(panel.transform, "m_CanvasGroup", panel, "m_FadeTime", 0.2f,
            "m_JournalSectionControls", controls, "m_JournalSequenceButtons", sequence, "m_JournalSides", new[] { (RectTransform)left, (RectTransform)right },
            "m_JournalContents", new[] { Make<Text>().gameObject, header.gameObject }, "m_JournalImage", Make<Image>().gameObject,
            "m_EMansionContainer", new GameObject("room"), "m_EMansionImage", Make<Image>().gameObject, "m_EMansionText", Make<Text>().gameObject,
            "m_ProfilePortrait", Make<Image>().gameObject, "m_ProfileName", Make<Text>().gameObject, "m_ProfileBio", Make<Text>().gameObject,
            "m_ProfileDesc", Make<Text>().gameObject, "m_ProfileFoot", Make<Image>().gameObject, "m_PageFlip", flip.gameObject,
            "m_BookMark", Faded(Make<Image>()).gameObject, "m_SectionNewTexts", sectionNew, "m_TimelineNewTexts", timelineNew, "m_ProfileNewTexts", Objects(7));
        // One short frame lets the controller start and load the first timeline entry.
        StandIn.Step(0.02f);

        Assert.Equal("Monday OCT 17", title.text + " " + month.text + " " + day.text);
        // The first entry is new, so its header, section and timeline markers all show.
        Assert.True(headerNew.activeSelf && sectionNew[0].activeSelf && timelineNew[0].activeSelf);
        Assert.Equal("Entry 1: arrival.", Texts(left));
        Assert.Equal("entry1", left.GetComponentInChildren<Image>().sprite.name);
        // On the first page only the forward sequence button is visible.
        Assert.True(sequence[1].activeSelf);
        Assert.False(sequence[0].activeSelf);

        journal.ChangePage(true);
        // Run with 0.02-second steps takes ten frames here, matching m_FadeTime 0.2, so the panel
        // is fully faded out while the old page is still shown.
        Run(0.2f, 0.02f);
        Assert.Equal(0f, panel.alpha, 3);
        Assert.Equal("Entry 1: arrival.", Texts(left));
        // Thirty more frames bring the next entry, the page-flip sound and swapped sequence
        // buttons: with only two entries, the second page has a back button but no forward one.
        Run(0.6f, 0.02f);
        Assert.Equal("Entry 2: arrival.", Texts(left));
        Assert.Contains("PageFlipSFX", StandIn.Played);
        Assert.False(sequence[1].activeSelf);
        Assert.True(sequence[0].activeSelf);
        journal.ChangePage(true);
        Run(1f, 0.02f);
        // Turning past the last recorded entry shows the placeholder text.
        Assert.Equal("Undiscovered journal entry...", Texts(left));
        journal.ChangePage(false);
        Run(1f, 0.02f);
        journal.ChangePage(false);
        Run(1f, 0.02f);
        Assert.Equal("Entry 1: arrival.", Texts(left));
        Assert.Equal(1f, panel.alpha, 3);
        // After two turns back the first entry shows again at full alpha, and since it has now
        // been seen its new markers are cleared.
        Assert.False(sectionNew[0].activeSelf || timelineNew[0].activeSelf);

        journal.LoadJournalSection(1);
        Assert.StartsWith("Ermengarde Mansion", Texts(left));
        Assert.EndsWith("|Room 1 of the mansion.|Room 2 of the mansion.|Room 3 of the mansion.", Texts(left));
        // The six rooms split three to a side, and the left side starts with the mansion heading.
        Assert.EndsWith("|Room 4 of the mansion.|Room 5 of the mansion.|Room 6 of the mansion.", Texts(right));

        journal.LoadJournalSection(2);
        // The profile section opens on profile 0, and OpenProfile(1) replaces the left page and
        // the portrait sprite.
        Assert.Equal("Isabella Santos|About Isabella.|What Isabella keeps hidden.", Texts(left));
        journal.OpenProfile(1);
        Assert.Equal("Hannah Wright|About Hannah.|What Hannah keeps hidden.", Texts(left));
        Assert.Equal("hannah", left.GetComponentInChildren<Image>().sprite.name);
        journal.LoadJournalSection(0);
        journal.OpenTimeline(16);
        Assert.Equal("Undiscovered journal entry...", Texts(left));

        // VNManager is built with the panel as its first popup screen and a chart as the second,
        // which CloseJournal needs in order to hide the panel.
        PopupScreens(panel.gameObject, new GameObject("chart"));
        journal.CloseJournal();
        Assert.False(panel.gameObject.activeSelf);
    }

    private static RelationshipControllerScript Chart(out Transform bars, out Image body, out UnlockableButtonScript[] buttons, out GameObject[] arrows)
    {
        // Seven profiles, each with a whole-body sprite loaded by the names "body0" to "body6" and
        // an UnlockableButtonScript on its own CanvasGroup.
        RelationshipProfile[] profiles = new RelationshipProfile[7];
        buttons = new UnlockableButtonScript[7];
        for (int i = 0; i < 7; i++)
        {
            profiles[i] = new RelationshipProfile("c" + i, null, Resources.Load<Sprite>("body" + i));
            CanvasGroup group = Make<CanvasGroup>();
            profiles[i].m_Button = buttons[i] = Add<UnlockableButtonScript>(group.gameObject, "m_CanvasGroup", group);
        }
        RelationshipThumbnailScript thumbnail = Make<RelationshipThumbnailScript>();
        // The thumbnail template carries two Images, the avatar made before the bar, and the
        // bar-fill lookup in the test depends on that order.
        Set(thumbnail, "m_Avatar", Make<Image>(thumbnail.transform), "m_NameText", Make<Text>(thumbnail.transform),
            "m_BarImage", Make<Image>(thumbnail.transform), "m_SliderComponent", Make<Slider>(thumbnail.transform), "m_NewText", Child(thumbnail.transform, "new"));
        bars = new GameObject("bars").transform;
        body = Make<Image>();
        arrows = Objects(2);
        return Make<RelationshipControllerScript>(null, "characterName", Make<Text>(), "m_RelationshipProfiles", profiles, "m_CharactersRect", bars,
            "m_CharacterThumbnail", thumbnail.gameObject, "m_glowImages", Enumerable.Range(0, 7).Select(i => Make<Image>()).ToArray(),
            "m_NavigationButtonObjects", arrows, "m_WholeBodySprite", body);
    }

    [Fact]
    public void RelationshipChartShowsTheChaptersCharacterAndTheirBars()
    {
        GamePlayer player = GameUtility.GetGamePlayer();
        // Chapter 3 with three relationships unlocked means the chart is expected to open on the
        // third character, body2.
        player.currentChapter = 3;
        player.unlockedRelationship = 3;
        player.playerVariables.Add(new ObriTro.VNVariable { name = "Zachary_Isabella", value = 30 });
        player.newRelationships.Add("Zachary_Hannah");
        RelationshipControllerScript chart = Chart(out Transform bars, out Image body, out UnlockableButtonScript[] buttons, out GameObject[] arrows);
        StandIn.Step(0.02f);

        Assert.Equal("body2", body.sprite.name);
        // Each thumbnail copy holds the avatar and then the bar Image, so odd indexes pick out the
        // bars, and the stored 30 shows as a fill of 0.3.
        Image[] fills = bars.GetComponentsInChildren<Image>().Where((image, i) => i % 2 == 1).ToArray();
        // includeInactive is set because the third character's slider is hidden.
        Slider[] sliders = bars.GetComponentsInChildren<Slider>(true);
        Assert.Equal(0.3f, fills[0].fillAmount, 4);
        Assert.Equal(0.2f, sliders[0].value, 4);
        Assert.Equal(0f, fills[1].fillAmount);
        // The second thumbnail's new marker shows for the relationship listed in newRelationships.
        Assert.True(bars.GetComponentsInChildren<RelationshipThumbnailScript>()[1].transform.Find("new").gameObject.activeSelf);
        Assert.Equal(1f, fills[2].fillAmount);
        Assert.False(sliders[2].gameObject.activeSelf);
        // Unlocked buttons are opaque, and the first locked one, index 3, is dimmed to 0.25.
        Assert.Equal(1f, buttons[2].GetComponent<CanvasGroup>().alpha);
        Assert.Equal(0.25f, buttons[3].GetComponent<CanvasGroup>().alpha);
        Assert.True(arrows[0].activeSelf);

        // Moving forward from the third of three unlocked characters wraps to the first, and
        // moving back returns to the third.
        chart.ChangeCharacter(true);
        Assert.Equal("body0", body.sprite.name);
        chart.ChangeCharacter(false);
        Assert.Equal("body2", body.sprite.name);
        GameObject screen = new GameObject("chart");
        PopupScreens(new GameObject("journal"), screen);
        chart.Close();
        Assert.False(screen.activeSelf);

        player.currentChapter = 1;
        player.unlockedRelationship = 1;
        // A fresh chart reads the player's changed chapter, and with one relationship unlocked
        // neither arrow is shown.
        Chart(out bars, out body, out buttons, out arrows);
        StandIn.Step(0.02f);
        Assert.Equal("body0", body.sprite.name);
        Assert.False(arrows[0].activeSelf || arrows[1].activeSelf);

        // Chapter 8 lies past the seven profiles, and the chart is expected to settle on the last
        // body.
        player.currentChapter = 8;
        Chart(out bars, out body, out buttons, out arrows);
        StandIn.Step(0.02f);
        Assert.Equal("body6", body.sprite.name);
    }
}
