using DorreMex.Framework.Localization;
using DorreMex.Framework.NativeTools;
using DorreMex.HappySliders;
using PhoneStandIn;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    [Collection("Engine")]
    public class PurchaseTests
    {
        private GameObject m_Filter;

        private GameIAPManager CreateStore()
        {
            Player.Reset();
            Phone.Reset();
            StandInStore.PayPurchases = false;
            GameObject owner = new GameObject("Game");
            owner.SetActive(false);
            owner.AddComponent<LocalizationManager>();
            owner.AddComponent<PrimitiveNative>();
            m_Filter = new GameObject("Filter");
            owner.AddComponent<UIBehaviour>().m_Filter = m_Filter;
            GameIAPManager store = owner.AddComponent<GameIAPManager>();
            store.m_ProductIDs.Add("removeads");
            owner.SetActive(true);
            return store;
        }

        private static void AssertDialog(string titleKey, string messageKey)
        {
            LocalizationManager texts = LocalizationManager.Instance;
            PhoneDialog dialog = Phone.OpenDialog;
            Assert.Equal(texts.Localize(titleKey), dialog.Title);
            Assert.Equal(texts.Localize(messageKey), dialog.Message);
            Assert.Equal(new[] { texts.Localize("text_Native_OK") }, dialog.Buttons);
            Phone.PressButton(0);
            Assert.Null(Phone.OpenDialog);
        }

        [Fact]
        public void AnUnpaidPurchaseShowsThePaymentFailurePopup()
        {
            GameIAPManager store = CreateStore();
            Assert.True(store.IsInitialized);
            Assert.Equal("$0.99", store.GetPrice("removeads"));

            store.BuyProduct("removeads");

            Assert.False(m_Filter.activeSelf);
            Assert.Equal("Purchase failed", Phone.OpenDialog.Title, ignoreCase: true);
            AssertDialog("text_Native_PurchaseFailed", "text_Native_PurchaseFailed_PaymentMethod");
        }

        [Fact]
        public void ARestoreThatFindsNothingShowsTheNoPurchasesPopup()
        {
            CreateStore().RestorePurchases();

            AssertDialog("text_Native_RestoreFailed", "text_Native_RestoreFailed_NoPurchases");
        }
    }
}
