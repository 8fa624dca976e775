/*
 * Follows in-app purchases from the store through the receipt check to the chapter download.
 * StandIn.ApprovedPurchases decides whether the store call succeeds and InternetReachability
 * switches the connection off. GameServer on a loopback port accepts or refuses receipts and
 * serves chapter files, while SetFreeServerPort alone points the game at a port where nothing
 * listens. Results are read from the receipt kept in GameData, the unlocked chapters, the popups'
 * messages and the files VNDLCDownloadScript writes.
 */
using System.IO;
using ObriTro;
using UnityEngine;

public class PurchaseTests : SceneTest
{
    [Fact]
    public void UnpaidPurchaseFailsAndAPaidOneLeavesItsReceiptAndOpensTheLoadingPopup()
    {
        PurchasePrefabs();
        StandIn.InternetReachability = NetworkReachability.NotReachable;
        object[] failed = null;
        IAPService.OnPurchaseFailed = p => failed = p;
        Service.Get<IAPService>().BuyProductID("chap2");
        StandIn.Step(0.02f);
        Assert.Equal("chap2", failed[0]);
        // The failed purchase leaves no receipt and opens no loading popup.
        Assert.Null(GameUtility.GetGameData().GetUnprocessedReceipt());
        Assert.Null(GameObject.Find("IAPLoadingCanvas(Clone)"));

        StandIn.ApprovedPurchases.Add("chap2");
        Service.Get<IAPService>().BuyProductID("chap2");
        StandIn.Step(0.02f);
        // The paid purchase keeps its receipt unprocessed, because no server has confirmed it.
        Assert.Equal("chap2", GameUtility.GetGameData().GetUnprocessedReceipt().productid);
        Assert.NotNull(GameObject.Find("IAPLoadingCanvas(Clone)"));
        Assert.Equal("$2.99", Service.Get<IAPService>().GetProductInfo("chap2").localizedPriceString);
    }

    [Fact]
    public void AcceptedReceiptUnlocksTheChapterThenOffersTheDownload()
    {
        PurchasePrefabs();
        GameServer server = StartServer(true);
        bool ended = false;
        VNIAPLoadingScript.OnPurchaseEnd = p => ended = true;
        StandIn.ApprovedPurchases.Add("chap3onwards");
        Service.Get<IAPService>().BuyProductID("chap3onwards");

        // RunUntil keeps stepping frames, with a 2 ms sleep between them, until the server's
        // answer shows a notification, and it throws after 15 seconds.
        RunUntil(() => Popup("NotificationCanvas") != null);
        server.Stop();
        GameData data = GameUtility.GetGameData();
        // The bundle product unlocks chapters 3 to 7, clears the receipt and leaves a session
        // token and player key behind.
        Assert.Equal(new[] { "3", "4", "5", "6", "7" }, data.unlockedChapters);
        Assert.Null(data.GetUnprocessedReceipt());
        Assert.NotNull(GameUtility.GetGameStateManager().m_GB_DEFAULT.session_token);
        Assert.NotNull(data.playerKey);
        Assert.False(GameObject.Find("IAPLoadingCanvas(Clone)").transform.Find("Waiting").gameObject.activeSelf);
        Assert.Equal("Purchase successful!", Message("NotificationCanvas"));

        Popup("NotificationCanvas").Yes();
        // Yes on the success notice leads to the download offer, and Cancel declines it, ends the
        // purchase and closes the loading popup.
        Assert.Equal("Download the content you unlocked?", Message("ConfirmationCanvas"));
        Popup().Cancel();
        Assert.True(ended);
        Assert.Null(GameObject.Find("IAPLoadingCanvas(Clone)"));
    }

