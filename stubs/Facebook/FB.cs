// Stand-in for the Facebook SDK's FB (Facebook.Unity), written from its callers in src/.
using System;
using System.Collections.Generic;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public static class FB
    {
        public static bool IsInitialized { get; private set; }

        public static void Init(InitDelegate onInitComplete)
        {
            Console.WriteLine("[Facebook] init");
            IsInitialized = true;
            onInitComplete?.Invoke();
        }

        public static void ActivateApp()
        {
            Console.WriteLine("[Facebook] app activated");
        }

        /// <summary>
        /// Both log calls only write to the console, whereas the SDK sends the event or purchase to
        /// Facebook.
        /// </summary>
        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
        {
            Console.WriteLine($"[Facebook] {logEvent} {valueToSum} {UnityEngine.Analytics.Analytics.Format(parameters)}");
        }

        public static void LogPurchase(float amount, string currency, Dictionary<string, object> parameters)
        {
            Console.WriteLine($"[Facebook] purchase {amount} {currency} {UnityEngine.Analytics.Analytics.Format(parameters)}");
        }
    }
}
