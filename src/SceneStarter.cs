using ObriTro;
using UnityEngine;

/// <summary>
/// The main menu scene's root and the program's start: registers the game's services, holds the
/// menu, the gallery and extras panels and the running cat.
/// </summary>
public class SceneStarter : MonoBehaviour
{
    public static SceneStarter Instance;

    public MainMenuController mainMenuController;

    /// <summary>
    /// True once the scene has loaded.
    /// </summary>
    public bool m_isLoadingDone;

    [SerializeField] private GameObject m_GalleryPanel;
    [SerializeField] private GameObject m_ExtrasPanel;
    [SerializeField] private RunningCatScript m_RunningCat;

    private void Awake()
    {
        Instance = this;
        Service.Get<GameStateManager>();
        Service.Get<LocalizationService>();
        Service.Get<AssetService>();
        Service.Get<SoundService>();
        Service.Get<PopupService>();
        Service.Get<SceneService>();
        Service.Get<ServerService>();
        Service.Get<IAPService>();
    }

    private void Start()
    {
        m_isLoadingDone = true;
    }

    public void ShowGalleryCanvas()
    {
        m_GalleryPanel.SetActive(true);
    }

    public void ShowExtrasCanvas()
    {
        m_ExtrasPanel.SetActive(true);
    }

    /// <summary>
    /// The cat runs off first; it starts the new game.
    /// </summary>
    public void StartGame()
    {
        m_RunningCat.InitiateCat();
    }

    /// <summary>
    /// A fresh player at the first chapter, in the VN scene.
    /// </summary>
    public void ForceStartNewGame()
    {
        GameUtility.GetGameStateManager().gamePlayer = new GamePlayer();
        Service.Get<SceneService>().VNSceneScreen();
    }

    public void Exit()
    {
        Application.Quit();
    }
}
