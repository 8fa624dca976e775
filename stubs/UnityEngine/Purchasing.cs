// Stand-in for Unity's in-app purchasing and the store behind it (UnityEngine.Purchasing). The store
// answers a purchase or a restore on the next frame, as a store's dialog does. It knows its products
// and their prices from its own catalogue below. Every purchase is answered as not paid, unless the
// player's payment was approved for that product in StandIn.ApprovedPurchases (a test's own call); a
// paid purchase comes with a receipt naming its product. Restoring gives back only what this store
// sold during the run.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public class ProductMetadata
    {
        public ProductMetadata(string priceString, string title, string description, string currencyCode, decimal localizedPrice)
        {
            localizedPriceString = priceString;
            localizedTitle = title;
            localizedDescription = description;
            isoCurrencyCode = currencyCode;
            this.localizedPrice = localizedPrice;
        }

        public string localizedPriceString { get; }
        public string localizedTitle { get; }
        public string localizedDescription { get; }
        public string isoCurrencyCode { get; }
        public decimal localizedPrice { get; }
    }

    public enum ProductType { Consumable, NonConsumable }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum PurchaseFailureReason { PurchasingUnavailable, ProductUnavailable, UserCancelled, Unknown }

    public class ProductDefinition
    {
        public ProductDefinition(string id, ProductType type) { this.id = id; this.type = type; }
        public string id { get; }
        public ProductType type { get; }
    }

    public class Product
    {
        internal Product(ProductDefinition definition, ProductMetadata metadata) { this.definition = definition; this.metadata = metadata; }
        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; }
        public string receipt { get; internal set; }
        public bool hasReceipt { get { return receipt != null; } }
    }

    public class ProductCollection
    {
        internal readonly List<Product> all = new List<Product>();
        public Product WithID(string id) { return all.Find(p => p.definition.id == id); }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product product) { purchasedProduct = product; }
        public Product purchasedProduct { get; }
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(string productId);
    }

    public interface IStoreExtension { }
    public interface IAppleExtensions : IStoreExtension { void RestoreTransactions(Action<bool> callback); }
    public interface IExtensionProvider { T GetExtension<T>() where T : IStoreExtension; }
    public interface IPurchasingModule { }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) { return new ConfigurationBuilder(); }
        public ConfigurationBuilder AddProduct(string id, ProductType type) { products.Add(new ProductDefinition(id, type)); return this; }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            Store store = new Store(listener);
            foreach (ProductDefinition d in builder.products)
                if (Store.Catalogue.TryGetValue(d.id, out decimal price))
                    store.products.all.Add(new Product(d, new ProductMetadata("$" + price.ToString(System.Globalization.CultureInfo.InvariantCulture), d.id, d.id, "USD", price)));
            if (store.products.all.Count == 0) listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
            else listener.OnInitialized(store, store);
        }
    }

    internal sealed class Store : IStoreController, IExtensionProvider, IAppleExtensions
    {
        internal static readonly Dictionary<string, decimal> Catalogue = new Dictionary<string, decimal>
        {
            { "chap2", 2.99m }, { "chap3", 2.99m }, { "chap4", 2.99m }, { "chap5", 2.99m }, { "chap6", 2.99m }, { "chap7", 2.99m },
            { "chapall", 14.35m }, { "chapallsale", 11.66m }, { "chap3onwards", 11.96m }, { "chap4onwards", 9.56m },
        };

        private readonly IStoreListener listener;
        internal Store(IStoreListener listener) { this.listener = listener; }

        public ProductCollection products { get; } = new ProductCollection();

        public void InitiatePurchase(string productId) { StandIn.nextFrame.Add(() => Purchase(productId)); }

        private void Purchase(string productId)
        {
            Product product = products.WithID(productId);
            if (product == null) { listener.OnPurchaseFailed(new Product(new ProductDefinition(productId, ProductType.NonConsumable), null), PurchaseFailureReason.ProductUnavailable); return; }
            if (!StandIn.ApprovedPurchases.Remove(productId)) { listener.OnPurchaseFailed(product, PurchaseFailureReason.UserCancelled); return; }
            product.receipt = Receipt(productId);
            StandIn.Sold.Add(productId);
            listener.ProcessPurchase(new PurchaseEventArgs(product));
        }

        private static string Receipt(string productId)
        {
            return "{\"Store\":\"StandInStore\",\"TransactionID\":\"" + Guid.NewGuid().ToString("N") + "\",\"Payload\":\"" + productId + "\"}";
        }

        public T GetExtension<T>() where T : IStoreExtension { return (T)(object)this; }

        public void RestoreTransactions(Action<bool> callback) { StandIn.nextFrame.Add(() => Restore(callback)); }

        private void Restore(Action<bool> callback)
        {
            foreach (Product product in products.all)
                if (StandIn.Sold.Contains(product.definition.id))
                {
                    product.receipt = product.receipt ?? Receipt(product.definition.id);
                    listener.ProcessPurchase(new PurchaseEventArgs(product));
                }
            callback(true);
        }
    }
}
