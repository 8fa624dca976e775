/*
 * Shows the failed quick-time screen: Init fades it in, and Start wires the two buttons. Continue
 * logs the choice to Unity Analytics, loads the checkpoint save slot and returns to the VN scene;
 * Quit logs its choice and asks for confirmation before restarting.
 */
using System.Collections.Generic;
using ObriTro;
using UnityEngine;
using UnityEngine.UI;

public class VNGameOverScript : MonoBehaviour
{

    [SerializeField] private GameObject m_continueButton;
    [SerializeField] private GameObject m_quitButton;

    public void Init()
    {
        TweenFade _tweenFade = GetComponent<TweenFade>();
        _tweenFade.fromAlpha = 0;
        _tweenFade.toAlpha = 1;
        _tweenFade.enabled = true;
    }
    
    // Use this for initialization
    void Start()
    {
        m_continueButton.GetComponent<Button>().onClick.AddListener(() => { Continue(); });
        m_quitButton.GetComponent<Button>().onClick.AddListener(() => { Quit(); });
    }

    void Continue()
    {
        Service.Get<SoundService>().PlayOneShot("MouseButtonClick");

        Dictionary<string, object> _choiceData = new Dictionary<string, object>();
        _choiceData.Add("Choice", "Continue");
        // Both choices share one event name and are told apart by the "Choice" value.
        UnityEngine.Analytics.Analytics.CustomEvent("quicktimefailedchoice", _choiceData);

        // The checkpoint is loaded before the loading flag is set and the scene changes.
        GameLoader.Instance.LoadGame(GameConstants.GAME_CHECKPOINT_SAVE_SLOT);

        // Make sure that we don't replay overall music from start
        GameUtility.GetGamePlayer().isLoadGame = true;

        Service.Get<SceneService>().VNSceneScreen();
    }

    void Quit()
    {
        Service.Get<SoundService>().PlayOneShot("MouseButtonClick");
        Dictionary<string, object> _choiceData = new Dictionary<string, object>();
        _choiceData.Add("Choice", "Quit");
        UnityEngine.Analytics.Analytics.CustomEvent("quicktimefailedchoice", _choiceData);
        string _continueMsg = Service.Get<LocalizationService>().GetLocalizedText("gameoverQuitMsg");
        // Only a yes action is passed, so the restart happens only through onQuitYes.
        Service.Get<PopupService>().ShowConfirmationCanvas(_continueMsg, onQuitYes);
    }

    void onQuitYes(object[] param)
    {
        Service.Get<SceneService>().Restart();
    }

    void Update() { }

}
