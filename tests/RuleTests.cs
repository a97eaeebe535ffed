// The rules and error paths the jobs rest on, related cases grouped.
using System.Linq;
using DG.Tweening;
using Firebase.Analytics;
using AudioHelm;
using MoreMountains.NiceVibrations;
using SA.CrossPlatform.InApp;
using SA.CrossPlatform.UI;
using UnityEngine;
using Xunit;

public class RuleTests : Harness
{
    [Fact]
    public void Ads_AnEmptyAdUnitFailsAndIsRetriedFourTimesOnly()
    {
        Boot();
        AdvertisementIDs ids = LanreTiaAdsManager.Instance.AndroidPhoneAdIds;
        // The first ad unit of all three formats is blanked, so every request for them fails.
        ids.BannerAdUnits[0] = ids.InterstitialAdUnits[0] = ids.RewardedVideoAdUnits[0] = "";
        Do("wait 0.5");
        // Five requests per format means the first try plus exactly four retries.
        Assert.Equal(5, Count(MoPubBase.Received, "CreateBanner "));
        Assert.Equal(5, Count(MoPubBase.Received, "RequestInterstitialAd "));
        Assert.Equal(5, Count(MoPubBase.Received, "RequestRewardedVideo "));
        // Each failed request is logged once: 5 attempts × 3 formats = 15.
        Assert.Equal(15, Count(FirebaseAnalytics.Received, "LogEvent Ad_loaded_failed "));
        LanreTiaAdsManager ads = LanreTiaAdsManager.Instance;
        Assert.False(ads.IsRewardedVideoReady || ads.IsInterstitialAdReady || ads.BannerAdShown);
        // The banner never loads, so its panel stays hidden.
        Assert.False(Main.AdsPanel.gameObject.activeSelf);
    }

    [Fact]
    public void Billing_OwnedProductsAreRestoredAndBought()
    {
        Boot();
        Do("wait 1", "click SettingsButton");
        // The product must be marked owned before the restore for the restore to succeed.
        UM_InAppService.TestMarkOwned("remove_ads");
        Main.pageOptions.OnClickRestore();
        Assert.Contains("RestoreCompletedTransactions Restored", UM_InAppService.Received);
        Assert.True(Data.IsPremiumUser);
        // Becoming premium destroys the banner straight away.
        Assert.Contains("DestroyBanner android-phone-banner", MoPubBase.Received);
        Play();
        ToGameOver();
        Do("wait 0.7");
        UM_InAppService.TestMarkOwned("life_pack");
        // Buying the life pack at game over sets lives to 10 and updates the label.
        Do("click BuyReviveButton");
        Assert.Contains("AddPayment life_pack Purchased", UM_InAppService.Received);
        Assert.Equal(10, Data.life);
        Assert.Equal("10", TextOf("Lives"));
        // The purchase is also reported to Tenjin as a transaction carrying its currency and
        // price.
        Assert.True(Has(Tenjin.Received, "Transaction life_pack USD 1 0.99"));
        // The loader panel must be hidden again once the purchase ends.
        Assert.False(Obj("LoaderPanel").activeSelf);
    }

    [Theory]
    [InlineData(2, "6,600", 4100)] // over 1,000: down to the hundred (6,665 and 2,500)
    [InlineData(4, "15K", 4000)]   // over 10,000: down to the thousand (15,838 and 11,105)
    public void Shop_PricesAreRoundedAndATapCostsTheStep(int value, string price, int tapCost)
    {
        // shopValues[1] is the number of steps still left on tile 1, and 90000 coins covers any of
        // them.
        Prepare(d => { d.money = 90000; d.shopValues[1] = value; });
        // getCost(n) is the raw price with n steps left, before rounding.
        Assert.Equal(new[] { 0, 2500, 6665, 11105, 15838 }, Enumerable.Range(0, 5).Select(ShopManager.Instance.getCost));
        Do("wait 1", "click SkinsButton", "wait 0.5");
        Assert.Equal(price, TextOf("SkinTile1", "Price"));
        Do("click SkinTile1");
        // A tap costs the rounded price now minus the rounded price one step lower. With 2 left
        // that is 6,600 − 2,500 = 4,100, and with 4 left it is 15,000 − 11,000 = 4,000.
        Assert.Equal(90000 - tapCost, Data.money);
        Assert.Equal(value - 1, Data.shopValues[1]);
    }