    [Fact]
    public void RefusedReceiptServerErrorAndNoInternetEachTellThePlayer()
    {
        PurchasePrefabs();
        GameServer server = StartServer(false);
        StandIn.ApprovedPurchases.Add("chap2");
        Service.Get<IAPService>().BuyProductID("chap2");
        RunUntil(() => Popup("NotificationCanvas") != null);
        Assert.Equal("The purchase could not be verified.", Message("NotificationCanvas"));
        // A refused receipt is dropped and nothing unlocks.
        Assert.Null(GameUtility.GetGameData().GetUnprocessedReceipt());
        Assert.Empty(GameUtility.GetGameData().unlockedChapters);
        Popup("NotificationCanvas").Yes();
        Assert.Null(GameObject.Find("IAPLoadingCanvas(Clone)"));
        server.Stop();

        // A port is chosen but nothing listens on it, so the request fails and the receipt is kept
        // for another try.
        SetFreeServerPort();
        GameUtility.GetGameStateManager().m_GB_DEFAULT.session_token = null;
        StandIn.ApprovedPurchases.Add("chap2");
        Service.Get<IAPService>().BuyProductID("chap2");
        RunUntil(() => Popup("NotificationCanvas") != null);
        Assert.Equal("Something went wrong. Please try again.", Message("NotificationCanvas"));
        Assert.NotNull(GameUtility.GetGameData().GetUnprocessedReceipt());

        StandIn.InternetReachability = NetworkReachability.NotReachable;
        // With the connection off, Yes is expected to end in the no-internet message.
        Popup("NotificationCanvas").Yes();
        Assert.Equal("No internet connection. Please try again.", Message("NotificationCanvas"));
    }

    [Fact]
    public void DownloadFetchesEachUnlockedChapterOnceAndAgainOnUpdate()
    {
        PurchasePrefabs();
        GameUtility.GetGameData().unlockedChapters.AddRange(new[] { "2", "3", "5" });
        StandIn.InternetReachability = NetworkReachability.NotReachable;
        // With no connection the download stops at once with the no-internet message.
        Service.Get<PopupService>().ShowDLCDownloadCanvas().Init(4, false);
        StandIn.Step(0.02f);
        Assert.Equal("No internet connection. Please try again.", Message("NotificationCanvas"));
        StandIn.InternetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        int port = SetFreeServerPort();
        Popup("NotificationCanvas").Yes();
        RunUntil(() => Popup("NotificationCanvas") != null);
        Assert.Equal("Something went wrong. Please try again.", Message("NotificationCanvas"));
        Assert.NotNull(GameObject.Find("DLCDownloadCanvas(Clone)"));
        // The server now starts on the port the failed attempt used, and Yes tries again.
        GameServer server = StartServer(true, port);
        Popup("NotificationCanvas").Yes();
        RunUntil(() => GameObject.Find("DLCDownloadCanvas(Clone)") == null);
        Assert.Equal("<VNChapter number=\"3\" />", File.ReadAllText(VNDLCDownloadScript.ChapterFile(3)));
        Assert.True(File.Exists(VNDLCDownloadScript.ChapterFile(2)));
        // Chapters 2 and 3 are written, while 4, which is not unlocked, and 5 are expected to be
        // absent.
        Assert.False(File.Exists(VNDLCDownloadScript.ChapterFile(4)) || File.Exists(VNDLCDownloadScript.ChapterFile(5)));

        File.WriteAllText(VNDLCDownloadScript.ChapterFile(2), "old");
        Service.Get<PopupService>().ShowDLCDownloadCanvas().Init(4, false);
        RunUntil(() => GameObject.Find("DLCDownloadCanvas(Clone)") == null);
        // With false as the second argument an existing file is kept as it is.
        Assert.Equal("old", File.ReadAllText(VNDLCDownloadScript.ChapterFile(2)));

        Service.Get<PopupService>().ShowDLCDownloadCanvas().Init(4, true);
        RunUntil(() => GameObject.Find("DLCDownloadCanvas(Clone)") == null);
        server.Stop();
        // With true the chapter is fetched again and overwrites the old file.
        Assert.Equal("<VNChapter number=\"2\" />", File.ReadAllText(VNDLCDownloadScript.ChapterFile(2)));
    }
}
