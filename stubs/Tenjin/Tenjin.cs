// Stand-in for the Tenjin SDK (Tenjin, BaseTenjin; global namespace), written from its callers in src/.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Tenjin
{
    private static BaseTenjin s_Instance;

    /// <summary>
    /// The API key is ignored, and each call below only writes a console line, unlike the Tenjin
    /// SDK, which sends its data to Tenjin.
    /// </summary>
    public static BaseTenjin getInstance(string apiKey)
    {
        if (s_Instance == null)
        {
            s_Instance = new GameObject("Tenjin").AddComponent<BaseTenjin>();
        }
        return s_Instance;
    }
}

public class BaseTenjin : MonoBehaviour
{
    public void OptOutParams(List<string> parameters)
    {
        Console.WriteLine("[Tenjin] opt out of " + string.Join(", ", parameters));
    }

    public void Connect()
    {
        Console.WriteLine("[Tenjin] connect");
    }

    public void SendEvent(string eventName)
    {
        Console.WriteLine("[Tenjin] event " + eventName);
    }

    public void SendEvent(string eventName, string eventValue)
    {
        Console.WriteLine($"[Tenjin] event {eventName} = {eventValue}");
    }

    public void Transaction(string productId, string currencyCode, int quantity, double unitPrice, string transactionId, string receipt, string signature)
    {
        Console.WriteLine($"[Tenjin] transaction {productId} x{quantity} at {unitPrice} {currencyCode}, receipt {receipt}, signature {signature}");
    }
}
