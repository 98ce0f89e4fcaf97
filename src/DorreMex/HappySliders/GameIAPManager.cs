/*
 * Turns the outcomes reported by the IAPManager base class into in-game effects and native popups.
 * Each of the three overridden handlers first hides the UI filter through UIBehaviour. It then
 * picks localization keys from the constants below, resolves them with the LocalizationManager
 * cached in Awake, and shows a title, message and OK button through PrimitiveNative's popups.
 * Purchases and restores share OnPurchaseSuccess, where the isRestore flag only changes the popup
 * title. The ad-removal entitlement and character unlocks are applied there before the popup is
 * shown.
 */
using UnityEngine;
using UnityEngine.Purchasing;

using DorreMex.Framework.NativeTools;
using DorreMex.Framework.PatternsAndStructures;
using DorreMex.Framework.Localization;
using DorreMex.Framework.Ads;

namespace DorreMex.HappySliders
{
    public class GameIAPManager : IAPManager<GameIAPManager>
    {

        /// <summary>
        /// Found on the same GameObject in Awake; OnPurchaseSuccess calls RemoveAds on it for the
        /// ad-removal product.
        /// </summary>
        private AdManager m_AdManager;
        /// <summary>
        /// Cached singleton reference that every handler uses to turn the key constants into
        /// displayed text.
        /// </summary>
        private LocalizationManager m_LocalizationManager;

        #region Localization keys
        /// <summary>
        /// Each constant is a lookup key passed to LocalizationManager.Localize, not the text that
        /// is shown.
        /// </summary>
        private const string c_PurchaseSuccessText = "text_Native_PurchaseSuccess";
        private const string c_RestoreSuccessText = "text_Native_RestoreSuccess";
        private const string c_RestoreFailedText = "text_Native_RestoreFailed";
        private const string c_OKText = "text_Native_OK";
        private const string c_PurchaseFailedText = "text_Native_PurchaseFailed";
        private const string c_PurchaseErrorTitle = "text_Native_PurchaseError";
        private const string c_PurchaseErrorMessage = "text_Native_PurchaseError_Message";

        #region Purchase success related keys
        private const string c_PurchaseNoAdsSuccessText = "text_Native_PurchaseSuccess_AdsRemoved";
        private const string c_PurchaseCharacterSuccessText = "text_Native_PurchaseSuccess_Character";
        #endregion

        #region Purchase failed related keys
        private const string c_PurchaseFailedServiceUnavailable = "text_Native_PurchaseFailed_ServiceUnavailable";
        private const string c_PurchaseFailedPurchaseInProgress = "text_Native_PurchaseFailed_PurchaseAlreadyInProgress";
        private const string c_PurchaseFailedProductUnavailable = "text_Native_PurchaseFailed_ProductUnavailable";
        private const string c_PurchaseFailedValidationReceipt = "text_Native_PurchaseFailed_ValidationReceipt";
        private const string c_PurchaseFailedCancel = "text_Native_PurchaseFailed_Cancel";
        private const string c_PurchaseFailedPaymentMethod = "text_Native_PurchaseFailed_PaymentMethod";
        private const string c_PurchaseFailedUnknownError = "text_Native_PurchaseFailed_UnknownError";
        #endregion

        #region Restore related keys
        private const string c_RestoreFailedNotInitialized = "text_Native_RestoreFailed_NotInitialized";
        private const string c_RestoreFailedPlatform = "text_Native_RestoreFailed_Platform";
        private const string c_RestoreFailedNoPurchases = "text_Native_RestoreFailed_NoPurchases";
        private const string c_RestoreSuccessAllRestored = "text_Native_RestoreSuccess_AllRestored";
        #endregion

        #endregion

        /// <summary>
        /// Base Awake runs first, then both collaborators are cached. The handlers dereference
        /// these fields without null checks, so they rely on Awake having run.
        /// </summary>
        public override void Awake()
        {
            base.Awake();
            m_AdManager = GetComponent<AdManager>();
            m_LocalizationManager = LocalizationManager.Instance;
        }

