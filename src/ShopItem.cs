/*
 * One product tile in the shop. Init resets its overlays and shows it as locked, available,
 * purchased or free, and OnClick hands the tile itself to the callback given to Init. The store
 * price is shown only in the Available state; the other states show fixed text or the lock cover.
 * The read-only properties expose the tile's texts and panels so the owner can set titles, the
 * discount ribbon and the timer after Init.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;

public class ShopItem : MonoBehaviour
{
    [SerializeField]
    Image m_ItemImage;
    [SerializeField]
    Text m_TitleText;
    [SerializeField]
    Text m_SubtitleText;
    [SerializeField]
    Text m_DiscountText;
    [SerializeField]
    Text m_PriceText;
    [SerializeField]
    Text m_OriginalPriceText;
    [SerializeField]
    Text m_TimerText;
    [SerializeField]
    GameObject m_RibbonObject;
    [SerializeField]
    GameObject m_ItemDetailsPanel;
    [SerializeField]
    GameObject m_LockedCover;
    [SerializeField]
    GameObject m_TimePanel;
    [SerializeField]
    Button m_Button;
    private string productID;
    private float startTimeEpoch;
    private float endTimeEpoch;
    private float currentTimeEpoch;
    public enum State
    {
        Locked,
        Free,
        Available,
        Purchased
    }
    /// <summary>
    /// Called on click with this tile as its only argument. When it is null, clicks do nothing.
    /// </summary>
    BELRENEXAction callback;
    void Awake()
    {

    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Each call first hides the ribbon, details, lock cover, original price and time panel, so
    /// anything the caller turns on must be set after Init. productMetadata is read only for
    /// Available, so the other states can be given null.
    /// </summary>
    public void Init(ProductMetadata productMetadata, State state, BELRENEXAction callback = null)
    {
        m_RibbonObject.SetActive(false);
        m_ItemDetailsPanel.SetActive(false);
        m_LockedCover.SetActive(false);
        m_OriginalPriceText.gameObject.SetActive(false);
        m_TimePanel.gameObject.SetActive(false);
        this.callback = callback;
        switch (state)
        {
            case State.Locked:
                Debug.Log("Locked");
                m_LockedCover.SetActive(true);
                // Locked and the two owned states make the button non-interactable; only Available
                // lets the tile be clicked.
                m_Button.interactable = false;
                break;
            case State.Available:
                Debug.Log("Available");
                m_ItemDetailsPanel.SetActive(true);
                m_PriceText.text = productMetadata.localizedPriceString;
                m_Button.interactable = true;
                break;
            case State.Purchased:
                Debug.Log("Already Purchased");
                m_ItemDetailsPanel.SetActive(true);
                m_PriceText.text = "PURCHASED";
                m_Button.interactable = false;
                break;
            case State.Free:
                m_ItemDetailsPanel.SetActive(true);
                Debug.Log("Already Purchased");
                m_PriceText.text = "FREE";
                m_Button.interactable = false;
                break;
        }
    }

    /// <summary>
    /// Passes this tile so the receiver can tell which tile was clicked, for example by comparing
    /// it with its own references.
    /// </summary>
    public void OnClick()
    {
        if (callback != null)
        {
            callback(this);
        }
    }

    #region PUBLIC_PROPERTIES_                
    /// <summary>
    /// These getters only return the serialized references; callers change the referenced objects
    /// directly.
    /// </summary>
    public Text TitleText
    {
        get
        {
            return m_TitleText;
        }
    }

    public Text SubtitleText
    {
        get
        {
            return m_SubtitleText;
        }
    }

    public Text PriceText
    {
        get
        {
            return m_PriceText;
        }
    }

    public Text OriginalPriceText
    {
        get
        {
            return m_OriginalPriceText;
        }
    }

    public Text DiscountText
    {
        get
        {
            return m_DiscountText;
        }
    }

    public Text TimerText
    {
        get
        {
            return m_TimerText;
        }
    }

    public GameObject RibbonObject
    {
        get
        {
            return m_RibbonObject;
        }
    }

    public GameObject ItemDetailsPanel
    {
        get
        {
            return m_ItemDetailsPanel;
        }
    }

    public GameObject LockedCover
    {
        get
        {
            return m_LockedCover;
        }
    }

    public GameObject TimePanel
    {
        get
        {
            return m_TimePanel;
        }
    }

    public Image ItemImage
    {
        get
        {
            return m_ItemImage;
        }
    }
    #endregion
}
