using System.IO;
using System.Linq;
using ObriTro;
using UnityEngine;
using UnityEngine.UI;

public class CollectionTests : SceneTest
{
    /// <summary>
    /// Makes a progress label whose Text starts with the given text; the tests then expect the
    /// label text followed by " - " and a percentage, so the starting text is part of the expected
    /// string.
    /// </summary>
    private static ProgressTracker.ProgressText Label(int id, string text = "label")
    {
        return new ProgressTracker.ProgressText { targetText = Make<Text>(null, "m_Text", text), id = id };
    }

    /// <summary>
    /// The CanvasGroup, the selector script with its batch number and the unlockable script all
    /// share one object, which is why tests can read the selector's alpha with
    /// GetComponent&lt;CanvasGroup&gt;.
    /// </summary>
    private static UnlockableButtonScript Selector(int batch)
    {
        CanvasGroup group = Make<CanvasGroup>();
        Add<VNGallerySelectorScript>(group.gameObject, "batchNo", batch);
        return Add<UnlockableButtonScript>(group.gameObject, "m_CanvasGroup", group);
    }

    /// <summary>
    /// The button's target graphic is its own Image, and the extra CanvasGroup lets tests check
    /// both the faded alpha and the image colour of a locked button.
    /// </summary>
    private static Button CategoryButton()
    {
        Image image = Make<Image>();
        Add<CanvasGroup>(image.gameObject);
        return Add<Button>(image.gameObject, "m_TargetGraphic", image);
    }

    /// <summary>
    /// Builds a thumbnail template: an Image that carries script T, a child named "padlock" that
    /// the tests look up with Find, and one Text child for each extra field name passed in.
    /// </summary>
    private static GameObject ImageTemplate<T>(params string[] fields) where T : Component
    {
        Image image = Make<Image>();
        T script = Add<T>(image.gameObject, "m_ImageComponent", image, "m_Padlock", Child(image.transform, "padlock"));
        foreach (string field in fields) Set(script, field, Make<Text>(image.transform));
        return image.gameObject;
    }

    [Fact]
    public void GalleryShowsBackgroundBatchesTheirProgressAndFullScreenPictures()
    {
        GameObject popup = StandIn.Prefab("Popups/GalleryFullScreenCanvas");
        Make<Image>(popup.transform);
        Child(popup.transform, "Rain").SetActive(false);
        // Only bg9a and bg11a are unlocked, so batch 9 is partly unlocked, batch 10 has nothing
        // and batch 11 has one picture.
        GameUtility.GetGameData().unlockedGallery.AddRange(new[] { "bg9a", "bg11a" });
        GameObject single = ImageTemplate<VNGalleryImage>();
        Transform images = new GameObject("images").transform;
        ProgressTracker.ProgressText batchLabel = Label(9);
        UnlockableButtonScript[] selectors = { Selector(9), Selector(10), Selector(11) };
        VNGalleryScript backgrounds = Make<VNGalleryScript>(null, "m_glowImg", new[] { Make<Image>() }, "m_glowIds", new System.Collections.Generic.List<int> { 9 },
            "m_SelectionButtons", selectors, "buttonNameLocalizationKeys", new[] { "hallText" }, "m_ButtonTexts", new[] { batchLabel },
            "m_SingleImage", single, "m_ImagesRect", images, "m_CurrentBatch", 9);
        Text[] categories = Enumerable.Range(0, 4).Select(i => Make<Text>()).ToArray();
        Button[] buttons = Enumerable.Range(0, 4).Select(i => CategoryButton()).ToArray();
        Make<VNGallery>(null, "m_CategoryButtons", buttons, "m_ButtonTexts", categories, "m_VNBGGalleryScript", backgrounds,
            "m_CategoryPanels", Enumerable.Range(0, 4).Select(i => new GameObject("panel")).ToArray());
        // A single short step lets the scripts run their start-up code before anything is
        // asserted.
        StandIn.Step(0.02f);

        Assert.Equal("label - 50%", batchLabel.targetText.text);
        Assert.Equal(new[] { "Backgrounds - 22%", "Items - 0%", "CGs - 0%", "Epilogues - 0%" }, categories.Select(t => t.text));
        Assert.False(buttons[3].interactable);
        Assert.Equal(0.5f, buttons[3].GetComponent<CanvasGroup>().alpha);
        // Batch 10 has nothing unlocked and is faded to 0.25, while batch 11 holds bg11a and stays
        // at full alpha.
        Assert.Equal(0.25f, selectors[1].GetComponent<CanvasGroup>().alpha);
        Assert.Equal(1f, selectors[2].GetComponent<CanvasGroup>().alpha);
        VNGalleryImage[] shown = images.GetComponentsInChildren<VNGalleryImage>();
        Assert.Equal("bg9a_thumb", shown[0].GetComponent<Image>().sprite.name);
        Assert.False(shown[0].transform.Find("padlock").gameObject.activeSelf);
        Assert.True(shown[1].transform.Find("padlock").gameObject.activeSelf);

        // The selector click runs under de-DE, whose decimal separator is a comma, and the finally
        // restores the previous culture even if the click throws, so later tests do not run under
        // de-DE.
        System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
        System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
        try { selectors[2].GetComponent<VNGallerySelectorScript>().OnSelectorClicked(); }
        finally { System.Globalization.CultureInfo.CurrentCulture = culture; }
        shown = images.GetComponentsInChildren<VNGalleryImage>();
        // After switching to batch 11 only one thumbnail is shown.
        Assert.Single(shown);
        shown[0].OnClick();
        // Instantiated prefabs carry the "(Clone)" suffix, so the popup is looked up by that name.
        Image full = GameObject.Find("GalleryFullScreenCanvas(Clone)").GetComponentInChildren<Image>();
        Assert.Equal("bg11a", full.sprite.name);
        Assert.Equal(new Vector2(-120f, 40.5f), ((RectTransform)full.transform).anchoredPosition);
        Assert.True(full.transform.parent.Find("Rain").gameObject.activeSelf);
    }

