/*
 * Shows the end-of-chapter purchase screen for the next chapter and, for ids "2" to "4", a bundle
 * offer, then buys the chosen product through IAPService. Init checks reachability and either
 * builds the UI from store metadata or shows a retry popup that calls Init again with the stored
 * id. InitUI sets productId, chapterId and the bundle kind, which the buy handlers and Update read
 * later. For the all-chapters bundle, a 24-hour sale window read from the saved DiscountTimer
 * picks the sale product and starts a countdown. A purchase locks both buy buttons until the
 * failure event unlocks them, or until the completion event fades the screen out, advances the
 * story and destroys the object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using UnityExtensions;
using ObriTro;

public class EndChapterShopController : MonoBehaviour {
    /// <summary>
    /// Selects which bundle offer appears next to the single chapter; None hides the bundle area in
    /// InitUI and skips the bundle price lookup.
    /// </summary>
    private enum ChapterBundle {
        None,
        AllChapters,
        Chapter3Onwards,
        Chapter4Onwards,
    }

    [SerializeField] private GameObject m_Ribbon;
    [SerializeField] private GameObject m_BundleArea;
    [SerializeField] private GameObject m_TimeContainer;
    [SerializeField] private Image m_CharacterImage;
    [SerializeField] private Image m_Background;
    [SerializeField] private Text m_DiscountText;
    [SerializeField] private Text m_ChapterNumber;
    [SerializeField] private Text m_ChapterName;
    [SerializeField] private Text m_ChapterPrice;
    [SerializeField] private Text m_BundleOriginalPrice;
    [SerializeField] private Text m_BundleName;
    [SerializeField] private Text m_BundlePrice;
    [SerializeField] private Text m_Timer;
    [SerializeField] private Button m_BuyChapterButton;
    [SerializeField] private Button m_BuyAllChaptersButton;
    [SerializeField] private RectTransform m_ChapterDetailsRectTransform;
    [SerializeField] private Text[] m_Chapters;
    [SerializeField] private Sprite[] m_CharacterSprites;
    [SerializeField] private Sprite[] m_BGSprites;
    [SerializeField] private TweenFade m_Contents;

    /// <summary>
    /// Sale window bounds in Unix seconds; endTimeEpoch is always startTimeEpoch plus 86400 (24
    /// hours), and secondsLeft counts down toward it in Update.
    /// </summary>
    private float startTimeEpoch;
    private float endTimeEpoch;
    private float secondsLeft;

    private string chapterId;
    /// <summary>
    /// Stored so HandleRetry can run Init again with the same argument.
    /// </summary>
    private string requestedChapterId;
    private string bundleId;
    /// <summary>
    /// Product id that OnBuyChapterClick passes to BuyProductID, built in InitUI as "chap" plus the
    /// chapter number, e.g. "chap3".
    /// </summary>
    private string productId;
    private ChapterBundle chapterBundle;

    private bool hasDiscount = false;
    /// <summary>
    /// Cleared when a purchase starts, so repeated taps on either button send only one request;
    /// only the purchase-failed event sets it again.
    /// </summary>
    private bool interactable = true;

    private ProductMetadata chapterProductMetadata;
    private ProductMetadata bundleProductMetadata;


    /// <summary>
    /// Handlers are tied to the enabled state, so a disabled or destroyed shop receives no purchase
    /// results.
    /// </summary>
    private void OnEnable()
    {
        VNIAPLoadingScript.OnPurchaseEnd += OnPurchaseComplete;
        IAPService.OnPurchaseFailed += OnPurchasedFailed;
    }

    private void OnDisable()
    {
        VNIAPLoadingScript.OnPurchaseEnd -= OnPurchaseComplete;
        IAPService.OnPurchaseFailed -= OnPurchasedFailed;
    }

    // Start is called before the first frame update
    void Start() {

    }


    // Update is called once per frame
    void Update() {
        // Runs only while the sale countdown is live; secondsLeft is set from wall-clock time in
        // InitUI and then reduced by frame time.
        if (hasDiscount) {
            secondsLeft -= Time.deltaTime;
            if (secondsLeft > 0) {
                m_Timer.text = TimerString((int)secondsLeft);
            } else {
                m_TimeContainer.gameObject.SetActive(false);
                bundleId = IAPService.kChapterAllID.id;
                hasDiscount = false;
            }
        }
    }

    public void Init(string p_chapterId) {

        // With no network the retry popup shows instead of the shop; retry calls Init again with
        // the same chapter number.
        requestedChapterId = p_chapterId;
        if (Application.internetReachability == NetworkReachability.NotReachable) {
            HandleRetry();
        }
        else {
            InitUI(p_chapterId);
        }
    }

    private void InitUI(string chapterId) {

        m_TimeContainer.gameObject.SetActive(false);

        int charaSpriteId = 0;
        string charaChapter = "";
        string charaName = "";

        // The switch below appends the chapter number; an id outside "2" to "7" leaves it as
        // "chap" and leaves chapterId and chapterBundle unchanged.
        productId = "chap";

        switch (chapterId) {
            case "2":
                charaSpriteId = 0;
                charaChapter = Service.Get<LocalizationService>().GetLocalizedText("chapter1Text");
                charaName = Service.Get<LocalizationService>().GetLocalizedText("hannahText");
                this.chapterId = IAPService.kChapter2Object.id;
                chapterBundle = ChapterBundle.AllChapters;
                productId += "2";
                break;

            case "3":
                charaSpriteId = 1;
                charaChapter = Service.Get<LocalizationService>().GetLocalizedText("chapter3Text");
                charaName = Service.Get<LocalizationService>().GetLocalizedText("zacharyText");
                this.chapterId = IAPService.kChapter3Object.id;
                chapterBundle = ChapterBundle.Chapter3Onwards;
                productId += "3";
                break;

            case "4":
                charaSpriteId = 2;
                charaChapter = Service.Get<LocalizationService>().GetLocalizedText("chapter4Text");
                charaName = Service.Get<LocalizationService>().GetLocalizedText("marianneText");
                this.chapterId = IAPService.kChapter4Object.id;
                chapterBundle = ChapterBundle.Chapter4Onwards;
                productId += "4";
                break;

            // Chapters 5 to 7 do not set chapterBundle, so on a fresh instance it keeps its
            // default None and only the single chapter is offered.
            case "5":
                charaSpriteId = 3;
                charaChapter = Service.Get<LocalizationService>().GetLocalizedText("chapter5Text");
                charaName = Service.Get<LocalizationService>().GetLocalizedText("rebeccaText");
                this.chapterId = IAPService.kChapter5Object.id;
                productId += "5";
                break;

            case "6":
                charaSpriteId = 4;
                charaChapter = Service.Get<LocalizationService>().GetLocalizedText("chapter6Text");
                charaName = Service.Get<LocalizationService>().GetLocalizedText("ashtonText");
                this.chapterId = IAPService.kChapter6Object.id;
                productId += "6";
                break;

            case "7":
                charaSpriteId = 5;
                charaChapter = Service.Get<LocalizationService>().GetLocalizedText("chapter7Text");
                charaName = Service.Get<LocalizationService>().GetLocalizedText("lukeText");
                this.chapterId = IAPService.kChapter7Object.id;
                productId += "7";
                break;
        }

        // Fetched before the bundle switch because the bundle's original price is derived from
        // this chapter's price.
        chapterProductMetadata = Service.Get<IAPService>().GetProductInfo(productId);

        // Missing metadata is handled like a lost connection: the retry popup appears and the
        // screen stays unfilled.
        if (chapterProductMetadata == null) {
            HandleRetry();
            return;
        }


        switch (chapterBundle) {
            case ChapterBundle.None:
                m_Background.sprite = m_BGSprites[1];
                m_ChapterDetailsRectTransform.localScale = new Vector3(1.2f, 1.2f, 1f);
                m_BundleArea.SetActive(false);
                break;
            case ChapterBundle.AllChapters:
                m_BundleName.text = Service.Get<LocalizationService>().GetLocalizedText("allChaptersText");
                if (GameUtility.GetGameData().DiscountTimer != null) {
                    // Without a saved DiscountTimer, startTimeEpoch stays 0, the window ends at
                    // 86400, and the sale branch below is not taken for any current date.
                    startTimeEpoch = float.Parse(GameUtility.GetGameData().DiscountTimer);
                }
                endTimeEpoch = startTimeEpoch + 86400;
                secondsLeft = endTimeEpoch - EpochTimeNow();

                // The sale applies only inside [start, start + 86400). Example: start 1000 and now
                // 50000 give secondsLeft 37400, and the countdown shows 10:23:20.
                if (EpochTimeNow() < endTimeEpoch && EpochTimeNow() >= startTimeEpoch) {
                    hasDiscount = true;
                    m_Ribbon.gameObject.SetActive(true);
                    m_DiscountText.text = "-35%";
                    bundleId = IAPService.kChapterAllSaleID.id;

                    m_TimeContainer.gameObject.SetActive(true);
                    // The original price text is the first character of the store price string
                    // followed by six times the chapter's numeric price, e.g. a "$2.99" chapter
                    // gives "$17.94".
                    m_BundleOriginalPrice.text = chapterProductMetadata.localizedPriceString.Substring(0, 1) + (chapterProductMetadata.localizedPrice * 6).ToString();

                }
                else {
                    // Outside the window the ribbon still shows, but with the regular bundle
                    // product and no countdown.
                    hasDiscount = false;
                    m_Ribbon.gameObject.SetActive(true);
                    m_DiscountText.text = "-20%";
                    bundleId = IAPService.kChapterAllID.id;
                    m_BundleOriginalPrice.text = chapterProductMetadata.localizedPriceString.Substring(0, 1) + (chapterProductMetadata.localizedPrice * 6).ToString();
                }
                break;
            case ChapterBundle.Chapter3Onwards:
                m_BundleName.text = Service.Get<LocalizationService>().GetLocalizedText("chapter3OnwardsText");
                m_Ribbon.gameObject.SetActive(false);
                m_BundleOriginalPrice.gameObject.SetActive(false);
                bundleId = IAPService.kChapter3OnwardsID.id;
                // Sets the first chapter label in the bundle list to grey; the Chapter4Onwards
                // case greys the first two.
                m_Chapters[0].color = new Color(0.549f, 0.549f, 0.549f);
                break;
            case ChapterBundle.Chapter4Onwards:
                m_BundleName.text = Service.Get<LocalizationService>().GetLocalizedText("chapter4OnwardsText");
                m_Ribbon.gameObject.SetActive(false);
                m_BundleOriginalPrice.gameObject.SetActive(false);
                bundleId = IAPService.kChapter4OnwardsID.id;
                m_Chapters[0].color = new Color(0.549f, 0.549f, 0.549f);
                m_Chapters[1].color = new Color(0.549f, 0.549f, 0.549f);
                break;
        }

        // The bundle price is read from the store only when a bundle is shown; a missing bundle
        // product also leads to the retry popup.
        if (chapterBundle != ChapterBundle.None) {

            bundleProductMetadata = Service.Get<IAPService>().GetProductInfo(bundleId);

            if (bundleProductMetadata == null) {
                HandleRetry();
                return;
            }

            m_BundlePrice.text = bundleProductMetadata.localizedPriceString;
        }

        // Applied last, so an early return on missing metadata leaves the character panel
        // untouched.
        m_CharacterImage.gameObject.SetActive(true);
        m_CharacterImage.sprite = m_CharacterSprites[charaSpriteId];
        m_ChapterNumber.text = charaChapter;
        m_ChapterName.text = charaName;
        m_ChapterPrice.text = chapterProductMetadata.localizedPriceString;
    }

    private void HandleRetry() {
        // The popup's retry callback goes back through Init, so the network check and all store
        // lookups run again.
        Service.Get<PopupService>().ShowNotificationCanvas(Service.Get<LocalizationService>().GetLocalizedText("noInternetMsg"), "Retry", (param) => {
            Init(requestedChapterId);
        });
    }

    private float EpochTimeNow() {
        // Seconds since the Unix epoch in UTC, narrowed to float to match the saved timer values.
        return (float)(System.DateTime.UtcNow - new System.DateTime(1970, 1, 1)).TotalSeconds;
    }

    /// <summary>
    /// Formats the value as hh:mm:ss, e.g. 3725 gives 01:02:05; hours are not wrapped at 24.
    /// </summary>
    private string TimerString(int totalSeconds) {
        int hours = totalSeconds / 3600;
        int remainder = totalSeconds % 3600;
        int minutes = remainder / 60;
        int seconds = remainder % 60;

        return string.Format("{0:D2}:{1:D2}:{2:D2}", hours, minutes, seconds);
    }

    public void OnBuyChapterClick() {

        if (interactable) {
            // Sends the productId set by InitUI, so the UI must be initialized before this button
            // is used.
            Service.Get<IAPService>().BuyProductID(productId);
            interactable = false;
        }
    }

    public void OnBuyBundleClick() {

        if (interactable) {
            // bundleId may already have changed from the sale product to the regular one if Update
            // saw the countdown expire.
            Service.Get<IAPService>().BuyProductID(bundleId);
            interactable = false;
        }
    }

    private void OnPurchaseComplete(object[] param) {
        // Fades out first; the coroutine then advances to the next chapter and destroys this
        // object.
        StartCoroutine(Close());

    }

    private void OnPurchasedFailed(object[] param) {
        interactable = true;
    }

    private IEnumerator Close() {
        // Waits for the one-second fade to finish, so the next chapter does not start while the
        // shop is still visible.
        yield return this.StartTask(m_Contents.FadeOutCoroutine(1f)).UntilDone;
        VNManager.Instance.handleNextChapter();
        Destroy(gameObject);
    }
}
