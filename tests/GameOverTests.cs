// Jobs 10-13 and 22: the game over, both revives, continuing to the menu, saving across a restart.
using AudioHelm;
using SA.CrossPlatform.GameServices;
using SA.CrossPlatform.InApp;
using SA.CrossPlatform.UI;
using UnityEngine;
using Xunit;

public class GameOverTests : Harness
{
    [Fact]
    public void Job10_GameOverSavesBestCreditsCoinsSubmitsAsksToRateAndShowsTheScreen()
    {
        // The change is saved and the game rebooted on it, so the sign-in check below belongs to
        // the second boot.
        Prepare(d => { d.UpdateLeaderboard = true; d.NumberOfGamesCounter = 14; });
        Assert.Contains("SignIn", UM_GameService.Received);
        Play();
        ToGameOver();
        int score = Score;
        Assert.True(score > 0);
        Assert.Equal(score, PlayerPrefs.GetInt("BestScore"));
        // The coins credited must equal the score, so the run has to start from no coins.
        Assert.Equal(score, Data.money);
        Assert.Contains("SubmitScore leaderboard_best_score " + score, UM_GameService.Received);
        Assert.Equal("Do you like Ball Chain ?", UM_NativeDialogBuilder.OpenDialogMessage);
        // The game over screen is checked only after two seconds of game time, not at the moment
        // the state changes.
        Do("wait 2");
        Assert.True(Shown("GameOverUI"));
        Assert.Equal(score.ToString(), TextOf("GameOverScore"));
        Assert.Equal(score.ToString(), TextOf("GameOverBestScore"));
        Assert.Contains("NoteOn 48 0.2 0.05", HelmController.Received);
        Assert.True(Shown("BuyReviveButton"));
        Assert.True(Shown("WatchReviveButton"));
    }

    [Fact]
    public void Job11_WatchingARewardedAdRevives()
    {
        Boot();
        Play();
        ToGameOver();
        Do("wait 1.8", "click WatchReviveButton");
        Assert.Contains("ShowRewardedVideo android-phone-rewarded", MoPubBase.Received);
        Assert.Equal(GameState.Game, Main.GetGameState());
        // After the revive the chain is expected to hold five balls.
        Assert.Equal(5, Paddle.Instance.BallCount);
        Assert.True(Main.isReviveGameAd);
        Assert.Equal(1, Data.NumberOfRewardedAdsSeen);
        // One game over plus one ad revive leaves the counter at two.
        Assert.Equal(2, Data.NumberOfGamesCounter);
        Assert.False(Shown("ContinueGameUI"));
        // Counted by prefix, so any rewarded request counts, whatever ad unit follows.
        Assert.Equal(2, Count(MoPubBase.Received, "RequestRewardedVideo "));
    }

    [Fact]
    public void Job11_ARewardedAdThatFailsToPlayGoesOnToTheMenu()
    {
        Boot();
        Play();
        ToGameOver();
        // The loaded video has expired in the SDK, so showing it fails.
        ((System.Collections.Generic.HashSet<string>)typeof(MoPubManager).GetField("ready",
            System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null)).Clear();
        Do("wait 1.8", "click WatchReviveButton", "wait 0.1");
        Assert.False(LanreTiaAdsManager.Instance.IsRewardedVideoReady);
        Assert.True(Main.inMenu);
    }

    [Theory]
    [InlineData(1)]
    [InlineData(0)]
    public void Job12_ALifeRevivesWithoutLivesBuyingAPackFailsUnpaid(int lives)
    {
        Prepare(d => d.life = lives);
        Play();
        ToGameOver();
        // Waits until the revive buttons have appeared before reading the lives text.
        Do("wait 0.7");
        Assert.Equal(lives.ToString(), TextOf("Lives"));
        Do("click BuyReviveButton");
        Assert.True(Main.isReviveGameIAP);
        // Zero in both cases: with one life it is spent on the revive, with none the purchase
        // fails and nothing is added.
        Assert.Equal(0, Data.life);
        Assert.Equal(lives > 0 ? GameState.Game : GameState.GameOver, Main.GetGameState());
        Assert.Equal(lives == 0, UM_InAppService.Received.Contains("AddPayment life_pack Failed"));
        Assert.False(Obj("LoaderPanel").activeSelf);
        // The buy button stays on screen only when the revive did not happen.
        Assert.Equal(lives == 0, Shown("BuyReviveButton"));
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void Job13_ContinueShowsAnInterstitialUnlessPremiumThenTheMenu(bool premium)
    {
        Prepare(d => d.IsPremiumUser = premium);
        Play();
        ToGameOver();
        Do("click ContinueButton", "wait 0.1");
        // A premium user must get no interstitial and no interstitial count.
        Assert.Equal(!premium, MoPubBase.Received.Contains("ShowInterstitialAd android-phone-interstitial"));
        Assert.Equal(premium ? 0 : 1, Data.NumberOfInterstitialAdsSeen);
        Assert.True(Main.inMenu);
        Assert.True(Shown("StartGameUI"));
        Assert.False(Shown("GameOverUI"));
    }

    [Fact]
    public void Job22_PlayerDataAndBestScoreSurviveARestart()
    {
        Boot();
        Play();
        ToGameOver();
        int score = Score;
        // The second boot reuses the same data folder, so it reads what the first run saved.
        Boot();
        Assert.Equal(score, Data.money);
        Assert.Equal(1, Data.NumberOfGamesCounter);
        // The best score text is read only after a second on the menu.
        Do("wait 1");
        Assert.Equal(score.ToString(), TextOf("BestScore"));
    }
}
