// Stand-in for the MoPub ads SDK (MoPubBase, MoPubAndroid, MoPubiOS, MoPubManager's events) and AppLovin:
// plain, no network. The SDK initialises and reports it; a request for a non-empty ad unit fills, an empty one
// fails; a rewarded video sends shown, reward and closed; an interstitial shown and dismissed; the app is paused
// and resumed between shown and the rest. As with the real SDK, callbacks arrive later: on the next frame.
using System;
using System.Collections.Generic;
using UnityEngine;

public class MoPubBase
{
    public enum AdPosition { TopLeft, TopCenter, TopRight, Centered, BottomLeft, BottomCenter, BottomRight }
    public enum BannerType { Size320x50, Size728x90 }
    public enum RewardedNetwork { AdColony, AdMob, AppLovin, Chartboost, Facebook, IronSource, Unity, Vungle }

    public class MediationSetting : Dictionary<string, object>
    {
        public class AdMob : MediationSetting { }
    }

    public class SdkConfiguration
    {
        public string AdUnitId;
        public MediationSetting[] MediationSettings;
        public RewardedNetwork[] NetworksToInit;
    }

    public class Reward
    {
        public string Label;
        public int Amount;
    }

    // Every call received, e.g. "RequestRewardedVideo unit1", "ShowBanner unit2 False".
    public static readonly List<string> Received = StandIn.List(() => IsSdkInitialized = false);

    public static bool IsSdkInitialized { get; internal set; }
    /// <summary>
    /// Fixed at false in this stub, so code that asks it never takes the consent dialog path,
    /// whereas MoPub answers from the player's stored consent state.
    /// </summary>
    public static bool ShouldShowConsentDialog { get { return false; } }

    public static void InitializeSdk(SdkConfiguration config)
    {
        Received.Add("InitializeSdk " + config.AdUnitId);
        MoPubManager.Initialize(config.AdUnitId);
    }

    public static void LoadConsentDialog() { Received.Add("LoadConsentDialog"); }
    public static void ShowConsentDialog() { Received.Add("ShowConsentDialog"); }
    public static void LoadInterstitialPluginsForAdUnits(string[] adUnitIds) { Received.Add("LoadInterstitialPlugins " + string.Join(",", adUnitIds)); }
    public static void LoadRewardedVideoPluginsForAdUnits(string[] adUnitIds) { Received.Add("LoadRewardedVideoPlugins " + string.Join(",", adUnitIds)); }
    public static void LoadBannerPluginsForAdUnits(string[] adUnitIds) { Received.Add("LoadBannerPlugins " + string.Join(",", adUnitIds)); }

    public static void RequestRewardedVideo(string adUnitId)
    {
        Received.Add("RequestRewardedVideo " + adUnitId);
        MoPubManager.LoadRewarded(adUnitId);
    }

    public static List<Reward> GetAvailableRewards(string adUnitId)
    {
        var rewards = new List<Reward>();
        if (MoPubManager.IsReady("rewarded", adUnitId)) rewards.Add(new Reward { Label = "Reward", Amount = 1 });
        return rewards;
    }

    public static void SelectReward(string adUnitId, Reward reward)
    {
        Received.Add("SelectReward " + adUnitId + " " + reward.Label + " " + reward.Amount);
    }

    public static void ShowRewardedVideo(string adUnitId)
    {
        Received.Add("ShowRewardedVideo " + adUnitId);
        MoPubManager.ShowRewarded(adUnitId);
    }

    public static void RequestInterstitialAd(string adUnitId)
    {
        Received.Add("RequestInterstitialAd " + adUnitId);
        MoPubManager.LoadInterstitial(adUnitId);
    }

    public static void ShowInterstitialAd(string adUnitId)
    {
        Received.Add("ShowInterstitialAd " + adUnitId);
        MoPubManager.ShowInterstitial(adUnitId);
    }

    // Creates and shows the banner (the loaded or failed event follows).
    public static void CreateBanner(string adUnitId, AdPosition position, BannerType bannerType = BannerType.Size320x50)
    {
        Received.Add("CreateBanner " + adUnitId + " " + position + " " + bannerType);
        // The banner type is only recorded and not passed on, so every banner, a 728x90 one
        // included, loads the same way below.
        MoPubManager.LoadBanner(adUnitId, position);
    }

    public static void ShowBanner(string adUnitId, bool shouldShow)
    {
        Received.Add("ShowBanner " + adUnitId + " " + shouldShow);
        StandIn.Show("[Ad] Banner " + adUnitId + (shouldShow ? " shown" : " hidden"));
    }

    public static void DestroyBanner(string adUnitId)
    {
        Received.Add("DestroyBanner " + adUnitId);
        StandIn.Show("[Ad] Banner " + adUnitId + " removed");
    }
}

public class MoPubAndroid : MoPubBase { }

public class MoPubiOS : MoPubBase { }

public static class MoPubManager
{
    public static event Action OnConsentDialogLoadedEvent;
    public static event Action<string> OnSdkInitializedEvent, OnRewardedVideoLoadedEvent, OnRewardedVideoShownEvent,
        OnRewardedVideoClosedEvent, OnInterstitialLoadedEvent, OnInterstitialShownEvent, OnInterstitialDismissedEvent,
        OnAdClickedEvent, OnAdExpandedEvent, OnAdCollapsedEvent;
    public static event Action<string, string> OnRewardedVideoFailedEvent, OnRewardedVideoFailedToPlayEvent,
        OnInterstitialFailedEvent, OnAdFailedEvent;
    public static event Action<string, string, float> OnRewardedVideoReceivedRewardEvent;
    public static event Action<string, float> OnAdLoadedEvent;