    [Fact]
    public void EndingsOpenOnTheFirstUnlockedTabAndShowTheEpilogue()
    {
        // The epilogue popup needs an Image for the ending picture and a Text for its title, both
        // checked at the end.
        GameObject popup = StandIn.Prefab("Popups/ExtrasEpilogueCanvas");
        Make<Image>(popup.transform);
        Make<Text>(popup.transform);
        GameUtility.GetGameData().unlockedEndings.Add("3");
        Transform images = new GameObject("images").transform;
        Image[] glows = { Make<Image>(), Make<Image>(), Make<Image>() };
        UnlockableButtonScript[] tabs = { Selector(0), Selector(1), Selector(2) };
        ProgressTracker.ProgressText label = Label(1);
        Make<VNEndings>(null, "m_glowImg", glows, "m_SingleImage", ImageTemplate<VNEndingsImage>("m_TextComponent"), "m_SelectionButtons", tabs,
            "m_ImagesRect", images, "m_ButtonTexts", new[] { label }, "buttonNameLocalizationKeys", new[] { "zacharyText" });
        StandIn.Step(0.02f);

        // Ending "3" is the only one unlocked, so the second tab (index 1) opens first: its glow
        // is on, its alpha is 1 and tab 0 is faded to 0.25.
        Assert.True(glows[1].enabled && !glows[0].enabled);
        Assert.Equal(0.25f, tabs[0].GetComponent<CanvasGroup>().alpha);
        Assert.Equal(1f, tabs[1].GetComponent<CanvasGroup>().alpha);
        Assert.Equal("Zachary - 50%", label.targetText.text);
        VNEndingsImage[] shown = images.GetComponentsInChildren<VNEndingsImage>();
        Assert.Equal("Ending3_Thumbnail", shown[0].GetComponent<Image>().sprite.name);
        Assert.True(shown[1].transform.Find("padlock").gameObject.activeSelf);
        // The second thumbnail is padlocked, so clicking it must not open the epilogue popup.
        shown[1].OnClick();
        Assert.Null(GameObject.Find("ExtrasEpilogueCanvas(Clone)"));
        shown[0].OnClick();
        GameObject epilogue = GameObject.Find("ExtrasEpilogueCanvas(Clone)");
        Assert.Equal("Ending3", epilogue.GetComponentInChildren<Image>().sprite.name);
        Assert.Equal("Zachary's Secret", epilogue.GetComponentInChildren<Text>().text);
    }

    /// <summary>
    /// Reads the chandelier's private sound flag, which the extras screen turns off while a popup
    /// is open and back on when it closes.
    /// </summary>
    private static bool Chimes(RotationPingPongScript chandelier)
    {
        return Get<bool>(chandelier, "isPlaySound");
    }

