/*
 * Adds the ten chapter products to Unity Purchasing when the component wakes, and keeps the
 * controller and extensions that the store hands to OnInitialized. Until then, product queries
 * return null and purchases fail at once with PurchasingUnavailable. ProcessPurchase appends the
 * receipt to GameData, marks it dirty so GameStateManager writes it, and reports the purchase
 * complete to the store straight away.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityExtensions;

namespace ObriTro
{
    /// <summary>
    /// The chapters on sale, through the store. A paid purchase leaves its receipt in the game data,
    /// not yet processed, and opens the IAP loading popup, which sends it to the game's server; a
    /// failed one raises OnPurchaseFailed.
    /// </summary>
    public class IAPService : MonoBehaviour, IStoreListener
    {
        /// <summary>
        /// Carries only the store id that is added to the configuration and passed to purchases.
        /// </summary>
        public class IAPProduct
        {
            public readonly string id;

            public IAPProduct(string id)
            {
                this.id = id;
            }
        }

        public static readonly IAPProduct kChapter2Object = new IAPProduct("chap2");
        public static readonly IAPProduct kChapter3Object = new IAPProduct("chap3");
        public static readonly IAPProduct kChapter4Object = new IAPProduct("chap4");
        public static readonly IAPProduct kChapter5Object = new IAPProduct("chap5");
        public static readonly IAPProduct kChapter6Object = new IAPProduct("chap6");
        public static readonly IAPProduct kChapter7Object = new IAPProduct("chap7");
        public static readonly IAPProduct kChapterAllID = new IAPProduct("chapall");
        public static readonly IAPProduct kChapterAllSaleID = new IAPProduct("chapallsale");
        public static readonly IAPProduct kChapter3OnwardsID = new IAPProduct("chap3onwards");
        public static readonly IAPProduct kChapter4OnwardsID = new IAPProduct("chap4onwards");

        /// <summary>
        /// Only products in this array are added to the store configuration in Awake.
        /// </summary>
        private static readonly IAPProduct[] products = { kChapter2Object, kChapter3Object, kChapter4Object, kChapter5Object, kChapter6Object, kChapter7Object, kChapterAllID, kChapterAllSaleID, kChapter3OnwardsID, kChapter4OnwardsID };

        /// <summary>
        /// Called with the product id and the reason.
        /// </summary>
        public static BELRENEXAction OnPurchaseFailed;

        /// <summary>
        /// Null until OnInitialized runs, and stays null after OnInitializeFailed. GetProductInfo
        /// and BuyProductID both check it.
        /// </summary>
        private IStoreController m_StoreController;
        /// <summary>
        /// While this is null, RestorePurchases does nothing.
        /// </summary>
        private IExtensionProvider m_StoreExtensions;

        private void Awake()
        {
            ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
            foreach (IAPProduct product in products)
            {
                // Non-consumable: each chapter is bought once per account.
                builder.AddProduct(product.id, ProductType.NonConsumable);
            }
            // Initialization finishes later, in OnInitialized or OnInitializeFailed.
            UnityPurchasing.Initialize(this, builder);
        }

        /// <summary>
        /// The store's name and price of the product, or null while the store has none.
        /// </summary>
        public ProductMetadata GetProductInfo(string id)
        {
            Product product = m_StoreController == null ? null : m_StoreController.products.WithID(id);
            return product == null ? null : product.metadata;
        }

        public void BuyProductID(string id)
        {
            if (m_StoreController == null)
            {
                // Listeners get the same arguments as a failure reported by the store.
                OnPurchaseFailed.InvokeEvent(id, PurchaseFailureReason.PurchasingUnavailable);
                return;
            }
            m_StoreController.InitiatePurchase(id);
        }

        public void RestorePurchases()
        {
            if (m_StoreExtensions != null)
            {
                // The restore result is only logged.
                m_StoreExtensions.GetExtension<IAppleExtensions>().RestoreTransactions(result => D.Log("Restore purchases: " + result));
            }
        }

        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            m_StoreController = controller;
            m_StoreExtensions = extensions;
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
            D.Warn("The store is not available: " + error);
        }

        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
        {
            IAPReceiptData receipt = new IAPReceiptData();
            receipt.productid = e.purchasedProduct.definition.id;
            receipt.receiptdata = e.purchasedProduct.receipt;
            receipt.signature = string.Empty;
            // The receipt stays at the end of the queue until ClearUnprocessedReceipt removes it,
            // once the server has answered for it.
            GameUtility.GetGameData().receipts.Add(receipt);
            // GameStateManager.Update writes gamedata.xml when it next sees the mark, so the
            // receipt outlives a restart.
            GameUtility.GetGameData().saveData.MarkDirty();
            // If the loading popup is already open, this returns without opening another, and the
            // open one goes on to this receipt.
            Service.Get<PopupService>().ShowIAPLoadingCanvas();
            // Complete ends the store's handling; from here only the game data keeps the receipt.
            return PurchaseProcessingResult.Complete;
        }

        /// <summary>
        /// Implemented explicitly because the static event field has the same name. It forwards the
        /// product id and reason to that event.
        /// </summary>
        void IStoreListener.OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
        {
            OnPurchaseFailed.InvokeEvent(product.definition.id, failureReason);
        }
    }
}
