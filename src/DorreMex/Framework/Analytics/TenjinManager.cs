/*
 * Reports purchases and custom events to Tenjin. The component connects on Start and again
 * whenever the app resumes from pause. Each connection fetches the SDK instance for the serialized
 * key, applies the opt-out list and calls Connect. Purchases are unpacked from Unity IAP's receipt
 * JSON into purchase data and a signature and sent as a transaction, while events go straight to
 * SendEvent.
 */
using System;
using System.Collections.Generic;
using DorreMex.Framework.PatternsAndStructures;
using UnityEngine;
using UnityEngine.Purchasing;

namespace DorreMex.Framework.Analytics
{
    public class TenjinManager : SingletonMonoBehaviour<TenjinManager>
    {
        [SerializeField]
        private string m_APIKey;

        private BaseTenjin m_TenjinInstance;
        /// <summary>
        /// Device fields that Tenjin is told not to collect; they are applied before each Connect.
        /// </summary>
        private List<string> m_OptOutParams = new List<string>
        {
            "screen_width",
            "screen_height",
            "device_manufacturer",
            "device_model",
            "device_brand",
            "device_product",
            "carrier",
            "build_id"
        };

        private void Start()
        {
            ConnectTenjin();
        }
        
        /// <summary>
        /// pause is false on resume, so the connection is refreshed on returning to the app, not on
        /// going to the background.
        /// </summary>
        private void OnApplicationPause(bool pause)
        {
            if (!pause)
            {
                ConnectTenjin();
            }
        }
        
        private void ConnectTenjin()
        {
            // Replaces m_TenjinInstance each time; calls made before Start has run find it null.
            m_TenjinInstance = Tenjin.getInstance(m_APIKey);
            m_TenjinInstance.OptOutParams(m_OptOutParams);
            m_TenjinInstance.Connect();
        }
        
        /// <summary>
        /// Decodes two JSON layers: the Unity IAP receipt, whose Payload string is itself JSON
        /// holding "json" and "signature". If either layer decodes to null, the purchase is dropped
        /// without a log. Quantity is always 1, and the price is the localized decimal price
        /// converted to double.
        /// </summary>
        public void LogPurchase(Product product)
        {
            string currencyCode = product.metadata.isoCurrencyCode;
            Dictionary<string, object> receiptHierarchy =
                (Dictionary<string, object>)MiniJson.JsonDecode(product.receipt);
            if(receiptHierarchy == null)
            {
                return;
            }
            string receipt = (string)receiptHierarchy["Payload"]; //For Google it expects the 'Payload' isolated
            string productID = product.definition.id;
            double unitPrice = (double)product.metadata.localizedPrice;

            Dictionary<string, object> receiptDict = (Dictionary<string, object>)MiniJson.JsonDecode(receipt);
            if(receiptDict == null)
            {
                return;
            }
            string jsonDataStr = (string)receiptDict["json"];
            string signature = (string)receiptDict["signature"];

            // Passes the store data as the receipt, along with the signature and no transaction
            // id.
            CompletedAndroidPurchase(productID, currencyCode, 1, unitPrice, jsonDataStr, signature);

        }

        private void CompletediOSPurchase(string productID, string currencyCode, int quantity, double unitPrice, string transactionID, string receipt)
        {
            m_TenjinInstance.Transaction(productID, currencyCode, quantity, unitPrice, transactionID, receipt, null);
        }

        private void CompletedAndroidPurchase(string productID, string currencyCode, int quantity, double unitPrice, string receipt, string signature)
        {
            m_TenjinInstance.Transaction(productID, currencyCode, quantity, unitPrice, null, receipt, signature);
        }

        public void LogEvent(string eventName)
        {
            // Any exception, including a null instance before Start, is logged instead of thrown,
            // so analytics cannot interrupt the caller.
            try
            {
                m_TenjinInstance.SendEvent(eventName);
            }
            catch
            {
                Debug.LogError("Error while sending event " + eventName + " to Tenjin");
            }

        }
        /// <summary>
        /// The int value is sent in its string form.
        /// </summary>
        public void LogEvent(string eventName, int value)
        {
            try
            {
                m_TenjinInstance.SendEvent(eventName, value.ToString());
            }
            catch
            {
                Debug.LogError("Error while sending event " + eventName + " to Tenjin");
            }
        }

        private class GooglePurchaseData
        {
            public string inAppPurchaseData;
            public string inAppDataSignature;
            [Serializable]
            private struct GooglePurchasePayload
            {
                public string json;
                public string signature;
            }

            [Serializable]
            private struct GooglePurchaseReceipt
            {
                public string Payload;
            }

            public GooglePurchaseData(string receipt)
            {
                try
                {
                    var receiptData = JsonUtility.FromJson<GooglePurchaseReceipt>(receipt);
                    var payload = JsonUtility.FromJson<GooglePurchasePayload>(receiptData.Payload);

                    inAppPurchaseData = payload.json;
                    inAppDataSignature = payload.signature;
                }
                catch
                {
                    inAppPurchaseData = string.Empty;
                    inAppDataSignature = string.Empty;
                }
            }
        }
    }
}
