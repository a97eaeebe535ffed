// Jobs 20 and 21: the ads manager and the analytics it and the game report to.
using System;
using System.Linq;
using Facebook.Unity;
using Firebase.Analytics;
using GameAnalyticsSDK;
using MoreMountains.NiceVibrations;
using Xunit;

public class ServicesTests : Harness
{
    [Fact]
    public void Job20_AdsInitialiseShowTheBannerWithItsPanelAndCountShownAds()
    {
        Boot();
        // A short wait lets the SDKs initialise and the first ads load.
        Do("wait 0.1");
        LanreTiaAdsManager ads = LanreTiaAdsManager.Instance;
        Assert.Contains("SetSdkKey applovin-demo-sdk-key", AppLovin.Received);
        Assert.Contains("InitializeSdk android-phone-rewarded", MoPubBase.Received);
        Assert.Contains("ShowBanner android-phone-banner True", MoPubBase.Received);
        // The banner and the ads panel are shown and hidden together.
        Assert.True(ads.BannerAdShown && Main.AdsPanel.gameObject.activeSelf);
        Assert.True(ads.IsInterstitialAdReady && ads.IsRewardedVideoReady);
        ads.HideBanner();
        Assert.Contains("ShowBanner android-phone-banner False", MoPubBase.Received);
        Assert.False(ads.BannerAdShown || Main.AdsPanel.gameObject.activeSelf);
        ads.ShowBanner();
        Assert.True(ads.BannerAdShown && Main.AdsPanel.gameObject.activeSelf);
        ads.ShowInterstitial();
        Do("wait 0.1");
        Assert.Contains("ShowInterstitialAd android-phone-interstitial", MoPubBase.Received);
        // Showing the interstitial consumes it and leaves the player on the menu.
        Assert.False(ads.IsInterstitialAdReady);
        Assert.True(Main.inMenu);
        ads.ShowReward();
        Do("wait 0.1");
        Assert.Contains("ShowRewardedVideo android-phone-rewarded", MoPubBase.Received);
        // The interstitial and the rewarded video count as two impressions. The ad score they add
        // up to is read from the manager.
        Assert.Equal(2, ads.GetTotalAdImpressionsInSession());
        Assert.Equal(3, ads.GetTotalAdScore());
        // A second interstitial request follows the one that was shown, so both formats are ready
        // again.
        Assert.Equal(2, Count(MoPubBase.Received, "RequestInterstitialAd "));
        Assert.True(ads.IsInterstitialAdReady && ads.IsRewardedVideoReady);
    }

    [Fact]
    public void Job21_AnalyticsReportSessionsScreensTapsCurrencyRunsAndAds()
    {
        // Installing two days ago makes this the player's third day, counting the install day as
        // day 1.
        Prepare(d => d.DateOfInstall = DateTime.Now.AddDays(-2));
        Do("wait 1");
        Assert.Contains("Init", FB.Received);
        Assert.Contains("Initialize", GameAnalytics.Received);
        // The Tenjin calls are sorted first, so only their set is checked, not their order.
        Assert.Equal(new[] { "Connect", "OptIn", "SendEvent Days_played_3" }, Tenjin.Received.OrderBy(r => r));
        Assert.Contains("SetUserProperty Game_version=1.0", FirebaseAnalytics.Received);
        Assert.True(Has(FirebaseAnalytics.Received, "LogEvent First_daily_session Total_days=3 "));
        Assert.Equal(3, Data.DayOfPlayer);
        Do("click SettingsButton");
        Assert.Contains("SetCurrentScreen OptionsScreen Navigation", FirebaseAnalytics.Received);
        Assert.Contains("LogEvent Main_menu Settings=", FirebaseAnalytics.Received);
        Do("click OptionsBackButton");
        Play();
        ToGameOver();
        int score = Score;
        // Coins earned at game over are logged with the same value as the score.
        Assert.Contains("LogEvent Earn_currency Earn_currency=" + score, FirebaseAnalytics.Received);
        // The haptic count is taken before the click, so only haptics after it are counted.
        int haptics = MMVibrationManager.Received.Count;
        Do("click ContinueButton");
        Assert.True(Has(FirebaseAnalytics.Received, "LogEvent Run_over Score=" + score + " "));
        // Continuing from game over shows exactly one interstitial.
        Assert.Equal(1, Count(FirebaseAnalytics.Received, "LogEvent Fullscreen_displayed Ad_type=Interstitial "));
        Assert.Equal(1, MMVibrationManager.Received.Skip(haptics).Count(h => h == "Haptic Selection"));
        Assert.True(Has(FirebaseAnalytics.Received, "LogEvent Fullscreen_loaded Ad_type=Revive Ad_unit=android-phone-rewarded"));
        Assert.True(Has(FirebaseAnalytics.Received, "LogEvent Banner_displayed Ad_unit=android-phone-banner"));
    }
}
