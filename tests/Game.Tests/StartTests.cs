/*
 * Tests for the start screen, the in-game side bar, the chandelier, the running cat and the game
 * over screen. Each test builds GameObjects through the SceneTest helpers, passing field names
 * paired with values. It then advances simulated time with StandIn.Step or Run. Finally it checks
 * the recorded sounds in StandIn.Played, the loaded scene, analytics events and the state of the
 * current game player. Save slots are written as tiny XML files, so a load brings back a known
 * chapter.
 */
using System.IO;
using ObriTro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class StartTests : SceneTest
{
    /// <summary>
    /// Writes a save that holds only currentChapter into the slot's file. For example, chapter 3 in
    /// the autosave slot makes a later load set currentChapter to 3.
    /// </summary>
    private static void SaveSlot(int slot, int chapter)
    {
        File.WriteAllText(GameLoader.SlotFile(slot), "<GamePlayer><currentChapter>" + chapter + "</currentChapter></GamePlayer>");
    }

    /// <summary>
    /// The cat's MeshRenderer is on its own object with move speed 1. The cat test relies on this
    /// when it checks visibility and x position.
    /// </summary>
    private static RunningCatScript Cat()
    {
        MeshRenderer body = Make<MeshRenderer>();
        return Add<RunningCatScript>(body.gameObject, "m_MeshRenderer", body, "m_MoveSpeed", 1f);
    }

    [Fact]
    public void MainMenuShowsItsVersionAndDoesEachButtonsPart()
    {
        GameObject gallery = new GameObject("Gallery"), extras = new GameObject("Extras");
        // Both panels start inactive, so the later checks show that buttons 4 and 5 turned them
        // on.
        gallery.SetActive(false);
        extras.SetActive(false);
        Text version = Make<Text>();
        MainMenuController menu = Make<MainMenuController>(null, "m_VersionInfo", version);
        Text label = Make<Text>(menu.transform, "m_Text", "scene");
        Add<LocalizeText>(label.gameObject, "key", "hannahText", "m_Enabled", false);
        Text shown = Make<Text>(menu.transform, "m_Text", "scene");
        Add<LocalizeText>(shown.gameObject, "key", "hannahText");
        Make<MainMenuController>();
        Make<SceneStarter>(null, "mainMenuController", menu, "m_GalleryPanel", gallery, "m_ExtrasPanel", extras, "m_RunningCat", Cat());
        // SaveLoadCanvas gets a SaveButton child so the test can check that opening from the main
        // menu hides saving.
        Child(StandIn.Prefab("Popups/SaveLoadCanvas").transform, "SaveButton");
        StandIn.Prefab("Popups/OptionsCanvas");
        StandIn.Prefab("Popups/ShopCanvas");
        Add<VNDLCDownloadScript>(StandIn.Prefab("Popups/DLCDownloadCanvas"));
        // One step lets the menu fill in the version text. After playerKey is set, the next step
        // appends it in brackets.
        StandIn.Step(0.02f);
        Assert.Equal("V 1.0.0 (STEAM)", version.text);
        GameUtility.GetGameData().playerKey = "P7";
        StandIn.Step(0.02f);
        Assert.Equal("V 1.0.0 (STEAM)(P7)", version.text);

        // The update click downloads the unlocked chapters from the test server. RunUntil waits
        // for the file of chapter 3, the last unlocked one, before the server is stopped.
        GameServer server = StartServer(true);
        GameUtility.GetGameData().unlockedChapters.AddRange(new[] { "2", "3" });
        menu.OnUpdateClick();
        RunUntil(() => File.Exists(VNDLCDownloadScript.ChapterFile(3)));
        server.Stop();

        Assert.Equal("scene", label.text);
        shown.text = "scene";
        menu.LocalizeUITexts();
        Assert.Equal("Hannah", label.text);
        Assert.Equal("Hannah", shown.text);

        menu.OnButtonClick(1);
        Assert.Contains("gimmickcatSFX", StandIn.Played);
        menu.OnButtonClick(2);
        Assert.False(GameObject.Find("SaveLoadCanvas(Clone)").transform.Find("SaveButton").gameObject.activeSelf);
        menu.OnButtonClick(3);
        Assert.NotNull(GameObject.Find("OptionsCanvas(Clone)"));
        menu.OnButtonClick(4);
        Assert.True(gallery.activeSelf);
        menu.OnButtonClick(5);
        Assert.True(extras.activeSelf);
        menu.OnButtonClick(6);
        Assert.NotNull(GameObject.Find("ShopCanvas(Clone)"));
        menu.OnButtonClick(7);
        Assert.True(StandIn.Quit);
        Assert.Equal(7, StandIn.Played.FindAll(s => s == "MouseButtonClick").Count);

        Service.Get<PopupService>().CloseAllPopups();
        // While Interactable is false, a click neither opens a popup nor plays a sound.
        menu.Interactable = false;
        menu.OnButtonClick(3);
        Assert.Null(GameObject.Find("OptionsCanvas(Clone)"));
        menu.Interactable = true;
        menu.OnSoundToggleClick();
        menu.OnButtonClick(3);
        Assert.Equal(7, StandIn.Played.FindAll(s => s == "MouseButtonClick").Count);

        SaveSlot(GameConstants.GAME_AUTOSAVE_SAVE_SLOT, 3);
        // Button 0 loads the autosave. It destroys the menu objects, which Unity's null check
        // reports, sets isLoadGame and loads VNScene.
        menu.OnButtonClick(0);
        Assert.True(menu == null && label == null);
        Assert.Equal(3, GameUtility.GetGamePlayer().currentChapter);
        Assert.True(GameUtility.GetGamePlayer().isLoadGame);
        Assert.Equal("VNScene", StandIn.LoadedScene);
    }

    [Fact]
    public void SideBarButtonGrowsOnHoverAndHidesItsNewBadgeMeanwhile()
    {
        GameObject badge = new GameObject("new"), label = new GameObject("label");
        VNSideBarScript sideBar = Make<VNSideBarScript>();
        sideBar.NewJournalTextObject = badge;
        VNManager vn = Make<VNManager>(null, "vnSideBarScript", sideBar, "m_NewJournalFound", true);
        Button button = Make<Button>();
        Add<MenuButtonScript>(button.gameObject, "m_ButtonText", label, "m_RectTransform", button.transform, "specialButton", MenuButtonScript.SpecialButton.Journal);
        StandIn.Step(0.02f);
        // The test never adds an EventTrigger, so it must exist once the first step has run.
        EventTrigger trigger = button.GetComponent<EventTrigger>();

        // Entering scales the button to 1.1, shows the label, hides the badge while a new journal
        // entry is pending, and plays one hover sound. After 0.1 s the scale has eased to 1.06.
        trigger.OnPointerEnter(null);
        Assert.Equal(1.1f, button.transform.localScale.x, 4);
        Assert.True(label.activeSelf);
        Assert.False(badge.activeSelf);
        Assert.Equal(new[] { "MouseHoverButton" }, StandIn.Played);
        StandIn.Step(0.1f);
        Assert.Equal(1.06f, button.transform.localScale.x, 4);
        trigger.OnPointerExit(null);
        Assert.False(label.activeSelf);
        Assert.True(badge.activeSelf);

        // With no new journal entry and the button not interactable, entering and leaving neither
        // shows the badge nor plays a sound.
        vn.m_NewJournalFound = false;
        badge.SetActive(false);
        button.interactable = false;
        trigger.OnPointerEnter(null);
        trigger.OnPointerExit(null);
        Assert.False(badge.activeSelf);
        Assert.Single(StandIn.Played);
    }

    [Fact]
    public void ChandelierSwingsAndChimesAtEachEndWhileItsSoundIsOn()
    {
        SceneStarter starter = Make<SceneStarter>();
        RotationPingPongScript chandelier = Make<RotationPingPongScript>(null, "m_AdditionalMagnitude", 1f, "isPlaySound", true, "m_Amplitude", 10f);
        // The angle follows 10 * sin(t). It crosses the top of the swing at π/2 ≈ 1.571 during the
        // step from 1.5 to 2.0, which chimes "chandelier2". At t = 4.5 the sine is negative, so
        // eulerAngles wraps it to 360 plus that value.
        Run(1.5f, 0.5f);
        Assert.Equal(10 * Mathf.Sin(1.5f), chandelier.transform.rotation.eulerAngles.z, 3);
        Assert.Empty(StandIn.Played);
        StandIn.Step(0.5f);
        Assert.Equal(new[] { "chandelier2" }, StandIn.Played);
        Run(2.5f, 0.5f);
        Assert.Equal(360 + 10 * Mathf.Sin(4.5f), chandelier.transform.rotation.eulerAngles.z, 3);
        // The step from 4.5 to 5.0 passes the other end at 3π/2 ≈ 4.712 and plays "chandelier".
        StandIn.Step(0.5f);
        Assert.Equal(new[] { "chandelier2", "chandelier" }, StandIn.Played);

        // From 5.0 to 8.5 the ends at about 7.85 and 11.0 are crossed with the sound off, then
        // with loading marked unfinished. Neither crossing chimes.
        chandelier.ToggleSound();
        Run(3.5f, 0.5f);
        chandelier.ToggleSound();
        starter.m_isLoadingDone = false;
        Run(3.5f, 0.5f);
        Assert.Equal(2, StandIn.Played.Count);
    }

    [Fact]
    public void RunningCatAppearsRunsOffAndStartsOneNewGame()
    {
        RunningCatScript cat = Cat();
        Make<SceneStarter>(null, "m_RunningCat", cat);
        GameUtility.GetGamePlayer().currentChapter = 4;
        int loads = 0;
        // The counter shows that the scene loads exactly once, and only after the cat has run.
        StandIn.SceneLoader = scene => loads++;
        SceneStarter.Instance.StartGame();
        Assert.Equal(new[] { "gimmickcatSFX" }, StandIn.Played);
        // The cat is hidden at x = 0 for 0.4 s, visible by 0.5 s, and the scene is not loaded by
        // 0.7 s but is by 1.7 s. Chapter 4 is reset to 1 because StartGame begins a new game.
        Run(0.4f);
        Assert.False(cat.GetComponent<MeshRenderer>().enabled);
        Assert.Equal(0f, cat.transform.position.x);
        Run(0.1f);
        Assert.True(cat.GetComponent<MeshRenderer>().enabled);
        Run(0.2f);
        Assert.Equal(0, loads);
        Run(1f);
        Assert.Equal(1, loads);
        Assert.Equal("VNScene", StandIn.LoadedScene);
        Assert.Equal(1, GameUtility.GetGamePlayer().currentChapter);
    }

    [Fact]
    public void GameOverContinuesFromTheCheckpointOrAsksBeforeQuitting()
    {
        ConfirmationPrefab();
        CanvasGroup group = GameOver(out Button continueButton, out Button quitButton);
        Run(0.5f);
        Assert.Equal(1f, group.alpha);

        // Continue loads the checkpoint slot rather than the autosave. It also records a
        // quicktimefailedchoice event with Choice "Continue".
        SaveSlot(GameConstants.GAME_CHECKPOINT_SAVE_SLOT, 5);
        continueButton.OnPointerClick(null);
        Assert.Equal(5, GameUtility.GetGamePlayer().currentChapter);
        Assert.True(GameUtility.GetGamePlayer().isLoadGame);
        Assert.Equal("VNScene", StandIn.LoadedScene);
        Assert.Equal("quicktimefailedchoice", StandIn.AnalyticsEvents[0].Key);
        Assert.Equal("Continue", StandIn.AnalyticsEvents[0].Value["Choice"]);

        GameOver(out continueButton, out quitButton);
        // Quit only asks first. Cancel closes the popup and stays in VNScene, while Yes loads
        // StartScene.
        quitButton.OnPointerClick(null);
        Assert.Equal("Quit to the main menu?", Message("ConfirmationCanvas"));
        Popup().Cancel();
        Assert.Equal("VNScene", StandIn.LoadedScene);
        Assert.Null(Popup());
        quitButton.OnPointerClick(null);
        Popup().Yes();
        Assert.Equal("StartScene", StandIn.LoadedScene);
    }

    /// <summary>The game over screen of the VN scene, faded in.</summary>
    private static CanvasGroup GameOver(out Button continueButton, out Button quitButton)
    {
        continueButton = Make<Button>();
        quitButton = Make<Button>();
        CanvasGroup group = Make<CanvasGroup>();
        Add<TweenFade>(group.gameObject, "m_Enabled", false);
        VNGameOverScript gameOver = Add<VNGameOverScript>(group.gameObject, "m_continueButton", continueButton.gameObject, "m_quitButton", quitButton.gameObject);
        // One step lets the new components start before Init fades the screen in. Each call builds
        // a fresh screen with new buttons.
        StandIn.Step(0.02f);
        gameOver.Init();
        return group;
    }
}