        /// <summary>
        /// Dispatches on the store product id. An exact match on "removeads" removes ads, and an id
        /// starting with "char_" is handed to the shop as a character unlock. Any other id only
        /// hides the filter. For a restore, the title uses the restore-success key instead of the
        /// purchase-success key, while the message stays the same.
        /// </summary>
        protected override void OnPurchaseSuccess(Product product, bool isRestore)
        {
            IPN_Popups popupManager = PrimitiveNative.Instance.Popups;

            // Hide our filter
            UIBehaviour.Instance.HideFilter();

            // Entitlement
            if(product.definition.id == "removeads")
            {
                m_AdManager.RemoveAds();
                popupManager.ShowPopup(
                    m_LocalizationManager.Localize(isRestore? c_RestoreSuccessText : c_PurchaseSuccessText),
                    m_LocalizationManager.Localize(c_PurchaseNoAdsSuccessText),
                    m_LocalizationManager.Localize(c_OKText)
                );
            }

            // Character
            else if (product.definition.id.StartsWith("char_"))
            {
                // UnlockCharacterFromStoreID reports whether the unlock succeeded. When it returns
                // false, the error popup is shown instead: its message is the localized error text
                // followed by a new line, the fixed text "Error code 101 - " and the product id.
                if(ShopBehaviour.Instance.UnlockCharacterFromStoreID(product.definition.id))
                {
                    popupManager.ShowPopup(
                        m_LocalizationManager.Localize(isRestore? c_RestoreSuccessText : c_PurchaseSuccessText),
                        m_LocalizationManager.Localize(c_PurchaseCharacterSuccessText),
                        m_LocalizationManager.Localize(c_OKText)
                    );
                }
                else
                {
                    popupManager.ShowPopup(
                        m_LocalizationManager.Localize(c_PurchaseErrorTitle),
                        m_LocalizationManager.Localize(c_PurchaseErrorMessage) + "\n Error code 101 - " + product.definition.id,
                        m_LocalizationManager.Localize(c_OKText)
                    );
                }
            }

        }

        /// <summary>
        /// Maps each handled failure reason to its own message key, while the title is always the
        /// generic purchase-failed text. A reason without a case leaves message as it was
        /// initialised, so the popup shows the title and OK button without a specific explanation.
        /// </summary>
        protected override void OnPurchaseFailed(PurchaseFailureReason reason)
        {
            IPN_Popups popupManager = PrimitiveNative.Instance.Popups;

            // Hide our filter
            UIBehaviour.Instance.HideFilter();

            string message = string.Empty;

            switch(reason)
            {
                case PurchaseFailureReason.PurchasingUnavailable:
                    message = m_LocalizationManager.Localize(c_PurchaseFailedServiceUnavailable);
                    break;
                case PurchaseFailureReason.ProductUnavailable:
                    message = m_LocalizationManager.Localize(c_PurchaseFailedProductUnavailable);
                    break;
                case PurchaseFailureReason.ExistingPurchasePending:
                    message = m_LocalizationManager.Localize(c_PurchaseFailedPurchaseInProgress);
                    break;
                case PurchaseFailureReason.SignatureInvalid:
                    message = m_LocalizationManager.Localize(c_PurchaseFailedValidationReceipt);
                    break;
                case PurchaseFailureReason.UserCancelled:
                    message = m_LocalizationManager.Localize(c_PurchaseFailedCancel);
                    break;
                case PurchaseFailureReason.PaymentDeclined:
                    message = m_LocalizationManager.Localize(c_PurchaseFailedPaymentMethod);
                    break;
                case PurchaseFailureReason.Unknown:
                    message = m_LocalizationManager.Localize(c_PurchaseFailedUnknownError);
                    break;
            }

            popupManager.ShowPopup(
                m_LocalizationManager.Localize(c_PurchaseFailedText),
                message,
                m_LocalizationManager.Localize(c_OKText)
            );
        }

        /// <summary>
        /// Chooses a popup from the restore result and, on success, from how many products came
        /// back. Results without a case show no popup, though the filter is still hidden.
        /// </summary>
        protected override void OnRestorePurchase(RestorePurchaseResult result, int productRestoredCount)
        {
            IPN_Popups popupManager = PrimitiveNative.Instance.Popups;

            // Hide our filter
            UIBehaviour.Instance.HideFilter();

            switch (result)
            {
                // Both results fall through to the same not-initialized message.
                case RestorePurchaseResult.NotInitialized:
                case RestorePurchaseResult.CouldNotVerify:
                    popupManager.ShowPopup(
                        m_LocalizationManager.Localize(c_RestoreFailedText),
                        m_LocalizationManager.Localize(c_RestoreFailedNotInitialized),
                        m_LocalizationManager.Localize(c_OKText)
                    );
                    break;
                // Gets its own platform message, still under the restore-failed title.
                case RestorePurchaseResult.UnsupportedPlatform:
                    popupManager.ShowPopup(
                        m_LocalizationManager.Localize(c_RestoreFailedText),
                        m_LocalizationManager.Localize(c_RestoreFailedPlatform),
                        m_LocalizationManager.Localize(c_OKText)
                    );
                    break;
                case RestorePurchaseResult.OK:
                    // A successful restore that returned a count of 0 is reported with the
                    // restore-failed title and the no-purchases message. A count of 1 or more gets
                    // the all-restored success popup.
                    if (productRestoredCount == 0)
                    {
                        popupManager.ShowPopup(
                            m_LocalizationManager.Localize(c_RestoreFailedText),
                            m_LocalizationManager.Localize(c_RestoreFailedNoPurchases),
                            m_LocalizationManager.Localize(c_OKText)
                        );
                    }
                    else
                    {
                        popupManager.ShowPopup(
                            m_LocalizationManager.Localize(c_RestoreSuccessText),
                            m_LocalizationManager.Localize(c_RestoreSuccessAllRestored),
                            m_LocalizationManager.Localize(c_OKText)
                        );
                    }
                    break;
            }
        }

    }
}
