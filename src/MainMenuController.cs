/*
 * Drives the main menu. Start writes the version label, Update appends the player key once it
 * exists, and OnButtonClick routes numbered buttons to save/load, scene and popup actions. The
 * serialized widgets are exposed read-only, and a writable Interactable flag lets other code
 * suspend button handling. LocalizeUITexts re-triggers every active child LocalizeText.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainMenuController : MonoBehaviour
{
    [SerializeField]
    private UnityEngine.UI.Button m_ContinueButton;

    [SerializeField]
    private Text m_VersionInfo;

    [SerializeField]
    private UnityEngine.UI.Toggle m_SoundToggle;

    [SerializeField]
    private UnityEngine.UI.Button m_UpdateButton;

    [SerializeField]
    private GameObject m_specialBlackCover;

    [SerializeField]
    private GameObject m_ShopNotification;

    [SerializeField]
    private GameObject m_UpdateNotification;

    [SerializeField]
    private GameObject m_Banner;

    /// <summary>
    /// Latches after the player key is appended so Update doesn't add it again every frame.
    /// </summary>
    private bool isPlayerKeyAddedToUi = false;

    private bool interactable = true;

    void Awake()
    {
    }

    void Start()
    {
        // Each build-type check that passes appends its own tag, in this order. When both the DEMO
        // and STEAM checks are true the label reads "V " + GAME_VERSION + " (DEMO) (STEAM)".
        if(m_VersionInfo != null)
        {
            m_VersionInfo.text = "V " + GameData.GAME_VERSION;

            if (GameData.isBuildType(BUILD_TYPE_ENUM.DEMO))
            {
                m_VersionInfo.text += " (DEMO)";
            }

            if(GameData.isBuildType(BUILD_TYPE_ENUM.EXCLUSIVE))
            {
                m_VersionInfo.text += " (EXCLUSIVE)";
            }

            if(GameData.isBuildType(BUILD_TYPE_ENUM.DRM_FREE))
            {
                m_VersionInfo.text += " (PUBLIC)";
            }

            if (GameData.isBuildType(BUILD_TYPE_ENUM.STEAM))
            {
                m_VersionInfo.text += " (STEAM)";
            }

            if (GameData.isBuildType(BUILD_TYPE_ENUM.MOBILE))
            {
                m_VersionInfo.text += " (MOBILE)";
            }
        }
    }

    void Update()
    {
        if(!isPlayerKeyAddedToUi)
        {
            // Polled every frame because the key may only arrive after Start. Start always runs
            // before the first Update, so the key lands after the build tags with no space, as in
            // "... (STEAM)(key)".
            if (GameUtility.GetGameData().playerKey != null)
            {
                // m_VersionInfo may be unassigned, as in Start.
                if (m_VersionInfo != null)
                {
                    m_VersionInfo.text += "(" + GameUtility.GetGameData().playerKey + ")";
                }
                isPlayerKeyAddedToUi = true;
            }
        }
    }

    public Button ContinueButton
    {
        get
        {
            return m_ContinueButton;
        }
    }

    public Text VersionInfoText
    {
        get
        {
            return m_VersionInfo;
        }
    }

    public Toggle SoundToggle
    {
        get
        {
            return m_SoundToggle;
        }
    }

    public Button UpdateButton
    {
        get
        {
            return m_UpdateButton;
        }
    }

    public GameObject SpecialBlackCover
    {
        get
        {
            return m_specialBlackCover;
        }
    }

    public GameObject ShopNotification
    {
        get
        {
            return m_ShopNotification;
        }
    }

    public GameObject UpdateNotification
    {
        get
        {
            return m_UpdateNotification;
        }
    }

    public GameObject Banner
    {
        get
        {
            return m_Banner;
        }
    }

    public bool Interactable
    {
        get
        {
            return interactable;
        }
        set
        {
            interactable = value;
        }
    }

    /// <summary>
    /// Maps the id wired on each button: 0 loads the autosave, 1 starts a new game, 2 opens
    /// save/load, 3 options, 4 gallery, 5 extras, 6 shop and 7 exits. When interactable is false
    /// nothing happens, not even the click sound; any other id only plays the sound.
    /// </summary>
    public void OnButtonClick(int id)
    {
        if(!interactable)
        {
            return;
        }

        switch (id)
        {
            case 0:
                {
                    VNSaveLoadHandler.LoadGameFlow(GameConstants.GAME_AUTOSAVE_SAVE_SLOT);
                }
                break;
            case 1:
                {
                    SceneStarter.Instance.StartGame();
                }
                break;
            case 2:
                {
                    ObriTro.Service.Get<PopupService>().ShowSaveLoadCanvas(true);
                }
                break;
            case 3:
                {
                    ObriTro.Service.Get<PopupService>().ShowOptionsCanvas();
                }
                break;
            case 4:
                {
                    SceneStarter.Instance.ShowGalleryCanvas();
                }
                break;
            case 5:
                {
                    SceneStarter.Instance.ShowExtrasCanvas();
                }
                break;
            case 6:
                {
           
                    ObriTro.Service.Get<PopupService>().ShowShopCanvas();

                }
                break;
            case 7:
                {
                    SceneStarter.Instance.Exit();
                }
                break;
            default:
                break;
        }

        // Played after the chosen action has been started, for every id that passed the
        // interactable check.
        ObriTro.Service.Get<SoundService>().PlayOneShot("MouseButtonClick", null, 1.0f, 1.0f);
    }

    public void OnSoundToggleClick()
    {
        ObriTro.Service.Get<SoundService>().ToogleSounds();
    }

    public void OnUpdateClick()
    {
        // Opens the DLC download popup and initializes it with the highest chapter the player has
        // unlocked.
        ObriTro.Service.Get<PopupService>().ShowDLCDownloadCanvas().Init(GameUtility.GetGameData().GetHighestUnlockedChapter(), true);
    }

    public void LocalizeUITexts()
    {
        // GetComponentsInChildren without includeInactive returns only components on active
        // objects, so hidden labels are not refreshed here.
        LocalizeText[] tempTextLocalizeObjects = GetComponentsInChildren<LocalizeText>();

        foreach (var tempTextLocalizeObject in tempTextLocalizeObjects)
        {
            // Disabling and then enabling fires OnDisable and OnEnable. That makes each
            // LocalizeText run Localize again, unless it already flagged its key as missing.
            tempTextLocalizeObject.enabled = false;
            tempTextLocalizeObject.enabled = true;
        }
    }
}