    [Fact]
    public void ExtrasListAchievementsGreyLockedButtonsAndSilenceTheChandelier()
    {
        // The credits popup needs its VNCreditsCanvas so the test can close it; the trailer prefab
        // is only registered, for button 1.
        Add<VNCreditsCanvas>(StandIn.Prefab("Popups/CreditsCanvas"));
        StandIn.Prefab("Popups/TrailerCanvas");
        GameUtility.GetGameData().unlockedAchievements.Add("ACH_HANNAH");
        Make<SceneStarter>();
        RotationPingPongScript chandelier = Make<RotationPingPongScript>(null, "isPlaySound", true);
        UnlockableButtonScript row = Selector(0);
        Make<Text>(row.transform);
        Transform rows = new GameObject("rows").transform;
        VNAchievementScript achievements = Make<VNAchievementScript>(null, "m_RowTemplate", row, "m_Rows", rows);
        Button[] buttons = Enumerable.Range(0, 5).Select(i => CategoryButton()).ToArray();
        buttons[0].interactable = false;
        ProgressTracker.ProgressText label = Label(0, "");
        VNExtras extras = Make<VNExtras>(null, "m_ExtrasButtons", buttons, "m_ExtrasPanels", new[] { null, null, achievements.gameObject, null, null },
            "chandelierScript", chandelier, "AchievementProgressText", label);
        StandIn.Step(0.02f);

        // One achievement of four is unlocked, 1 / 4 = 25%; the expected text has no space before
        // the dash.
        Assert.Equal("Achievements- 25%", label.targetText.text);
        Assert.Equal(new[] { "Welcome to the Mansion", "Hannah's Friend", "An Ending", "Every Ending" }, rows.GetComponentsInChildren<Text>().Select(t => t.text));
        // Row alphas follow the rows' order: only the second row, the unlocked ACH_HANNAH, is at
        // full alpha.
        Assert.Equal(new[] { 0.25f, 1f, 0.25f, 0.25f }, rows.GetComponentsInChildren<CanvasGroup>().Select(g => g.alpha));
        Assert.False(buttons[1].interactable || buttons[4].interactable || buttons[0].interactable);
        Assert.Equal(0.5f, buttons[4].GetComponent<Image>().color.a);

        // Index 3 opens the credits; closing them must restore the chandelier sound and start
        // LetterMainTheme.
        extras.ExtrasButtonSelected(3);
        Assert.False(Chimes(chandelier));
        GameObject.Find("CreditsCanvas(Clone)").GetComponent<VNCreditsCanvas>().Close();
        Assert.True(Chimes(chandelier));
        Assert.Contains("LetterMainTheme", StandIn.Played);
        Assert.True(Service.Get<SoundService>().isBGMPlaying("LetterMainTheme"));

        extras.ExtrasButtonSelected(1);
        Assert.False(Chimes(chandelier));
        Service.Get<PopupService>().CloseTopestPopup();
        Assert.True(Chimes(chandelier));
    }

    /// <summary>
    /// The glow Image starts inactive, so Glows reports false until the script activates it.
    /// </summary>
    private static SongButton SongTemplate()
    {
        Text name = Make<Text>();
        Image glow = Make<Image>(name.transform);
        glow.gameObject.SetActive(false);
        return Add<SongButton>(name.gameObject, "m_SongNameText", name, "m_glowImage", glow);
    }

    /// <summary>
    /// As in Unity, GetComponentInChildren skips inactive objects, so this is true only while the
    /// glow object is active.
    /// </summary>
    private static bool Glows(SongButton button)
    {
        return button.GetComponentInChildren<Image>() != null;
    }

