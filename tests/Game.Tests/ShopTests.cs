/*
 * Tests the shop popup, its sale timer, purchases made from it, the end-of-chapter offer and the
 * promotional banner. ShowShop and EndShop register prefabs whose serialized views and texts are
 * all built in code. SaleStartedSecondsAgo writes GameData.DiscountTimer so that a sale appears to
 * have begun that many seconds before now. Purchases go through the same store, server and popup
 * flow as the purchase tests. The checks read prices, discounts, titles and timer texts, along
 * with the chapter number and the loaded scene once an offer is bought.
 */
using System;
using ObriTro;
using UnityEngine;
using UnityEngine.UI;

public class ShopTests : SceneTest
{
    private static string SaleStartedSecondsAgo(double seconds)
    {
        // Gives seconds since the Unix epoch less the given amount, written with the invariant
        // culture so the decimal point does not depend on the machine's locale.
        return ((DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds - seconds).ToString(System.Globalization.CultureInfo.InvariantCulture);
    }

    private static ShopItem Item(Transform parent)
    {
        ShopItem item = Make<ShopItem>(parent);
        foreach (string text in new[] { "m_TitleText", "m_SubtitleText", "m_DiscountText", "m_PriceText", "m_OriginalPriceText", "m_TimerText" })
            Set(item, text, Make<Text>(item.transform));
        foreach (string view in new[] { "m_RibbonObject", "m_ItemDetailsPanel", "m_LockedCover", "m_TimePanel" })
            Set(item, view, Child(item.transform, view));
        Set(item, "m_Button", Make<Button>(item.transform));
        return item;
    }

    private static ShopController ShowShop()
    {
        GameObject prefab = StandIn.Prefab("Popups/ShopCanvas");
        ShopItem[] items = new ShopItem[6];
        // Six chapter items plus one bundle item, all under the prefab, so each shown shop gets
        // its own copies.
        for (int i = 0; i < 6; i++) items[i] = Item(prefab.transform);
        Add<ShopController>(prefab, "bundleItem", Item(prefab.transform), "shopItems", items, "m_RestorePurchaseButton", Child(prefab.transform));
        Service.Get<PopupService>().ShowShopCanvas();
        StandIn.Step(0.02f);
        // The test reads the shown copy, not the prefab.
        return GameObject.Find("ShopCanvas(Clone)").GetComponent<ShopController>();
    }

    private static ShopItem Bundle(ShopController shop) { return Get<ShopItem>(shop, "bundleItem"); }
    private static ShopItem[] Items(ShopController shop) { return Get<ShopItem[]>(shop, "shopItems"); }

    [Fact]
    public void ShopOffersTheBundleThatFitsWhatIsOwned()
    {
        ShopController shop = ShowShop();
        // With nothing owned the bundle covers every chapter, and the figures fit six chapters at
        // 2.99, which is 17.94, less 20%, which is 14.352, shown as $14.35.
        Assert.Equal("ALL CHAPTERS -20% $14.35", Bundle(shop).TitleText.text + " " + Bundle(shop).SubtitleText.text + " " + Bundle(shop).DiscountText.text + " " + Bundle(shop).PriceText.text);
        Assert.Equal("$2.99", Items(shop)[0].PriceText.text);
        Assert.True(Items(shop)[1].LockedCover.activeSelf);
        Assert.True(Items(shop)[5].LockedCover.activeSelf);
        // Closing all popups lets the next ShowShop find a fresh copy by name.
        Service.Get<PopupService>().CloseAllPopups();

        GameUtility.GetGameData().unlockedChapters.Add("2");
        shop = ShowShop();
        // With chapter 2 owned the bundle starts at chapter 3, and five chapters at 2.99, which is
        // 14.95, less 20% give 11.96; the ribbon is expected to be hidden here.
        Assert.Equal("Chapter 3 ONWARDS $11.96", Bundle(shop).TitleText.text + " " + Bundle(shop).SubtitleText.text + " " + Bundle(shop).PriceText.text);
        Assert.False(Bundle(shop).RibbonObject.activeSelf);
        Assert.Equal("PURCHASED", Items(shop)[0].PriceText.text);
        Assert.Equal("$2.99", Items(shop)[1].PriceText.text);
        Service.Get<PopupService>().CloseAllPopups();

        GameUtility.GetGameData().unlockedChapters.Add("3");
        shop = ShowShop();
        // Four chapters remain: 11.96 before the 20% off and 9.568 after, expected as $9.56.
        Assert.Equal("Chapter 4 ONWARDS $9.56", Bundle(shop).TitleText.text + " " + Bundle(shop).SubtitleText.text + " " + Bundle(shop).PriceText.text);
        Service.Get<PopupService>().CloseAllPopups();

        GameUtility.GetGameData().unlockedChapters.Add("4");
        // With chapters 2 to 4 owned no bundle is offered and its item is hidden.
        Assert.False(Bundle(ShowShop()).gameObject.activeSelf);
    }

    [Fact]
    public void ShopSaleShowsItsTimerAndFallsBackAtZero()
    {
        // 86400 is a day in seconds, so starting the sale 1800 seconds short of a day ago leaves
        // half an hour and the timer begins "00:".
        GameUtility.GetGameData().DiscountTimer = SaleStartedSecondsAgo(86400 - 1800);
        ShopItem bundle = Bundle(ShowShop());
        StandIn.Step(0.02f);
        // The sale discount is 35%: 17.94 times 0.65 is 11.661, shown as $11.66.
        Assert.Equal("-35% $11.66", bundle.DiscountText.text + " " + bundle.PriceText.text);
        Assert.True(bundle.TimePanel.activeSelf);
        Assert.StartsWith("00:", bundle.TimerText.text);
        // A 2100-second frame passes the 1800 seconds that remain, and the next frame shows the
        // normal 20% offer with the timer panel hidden.
        StandIn.Step(2100f);
        StandIn.Step(0.02f);
        Assert.Equal("-20% $14.35", bundle.DiscountText.text + " " + bundle.PriceText.text);
        Assert.False(bundle.TimePanel.activeSelf);
    }

    [Fact]
    public void ShopPurchaseFailsUnpaidThenGoesThroughTheServerAndRestores()
    {
        PurchasePrefabs();
        GameObject notification = new GameObject("ShopNotification");
        // The menu and SceneStarter exist so the test can see the shop notification hidden after a
        // purchase.
        MainMenuController menu = Make<MainMenuController>(null, "m_ShopNotification", notification, "m_VersionInfo", Make<Text>());
        Make<SceneStarter>(null, "mainMenuController", menu);
        ShopController shop = ShowShop();
        // With no server and no approved purchase, the click ends without a loading popup.
        Items(shop)[0].OnClick();
        StandIn.Step(0.02f);
        Assert.Null(GameObject.Find("IAPLoadingCanvas(Clone)"));

        GameServer server = StartServer(true);
        StandIn.ApprovedPurchases.Add("chap2");
        Items(shop)[0].OnClick();
        RunUntil(() => Popup("NotificationCanvas") != null);
        // Yes closes the success notice and Cancel declines the download offer that follows it.
        Popup("NotificationCanvas").Yes();
        Popup().Cancel();
        Assert.Equal("PURCHASED", Items(shop)[0].PriceText.text);
        Assert.Equal("$2.99", Items(shop)[1].PriceText.text);
        Assert.False(notification.activeSelf);
        StandIn.ApprovedPurchases.Add("chap3");
        Items(shop)[1].OnClick();
        RunUntil(() => Popup("NotificationCanvas") != null);
        Popup("NotificationCanvas").Yes();
        Popup().Cancel();

        // Clearing the unlocked chapters before the restore shows that the restore rebuilds them.
        GameUtility.GetGameData().unlockedChapters.Clear();
        shop.RestorePurchase();
        StandIn.Step(0.02f);
        // The restore first leaves chap2's receipt unprocessed, and the server's answer then
        // unlocks both bought chapters and clears it.
        Assert.Equal("chap2", GameUtility.GetGameData().GetUnprocessedReceipt().productid);
        RunUntil(() => Popup("NotificationCanvas") != null);
        server.Stop();
        Assert.Equal(new[] { "2", "3" }, GameUtility.GetGameData().unlockedChapters);
        Assert.Null(GameUtility.GetGameData().GetUnprocessedReceipt());
        Popup("NotificationCanvas").Yes();
        Popup().Cancel();
        Assert.Null(GameObject.Find("IAPLoadingCanvas(Clone)"));

        shop.Close();
        Assert.Null(GameObject.Find("ShopCanvas(Clone)"));
        // Closing the shop plays the click sound last.
        Assert.Equal("MouseButtonClick", StandIn.Played[StandIn.Played.Count - 1]);
    }

    /// <summary>The end-of-chapter offer's prefab: the offer on its root, its contents fading under it.</summary>
    private static EndChapterShopController EndShop()
    {
        GameObject prefab = StandIn.Prefab("EndChapterShop");
        CanvasGroup contents = Make<CanvasGroup>(prefab.transform);
        // The fade stays disabled until the controller fades the contents.
        Add<TweenFade>(contents.gameObject, "m_Enabled", false);
        EndChapterShopController shop = Add<EndChapterShopController>(prefab, "m_Contents", contents.GetComponent<TweenFade>(),
            "m_Chapters", new[] { Make<Text>(prefab.transform), Make<Text>(prefab.transform) }, "m_CharacterSprites", new Sprite[6], "m_BGSprites", new Sprite[2],
            "m_BundleArea", Child(prefab.transform, "bundle"), "m_ChapterDetailsRectTransform", contents.transform);
        foreach (string view in new[] { "m_Ribbon", "m_TimeContainer" }) Set(shop, view, Child(shop.transform, view));
        foreach (string text in new[] { "m_DiscountText", "m_ChapterNumber", "m_ChapterName", "m_ChapterPrice", "m_BundleOriginalPrice", "m_BundleName", "m_BundlePrice", "m_Timer" })
            Set(shop, text, Make<Text>(shop.transform));
        Set(shop, "m_CharacterImage", Make<Image>(shop.transform), "m_Background", Make<Image>(shop.transform));
        return shop;
    }

    private static EndChapterShopController Offer()
    {
        GameObject offer = GameObject.Find("EndChapterShop(Clone)");
        return offer == null ? null : offer.GetComponent<EndChapterShopController>();
    }

    private static string Shown(EndChapterShopController shop, params string[] texts)
    {
        string shown = "";
        foreach (string text in texts) shown += Get<Text>(shop, text).text + "|";
        return shown;
    }

    [Fact]
    public void EndOfChapterShopOffersTheChapterAndItsBundle()
    {
        // The offer is used as an instantiated copy rather than as the prefab itself.
        EndChapterShopController shop = UnityEngine.Object.Instantiate(EndShop());
        Text[] chapters = Get<Text[]>(shop, "m_Chapters");
        shop.Init("3");
        Assert.Equal("Chapter 3|Zachary|$2.99|Chapter 3 Onwards|$11.96|", Shown(shop, "m_ChapterNumber", "m_ChapterName", "m_ChapterPrice", "m_BundleName", "m_BundlePrice"));
        // The two chapter labels are expected in different colours, with red channels of 0.549 and
        // 1.
        Assert.Equal(0.549f, chapters[0].color.r);
        Assert.Equal(1f, chapters[1].color.r);

        GameUtility.GetGameData().DiscountTimer = SaleStartedSecondsAgo(600);
        shop.Init("2");
        // Ten minutes into a sale, the bundle from chapter 2 shows its full price of 17.94 next to
        // 11.66 at 35% off.
        Assert.Equal("-35%|$17.94|$11.66|", Shown(shop, "m_DiscountText", "m_BundleOriginalPrice", "m_BundlePrice"));
    }

    [Fact]
    public void ChapterEndOffersTheLockedChapterAndMovesOnOnlyOnceItIsBought()
    {
        PurchasePrefabs();
        VNManager vn = Make<VNManager>(null, "m_PopupScreens", new GameObject[0], "m_EndChapterShop", EndShop());
        GamePlayer player = GameUtility.GetGamePlayer();
        player.currentChapter = 3;
        StandIn.InternetReachability = NetworkReachability.NotReachable;
        // Leaving chapter 3 without chapter 4 and without a connection brings the no-internet
        // notice first, and Yes then shows the offer for chapter 4 while the current chapter stays
        // 3.
        vn.handleNextChapter();
        Assert.Equal("No internet connection. Please try again.", Message("NotificationCanvas"));
        StandIn.InternetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Popup("NotificationCanvas").Yes();
        EndChapterShopController shop = Offer();
        Assert.Equal("Chapter 4|Marianne|Chapter 4 Onwards|", Shown(shop, "m_ChapterNumber", "m_ChapterName", "m_BundleName"));
        Assert.Equal(3, player.currentChapter);

        int port = SetFreeServerPort();
        // This server refuses receipts, so the purchase fails verification and Yes on the notice
        // leads to the offer fading out.
        GameServer server = StartServer(false, port);
        StandIn.ApprovedPurchases.Add("chap4");
        shop.OnBuyChapterClick();
        RunUntil(() => Popup("NotificationCanvas") != null);
        Popup("NotificationCanvas").Yes();
        CanvasGroup contents = shop.GetComponentInChildren<CanvasGroup>();
        Run(0.5f);
        // Run(0.5f) is ten frames, after which the contents' alpha is about 0.5.
        Assert.Equal(0.5f, contents.alpha, 1);
        Run(0.6f);
        // Unity's == reports a destroyed object as null, which Assert.Null would not detect; the
        // chapter stays unchanged and no scene is loaded.
        Assert.True(shop == null);
        Assert.Equal(3, player.currentChapter);
        Assert.Equal("", StandIn.LoadedScene);
        server.Stop();

        server = StartServer(true, port);
        StandIn.ApprovedPurchases.Add("chap4");
        // Offer finds the offer that is shown again after the refusal.
        Offer().OnBuyChapterClick();
        RunUntil(() => Popup("NotificationCanvas") != null);
        // The first attempt against the restarted server is expected to report an error, and Yes
        // retries until the success notice appears.
        Assert.Equal("Something went wrong. Please try again.", Message("NotificationCanvas"));
        Popup("NotificationCanvas").Yes();
        RunUntil(() => Message("NotificationCanvas") == "Purchase successful!");
        server.Stop();
        Popup("NotificationCanvas").Yes();
        Popup().Cancel();
        // Once the download offer is declined, 22 frames of 0.05 seconds let the offer close, move
        // the player to chapter 4 and load VNScene.
        Run(1.1f);
        Assert.Equal(4, player.currentChapter);
        Assert.Equal("VNScene", StandIn.LoadedScene);
        Assert.Null(Offer());
    }

    private static PromotionalBannerController Banner(Text[] texts)
    {
        return Make<PromotionalBannerController>(null, "m_Price", texts[0], "m_OriginalPrice", texts[1], "m_Discount", texts[2], "m_Timer", texts[3]);
    }

    [Fact]
    public void BannerShowsTheSaleUntilItEndsOrCloses()
    {
        Text[] texts = { Make<Text>(), Make<Text>(), Make<Text>(), Make<Text>() };
        // 600 seconds are left of the day-long sale, and two frames let the banner start and fill
        // its texts.
        GameUtility.GetGameData().DiscountTimer = SaleStartedSecondsAgo(86400 - 600);
        PromotionalBannerController banner = Banner(texts);
        StandIn.Step(0.02f);
        StandIn.Step(0.02f);
        Assert.Equal("$11.66 $17.94 -35%*", texts[0].text + " " + texts[1].text + " " + texts[2].text);
        Assert.StartsWith("00:", texts[3].text);
        // A 1000-second frame passes the end of the sale, and the banner hides itself.
        StandIn.Step(1000f);
        Assert.False(banner.gameObject.activeSelf);

        bool called = false;
        banner = Banner(texts);
        banner.AddCallback(p => called = true);
        // Close runs the added callback and destroys the banner.
        banner.Close();
        Assert.True(called);
        Assert.True(banner == null);

        GameObject notification = new GameObject("ShopNotification");
        Make<SceneStarter>(null, "mainMenuController", Make<MainMenuController>(null, "m_ShopNotification", notification));
        banner = Banner(texts);
        // Invoking OnPurchaseEnd directly hides both the menu's shop notification and the banner.
        VNIAPLoadingScript.OnPurchaseEnd();
        Assert.False(notification.activeSelf);
        Assert.False(banner.gameObject.activeSelf);
    }
}
