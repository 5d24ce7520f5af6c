// Stand-in of Unity IAP (UnityEngine.Purchasing): the builder, the listener interfaces and the store, which answers every purchase unpaid.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing
{
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }
    /// <summary>
    /// Empty here; Unity IAP names reasons such as purchasing being unavailable.
    /// </summary>
    public enum InitializationFailureReason { }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; }
        internal PurchaseEventArgs(Product product) { purchasedProduct = product; }
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs purchaseEvent);
    }

    public interface IDetailedStoreListener : IStoreListener
    {
        void OnPurchaseFailed(Product product, PurchaseFailureDescription failureDescription);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(string productId);
        void ConfirmPendingPurchase(Product product);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : class;
    }

    public interface IAppleExtensions
    {
        void RestoreTransactions(Action<bool, string> callback);
        void RegisterPurchaseDeferredListener(Action<Product> callback);
    }

    public interface IGooglePlayStoreExtensions
    {
        void RestoreTransactions(Action<bool, string> callback);
    }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();
        public static ConfigurationBuilder Instance(StandardPurchasingModule module) => new ConfigurationBuilder();
        public ConfigurationBuilder AddProduct(string id, ProductType type) { products.Add(new ProductDefinition(id, type)); return this; }
    }

    public static class UnityPurchasing
    {
        /// <summary>
        /// OnInitialized runs at once, inside this call, and setup never fails here; Unity IAP
        /// answers later through the listener and can report failure.
        /// </summary>
        public static void Initialize(IDetailedStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new StoreStandIn(listener, builder.products.Select(d => new Product(d)).ToArray());
            Debug.Log("Store stand-in: initialised with " + store.products.all.Length + " products");
            listener.OnInitialized(store, store);
        }
    }

    // The store: a purchase answers PaymentDeclined on the next frame, unless a test has set NextPurchasePays.
    public class StoreStandIn : IStoreController, IExtensionProvider
    {
        public static bool NextPurchasePays;
        internal static readonly HashSet<string> PaidTransactions = new HashSet<string>();
        readonly IDetailedStoreListener listener;
        public ProductCollection products { get; }

        internal StoreStandIn(IDetailedStoreListener listener, Product[] products) { this.listener = listener; this.products = new ProductCollection(products); }

        /// <summary>
        /// Null for every extension type here, so Apple and Google restore calls can't be reached;
        /// Unity IAP returns the running store's extension.
        /// </summary>
        public T GetExtension<T>() where T : class => null;

        public void InitiatePurchase(string productId)
        {
            Product product = products.all.FirstOrDefault(p => p.definition.id == productId);
            bool pays = NextPurchasePays && product != null;
            NextPurchasePays = false;
            Debug.Log("Store stand-in: purchase of " + productId + (pays ? " paid (test)" : " declined"));
            if (!pays)
            {
                var reason = product == null ? PurchaseFailureReason.ProductUnavailable : PurchaseFailureReason.PaymentDeclined;
                StandInMainThread.Post(() => listener.OnPurchaseFailed(product, new PurchaseFailureDescription(productId, reason, "Store stand-in: no payment is taken here")));
                return;
            }
            string transaction = "standin-" + Guid.NewGuid().ToString("N");
            PaidTransactions.Add(transaction);
            product.transactionID = transaction;
            product.receipt = "{\"Store\":\"StandIn\",\"TransactionID\":\"" + transaction + "\",\"Payload\":\"\"}";
            StandInMainThread.Post(() => listener.ProcessPurchase(new PurchaseEventArgs(product)));
        }

        /// <summary>
        /// Only logs here; Unity IAP tells the store the purchase is finished.
        /// </summary>
        public void ConfirmPendingPurchase(Product product) => Debug.Log("Store stand-in: confirmed " + product.definition.id + " " + product.transactionID);
    }
}