    [Fact]
    public void MusicRoomPlaysSongsFromItsFolderAndWarnsOfMissingOnes()
    {
        // LetterMainTheme is already playing when the room opens, which is why the second song
        // button glows at start.
        Service.Get<SoundService>().playBGM("LetterMainTheme");
        string folder = Path.Combine(Path.GetDirectoryName(Application.dataPath), "MusicRoom");
        Directory.CreateDirectory(folder);
        // Only MainTheme.ogg exists in the folder, so "Main Theme" can play and "The Letter" is
        // the missing song that triggers the warning.
        File.WriteAllBytes(Path.Combine(folder, "MainTheme.ogg"), new byte[4096]);
        Transform categories = new GameObject("categories").transform, songs = new GameObject("songs").transform;
        Image picture = Make<Image>();
        GameObject warning = new GameObject("warning");
        warning.SetActive(false);
        MusicRoom room = Make<MusicRoom>(null, "m_CategoryButtonTemplate", SongTemplate(), "m_SongButtonTemplate", SongTemplate(),
            "m_CategoryButtonContainer", categories, "m_SongButtonContainer", songs, "m_Image", picture, "m_Warning", warning);
        StandIn.Step(0.02f);

        SongButton[] categoryButtons = categories.GetComponentsInChildren<SongButton>();
        SongButton[] songButtons = songs.GetComponentsInChildren<SongButton>();
        Assert.Equal(new[] { "Main Themes", "Characters" }, categoryButtons.Select(b => b.SongName));
        Assert.True(Glows(categoryButtons[0]));
        Assert.Equal(new[] { "Main Theme", "The Letter" }, songButtons.Select(b => b.SongName));
        Assert.False(Glows(songButtons[0]));
        Assert.True(Glows(songButtons[1]));

        songButtons[0].OnClick();
        // Playing waits until the first button glows, after which the second must have lost its
        // glow.
        RunUntil(() => Glows(songButtons[0]));
        Assert.False(Glows(songButtons[1]));
        Assert.True(Service.Get<SoundService>().isBGMPlaying("MainTheme"));
        Assert.Equal("MainTheme", picture.sprite.name);
        songButtons[1].OnClick();
        StandIn.Step(0.1f);
        Assert.True(warning.activeSelf);
        // The warning is still on after about 4.9 s and off after about 5.1 s, so it lasts between
        // those times.
        Run(4.8f, 0.1f);
        Assert.True(warning.activeSelf);
        Run(0.2f, 0.1f);
        Assert.False(warning.activeSelf);

        categoryButtons[1].OnClick();
        Assert.Equal(new[] { "Hannah", "Zachary" }, songs.GetComponentsInChildren<SongButton>().Select(b => b.SongName));
        room.OpenFolder();
        Assert.Equal("file://" + folder, StandIn.OpenedUrls.Single());
    }

    [Fact]
    public void ProgressCountsGalleryEndingsAchievementsAndBranchTree()
    {
        // Progress strings are checked straight from ProgressTracker with no scene; batch 0 of
        // CGs/epilogues reaches 100% from cg0a and the listed endings.
        GameData data = GameUtility.GetGameData();
        data.unlockedGallery.AddRange(new[] { "bg9a", "bg10a", "bg10b", "cg0a" });
        data.unlockedEndings.AddRange(new[] { "1", "2", "5" });
        data.unlockedBranchTreeIcons.AddRange(new[] { "1:1", "1:2", "1:3" });
        Assert.Equal("50%", ProgressTracker.GetGalleryUnlockedProgressByBatch(9));
        Assert.Equal("75%", ProgressTracker.GetGalleryUnlockedProgressBatches(9, 10));
        Assert.Equal("16%", ProgressTracker.GetGalleryUnlockedProgress());
        Assert.Equal("50%", ProgressTracker.GetCGEpilogueProgress());
        Assert.Equal("100%", ProgressTracker.GetCGEpilogueProgressByBatch(0));
        Assert.Equal("0%", ProgressTracker.GetAchievementProgress());
        Assert.Equal("50%", ProgressTracker.GetBranchTreeUnlockedProgress(1));
        // A branch tree with no unlocked icons gives an empty string rather than "0%".
        Assert.Equal(string.Empty, ProgressTracker.GetBranchTreeUnlockedProgress(9));
    }

    [Fact]
    public void StageScannerListsTheBackgroundsEachChapterIntroducesUpToTheLastStage()
    {
        // With start 1 and end 2, the scanner logs each chapter's name, then one line per new
        // background with its type and count, all in one last log entry.
        Make<ScriptScanner>(null, "start", 1, "end", 2);
        StandIn.Step(0.02f);
        Assert.Equal("Prologue\nItem: mansion_garden, Type: BG, Count: 2\nItem: mansion_hall, Type: BG, Count: 2\nHannah\nItem: library, Type: BG, Count: 1\n", StandIn.Logs.Last());
    }

    [Fact]
    public void ResolutionToggleCaptionsItsSize()
    {
        // The toggle starts on, and InitiateToggle must turn it off while captioning the width and
        // height with " X " between them.
        Toggle toggle = Make<Toggle>(null, "m_IsOn", true);
        Text caption = Make<Text>();
        ScreenResoToggleScript script = Make<ScreenResoToggleScript>(null, "m_ToggleComponent", toggle, "m_ToggleCaption", caption);
        script.InitiateToggle(new ScreenResolutionSize { m_Width = 1920, m_Height = 1080 });
        Assert.Equal("1920 X 1080", caption.text);
        Assert.False(toggle.isOn);
    }
}
