// Stand-in for the IronSource ads SDK's agent and value types (global namespace), written from its callers in src/.
using System;

public enum IronSourceBannerSize
{
    SMART_BANNER
}

public enum IronSourceBannerPosition
{
    BOTTOM
}

public static class IronSourceAdUnits
{
    public static string BANNER => "banner";
    public static string INTERSTITIAL => "interstitial";
    public static string REWARDED_VIDEO => "rewardedvideo";
}

public class IronSourceError
{
    private readonly int m_Code;
    private readonly string m_Description;

    public IronSourceError(int code, string description)
    {
        m_Code = code;
        m_Description = description;
    }

    public int getCode() => m_Code;
    public int getErrorCode() => m_Code;
    public string getDescription() => m_Description;
}

public class IronSourcePlacement
{
}

/// <summary>Loads always succeed. Like the SDK, every event is raised later, on the main thread, by IronSourceEvents.</summary>
public class IronSource
{
    public static IronSource Agent { get; } = new IronSource();

    private bool m_InterstitialReady;
    private bool m_RewardedVideoAvailable;

    internal void Reset()
    {
        m_InterstitialReady = false;
        m_RewardedVideoAvailable = false;
    }

    private static void Print(string message)
    {
        Console.WriteLine("[IronSource] " + message);
    }

    /// <summary>
    /// Only the rewarded-video unit changes state: it becomes available at once, without the ad
    /// load the SDK performs, which can fail.
    /// </summary>
    public void init(string appKey, params string[] adUnits)
    {
        Print($"init key '{appKey}' units {string.Join(",", adUnits)}");
        if (Array.IndexOf(adUnits, IronSourceAdUnits.REWARDED_VIDEO) >= 0 && !m_RewardedVideoAvailable)
        {
            m_RewardedVideoAvailable = true;
            IronSourceEvents.Raise(() => IronSourceEvents.RewardedVideoAvailabilityChanged(true));
        }
    }

    public void onApplicationPause(bool paused)
    {
        Print("application " + (paused ? "paused" : "resumed"));
    }

    public void loadBanner(IronSourceBannerSize size, IronSourceBannerPosition position)
    {
        Print($"banner {size} at {position} loaded");
        IronSourceEvents.Raise(IronSourceEvents.BannerAdLoaded);
    }

    public void displayBanner() => Print("banner shown");
    public void hideBanner() => Print("banner hidden");
    public void destroyBanner() => Print("banner destroyed");

    public void loadInterstitial()
    {
        Print("interstitial loaded");
        IronSourceEvents.Raise(() =>
        {
            m_InterstitialReady = true;
            IronSourceEvents.InterstitialAdReady();
        });
    }

    public bool isInterstitialReady() => m_InterstitialReady;

    public void showInterstitial() => showInterstitial("default");

    public void showInterstitial(string placementName)
    {
        if (!m_InterstitialReady)
        {
            Print("interstitial show failed: none loaded");
            IronSourceEvents.Raise(() => IronSourceEvents.InterstitialAdShowFailed(new IronSourceError(509, "No ads to show")));
            return;
        }
        m_InterstitialReady = false;
        Print($"interstitial shown ({placementName}), then closed");
        IronSourceEvents.Raise(IronSourceEvents.InterstitialAdShowSucceeded);
        IronSourceEvents.Raise(IronSourceEvents.InterstitialAdClosed);
    }

    public bool isRewardedVideoAvailable() => m_RewardedVideoAvailable;

    public void showRewardedVideo() => showRewardedVideo("DefaultRewardedVideo");

    /// <summary>
    /// Plays even when no video is available, never raises a show failure and leaves availability
    /// unchanged; whether it rewards comes from IronSourceStandIn.WatchNextRewardedVideo, not from
    /// a viewer.
    /// </summary>
    public void showRewardedVideo(string placementName)
    {
        bool watched = IronSourceStandIn.WatchNextRewardedVideo;
        IronSourceStandIn.WatchNextRewardedVideo = false;
        Print($"rewarded video ({placementName}) " + (watched ? "watched to the end, rewarded" : "closed without reward"));
        IronSourceEvents.Raise(IronSourceEvents.RewardedVideoAdOpened);
        if (watched)
        {
            IronSourceEvents.Raise(() => IronSourceEvents.RewardedVideoAdRewarded(new IronSourcePlacement()));
        }
        IronSourceEvents.Raise(IronSourceEvents.RewardedVideoAdClosed);
    }
}
