/*
 * Exercises small UI pieces of the game one at a time: text localization, main-menu hover, popups
 * shown through PopupService, the quick-time toggle kept in PlayerPrefs, deferred saving of
 * GameData, and song, shop and gallery buttons. Each test builds its objects with SceneTest's Make
 * and Add, which set serialized fields before the component wakes. It then drives frames with
 * StandIn.Step or Run and checks texts, active states, alphas and the sounds recorded in
 * StandIn.Played. Popups come from prefabs registered under "Popups/" and are found afterwards by
 * the "(Clone)" name that Unity gives instantiated copies.
 */
using System.Collections.Generic;
using ObriTro;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.UI;

public class FrameworkTests : SceneTest
{
    [Fact]
    public void LocalizeTextSetsKnownKeysAndLeavesTheRest()
    {
        // The label starts as "scene" because Make writes m_Text before switching the object on,
        // so any later change comes from LocalizeText.
        Text known = Make<Text>(null, "m_Text", "scene");
        Add<LocalizeText>(known.gameObject, "key", "hannahText", "isUpperCase", true);
        Assert.Equal("HANNAH", known.text);

        Text unknown = Make<Text>(null, "m_Text", "scene");
        Add<LocalizeText>(unknown.gameObject, "key", "noSuchKey");
        // An unknown key leaves the existing text untouched instead of blanking it.
        Assert.Equal("scene", unknown.text);

        Text empty = Make<Text>(null, "m_Text", "scene");
        Add<LocalizeText>(empty.gameObject, "key", "");
        Assert.Equal("scene", empty.text);
        // An empty key also leaves the text alone, and a warning is expected in StandIn.Logs.
        Assert.Contains(StandIn.Logs, l => l.StartsWith("Warning: Unable to localize text, Key is empty"));
    }

    [Fact]
    public void MainMenuButtonHoverShowsLinesAndPlaysOnlyWhileInteractable()
    {
        GameObject lines = new GameObject("lines");
        Text text = Make<Text>();
        Button button = Make<Button>();
        MainMenuButtonScript script = Make<MainMenuButtonScript>(null, "m_Lines", lines, "m_TextComponent", text, "m_ButtonComponent", button);
        // A zero-length frame runs the script's start-up, which is expected to hide the lines
        // object.
        StandIn.Step(0);
        Assert.False(lines.activeSelf);

        script.MouseEnter();
        Assert.True(lines.activeSelf);
        Assert.Equal(0.55f, text.color.a);
        Assert.Equal(new[] { "MouseHoverButton" }, StandIn.Played);
        script.MouseExit();
        Assert.False(lines.activeSelf);
        Assert.Equal(1f, text.color.a);

        // Once the button is not interactable, hovering shows nothing and plays nothing, so Played
        // still holds only the earlier hover sound.
        button.interactable = false;
        script.MouseEnter();
        Assert.False(lines.activeSelf);
        Assert.Single(StandIn.Played);
    }

    [Fact]
    public void ConfirmationClosesThenRunsItsCallback()
    {
        ConfirmationPrefab();
        List<string> calls = new List<string>();
        PopupService popups = Service.Get<PopupService>();

        // Each callback records whether the popup still exists when it runs, which shows that the
        // popup is removed before its callback fires.
        popups.ShowConfirmationCanvas("Quit?", p => calls.Add(Popup() == null ? "yes after close" : "yes while open"), p => calls.Add("no"));
        VNConfirmationScript popup = Popup();
        Assert.Equal("Quit?", popup.GetComponentInChildren<Text>().text);
        popup.Yes();
        Assert.Null(Popup());

        // The yes-callback is null here, but only Cancel is pressed, so it is never reached.
        popups.ShowConfirmationCanvas("Again?", null, p => calls.Add(Popup() == null ? "no after close" : "no while open"));
        Popup().Cancel();
        Assert.Equal(new[] { "yes after close", "no after close" }, calls);
        Assert.Equal(new[] { "MouseButtonClick", "MouseButtonClick" }, StandIn.Played);

        ConfirmationPrefab("NotificationCanvas");
        popups.ShowNotificationCanvas("Offline", "Retry", null);
        // The notification is built from the same layout as the confirmation, so its button label
        // is expected on the child named "Yes".
        Assert.Equal("Retry", Popup("NotificationCanvas").transform.Find("Yes").GetComponent<Text>().text);
    }

