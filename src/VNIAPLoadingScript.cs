/*
 * Submits stored unprocessed purchase receipts to the server one at a time, after making sure
 * there is a network connection and a session token. Init checks reachability and requests a
 * session if the token is empty, then handleIAPProcesses sends the next receipt. Each successful
 * reply is applied and the loop repeats until no receipt remains. It then closes the loading
 * canvas and, unless a receipt was rejected, offers to download unlocked content. The final
 * prompts end in OnFinished, which fires the static OnPurchaseEnd and closes the top popup;
 * failures show a notice whose button restarts at Init.
 */
using UnityEngine;
using ObriTro;

public class VNIAPLoadingScript : MonoBehaviour
{
    /// <summary>
    /// Static, so it can be set before this screen runs; OnFinished invokes it only when it is not
    /// null.
    /// </summary>
    public static BELRENEXAction OnPurchaseEnd=null;
    /// <summary>
    /// Set when the server rejects a receipt and never reset here, so the later pass with no
    /// receipts skips the success and download prompts and finishes directly.
    /// </summary>
    private bool hasError = false;

    public void Init()
    {
        // With no connection, Retry reruns the whole check from the top, not just one request.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            Service.Get<PopupService>().ShowNotificationCanvas(Service.Get<LocalizationService>().GetLocalizedText("noInternetMsg"), "Retry", delegate(object[] param)
            {
                Init();
            });
        }
        else if (string.IsNullOrEmpty(GameUtility.GetGameStateManager().m_GB_DEFAULT.session_token))
        {
            // Copies the stored player key into the game state and requests a session with the
            // saved refresh token; ConnectCompleted carries the flow on.
            Service.Get<GameStateManager>().m_GB_DEFAULT.player_key = GameUtility.GetGameData().playerKey;
            Service.Get<ServerService>().Session(1, GameUtility.GetGameData().refresh_token, ConnectCompleted);
        }
        else
        {
            handleIAPProcesses();
        }
    }

    private void ConnectCompleted(object[] param)
    {
        HttpResponse res = param[0] as HttpResponse;

        if (res.IsSuccess())
        {
            SessionResponse session_data = JsonFx.Json.JsonReader.Deserialize<SessionResponse>(res.GetDecodedResponse());
            // Storing the token means a later Init, such as after a retry, goes straight to
            // receipt processing.
            GameUtility.GetGameStateManager().m_GB_DEFAULT.session_token = session_data.session_token;
            GameUtility.GetGameData().ProcessSessionResponse(session_data);
            handleIAPProcesses();
        }
        else
        {
            HandleRetry();
        }
    }

    private void handleIAPProcesses()
    {
        // Each successful server reply re-enters this method, so receipts keep being submitted
        // until GetUnprocessedReceipt returns null.
        IAPReceiptData iapReceiptdata = GameUtility.GetGameData().GetUnprocessedReceipt();
        if(iapReceiptdata!=null)
        {
            Service.Get<ServerService>().BuyInAppPurchase(0, iapReceiptdata.productid, iapReceiptdata.receiptdata, iapReceiptdata.signature,IapProcessCompleted);
        }
        else
        {
            Service.Get<PopupService>().IAPLoadingCanvasEnd();
            if(!hasError)
            {
                // In the start scene the download offer appears at once; elsewhere a success
                // notice comes first and OnSuccessOK then offers the download.
                if(Application.loadedLevelName=="MobileStartScene")
                {
                    Service.Get<PopupService>().ShowConfirmationCanvas(Service.Get<LocalizationService>().GetLocalizedText("downloadConfirmMsg"),delegate(object[] param) {
                        // OnFinished runs before the download canvas opens, so its
                        // CloseTopestPopup acts on what is topmost before that canvas exists.
                        OnFinished(null);           
                        Service.Get<PopupService>().ShowDLCDownloadCanvas().Init(GameUtility.GetGameData().GetHighestUnlockedChapter(),false);
                    },delegate(object[] param) {
                        OnFinished(null);
                    });
                }
                else
                {
                    Service.Get<PopupService>().ShowNotificationCanvas(Service.Get<LocalizationService>().GetLocalizedText("purchaseSuccessfulMsg"), "Ok", OnSuccessOK);
                }
            }
            else
            {
                OnFinished(null);
            }
        }
    }

    private void OnSuccessOK(object[] param2)
    {
        Service.Get<PopupService>().ShowConfirmationCanvas(Service.Get<LocalizationService>().GetLocalizedText("downloadUnlockedContentMsg"),delegate(object[] param) {
            OnFinished(null);
            Service.Get<PopupService>().ShowDLCDownloadCanvas().Init(GameUtility.GetGameData().GetHighestUnlockedChapter(),false);
        },delegate(object[] param) {
            OnFinished(null);
        });
    }

    private void OnFinished(object[] param)
    {
        if(OnPurchaseEnd!=null)
        {
            OnPurchaseEnd();
        }
        Service.Get<PopupService>().CloseTopestPopup();
    }

    private void IapProcessCompleted(object[] param)
    {
        HttpResponse res = param[0] as HttpResponse;

        if (res.IsSuccess())
        {
            IAPResponse iap_data = JsonFx.Json.JsonReader.Deserialize<IAPResponse>(res.GetDecodedResponse());
            GameUtility.GetGameData().ProcessIAPResponse(iap_data);
            handleIAPProcesses();
        }
        else if(res.status_data.status_no == StatusCode.INVALID_RECEIPT)
        {
            // The rejected receipt is dropped and hasError set; the OK button restarts Init so any
            // remaining receipts are still submitted.
            GameUtility.GetGameData().ClearUnprocessedReceipt();
            hasError = true;
            Service.Get<PopupService>().ShowNotificationCanvas(Service.Get<LocalizationService>().GetLocalizedText("invalidPurchaseMsg"), "Ok", delegate(object[] param2)
            {
                Init();
            });
        }
        else
        {
            // Other failures do not clear the receipt, so Retry resubmits it.
            HandleRetry();
        }
    }

    private void HandleRetry()
    {
        // Every retry restarts at Init, which checks the network and session again.
        Service.Get<PopupService>().ShowNotificationCanvas(Service.Get<LocalizationService>().GetLocalizedText("unknownErrorMsg"), "Retry", delegate(object[] param2)
        {
            Init();
        });
    }
}
