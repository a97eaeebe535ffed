// Jobs 16-19: the settings page's toggles, links, rating, remove ads and restore, the leaderboard.
using System;
using MoreMountains.NiceVibrations;
using SA.CrossPlatform.GameServices;
using SA.CrossPlatform.InApp;
using SA.CrossPlatform.Social;
using SA.CrossPlatform.UI;
using UnityEngine;
using Xunit;

public class SettingsTests : Harness
{
    /// <summary>
    /// Short names for the two audio layers checked below.
    /// </summary>
    static readonly LanreTiaAudioController.EAudioLayer Sound = LanreTiaAudioController.EAudioLayer.Sound, Music = LanreTiaAudioController.EAudioLayer.Music;

    void OpenSettings()
    {
        Boot();
        // The wait lets the menu intro finish before the settings page is opened.
        Do("wait 1", "click SettingsButton", "wait 0.5");
    }

    [Fact]
    public void Job16_TogglesAreSavedAndRestoredAtStart()
    {
        OpenSettings();
        // Each toggle starts on, so one click on each turns it off.
        Do("click SoundButton", "click MusicButton", "click VibrationButton");
        Assert.False(Data.AudioLayerToggle[Sound]);
        Assert.False(Data.AudioLayerToggle[Music]);
        Assert.False(Data.IsVibrationOn);
        Assert.False(MMVibrationManager.IsVibrationEnabled);
        // Booting again reloads the saved data, checking that the toggles and their labels are
        // restored.
        Boot();
        Do("wait 0.1");
        Assert.False(Data.AudioLayerToggle[Sound]);
        Assert.False(Data.AudioLayerToggle[Music]);
        Assert.False(MMVibrationManager.IsVibrationEnabled);
        Assert.Equal("Sound: OFF", TextOf("SoundButton", "Label"));
        Assert.Equal("Music: OFF", TextOf("MusicButton", "Label"));
        Assert.Equal("Vibration: OFF", TextOf("VibrationButton", "Label"));
    }

    [Fact]
    public void Job17_ContactLikeLogoAndRateUs()
    {
        OpenSettings();
        // Contact opens a mail draft, and the like and logo buttons open their two links in that
        // order.
        Do("click ContactUsButton", "click LikeUsButton", "click StudioLogoButton");
        Assert.Contains("Mail To: contact@studio.example | Subject: Ball Chain | Text: Hello!", UM_SocialService.Received);
        Assert.Equal(new[] { "https://example.com/like", "https://example.com/studio" }, Application.OpenedUrls);
        Do("click RateUsButton");
        Assert.Equal("Do you like Ball Chain ?", UM_NativeDialogBuilder.OpenDialogMessage);
        // Answering no to the first question leads to a follow-up that asks for feedback.
        Do("answer no");
        Assert.Equal("Do you want to tell us why?", UM_NativeDialogBuilder.OpenDialogMessage);
        // Agreeing to give feedback opens a feedback mail and marks the game as rated.
        Do("answer yes");
        Assert.Contains("Mail To: contact@studio.example | Subject: My feedback on Ball Chain | Text: Feedback", UM_SocialService.Received);
        Assert.True(Data.IsRated);
        // Once rated, answering yes opens the store page as the third link and leaves no dialog
        // open.
        Do("click RateUsButton", "answer yes");
        Assert.Equal("market://details?id=com.example.ballchain", Application.OpenedUrls[2]);
        Assert.Null(UM_NativeDialogBuilder.OpenDialogMessage);
    }

    [Fact]
    public void Job18_RemoveAdsAndRestoreFailUnpaidAndPremiumHidesTheBannerForGood()
    {
        OpenSettings();
        Assert.True(Main.AdsPanel.gameObject.activeSelf);
        // Without ownership, the purchase fails.
        Do("click OptionsRemoveAdsButton");
        // The page's restore button is hidden by OptionsUI.OnEnable, so its handler is called.
        Main.pageOptions.OnClickRestore();
        Assert.Contains("AddPayment remove_ads Failed", UM_InAppService.Received);
        Assert.Contains("RestoreCompletedTransactions Failed", UM_InAppService.Received);
        // Failed purchases and restores must still hide the loader.
        Assert.False(Obj("LoaderPanel").activeSelf);
        Assert.False(Data.IsPremiumUser);
        UM_InAppService.TestMarkOwned("remove_ads");
        // Once the product is owned, the purchase makes the user premium and destroys the banner
        // with its panel.
        Do("click OptionsRemoveAdsButton");
        Assert.True(Data.IsPremiumUser);
        Assert.Contains("DestroyBanner android-phone-banner", MoPubBase.Received);
        Assert.False(Main.AdsPanel.gameObject.activeSelf);
        // After 1.2 s the options page has closed without any further input.
        Do("wait 1.2");
        Assert.False(Shown("OptionsPage"));
        // After a restart, premium status is loaded and no banner is ever created.
        Boot();
        Do("wait 1");
        Assert.True(Data.IsPremiumUser);
        Assert.DoesNotContain(MoPubBase.Received, r => r.StartsWith("CreateBanner"));
        Assert.False(Main.AdsPanel.gameObject.activeSelf);
    }

    [Fact]
    public void Job19_LeaderboardSignsInAndShows()
    {
        Boot();
        Do("wait 1", "click LeaderboardButton");
        // Sign-in must come before the leaderboard UI, and nothing else is called.
        Assert.Equal(new[] { "SignIn", "ShowUI" }, UM_GameService.Received);
        Assert.True(Data.UpdateLeaderboard);
        Assert.Equal("leaderboard_best_score", Main.LeaderBoardID);
    }
}
