// Stand-in for Unity IAP's store API (UnityEngine.Purchasing), written from its callers in src/.
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace UnityEngine.Purchasing
{
    public enum PurchaseFailureReason
    {
        PurchasingUnavailable,
        ExistingPurchasePending,
        ProductUnavailable,
        SignatureInvalid,
        UserCancelled,
        PaymentDeclined,
        Unknown
    }

    /// <summary>
    /// This enum has no members, whereas Unity IAP's enum has reasons such as
    /// PurchasingUnavailable, NoProductsAvailable and AppNotKnown, so OnInitializeFailed is never
    /// called here.
    /// </summary>
    public enum InitializationFailureReason
    {
    }

    public enum PurchaseProcessingResult
    {
        Complete
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product product)
        {
            purchasedProduct = product;
        }

        public Product purchasedProduct { get; }
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>();
    }

    public interface IAppleExtensions
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance()
        {
            return new StandardPurchasingModule();
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<string> m_ProductIDs = new List<string>();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            m_ProductIDs.Add(id);
            return this;
        }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            StandInStore store = new StandInStore(listener, builder.m_ProductIDs);
            Console.WriteLine("[Store] initialized with " + string.Join(", ", builder.m_ProductIDs));
            // OnInitialized runs synchronously inside Initialize and never fails, whereas Unity
            // IAP contacts the store and answers later, through either OnInitialized or
            // OnInitializeFailed.
            listener.OnInitialized(store, store);
        }
    }

    /// <summary>
    /// The billing stand-in: every product costs 0.99 USD; a purchase answers unpaid (PaymentDeclined) unless a
    /// test's own call sets PayPurchases; a restore finds nothing.
    /// </summary>
    public class StandInStore : IStoreController, IExtensionProvider, IAppleExtensions
    {
        public static bool PayPurchases;

        private readonly IStoreListener m_Listener;
        private readonly List<Product> m_Products = new List<Product>();

        internal StandInStore(IStoreListener listener, List<string> productIDs)
        {
            m_Listener = listener;
            foreach (string id in productIDs)
            {
                m_Products.Add(new Product(new ProductDefinition(id), new ProductMetadata(0.99m, "USD", "$0.99")));
            }
            products = new ProductCollection(m_Products);
        }

        public ProductCollection products { get; }

        public void InitiatePurchase(Product product)
        {
            if (!PayPurchases)
            {
                Console.WriteLine($"[Store] purchase of {product.definition.id}: not paid (PaymentDeclined)");
                m_Listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                return;
            }
            // A Google Play receipt: TenjinManager.LogPurchase reads Payload, then its json and signature.
            string transaction = Guid.NewGuid().ToString("N");
            string payload = JsonSerializer.Serialize(new Dictionary<string, string>
            {
                { "json", JsonSerializer.Serialize(new Dictionary<string, string> { { "orderId", transaction }, { "productId", product.definition.id } }) },
                { "signature", "stand-in" }
            });
            product.receipt = JsonSerializer.Serialize(new Dictionary<string, string>
            {
                { "Store", "GooglePlay" }, { "TransactionID", transaction }, { "Payload", payload }
            });
            Console.WriteLine($"[Store] purchase of {product.definition.id}: paid {product.metadata.localizedPriceString}");
            // The PurchaseProcessingResult that the listener returns is ignored; in Unity IAP,
            // Pending keeps the transaction open until ConfirmPendingPurchase is called.
            m_Listener.ProcessPurchase(new PurchaseEventArgs(product));
        }

        public T GetExtension<T>()
        {
            return this is T extension ? extension : default;
        }

        public void RestoreTransactions(Action<bool> callback)
        {
            Console.WriteLine("[Store] restore: nothing to restore");
            callback(true);
        }
    }
}