    [Fact]
    public void CreditsCloseEveryPopupAndRunTheCloseCallback()
    {
        // The options prefab needs no script, because it only has to be open so the test can see
        // that closing the credits removes it too.
        StandIn.Prefab("Popups/OptionsCanvas");
        Add<VNCreditsCanvas>(StandIn.Prefab("Popups/CreditsCanvas"));
        bool closed = false;
        Service.Get<PopupService>().ShowOptionsCanvas();
        Service.Get<PopupService>().ShowCreditsCanvas(p => closed = true);

        GameObject.Find("CreditsCanvas(Clone)").GetComponent<VNCreditsCanvas>().Close();
        Assert.True(closed);
        Assert.Null(GameObject.Find("CreditsCanvas(Clone)"));
        Assert.Null(GameObject.Find("OptionsCanvas(Clone)"));
    }

    [Fact]
    public void QuickTimeSettingPicksItsToggle()
    {
        ToggleGroup group = Make<ToggleGroup>();
        Toggle dontSkip = Make<Toggle>(null, "m_Group", group), skip = Make<Toggle>(null, "m_Group", group);
        // The stored value is written before the script wakes, so its start-up reads 1 and turns
        // on the second toggle.
        PlayerPrefs.SetInt(GameData.PLAYER_PREFS_VERSION + "SkipQuickTime", 1);
        QTEsettingsScript settings = Make<QTEsettingsScript>(null, "m_ToggleGroup", group);
        settings.m_Toggles = new[] { dontSkip, skip };
        StandIn.Step(0);
        Assert.True(skip.isOn);
        Assert.Equal(1, settings.CheckForSetting());

        settings.SetDefault();
        // The fallback 5 matches no stored value, so reading 0 shows that SetDefault wrote the key
        // rather than deleting it.
        Assert.Equal(0, PlayerPrefs.GetInt(GameData.PLAYER_PREFS_VERSION + "SkipQuickTime", 5));
        Assert.True(dontSkip.isOn);
        Assert.False(skip.isOn);
        Assert.Equal(0, settings.CheckForSetting());
    }

    [Fact]
    public void InGameTitleFadesInHoldsFadesOutClosesAndCallsBack()
    {
        StandIn.Prefab("Popups/OptionsCanvas");
        Service.Get<PopupService>().ShowOptionsCanvas();
        GameObject prefab = StandIn.Prefab("Popups/InGameTitleCanvas");
        Add<CanvasGroup>(prefab);
        // The fade starts disabled so that the title script decides when it runs, and its end
        // event is wired to OnFadeComplete below as a persistent listener.
        TweenFade fade = Add<TweenFade>(prefab, "m_Enabled", false);
        VNInGameTitleScript title = Add<VNInGameTitleScript>(prefab, "m_text", Make<Text>(prefab.transform), "m_subText", Make<Text>(prefab.transform),
            "m_waitTimeTillFade", 1f, "m_fadeScript", fade);
        UnityEventTools.AddVoidPersistentListener(fade.onFadeEnd, title.OnFadeComplete);
        object[] result = null;
        Service.Get<PopupService>().ShowInGameTitleCanvas("Chapter 2", "Hannah", p => result = p);
        CanvasGroup group = GameObject.Find("InGameTitleCanvas(Clone)").GetComponent<CanvasGroup>();
        Assert.Equal("Chapter 2", group.GetComponentInChildren<Text>().text);

        // Run advances in 0.05-second frames, so 0.25 seconds is five frames, and by then the
        // fade-in is expected to be halfway, alpha 0.5 to two decimals.
        Run(0.25f);
        Assert.Equal(0.5f, group.alpha, 2);
        // Another 25 frames make 1.5 seconds in all, and the title is fully shown and still inside
        // its one-second hold, so there is no result yet.
        Run(1.25f);
        Assert.Equal(1f, group.alpha);
        Assert.Null(result);
        Run(0.5f);
        // Ten more frames finish the fade-out, and only the title closes while the options popup
        // stays open.
        Assert.Equal(new object[] { true, "showingametitle" }, result);
        Assert.Null(GameObject.Find("InGameTitleCanvas(Clone)"));
        Assert.NotNull(GameObject.Find("OptionsCanvas(Clone)"));
    }

