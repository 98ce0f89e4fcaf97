// Stand-in for Unity Analytics (UnityEngine.Analytics.Analytics), written from its callers in src/.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult
    {
        Ok
    }

    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string customEventName)
        {
            return CustomEvent(customEventName, null);
        }

        /// <summary>
        /// This stub only prints the event and always returns Ok, whereas Unity Analytics queues
        /// the event for upload.
        /// </summary>
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            Console.WriteLine($"[UnityAnalytics] {customEventName} {Format(eventData)}");
            return AnalyticsResult.Ok;
        }

        internal static string Format(IDictionary<string, object> data)
        {
            return data == null ? "" : "{" + string.Join(", ", data.Select(p => p.Key + "=" + p.Value)) + "}";
        }
    }
}
