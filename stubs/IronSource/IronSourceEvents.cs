// Stand-in for the IronSource ads SDK's events object (global namespace), written from its callers in src/.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>As in Unity, the SDK's callbacks reach the game in a later frame: the agent queues them, Update raises them.</summary>
public class IronSourceEvents : MonoBehaviour
{
#pragma warning disable CS0067 // raised by the SDK only on failures and clicks, which the stand-in never has
    public static event Action onBannerAdLoadedEvent;
    public static event Action<IronSourceError> onBannerAdLoadFailedEvent;
    public static event Action onBannerAdClickedEvent;
    public static event Action onBannerAdScreenPresentedEvent;
    public static event Action onBannerAdScreenDismissedEvent;

    public static event Action onInterstitialAdReadyEvent;
    public static event Action<IronSourceError> onInterstitialAdLoadFailedEvent;
    public static event Action onInterstitialAdShowSucceededEvent;
    public static event Action<IronSourceError> onInterstitialAdShowFailedEvent;
    public static event Action onInterstitialAdClickedEvent;
    public static event Action onInterstitialAdClosedEvent;

    public static event Action onRewardedVideoAdOpenedEvent;
    public static event Action onRewardedVideoAdClosedEvent;
    public static event Action<bool> onRewardedVideoAvailabilityChangedEvent;
    public static event Action<IronSourcePlacement> onRewardedVideoAdRewardedEvent;
    public static event Action<IronSourcePlacement> onRewardedVideoAdClickedEvent;
    public static event Action<IronSourceError> onRewardedVideoAdShowFailedEvent;
#pragma warning restore CS0067

    private static readonly Queue<Action> s_Pending = new Queue<Action>();
    private static IronSourceEvents s_Host;

    internal static void Raise(Action callback)
    {
        if (s_Host == null)
        {
            s_Host = new GameObject("IronSourceEvents").AddComponent<IronSourceEvents>();
        }
        s_Pending.Enqueue(callback);
    }

    private void Update()
    {
        while (s_Pending.Count > 0)
        {
            s_Pending.Dequeue()();
        }
    }

    internal static void BannerAdLoaded() => onBannerAdLoadedEvent?.Invoke();
    internal static void InterstitialAdReady() => onInterstitialAdReadyEvent?.Invoke();
    internal static void InterstitialAdShowSucceeded() => onInterstitialAdShowSucceededEvent?.Invoke();
    internal static void InterstitialAdShowFailed(IronSourceError e) => onInterstitialAdShowFailedEvent?.Invoke(e);
    internal static void InterstitialAdClosed() => onInterstitialAdClosedEvent?.Invoke();
    internal static void RewardedVideoAdOpened() => onRewardedVideoAdOpenedEvent?.Invoke();
    internal static void RewardedVideoAdClosed() => onRewardedVideoAdClosedEvent?.Invoke();
    internal static void RewardedVideoAvailabilityChanged(bool available) => onRewardedVideoAvailabilityChangedEvent?.Invoke(available);
    internal static void RewardedVideoAdRewarded(IronSourcePlacement p) => onRewardedVideoAdRewardedEvent?.Invoke(p);

    /// <summary>
    /// Not a member of the SDK class: field-like static events are backed by private static
    /// delegate fields, so nulling each one drops every subscriber, and emptying the queue discards
    /// callbacks not yet raised.
    /// </summary>
    internal static void Clear()
    {
        s_Pending.Clear();
        foreach (FieldInfo field in typeof(IronSourceEvents).GetFields(BindingFlags.Static | BindingFlags.NonPublic))
        {
            if (typeof(Delegate).IsAssignableFrom(field.FieldType))
            {
                field.SetValue(null, null);
            }
        }
    }
}

public static class IronSourceStandIn
{
    /// <summary>One-shot: the next rewarded video is watched to the end (rewarded), then this resets.</summary>
    public static bool WatchNextRewardedVideo;

    /// <summary>For tests: forgets the subscribers of earlier ad units, pending callbacks and loaded ads.</summary>
    public static void Reset()
    {
        WatchNextRewardedVideo = false;
        IronSourceEvents.Clear();
        IronSource.Agent.Reset();
    }
}
