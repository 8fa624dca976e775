/*
 * Shows a time-limited all-chapters sale banner with its store price, a derived original price and
 * a countdown, and buys the sale product on tap. Start calls Init, which reads both store products
 * and starts the 24-hour countdown that Update runs, but only when a DiscountTimer is saved. When
 * the countdown ends, the user closes the banner or a purchase completes, the banner either
 * invokes the callback set through AddCallback and destroys itself or, with no callback,
 * deactivates. The interactable flag blocks repeat purchases and closing while a purchase is
 * pending; only the purchase-failed event restores it.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using ObriTro;

public class PromotionalBannerController : MonoBehaviour {
    [SerializeField] private Text m_Price;
    [SerializeField] private Text m_OriginalPrice;
    [SerializeField] private Text m_Discount;
    [SerializeField] private Text m_Timer;
    private float startTimeEpoch;
    private float endTimeEpoch;
    private float secondsLeft;
    /// <summary>
    /// Becomes true only after a saved DiscountTimer is read; without one, Update never counts down
    /// and the timer text stays as authored.
    /// </summary>
    private bool isInit;
    private bool interactable = true;

    /// <summary>
    /// Optional; when set, each closing path calls it with an empty argument array and destroys the
    /// banner instead of hiding it.
    /// </summary>
    private BELRENEXAction callback;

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

    private void Start()
    {
        Init();
    }

    private void Update()
    {
        if (isInit)
        {
            secondsLeft -= Time.deltaTime;
            if (secondsLeft > 0)
            {
                m_Timer.text = TimerString((int)secondsLeft);
            } else
            {
                if (callback != null)
                {
                    callback(new object[0]);
                    Destroy(this.gameObject);
                } else
                {
                    this.gameObject.SetActive(false);
                }
            }
        }
    }

    public void AddCallback(BELRENEXAction callback)
    {
        this.callback = callback;
    }

    private string TimerString(int totalSeconds)
    {
        int hours = totalSeconds / 3600;
        int remainder = totalSeconds % 3600;
        int minutes = remainder / 60;
        int seconds = remainder % 60;
        return string.Format("{0:D2}:{1:D2}:{2:D2}", hours, minutes, seconds);
    }

    private void Init()
    {
        ProductMetadata single = Service.Get<IAPService>().GetProductInfo(IAPService.kChapter2Object.id);
        ProductMetadata chapterAll = Service.Get<IAPService>().GetProductInfo(IAPService.kChapterAllSaleID.id);

        // First character of the chapter 2 price string plus six times its numeric price, matching
        // the derivation in the end-chapter shop.
        m_OriginalPrice.text = single.localizedPriceString.Substring(0, 1) + (single.localizedPrice * 6).ToString();
        m_Price.text = chapterAll.localizedPriceString;
        m_Discount.text = "-35%*";

        if (GameUtility.GetGameData().DiscountTimer != null)
        {
            startTimeEpoch = float.Parse(GameUtility.GetGameData().DiscountTimer);
            endTimeEpoch = startTimeEpoch + 86400;
            // An old timer makes this negative, and the first Update then closes the banner.
            secondsLeft = endTimeEpoch - (float)(System.DateTime.UtcNow - new System.DateTime(1970, 1, 1)).TotalSeconds;
            isInit = true;
        }
    }

    public void OnBuyClick()
    {
        if (interactable)
        {
            Service.Get<IAPService>().BuyProductID(IAPService.kChapterAllSaleID.id);
            interactable = false;
        }
    }

    public void Close()
    {
        // Closing is ignored while a purchase is in progress.
        if (interactable)
        {
            if (callback != null)
            {
                callback(new object[0]);
                Destroy(this.gameObject);

            }
            else
            {
                this.gameObject.SetActive(false);
            }
        }
    }

    private void OnPurchaseComplete(object[] param)
    {
        if (callback != null)
        {
            callback(new object[0]);
            Destroy(this.gameObject);

        } else
        {
            // With no callback, the main menu's shop notification is hidden when the scene starter
            // and that object both exist.
            if(SceneStarter.Instance != null)
            {
                if(SceneStarter.Instance.mainMenuController.ShopNotification != null)
                {
                    SceneStarter.Instance.mainMenuController.ShopNotification.SetActive(false);
                }
            }

            this.gameObject.SetActive(false);

        }
    }

    private void OnPurchasedFailed(object[] param)
    {
        interactable = true;
    }
}