    const string NoFill = "No ad unit id: no fill";
    // Loaded, not yet shown ads, e.g. "rewarded unit1".
    static readonly HashSet<string> ready = new HashSet<string>();

    static MoPubManager()
    {
        Engine.OnReset += () =>
        {
            ready.Clear();
            OnConsentDialogLoadedEvent = null;
            OnSdkInitializedEvent = OnRewardedVideoLoadedEvent = OnRewardedVideoShownEvent = OnRewardedVideoClosedEvent = null;
            OnInterstitialLoadedEvent = OnInterstitialShownEvent = OnInterstitialDismissedEvent = null;
            OnAdClickedEvent = OnAdExpandedEvent = OnAdCollapsedEvent = null;
            OnRewardedVideoFailedEvent = OnRewardedVideoFailedToPlayEvent = OnInterstitialFailedEvent = OnAdFailedEvent = null;
            OnRewardedVideoReceivedRewardEvent = null;
            OnAdLoadedEvent = null;
        };
    }

    internal static bool IsReady(string kind, string adUnitId)
    {
        return ready.Contains(kind + " " + adUnitId);
    }

    internal static void Initialize(string adUnitId)
    {
        StandInCallbacks.Later(() =>
        {
            MoPubBase.IsSdkInitialized = true;
            OnSdkInitializedEvent?.Invoke(adUnitId);
        });
    }

    internal static void LoadRewarded(string adUnitId)
    {
        StandInCallbacks.Later(() =>
        {
            if (string.IsNullOrEmpty(adUnitId)) { OnRewardedVideoFailedEvent?.Invoke(adUnitId, NoFill); return; }
            ready.Add("rewarded " + adUnitId);
            OnRewardedVideoLoadedEvent?.Invoke(adUnitId);
        });
    }

    internal static void ShowRewarded(string adUnitId)
    {
        StandInCallbacks.Later(() =>
        {
            if (!ready.Remove("rewarded " + adUnitId)) { OnRewardedVideoFailedToPlayEvent?.Invoke(adUnitId, "No video loaded"); return; }
            OnRewardedVideoShownEvent?.Invoke(adUnitId);
            PlayFullscreen("[Ad] Rewarded video " + adUnitId + " plays to the end");
            // The reward is always labelled "Reward" with an amount of 1, whatever the ad unit,
            // while MoPub reports the reward set up for the unit.
            OnRewardedVideoReceivedRewardEvent?.Invoke(adUnitId, "Reward", 1f);
            OnRewardedVideoClosedEvent?.Invoke(adUnitId);
        });
    }

    internal static void LoadInterstitial(string adUnitId)
    {
        StandInCallbacks.Later(() =>
        {
            if (string.IsNullOrEmpty(adUnitId)) { OnInterstitialFailedEvent?.Invoke(adUnitId, NoFill); return; }
            ready.Add("interstitial " + adUnitId);
            OnInterstitialLoadedEvent?.Invoke(adUnitId);
        });
    }

    internal static void ShowInterstitial(string adUnitId)
    {
        StandInCallbacks.Later(() =>
        {
            if (!ready.Remove("interstitial " + adUnitId)) { OnInterstitialFailedEvent?.Invoke(adUnitId, "No interstitial loaded"); return; }
            OnInterstitialShownEvent?.Invoke(adUnitId);
            PlayFullscreen("[Ad] Interstitial " + adUnitId + " shown, then closed");
            OnInterstitialDismissedEvent?.Invoke(adUnitId);
        });
    }

    // Once shown, a full-screen ad covers the app: it is paused while the ad plays and resumes when the player
    // comes back; the callbacks sent meanwhile (reward, closed, dismissed) reach it after that.
    static void PlayFullscreen(string message)
    {
        Engine.SendApplicationPause(true);
        StandIn.Show(message);
        Engine.SendApplicationPause(false);
    }

    internal static void LoadBanner(string adUnitId, MoPubBase.AdPosition position)
    {
        StandInCallbacks.Later(() =>
        {
            if (string.IsNullOrEmpty(adUnitId)) { OnAdFailedEvent?.Invoke(adUnitId, NoFill); return; }
            StandIn.Show("[Ad] Banner " + adUnitId + " shown at " + position);
            // Reports a height of 50 for every banner, a 728x90 one included, while MoPub reports
            // the height of the banner it actually loaded.
            OnAdLoadedEvent?.Invoke(adUnitId, 50f);
        });
    }
}

public static class AppLovin
{
    public static readonly List<string> Received = StandIn.List();

    /// <summary>
    /// Only records the key and starts nothing, unlike AppLovin's SDK.
    /// </summary>
    public static void SetSdkKey(string sdkKey) { Received.Add("SetSdkKey " + sdkKey); }
    /// <summary>
    /// Only records the call: no SDK starts and no initialisation result ever comes back.
    /// </summary>
    public static void InitializeSdk() { Received.Add("InitializeSdk"); }
}
