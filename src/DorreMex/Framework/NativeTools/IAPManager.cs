/*
 * Wraps Unity IAP for a game-specific singleton subclass. Awake registers every id in m_ProductIDs
 * as non-consumable and starts initialization, and the store's listener callbacks keep the
 * controller and extensions that IsInitialized, GetPrice, BuyProduct and RestorePurchases depend
 * on. New purchases and restored ones both pass through ProcessPurchase, which reads the
 * m_Restoring flag set by RestorePurchases to tell them apart, count restores and skip analytics
 * for them. Every outcome goes back to the subclass through the three abstract hooks, and calls
 * made before initialization get a failure at once.
 */
using System.Collections.Generic;
using DorreMex.Framework.PatternsAndStructures;
using UnityEngine.Purchasing;

namespace DorreMex.Framework.NativeTools
{
    /// <summary>
    /// Passed to OnRestorePurchase: NotInitialized before the store callback, UnsupportedPlatform
    /// when there is no Apple extension, CouldNotVerify when the restore callback reports failure,
    /// and OK otherwise.
    /// </summary>
    public enum RestorePurchaseResult
    {
        NotInitialized,
        CouldNotVerify,
        UnsupportedPlatform,
        OK
    }

    /// <summary>
    /// Unity IAP front. Awake initializes the store with the non-consumable products of m_ProductIDs; every store
    /// outcome reaches one of the three hooks. New purchases (not restores) are reported to analytics and Tenjin.
    /// </summary>
    public abstract class IAPManager<T> : SingletonMonoBehaviour<T>, IStoreListener where T : IAPManager<T>
    {
        /// <summary>
        /// Read only in Awake, so ids added later are never registered with the store.
        /// </summary>
        public List<string> m_ProductIDs = new List<string>();

        private IStoreController m_Controller;
        private IExtensionProvider m_Extensions;
        /// <summary>
        /// True from RestorePurchases until its callback runs; ProcessPurchase reads it to decide
        /// whether a purchase is a restore.
        /// </summary>
        private bool m_Restoring;
        /// <summary>
        /// Counts ProcessPurchase calls during a restore and is reset to zero at the start of each
        /// one.
        /// </summary>
        private int m_RestoredCount;

        /// <summary>
        /// Becomes true only when OnInitialized stores the controller, and stays false if
        /// initialization fails.
        /// </summary>
        public bool IsInitialized
        {
            get { return m_Controller != null; }
        }

        public virtual void Awake()
        {
            ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
            for (int i = 0; i < m_ProductIDs.Count; ++i)
            {
                builder.AddProduct(m_ProductIDs[i], ProductType.NonConsumable);
            }
            // Initialization is asynchronous; it ends in OnInitialized or OnInitializeFailed.
            UnityPurchasing.Initialize(this, builder);
        }

        /// <summary>
        /// The store's localized price, or an empty string before initialization or for an unknown product.
        /// </summary>
        public string GetPrice(string productId)
        {
            Product product = IsInitialized ? m_Controller.products.WithID(productId) : null;
            return product != null ? product.metadata.localizedPriceString : string.Empty;
        }

        public void BuyProduct(string productId)
        {
            if (!IsInitialized)
            {
                // Local failures use the same hook as store failures, so the subclass handles both
                // in one place.
                OnPurchaseFailed(PurchaseFailureReason.PurchasingUnavailable);
                return;
            }
            Product product = m_Controller.products.WithID(productId);
            if (product == null)
            {
                OnPurchaseFailed(PurchaseFailureReason.ProductUnavailable);
                return;
            }
            m_Controller.InitiatePurchase(product);
        }

        /// <summary>
        /// Each restored product reaches OnPurchaseSuccess with isRestore true, then OnRestorePurchase gets the count.
        /// </summary>
        public void RestorePurchases()
        {
            // No initialization or a null Apple extension ends the call here with a count of zero.
            IAppleExtensions restorer = IsInitialized ? m_Extensions.GetExtension<IAppleExtensions>() : null;
            if (restorer == null)
            {
                OnRestorePurchase(IsInitialized ? RestorePurchaseResult.UnsupportedPlatform : RestorePurchaseResult.NotInitialized, 0);
                return;
            }
            // Set before RestoreTransactions so every ProcessPurchase it triggers is flagged and
            // counted.
            m_Restoring = true;
            m_RestoredCount = 0;
            restorer.RestoreTransactions(success =>
            {
                // Cleared before the hook, so a purchase started from inside OnRestorePurchase
                // counts as new.
                m_Restoring = false;
                OnRestorePurchase(success ? RestorePurchaseResult.OK : RestorePurchaseResult.CouldNotVerify, m_RestoredCount);
            });
        }

        protected abstract void OnPurchaseSuccess(Product product, bool isRestore);
        protected abstract void OnPurchaseFailed(PurchaseFailureReason reason);
        protected abstract void OnRestorePurchase(RestorePurchaseResult result, int productRestoredCount);

        #region IStoreListener

        void IStoreListener.OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            m_Controller = controller;
            m_Extensions = extensions;
        }

        void IStoreListener.OnInitializeFailed(InitializationFailureReason error)
        {
            Debug.LogError("Purchasing could not be initialized: " + error);
        }

        PurchaseProcessingResult IStoreListener.ProcessPurchase(PurchaseEventArgs e)
        {
            Product product = e.purchasedProduct;
            if (m_Restoring)
            {
                ++m_RestoredCount;
            }
            else
            {
                Analytics.Analytics.LogPurchaseEvent(product);
                if (Analytics.TenjinManager.IsCreated())
                {
                    Analytics.TenjinManager.Instance.LogPurchase(product);
                }
            }
            // The subclass grants the content here, told whether it came from a restore.
            OnPurchaseSuccess(product, m_Restoring);
            // Complete tells Unity IAP the transaction is finished, so it is not delivered again.
            return PurchaseProcessingResult.Complete;
        }

        void IStoreListener.OnPurchaseFailed(Product product, PurchaseFailureReason reason)
        {
            // The product is dropped; the hook gets only the reason.
            OnPurchaseFailed(reason);
        }

        #endregion
    }
}