    [Fact]
    public void ChangedGameDataIsWrittenAndReadBack()
    {
        GameData data = GameUtility.GetGameData();
        data.unlockedGallery.Add("cg_hannah");
        data.gameVariables.Add(new VNVariable { name = "GameLetter", value = 2 });
        data.saveData.MarkDirty();
        // MarkDirty does not write at once, so a fresh Load still lacks the entry until a
        // 0.1-second frame lets the deferred write happen.
        Assert.False(GameData.Load().isGalleryUnlocked("cg_hannah"));
        StandIn.Step(0.1f);

        GameData loaded = GameData.Load();
        Assert.True(loaded.isGalleryUnlocked("cg_hannah"));
        Assert.Equal(2, loaded.getGameVNVariable("GameLetter"));
        Assert.Equal(0, loaded.getGameVNVariable("GameTrailer"));
        // After the write the dirty flag is cleared, and a variable that was never set reads as 0.
        Assert.False(data.saveData.ShouldWrite());
    }

    [Fact]
    public void SongButtonReportsItselfAndItsPointer()
    {
        List<string> events = new List<string>();
        UnityEngine.Events.UnityEvent enter = new UnityEngine.Events.UnityEvent();
        enter.AddListener(() => events.Add("enter"));
        SongButton song = Make<SongButton>(null, "m_SongNameText", Make<Text>(), "m_glowImage", Make<Image>(), "m_OnPointerEnterEvent", enter);
        song.Init("Main Theme", "theme", "theme_pic", p => events.Add(((SongButton)p[0]).AssetName));
        song.OnPointerEnter(null);
        song.OnPointerExit(null);
        song.OnClick();
        // Exit adds nothing, and the click passes the button itself, whose AssetName is the second
        // Init argument.
        Assert.Equal(new[] { "enter", "theme" }, events);
    }
}

public class ShopItemTests : SceneTest
{
    [Fact]
    public void ShopItemShowsItsStateAndReportsItsClick()
    {
        Text price = Make<Text>();
        Button button = Make<Button>();
        GameObject locked = new GameObject("locked"), details = new GameObject("details"), ribbon = new GameObject("ribbon");
        ShopItem item = Make<ShopItem>(null, "m_PriceText", price, "m_Button", button, "m_LockedCover", locked, "m_ItemDetailsPanel", details,
            "m_RibbonObject", ribbon, "m_OriginalPriceText", Make<Text>(), "m_TimePanel", new GameObject("time"));
        // The ribbon starts active so that the locked state's hiding of it can be observed.
        ribbon.SetActive(true);
        object clicked = null;

        item.Init(null, ShopItem.State.Locked, p => clicked = p[0]);
        Assert.True(locked.activeSelf);
        Assert.False(button.interactable || details.activeSelf || ribbon.activeSelf);
        item.Init(new UnityEngine.Purchasing.ProductMetadata("$2.99", "Chapter 2", "", "USD", 2.99m), ShopItem.State.Available, p => clicked = p[0]);
        Assert.Equal("$2.99", price.text);
        Assert.True(button.interactable && details.activeSelf);
        Assert.False(locked.activeSelf);
        item.OnClick();
        Assert.Same(item, clicked);
        // Init is called without a callback, and a purchased item shows the fixed text and cannot
        // be clicked.
        item.Init(null, ShopItem.State.Purchased);
        Assert.Equal("PURCHASED", price.text);
        Assert.False(button.interactable);
    }

    [Fact]
    public void GallerySelectorSendsItsBatch()
    {
        object batch = null;
        VNGallerySelectorScript.clickAction = p => batch = p[0];
        Make<VNGallerySelectorScript>(null, "batchNo", 12).OnSelectorClicked();
        // clickAction is static and SceneTest.Dispose does not clear it, so it is reset before the
        // assertion, which could otherwise throw and leave it set.
        VNGallerySelectorScript.clickAction = null;
        Assert.Equal(12, batch);
    }
}
