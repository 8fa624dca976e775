using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityExtensions;

namespace ObriTro
{
    /// <summary>
    /// A stack of popups, each an instance of the prefab Popups/&lt;Name&gt;, the newest on top. A
    /// popup shown with a close callback calls it when it closes.
    /// </summary>
    public class PopupService : MonoBehaviour
    {
        private readonly List<GameObject> m_Popups = new List<GameObject>();
        private readonly Dictionary<GameObject, BELRENEXAction> m_OnClose = new Dictionary<GameObject, BELRENEXAction>();
        private GameObject m_IAPLoading;

        private GameObject Show(string name)
        {
            GameObject popup = Instantiate(Resources.Load<GameObject>("Popups/" + name));
            m_Popups.Add(popup);
            return popup;
        }

        public void ShowConfirmationCanvas(string message, BELRENEXAction yesAction = null, BELRENEXAction noAction = null)
        {
            Show("ConfirmationCanvas").GetComponent<VNConfirmationScript>().Init(message, yesAction, noAction);
        }

        /// <summary>
        /// The confirmation popup with one button, labelled buttonText.
        /// </summary>
        public void ShowNotificationCanvas(string message, string buttonText, BELRENEXAction callback)
        {
            Show("NotificationCanvas").GetComponent<VNConfirmationScript>().Init(message, callback, null, buttonText);
        }

        public void ShowCreditsCanvas(BELRENEXAction onClose)
        {
            m_OnClose[Show("CreditsCanvas")] = onClose;
        }

        public void ShowOptionsCanvas()
        {
            Show("OptionsCanvas");
        }

        /// <summary>
        /// Load only (from the main menu): the popup's SaveButton is hidden.
        /// </summary>
        public void ShowSaveLoadCanvas(bool isLoadOnly)
        {
            Show("SaveLoadCanvas").transform.Find("SaveButton").gameObject.SetActive(!isLoadOnly);
        }

        public void ShowShopCanvas()
        {
            Show("ShopCanvas");
        }

        /// <summary>
        /// Read again from the extras: the popup's CloseButton is shown.
        /// </summary>
        public void ShowEndOfGameLetterCanvas(bool isReplay)
        {
            Show("EndOfGameLetterCanvas").transform.Find("CloseButton").gameObject.SetActive(isReplay);
        }

        /// <summary>
        /// The chapter's title over the scene; it closes itself once it has faded out, then calls back.
        /// </summary>
        public void ShowInGameTitleCanvas(string text, string subText, BELRENEXAction callback)
        {
            Show("InGameTitleCanvas").GetComponent<VNInGameTitleScript>().Init(text, subText, callback);
        }

        /// <summary>
        /// Sends the store's unprocessed receipts to the game's server while its Waiting view shows;
        /// one that is open already goes on to the receipts that came meanwhile.
        /// </summary>
        public void ShowIAPLoadingCanvas()
        {
            if (m_IAPLoading != null)
            {
                return;
            }
            m_IAPLoading = Show("IAPLoadingCanvas");
            m_IAPLoading.GetComponent<VNIAPLoadingScript>().Init();
        }

        public void IAPLoadingCanvasEnd()
        {
            if (m_IAPLoading != null)
            {
                m_IAPLoading.transform.Find("Waiting").gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// The download popup stays out of the stack: it closes itself when its download ends,
        /// whatever was opened or closed meanwhile.
        /// </summary>
        public VNDLCDownloadScript ShowDLCDownloadCanvas()
        {
            return Instantiate(Resources.Load<GameObject>("Popups/DLCDownloadCanvas")).GetComponent<VNDLCDownloadScript>();
        }

        /// <summary>
        /// The gallery picture at its offset; the popup's view named after the action, if any,
        /// plays it.
        /// </summary>
        public void ShowGalleryFullScreen(string path, float x, float y, string action, VNGalleryItem.VNGalleryItemType type)
        {
            Image image = ShowImage("GalleryFullScreenCanvas", Service.Get<AssetService>().GetSharedAsset("Gallery/" + path));
            ((RectTransform)image.transform).anchoredPosition = new Vector2(x, y);
            Transform actionView = image.transform.parent.Find(action);
            if (actionView != null)
            {
                actionView.gameObject.SetActive(true);
            }
        }

        public void ShowGalleryFocusObjectFullScreen(string path)
        {
            ShowImage("GalleryFocusObjectCanvas", Service.Get<AssetService>().GetSharedAsset("Gallery/" + path));
        }

        public void ShowExtrasEpilogue(VNEndingsItems ending)
        {
            Image image = ShowImage("ExtrasEpilogueCanvas", Service.Get<AssetService>().GetRegularAsset<Sprite>("cgepilogue", ending.GetAssetName()));
            image.transform.parent.GetComponentInChildren<Text>().text = ending.EndingName;
        }

        /// <summary>
        /// The chandelier is silent while the trailer is open.
        /// </summary>
        public void ShowTrailerFullScreen(RotationPingPongScript chandelier)
        {
            chandelier.ToggleSound();
            m_OnClose[Show("TrailerCanvas")] = param => chandelier.ToggleSound();
        }

        private Image ShowImage(string popup, Sprite sprite)
        {
            Image image = Show(popup).GetComponentInChildren<Image>();
            image.sprite = sprite;
            return image;
        }

        public void CloseTopestPopup()
        {
            if (m_Popups.Count == 0)
            {
                return;
            }
            GameObject popup = m_Popups[m_Popups.Count - 1];
            m_Popups.RemoveAt(m_Popups.Count - 1);
            Destroy(popup);
            BELRENEXAction onClose;
            if (m_OnClose.TryGetValue(popup, out onClose))
            {
                m_OnClose.Remove(popup);
                onClose.InvokeEvent();
            }
        }

        public void CloseAllPopups()
        {
            while (m_Popups.Count > 0)
            {
                CloseTopestPopup();
            }
        }
    }
}
