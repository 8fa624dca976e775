/*
 * Builds the shop's chapter list and a single bundle offer from the player's unlocked DLC, and
 * starts purchases through IAPService. Init picks the bundle product, fills bundleItem and each
 * entry of shopItems, and runs again after a successful purchase. ShopItem clicks come back
 * through PurchaseProduct, which sends one purchase at a time: the interactable flag stays false
 * until the purchase-end or purchase-failed event sets it back. Update counts down the
 * time-limited sale bundle and falls back to the regular all-chapters bundle when the time runs
 * out.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using ObriTro;

public class ShopController : MonoBehaviour
{
    [SerializeField] private ShopItem bundleItem;
    [SerializeField] private ShopItem[] shopItems;
    [SerializeField]
    private GameObject m_RestorePurchaseButton;
    /// <summary>
    /// Index i here pairs with shopItems[i] and with DLC id i + 2, so entry 0 is chapter 2.
    /// </summary>
    private string[] productIds =
    {IAPService.kChapter2Object.id, IAPService.kChapter3Object.id ,IAPService.kChapter4Object.id, IAPService.kChapter5Object.id, IAPService.kChapter6Object.id, IAPService.kChapter7Object.id};
    private bool hasBundleButton = true;
    private string bundleId;

    /// <summary>
    /// Discount window bounds and remaining time, in seconds since the Unix epoch, held as floats.
    /// </summary>
    private float startTimeEpoch;
    private float endTimeEpoch;
    private float secondsLeft;
    /// <summary>
    /// Set to false while a purchase request is pending, so further clicks are ignored.
    /// </summary>
    private bool interactable = true;
    private string discount;

    /// <summary>
    /// Handlers are added here and removed in OnDisable, so a disabled shop does not react to
    /// purchase events.
    /// </summary>
    private void OnEnable()
    {
        VNIAPLoadingScript.OnPurchaseEnd += PurchaseCompleted;
        IAPService.OnPurchaseFailed += OnPurchasedFailed;
    }

    private void OnDisable()
    {
        VNIAPLoadingScript.OnPurchaseEnd -= PurchaseCompleted;
        IAPService.OnPurchaseFailed -= OnPurchasedFailed;
    }

    /// <summary>
    /// Rebuilds every tile so the bought chapter shows as purchased. Once DLC 2 is unlocked, the
    /// main menu's shop notification is hidden.
    /// </summary>
    private void PurchaseCompleted(params object[] param)
    {
        Init();
        interactable = true;
        if (GameUtility.GetGameData().isDLCUnlocked("2"))
        {
            if (SceneStarter.Instance != null && SceneStarter.Instance.mainMenuController.ShopNotification != null)
            {
                SceneStarter.Instance.mainMenuController.ShopNotification.SetActive(false);
            }
        }
    }

    private void OnPurchasedFailed(params object[] param)
    {
        interactable = true;
    }

    void Start()
    {
        Init();
    }

    void Init()
    {
        m_RestorePurchaseButton.SetActive(false);
        bundleId = null;
        Debug.Log("Initializing Shop");

        // Bundle choice: if 2 and 3 are unlocked but 4 is not, the chapter-4-onwards bundle is
        // offered. If 2 is unlocked without 3, the chapter-3-onwards bundle is offered. If 2, 3
        // and 4 are all unlocked, bundleId stays null and the bundle is hidden. If 2 is locked,
        // the all-chapters bundle is offered.
        if (GameUtility.GetGameData().isDLCUnlocked("2"))
        {
            if (GameUtility.GetGameData().isDLCUnlocked("3"))
            {
                if (!GameUtility.GetGameData().isDLCUnlocked("4"))
                {
                    Debug.Log("Chapter 3 is unlocked, bundle button will be  Chap 4 Onwards");
                    bundleId = IAPService.kChapter4OnwardsID.id;
                }
            }
            else
            {
                Debug.Log("Chapter 2 is unlocked, bundle button will be  Chap 3 Onwards");
                bundleId = IAPService.kChapter3OnwardsID.id;
            }
        }
        else if (!GameUtility.GetGameData().isDLCUnlocked("2"))
        {
            bundleId = IAPService.kChapterAllID.id;

            // If DiscountTimer is null, startTimeEpoch keeps its current value, which is 0 before
            // any assignment.
            if (GameUtility.GetGameData().DiscountTimer != null)
            {
                startTimeEpoch = float.Parse(GameUtility.GetGameData().DiscountTimer);
            }

            // The sale lasts 24 hours from its start. Example: a start of 1000 gives an end of
            // 87400. At a current time of 4600 the sale id is picked and secondsLeft is 82800,
            // shown as 23:00:00.
            endTimeEpoch = startTimeEpoch + 24 * 3600;
            secondsLeft = endTimeEpoch - EpochTimeNow();

            if (EpochTimeNow() < endTimeEpoch && EpochTimeNow() >= startTimeEpoch)
            {
                bundleId = IAPService.kChapterAllSaleID.id;
                discount = "-35%";
            }
            else
            {
                discount = "-20%";
            }
        }

        // bundleItem.Init resets the ribbon and the time panel, so those and the texts are set
        // after that call.
        if (bundleId != null)
        {
            string title = string.Empty;
            string subtitle = string.Empty;
            ShopItem.State state = ShopItem.State.Available;
            bundleItem.gameObject.SetActive(true);
            ProductMetadata productMetadata = Service.Get<IAPService>().GetProductInfo(bundleId);
            if (bundleId == IAPService.kChapterAllSaleID.id)
            {
                title = Service.Get<LocalizationService>().GetLocalizedText("allText");
                subtitle = Service.Get<LocalizationService>().GetLocalizedText("chaptersText");
            }
            else if (bundleId == IAPService.kChapterAllID.id)
            {
                title = Service.Get<LocalizationService>().GetLocalizedText("allText");
                subtitle = Service.Get<LocalizationService>().GetLocalizedText("chaptersText");
            }
            else if (bundleId == IAPService.kChapter3OnwardsID.id)
            {
                title = Service.Get<LocalizationService>().GetLocalizedText("chapter3Text");
                subtitle = Service.Get<LocalizationService>().GetLocalizedText("onwardsText");
            }
            else if (bundleId == IAPService.kChapter4OnwardsID.id)
            {
                title = Service.Get<LocalizationService>().GetLocalizedText("chapter4Text");
                subtitle = Service.Get<LocalizationService>().GetLocalizedText("onwardsText");
            }
            bundleItem.Init(productMetadata, state, PurchaseProduct);
            bundleItem.TitleText.text = title;
            bundleItem.SubtitleText.text = subtitle;
            if (bundleId == IAPService.kChapterAllSaleID.id)
            {
                bundleItem.TimePanel.SetActive(true);
                bundleItem.RibbonObject.SetActive(true);
                bundleItem.DiscountText.text = discount;
            }
            else if (bundleId == IAPService.kChapterAllID.id)
            {
                bundleItem.RibbonObject.SetActive(true);
                bundleItem.DiscountText.text = discount;
            }
        }
        else
        {
            bundleItem.gameObject.SetActive(false);
        }
        // The first chapter not yet unlocked becomes Available, earlier ones are Purchased and
        // later ones Locked. Example: with 2 and 3 unlocked, items 0 and 1 are Purchased, item 2
        // (DLC 4) is Available and the rest are Locked.
        bool isCurrent = true;
        for (int i = 0; i < shopItems.Length; i++)
        {
            ProductMetadata productMetadata = Service.Get<IAPService>().GetProductInfo(productIds[i]);
            ShopItem.State state;

            if (isCurrent)
            {
                state = ShopItem.State.Purchased;
                
            }
            else
            {
                state = ShopItem.State.Locked;

            }
            if (isCurrent)
            {
                if (!GameUtility.GetGameData().isDLCUnlocked((i + 2).ToString()))
                {
                    state = ShopItem.State.Available;
                    isCurrent = false;
                }
            }
            Debug.Log(i);
            shopItems[i].Init(productMetadata, state, PurchaseProduct);
        }
    }

    public void RestorePurchase()
    {
        Service.Get<IAPService>().RestorePurchases();
    }

    /// <summary>
    /// param[0] is the clicked tile, as passed by ShopItem.OnClick. Any exception from the cast or
    /// from starting the purchase is caught and dropped, which leaves interactable unchanged.
    /// </summary>
    void PurchaseProduct(params object[] param)
    {
        if (!interactable)
        {
            return;
        }
        try
        {
            ShopItem shopItem = (ShopItem)param[0];
            if (shopItem == bundleItem)
            {
                Service.Get<IAPService>().BuyProductID(bundleId);
                interactable = false;
                return;
            }
            for (int i = 0; i < shopItems.Length; i++)
            {
                if (shopItems[i] == shopItem)
                {
                    Debug.Log("Product ID: " + productIds[i]);
                    Service.Get<IAPService>().BuyProductID(productIds[i]);
                    interactable = false;
                    return;
                }
            }
        }
        catch
        {

        }
    }

    float EpochTimeNow()
    {
        System.DateTime epochStart = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
        return (float)(System.DateTime.UtcNow - epochStart).TotalSeconds;
    }

    /// <summary>
    /// Example: 3725 seconds gives 01:02:05. Hours are not capped at 24.
    /// </summary>
    string TimerString(int totalSeconds)
    {
        int hours = totalSeconds / 3600;
        int minutes = totalSeconds % 3600 / 60;
        int seconds = totalSeconds % 3600 % 60;

        return string.Format("{0:D2}:{1:D2}:{2:D2}", hours, minutes, seconds);
    }

    void Update()
    {
        // timer
        if (bundleId == IAPService.kChapterAllSaleID.id)
        {
            // While the sale bundle is shown, secondsLeft goes down by the frame time each frame.
            if (secondsLeft > 0)
            {
                bundleItem.TimerText.text = TimerString((int)secondsLeft);
                secondsLeft -= Time.deltaTime;
            }
            else
            {
                // When the time runs out, the bundle switches to the regular all-chapters product.
                // Init hides the ribbon, so the ribbon is turned back on with the regular
                // discount; the title keys are the same for both bundles.
                bundleId = IAPService.kChapterAllID.id;
                ProductMetadata productMetadata = Service.Get<IAPService>().GetProductInfo(bundleId);
                bundleItem.Init(productMetadata, ShopItem.State.Available, PurchaseProduct);
                bundleItem.RibbonObject.SetActive(true);
                bundleItem.DiscountText.text = "-20%";
            }
        }
        // Escape closes the topmost popup only when no VNManager instance exists.
        if (VNManager.Instance == null && Input.GetKeyDown(KeyCode.Escape))
        {
            Service.Get<PopupService>().CloseTopestPopup();
        }
    }
    
    public void Close()
    {
        Service.Get<PopupService>().CloseTopestPopup();
        Service.Get<SoundService>().PlayOneShot("MouseButtonClick");
    }

    /// <summary>
    /// Rebuilds the shop in the same way as PurchaseCompleted, but leaves interactable as it is.
    /// </summary>
    public virtual void OnPurchaseComplete(params object[] param)
    {
        Init();
    }
}