    [Fact]
    public void Shop_ATapWithTooFewCoinsShakesTheWalletAndSpendsNothing()
    {
        // Tile 1 starts with one step priced 2,500, so 2,499 is one coin short.
        Prepare(d => d.money = 2499);
        Do("wait 1", "click SkinsButton", "wait 0.5", "click SkinTile1");
        Assert.Equal(2499, Data.money);
        Assert.Equal(1, Data.shopValues[1]);
        Assert.Equal("2,500", TextOf("SkinTile1", "Price"));
        // A failed tap starts the wallet shake tween and a failure haptic but leaves the price
        // alone.
        Assert.True(DOTween.IsTweening("FundWalletAnim"));
        Assert.Contains("Haptic Failure", MMVibrationManager.Received);
    }

    [Theory]
    [InlineData(9999, "9,999")]
    [InlineData(10000, "10K")]
    [InlineData(99999, "99K")]
    [InlineData(100000, "100K")]
    [InlineData(9999999, "9,999K")]
    [InlineData(10000000, "10M")]
    [InlineData(99999000, "99M")]
    [InlineData(100000000, "100M")]
    public void Score_KiloFormatSwitchesAtEachPowerOfTen(float score, string shown)
    {
        // Values below 10,000 are written in full with grouping. From 10,000 they are divided by a
        // thousand and truncated with K, and from 10,000,000 by a million with M, so 99,999 gives
        // "99K" and 9,999,999 gives "9,999K", not a rounded value.
        Assert.Equal(shown, ScoreManager.KiloFormat(score));
    }

    [Theory]
    [InlineData(59, 0)]
    [InlineData(220, 3000)]
    [InlineData(1500, 24000)]
    public void Idle_RewardPaysWholeHoursOverAnHourUpToADay(int minutesAway, int coins)
    {
        // 59 minutes is under an hour and pays nothing. 220 minutes is 3 whole hours, giving 3000.
        // 1500 minutes is 25 hours, capped at 24 to give 24000.
        Prepare(d => d.LastSessionTime = System.DateTime.Now.AddMinutes(-minutesAway));
        Assert.Equal(coins, Data.money);
        // The panel appears only when there is a reward to collect.
        Assert.Equal(coins > 0, Shown("MinerPanel"));
    }

    [Theory]
    [InlineData(14, -1, true, true)]
    [InlineData(13, -1, true, false)]
    [InlineData(14, 0, false, false)]
    public void GameOver_BestSavedOnlyWhenHigherAndRatePromptOnNewBestAfter14Games(int games, int bestOffset, bool saved, bool prompt)
    {
        // The counter is seeded before the run. Seeded at 14 the prompt can appear, and at 13 it
        // does not.
        Prepare(d => d.NumberOfGamesCounter = games);
        Play();
        int score = Score;
        // The stored best is set relative to the live score. An offset of −1 makes the run a new
        // best, while 0 only ties it, which neither saves nor prompts.
        PlayerPrefs.SetInt("BestScore", score + bestOffset);
        while (Paddle.Instance.BallCount > 0) Paddle.Instance.Hit();
        Assert.Equal(GameState.GameOver, Main.GetGameState());
        Assert.Equal(saved ? score : score + bestOffset, PlayerPrefs.GetInt("BestScore"));
        Assert.Equal(prompt, UM_NativeDialogBuilder.OpenDialogMessage != null);
        // The run's score is paid out as coins.
        Assert.Equal(score, Data.money);
    }

