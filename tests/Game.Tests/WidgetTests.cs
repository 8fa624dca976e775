/*
 * Tests for small UI widgets: a frame animation, sliding mobile menus, pressed-look buttons,
 * toggle helpers, locked buttons, relationship and ending thumbnails, journal parts and a pulsing
 * sprite. Each test wires components through the SceneTest helpers with field names paired with
 * values. It then steps or runs simulated time and checks sprites, active flags, positions,
 * colours and alpha. Sprites come from Resources by name, so checks can compare sprite names such
 * as "frame1".
 */
using UnityEngine;
using UnityEngine.UI;

public class WidgetTests : SceneTest
{
    /// <summary>
    /// Loads sprites "frame0" up to "frame" + (n - 1) in order. With n = 3 that gives frame0,
    /// frame1 and frame2.
    /// </summary>
    private static Sprite[] Frames(int n)
    {
        Sprite[] frames = new Sprite[n];
        for (int i = 0; i < n; i++) frames[i] = Resources.Load<Sprite>("frame" + i);
        return frames;
    }

    [Fact]
    public void FrameByFrameAnimationPlaysForwardReverseAndLooping()
    {
        GameObject go = new GameObject("flip");
        // The object stays inactive until the frames and timing are set, so activating it shows
        // frame0.
        go.SetActive(false);
        Image image = go.AddComponent<Image>();
        UIFrameByFrameAnimation anim = Add<UIFrameByFrameAnimation>(go, "m_Frames", Frames(3), "m_SecondsForNextFrame", 0.1f);
        go.SetActive(true);
        Assert.Equal("frame0", image.sprite.name);
        // At 0.1 s per frame, 0.1 s reaches frame1. By 0.4 s the animation sits on the last frame,
        // frame2, and has disabled itself because it does not loop.
        Run(0.1f, 0.1f);
        Assert.Equal("frame1", image.sprite.name);
        Run(0.3f, 0.1f);
        Assert.Equal("frame2", image.sprite.name);
        Assert.False(anim.enabled);

        // Reversed, it restarts from the current frame2, walks down to frame0 and disables itself
        // again.
        anim.m_isReverse = true;
        anim.enabled = true;
        Assert.Equal("frame2", image.sprite.name);
        Run(0.5f, 0.1f);
        Assert.Equal("frame0", image.sprite.name);
        Assert.False(anim.enabled);

        anim.m_isReverse = false;
        // While looping from frame0, 0.1 s gives frame1, 0.2 s gives frame2 and 0.3 s wraps back
        // to frame0 with the component still enabled.
        anim.m_isLooping = true;
        anim.enabled = true;
        Run(0.3f, 0.1f);
        Assert.Equal("frame0", image.sprite.name);
        Assert.True(anim.enabled);
    }

    [Fact]
    public void MobileMenuSlidesBothPanelsByTheirOffsetsAndShowsTheScreenButton()
    {
        GameObject menu = new GameObject("menu");
        menu.transform.localPosition = new Vector3(100, 50, 0);
        // m_TargetLocation acts as an offset from the start position. The menu slides from x = 100
        // by -300 to -200, and the control panel rises from 0 to 300.
        SlideTransition menuSlide = Add<SlideTransition>(menu, "m_TargetLocation", new Vector3(-300, 0, 0), "speed", 600f);
        SlideTransition controlSlide = Make<SlideTransition>(null, "m_TargetLocation", new Vector3(0, 300, 0), "speed", 600f);
        Button screen = Make<Button>();
        MobileMenuButtonsController controller = Make<MobileMenuButtonsController>(null,
            "m_MenuPanelSlideTransition", menuSlide, "m_ControlPanelSlideTransition", controlSlide, "screenButton", screen);
        StandIn.Step(0);

        controller.OpenMenu();
        Assert.True(screen.gameObject.activeSelf);
        // At 600 units per second a 300-unit slide takes 0.5 s. At 0.45 s the menu has not yet
        // arrived, and at 0.5 s it is exactly at -200.
        Run(0.45f);
        Assert.True(menu.transform.localPosition.x > -200f);
        Run(0.05f);
        Assert.Equal(-200f, menu.transform.localPosition.x, 3);
        Assert.Equal(300f, controlSlide.transform.localPosition.y, 3);

        // Closing hides the screen button and slides both panels back to their starting positions
        // in the same 0.5 s.
        controller.CloseMenu();
        Assert.False(screen.gameObject.activeSelf);
        Run(0.5f);
        Assert.Equal(100f, menu.transform.localPosition.x, 3);
        Assert.Equal(0f, controlSlide.transform.localPosition.y, 3);
    }

