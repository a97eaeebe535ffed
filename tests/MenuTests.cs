// Jobs 1-3 and 26: the start, the idle reward, starting a game, the pages.
using System;
using DG.Tweening;
using Firebase.Analytics;
using UnityEngine;
using Xunit;

public class MenuTests : Harness
{
    [Fact]
    public void Job01_StartShowsMenuWithBestScoreSkyDemoFireAndTapToPlay()
    {
        Engine.Reset(Dir);
        PlayerPrefs.SetInt("BestScore", 42);
        Boot();
        // At half a second the menu is already active but the tap prompt is not up yet, and the
        // sky colour is sampled so it can be compared after the intro.
        Do("wait 0.5");
        Assert.True(Main.inMenu);
        Assert.False(Shown("TapToPlay"));
        Color sky = Main.skyboxMat.GetColor("_Color1");
        // The extra 1.1 s brings the total to 1.6 s, by which point the best score, the prompt and
        // a shifted sky colour are all expected.
        Do("wait 1.1");
        Assert.True(Shown("BestScore"));
        Assert.Equal("42", TextOf("BestScore"));
        Assert.True(Shown("TapToPlay"));
        Assert.NotEqual(sky, Main.skyboxMat.GetColor("_Color1"));
        Assert.True(FireBalls > 0);
        // With the device values left unchanged the loader picks index 2, which the loader test
        // below maps to the "High" config.
        Assert.Equal(2, GameLoader.CurrentConfigIndex);
        Assert.Same(GameLoader.CurrentGameConfig, Main.gameConfig);
        Assert.Equal(60, Data.shopValues.Count);
    }

    [Fact]
    public void Job02_IdleRewardPaysWholeHoursAndItsButtonStartsAGame()
    {
        // 125 minutes away is two whole hours, and at 1000 coins an hour that pays 2000.
        Prepare(d => d.LastSessionTime = DateTime.Now.AddMinutes(-125));
        Assert.Equal(2000, Data.money);
        Assert.True(Shown("MinerPanel"));
        // The panel shows 2000 as "2K", unlike KiloFormat, which keeps values under 10,000 written
        // out in full.
        Assert.Equal("2K", TextOf("MinerAmount"));
        // Collecting the reward also starts a run, so the game state moves to Game and the panel
        // closes.
        Do("click CollectButton", "wait 0.5");
        Assert.Equal(GameState.Game, Main.GetGameState());
        Assert.False(Shown("MinerPanel"));
    }

    [Fact]
    public void Job03_TapOutsideUIStartsAGame()
    {
        Boot();
        // The 1.6 s wait lets the intro finish, as in Job01, so the tap reaches the running menu.
        Do("wait 1.6", "tap");
        Assert.Equal(GameState.Game, Main.GetGameState());
        Assert.Equal(1, Data.NumberOfGamesCounter);
        // The games counter must be raised both in memory and in the saved PlayerData.
        Assert.Equal(1, ((LanreTiaPlayerData)Utilities.Load("PlayerData", null, null)).NumberOfGamesCounter);
        Assert.True(LanreTiaAdsManager.Instance.IsRewardedVideoReady);
        Assert.True(LanreTiaAdsManager.Instance.IsInterstitialAdReady);
        Assert.Contains("LogEvent Main_menu Launch_game=", FirebaseAnalytics.Received);
        // The start UI needs a further 0.6 s to leave before the score shows.
        Do("wait 0.6");
        Assert.False(Shown("StartGameUI"));
        Assert.True(Shown("Score"));
    }

    [Fact]
    public void Job26_PagesOpenAndCloseAndComingBackSkipsTheIntro()
    {
        Boot();
        Do("wait 1.6", "click SettingsButton", "wait 0.5");
        Assert.True(Shown("OptionsPage"));
        Assert.True(Shown("PageBackground"));
        Assert.False(Shown("StartGameUI"));
        // Opening a page pauses ball movement, and returning to the menu resumes it.
        Assert.True(BallMovement.paused);
        Do("click OptionsBackButton", "wait 0.1");
        Assert.False(Shown("OptionsPage"));
        Assert.True(Shown("BestUI"));
        Assert.False(BallMovement.paused);
        Do("click SkinsButton", "wait 0.5");
        Assert.True(Shown("SkinsPage"));
        Do("click SkinsBackButton", "wait 0.1");
        Assert.False(Shown("SkinsPage"));
        Assert.True(Shown("BestUI"));
        // Once back on the menu after a page, the flag must be cleared again.
        Assert.False(MainLoop.backFromPage);
    }

    [Fact]
    public void Job26_ClosingTheOptionsPageStopsTheMenusIntroAndNotificationLoop()
    {
        // With 5000 coins, the notification loop is running by 2.5 s.
        Prepare(d => d.money = 5000);
        Do("wait 2.5");
        Assert.True(DOTween.IsTweening("NotificationsAnim"));
        // Closing the options page must kill the running loop, not just hide it.
        Do("click SettingsButton", "click OptionsBackButton", "wait 0.1");
        Assert.False(DOTween.IsTweening("NotificationsAnim"));
        // Closed again during the new menu's intro: only the next menu's loop starts.
        Do("click SettingsButton", "click OptionsBackButton", "wait 3");
        // DOTween.Kill returns how many tweens it killed, so 1 proves the loop was started once
        // and not stacked by the quick close and reopen.
        Assert.Equal(1, DOTween.Kill("NotificationsAnim"));
    }
}