    [Theory]
    [InlineData(2048, 4096, 8, 45, 2, "High")]
    [InlineData(1024, 2048, 4, 35, 1, "Medium")]
    [InlineData(256, 512, 1, 20, 0, "Low")]
    public void GameLoader_PicksTheConfigOfTheBestBucketTheDeviceMeets(int graphics, int memory, int cpus, int shader, int index, string config)
    {
        // The real device values are kept so the finally block can restore them for later tests.
        int[] device = { SystemInfo.graphicsMemorySize, SystemInfo.systemMemorySize, SystemInfo.processorCount, SystemInfo.graphicsShaderLevel };
        try
        {
            SystemInfo.graphicsMemorySize = graphics;
            SystemInfo.systemMemorySize = memory;
            SystemInfo.processorCount = cpus;
            SystemInfo.graphicsShaderLevel = shader;
            // Boot runs after the fake values are set, so the loader reads them when it buckets
            // the device.
            Boot();
            Assert.Equal(index, GameLoader.CurrentConfigIndex);
            Assert.Equal(config, Main.gameConfig.name);
        }
        finally
        {
            SystemInfo.graphicsMemorySize = device[0];
            SystemInfo.systemMemorySize = device[1];
            SystemInfo.processorCount = device[2];
            SystemInfo.graphicsShaderLevel = device[3];
        }
    }

    [Fact]
    public void Settings_VibrationAndSoundOffSilenceHapticsNotesAndButtons()
    {
        // Vibration and sound are both switched off in the saved data before the game starts.
        Prepare(d => { d.IsVibrationOn = false; d.AudioLayerToggle[LanreTiaAudioController.EAudioLayer.Sound] = false; });
        // Opening and closing settings makes sure the saved switches are applied to the pages.
        Do("wait 1", "click SettingsButton", "click OptionsBackButton");
        Play();
        // The run continues until a point is scored, with 10 as RunUntil's limit, so hits and
        // notes would have fired if sound were on.
        Assert.True(RunUntil(() => Score > 0, 10));
        Do("wait 1");
        Assert.False(MMVibrationManager.IsVibrationEnabled);
        // With both settings off, no haptic, synth note or audio clip may be recorded.
        Assert.Empty(MMVibrationManager.Received);
        Assert.Empty(HelmController.Received);
        Assert.Empty(LanreTiaAudioController.Played);
    }

    [Theory]
    [InlineData(false, 9, 1)]
    [InlineData(true, 6, 4)]
    public void Block_AHitTakesOneOrFourWhileInvincible(bool invincible, int left, int points)
    {
        Boot();
        Play();
        Block block = BlockFactory.Instance.CreateBlock();
        block.Value = 10;
        // The bonus star makes the player invincible.
        if (invincible) Main.startBonusStar();
        int score = Score;
        // A normal hit takes 1 from a value of 10, leaving 9, and scores 1. While invincible it
        // takes 4, leaving 6, and scores 4.
        block.Hit();
        Assert.Equal(left, block.Value);
        Assert.Equal(score + points, Score);
    }

    [Fact]
    public void Paddle_AutoFireIsCappedAt25Balls()
    {
        Boot();
        Play();
        // A press and release hands control to the paddle before balls are added.
        Do("press 540 960", "release");
        Paddle.Instance.Give(35);
        // The paddle already holds 5 balls, so giving 35 makes 40.
        Assert.Equal(40, Paddle.Instance.BallCount);
        int fired = FireBalls;
        // Only 25 of the 40 balls leave in one auto-fire.
        Paddle.Instance.fireBalls();
        Assert.Equal(fired + 25, FireBalls);
    }

    [Fact]
    public void Pool_ReturnedInstanceIsHandedBackAndAStrayOneIsDestroyed()
    {
        Boot();
        Do("wait 0.1");
        Block first = BlockFactory.Instance.CreateBlock();
        first.DestroyPoolInstance();
        // Returning the same block twice must not queue it twice.
        first.DestroyPoolInstance();
        Assert.False(first.gameObject.activeSelf);
        // The returned block is handed out first, and the next request gets a different object,
        // proving it was pooled once.
        Assert.Same(first, BlockFactory.Instance.CreateBlock());
        Assert.NotSame(first, BlockFactory.Instance.CreateBlock());
        // A block instantiated outside the pool is destroyed when returned rather than pooled.
        Block stray = Object.Instantiate(BlockFactory.Instance.model);
        stray.DestroyPoolInstance();
        // Unity destroys objects at the end of the frame, and its overloaded == reports a
        // destroyed object as null only afterwards.
        Do("wait 0.02");
        Assert.True(stray == null);
    }
}