    [Fact]
    public void MobileMenuButtonKeepsThePressedLookOnlyWhilePressed()
    {
        Sprite normal = Resources.Load<Sprite>("normal"), pressed = Resources.Load<Sprite>("pressed");
        Image icon = Make<Image>(null, "m_Sprite", normal);
        Outline outline = Make<Outline>();
        outline.enabled = false;
        MobileMenuButton button = Make<MobileMenuButton>(null, "m_Icon", icon, "m_Outline", outline, "m_HighlightedIcon", pressed);
        StandIn.Step(0);

        // Hovering alone keeps the normal sprite. The pressed sprite and outline appear only while
        // the pointer is both down and over the button. Leaving restores the normal look, and
        // coming back while still pressed shows the pressed look again. After release, hovering
        // stays normal.
        button.OnPointerEnter(null);
        Assert.Same(normal, icon.sprite);
        button.OnPointerDown(null);
        Assert.Same(pressed, icon.sprite);
        Assert.True(outline.enabled);
        button.OnPointerExit(null);
        Assert.Same(normal, icon.sprite);
        button.OnPointerEnter(null);
        Assert.Same(pressed, icon.sprite);
        button.OnPointerUp(null);
        Assert.Same(normal, icon.sprite);
        Assert.False(outline.enabled);
        button.OnPointerEnter(null);
        Assert.Same(normal, icon.sprite);
    }

    [Fact]
    public void ToggleDropdownAndSpriteSwapFollowTheToggle()
    {
        GameObject dropdown = new GameObject("dropdown");
        Sprite on = Resources.Load<Sprite>("on"), off = Resources.Load<Sprite>("off");
        Image target = Make<Image>();
        GameObject go = new GameObject("toggle");
        // The object is inactive while the helpers are added, so their fields are set before they
        // start.
        go.SetActive(false);
        Toggle toggle = go.AddComponent<Toggle>();
        ToggleDropdown drop = Add<ToggleDropdown>(go, "m_DropDownObject", dropdown);
        ToggleSpriteSwap swap = Add<ToggleSpriteSwap>(go, "m_OnSprite", on, "m_OffSprite", off, "m_TargetImage", target);
        // Both helpers react to the same onValueChanged. SetState(true) therefore shows the
        // dropdown and swaps the target to the on sprite, and false reverses both.
        toggle.onValueChanged.AddListener(v => { drop.OnToggleChangeState(); swap.OnToggleChangeState(); });
        go.SetActive(true);
        StandIn.Step(0);

        drop.SetState(true);
        Assert.True(dropdown.activeSelf);
        Assert.Same(on, target.sprite);
        drop.SetState(false);
        Assert.False(dropdown.activeSelf);
        Assert.Same(off, target.sprite);
    }

    [Fact]
    public void LockedButtonIsDimmedAndTakesNoClicks()
    {
        CanvasGroup group = Make<CanvasGroup>();
        // The button sits under the CanvasGroup. Unity's Selectable.IsInteractable therefore
        // follows the group's interactable flag, which is why the inner Button reports locked and
        // unlocked.
        UnlockableButtonScript button = Make<UnlockableButtonScript>(group.transform, "m_CanvasGroup", group);
        Button inner = Add<Button>(button.gameObject);

        // Locked means alpha 0.25, no interaction and no raycasts. Unlocking restores alpha 1 and
        // lets the inner Button take clicks.
        button.CheckToUnlock(false);
        Assert.Equal(0.25f, group.alpha);
        Assert.False(group.interactable);
        Assert.False(group.blocksRaycasts);
        Assert.False(inner.IsInteractable());
        button.CheckToUnlock(true);
        Assert.Equal(1f, group.alpha);
        Assert.True(inner.IsInteractable());
    }

    [Fact]
    public void RelationshipThumbnailBarShowsTheSliderOnlyForAColour()
    {
        Image bar = Make<Image>();
        Slider slider = Make<Slider>();
        GameObject newText = new GameObject("new");
        Text name = Make<Text>();
        Image avatar = Make<Image>();
        RelationshipThumbnailScript thumb = Make<RelationshipThumbnailScript>(null,
            "m_Avatar", avatar, "m_NameText", name, "m_BarImage", bar, "m_SliderComponent", slider, "m_NewText", newText);

        thumb.InitiateRelationshipThumbnail(new RelationshipProfile("Hannah", Resources.Load<Sprite>("hannah"), null));
        Assert.Equal("Hannah", name.text);
        Assert.Equal("hannah", avatar.sprite.name);
        // With no colour, RefillBar hides the slider and fills the bar fully.
        thumb.RefillBar();
        Assert.False(slider.gameObject.activeSelf);
        Assert.Equal(1f, bar.fillAmount);
        // The colour string is read as RRGGBBAA. 5E gives red 94 / 255 ≈ 0.369 and FF gives alpha
        // 1. The fill takes 0.3 and the slider takes 0.5.
        thumb.RefillBar("5E0000FF", 0.3f, 0.5f);
        Assert.True(slider.gameObject.activeSelf);
        Assert.Equal(0.5f, slider.value);
        Assert.Equal(0.3f, bar.fillAmount);
        Assert.Equal(0x5E / 255f, bar.color.r, 4);
        Assert.Equal(1f, bar.color.a);
        thumb.SetNewRelationship(true);
        Assert.True(newText.activeSelf);
    }

