/*
 * Sends events to Unity Analytics as custom events, with the event name and, when given, the
 * parameter dictionary.
 */
using System.Collections.Generic;
using UnityEngine.Analytics;
using UnityEngine.Purchasing;

namespace DorreMex.Framework.Analytics
{
    class UnityAnalytics : AnalyticsPlatform
    {
        public UnityAnalytics(): base()
        {
        }
        
        public override void LogEvent(string eventName)
        {
            UnityEngine.Analytics.Analytics.CustomEvent(eventName);
        }

        public override void LogEvent(string eventName, Dictionary<string, object> data)
        {
            UnityEngine.Analytics.Analytics.CustomEvent(eventName, data);
        }

        public override void LogEvent(string eventName, Dictionary<string, object> data, float valueToSum)
        {
            // CustomEvent here takes only the name and parameters, so valueToSum does not reach
            // Unity Analytics.
            UnityEngine.Analytics.Analytics.CustomEvent(eventName, data);
        }

        public override void LogPurchaseEvent(Product product)
        {
        }
    }
}
