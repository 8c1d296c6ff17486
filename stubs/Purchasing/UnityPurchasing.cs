// Stand-in for Unity IAP (UnityEngine.Purchasing) as Purchaser uses it: it initialises with the
// configured products, every purchase answers unpaid (OnPurchaseFailed, PaymentDeclined), and
// restoring finds nothing. Answers come through Engine.Post. Only a test's own call makes a
// purchase answer paid: it builds `new PurchaseEventArgs(new Product(id, transactionID))`
// and calls the listener's ProcessPurchase itself.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    /// <summary>
    /// Only Consumable exists here; Unity IAP also has NonConsumable and Subscription.
    /// </summary>
    public enum ProductType { Consumable }
    /// <summary>
    /// Unity IAP also has Pending.
    /// </summary>
    public enum PurchaseProcessingResult { Complete }
    public enum PurchaseFailureReason { PaymentDeclined }
    /// <summary>
    /// No reasons exist here, and OnInitializeFailed is never called; Unity IAP's enum has
    /// PurchasingUnavailable, NoProductsAvailable and AppNotKnown.
    /// </summary>
    public enum InitializationFailureReason { }

    public static class AppleAppStore { public const string Name = "AppleAppStore"; }
    public static class GooglePlay { public const string Name = "GooglePlay"; }

    public sealed class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    // Store-specific product ids: { id, store } pairs.
    public sealed class IDs : IEnumerable
    {
        readonly Dictionary<string, string> byStore = new Dictionary<string, string>();
        public void Add(string id, params string[] stores) { foreach (var s in stores) byStore[s] = id; }
        internal string For(string store) { return byStore.TryGetValue(store, out var id) ? id : null; }
        IEnumerator IEnumerable.GetEnumerator() { return byStore.GetEnumerator(); }
    }

    public sealed class ConfigurationBuilder
    {
        internal readonly List<Product> products = new List<Product>();
        public static ConfigurationBuilder Instance(StandardPurchasingModule module) { return new ConfigurationBuilder(); }

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            string store = Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer ? AppleAppStore.Name : GooglePlay.Name;
            // Every product is marked available here; Unity IAP sets availableToPurchase only for
            // products the store actually returned.
            products.Add(new Product(id, null) { definition = { storeSpecificId = storeIDs?.For(store) ?? id }, availableToPurchase = true });
            return this;
        }
    }

    public sealed class ProductDefinition
    {
        public string id { get; internal set; }
        public string storeSpecificId { get; internal set; }
    }

    public sealed class Product
    {
        public Product(string id, string transactionID)
        {
            definition = new ProductDefinition { id = id, storeSpecificId = id };
            this.transactionID = transactionID;
        }
        public ProductDefinition definition { get; }
        public bool availableToPurchase { get; internal set; }
        public string transactionID { get; }
    }

    public sealed class ProductCollection
    {
        readonly List<Product> all;
        internal ProductCollection(List<Product> m_all) { all = m_all; }
        public Product WithID(string id) { return all.Find(p => p.definition.id == id); }
    }

    public sealed class PurchaseEventArgs
    {
        public PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
        public Product purchasedProduct { get; }
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IAppleExtensions
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>();
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new Store(listener, new ProductCollection(new List<Product>(builder.products)));
            Engine.Post(() => listener.OnInitialized(store, store));
        }

        sealed class Store : IStoreController, IExtensionProvider, IAppleExtensions
        {
            readonly IStoreListener listener;
            internal Store(IStoreListener m_listener, ProductCollection m_products) { listener = m_listener; products = m_products; }

            public ProductCollection products { get; }

            // No payment is ever taken here: every purchase is declined.
            public void InitiatePurchase(Product product)
            {
                Engine.Post(() => listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined));
            }

            public T GetExtension<T>() { return this is T t ? t : default(T); }

            // Nothing was ever bought, so restoring finishes with no purchase to replay.
            public void RestoreTransactions(Action<bool> callback) { Engine.Post(() => callback(true)); }
        }
    }
}