    [Fact]
    public void EndingButtonShowsLocksAndReplaysOnlyWhenUnlocked()
    {
        Image image = Make<Image>();
        GameObject lockA = new GameObject("lockA"), lockB = new GameObject("lockB"), replay = new GameObject("replay");
        Text title = Make<Text>();
        VNEndingButton button = Make<VNEndingButton>(null, "m_EndingImage", image, "m_LockedObjects", new[] { lockA, lockB },
            "m_SceneTitle", title, "m_ReplayObject", replay);

        // Without the unlocked flag, both lock objects show, the title stays hidden and hovering
        // never reveals the replay object.
        button.InitiateEndingButton(Resources.Load<Sprite>("end"));
        Assert.True(lockA.activeSelf && lockB.activeSelf);
        Assert.False(title.gameObject.activeSelf);
        button.MouseTrigger(true);
        Assert.False(replay.activeSelf);

        // Unlocked, the locks hide and the title shows. The replay object follows MouseTrigger:
        // shown on true, hidden on false.
        button.InitiateEndingButton(Resources.Load<Sprite>("end"), true);
        Assert.False(lockA.activeSelf || lockB.activeSelf);
        Assert.True(title.gameObject.activeSelf);
        button.MouseTrigger(true);
        Assert.True(replay.activeSelf);
        button.MouseTrigger(false);
        Assert.False(replay.activeSelf);
    }

    [Fact]
    public void JournalDefaultToggleTextColourAndHeader()
    {
        GameObject bar = new GameObject("bar");
        Toggle first = Make<Toggle>(bar.transform), second = Make<Toggle>(bar.transform);
        JournalDefaultButtonScript defaults = Add<JournalDefaultButtonScript>(bar, "toggleDefault", first);
        StandIn.Step(0);
        // After the first step the default toggle is on. ToggleDefault switches it back on and the
        // other toggle off.
        Assert.True(first.isOn);
        second.isOn = true;
        defaults.ToggleDefault();
        Assert.True(first.isOn);
        Assert.False(second.isOn);

        Text text = Make<Text>();
        JournalTextColorChanger changer = Make<JournalTextColorChanger>();
        changer.text = text;
        changer.toggle = second;
        // While its toggle is off, Switcher sets red to 0.498. Once the toggle is on, it sets
        // green to 1.
        changer.Switcher();
        Assert.Equal(0.498f, text.color.r);
        second.isOn = true;
        changer.Switcher();
        Assert.Equal(1f, text.color.g);

        Text title = Make<Text>(), month = Make<Text>(), day = Make<Text>();
        GameObject marker = new GameObject("new");
        JournalTimelineHeader header = Make<JournalTimelineHeader>(null, "m_Title", title, "m_MonthText", month, "m_DayText", day, "m_NewIndicator", marker);
        header.SetTitle("Arrival");
        header.SetMonthText("MAR");
        header.SetDayText("12");
        header.SetNewIndicatorActive(false);
        Assert.Equal("Arrival MAR 12", title.text + " " + month.text + " " + day.text);
        Assert.False(marker.activeSelf);
    }

    [Fact]
    public void SpritePingPongPulsesAlphaAndScaleWithOneSine()
    {
        SpriteRenderer sprite = Make<SpriteRenderer>();
        sprite.color = new Color(1, 0.5f, 0.25f, 1);
        sprite.transform.localScale = new Vector3(2, 2, 1);
        Add<SpriteRendererPingPongAlphaScale>(sprite.gameObject, "m_SpriteRenderer", sprite, "m_Amplitude", 1f, "m_Magnitude", 1f, "m_NormalAlpha", 0.5f);
        // After π/2 seconds the sine is 1, so the scale becomes 2 + 1 = 3 and alpha 0.5, while
        // green keeps 0.5. After π seconds the sine is 0, so the scale returns to 2 and alpha to
        // 0.
        StandIn.Step(Mathf.PI / 2);
        Assert.Equal(3f, sprite.transform.localScale.x, 4);
        Assert.Equal(0.5f, sprite.color.a, 4);
        Assert.Equal(0.5f, sprite.color.g);
        StandIn.Step(Mathf.PI / 2);
        Assert.Equal(2f, sprite.transform.localScale.y, 4);
        Assert.Equal(0f, sprite.color.a, 4);
    }
}
