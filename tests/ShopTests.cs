// Jobs 14 and 15: the skins shop, paid with coins tap by tap or unlocked by rewarded ads.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ShopTests : Harness
{
    [Fact]
    public void Job14_CoinsBuyASkinTapByTapAndTheSelectedSkinIsApplied()
    {
        // 7000 coins is enough for the shop notification on the menu and at game over.
        Prepare(d => d.money = 7000);
        Do("wait 2");
        Assert.True(Shown("ShopNotification"));
        Play();
        ToGameOver();
        Do("wait 2");
        Assert.True(Shown("GameOverShopNotification"));
        Do("click GameOverShopNotification", "wait 0.1");
        Assert.True(Shown("SkinsPage"));
        int money = Data.money;
        Assert.Equal(money.ToString("#,0"), TextOf("WalletMoney"));
        // Tile 2 starts with two steps: 6,665 is rounded down to 6,600.
        Assert.Equal("6,600", TextOf("SkinTile2", "Price"));
        // The first tap costs 6,600 − 2,500 = 4,100 and leaves one step priced 2,500.
        Do("click SkinTile2");
        Assert.Equal(money - 4100, Data.money);
        Assert.Equal(1, Data.shopValues[2]);
        Assert.Equal("2,500", TextOf("SkinTile2", "Price"));
        // The last step costs 2,500, bringing the total to 6,600. That unlocks the skin and
        // selects it at once.
        Do("click SkinTile2");
        Assert.Equal(money - 6600, Data.money);
        Assert.Equal(0, Data.shopValues[2]);
        Assert.Equal(2, Data.currentSkinIndex);
        Assert.Equal("Lime", MainLoop.currentSkin.name);
        Assert.Equal("LimeBody", Obj("WalletBall").GetComponent<Image>().sprite.name);
        // After leaving the page, the head and the pickups switch to the new skin.
        Do("click SkinsBackButton", "wait 3");
        Assert.Equal("LimeHead", Head.img.sprite.name);
        Assert.Contains(Obj("Pickups").GetComponentsInChildren<BallItem>(), i => i.img.sprite.name == "LimeHead");
        // An owned skin is selected with a single tap, and the choice is saved.
        Do("click SkinsButton", "wait 0.5", "click SkinTile0");
        Assert.Equal(0, Data.currentSkinIndex);
        Assert.Equal(0, ((LanreTiaPlayerData)Utilities.Load("PlayerData", null, null)).currentSkinIndex);
    }

    [Fact]
    public void Job15_RewardedAdsCountDownUnlockAndSelectTheSkinForGood()
    {
        Boot();
        Do("wait 1", "click SkinsButton", "wait 0.5");
        foreach (int left in new[] { 2, 1 })
        {
            // Each tap on tile 3 plays one rewarded video and lowers the count shown on the tile.
            Do("click SkinTile3", "wait 1");
            Assert.Equal(left, Data.RewardedVideosLeft["3"]);
            Assert.Equal(left + "x", TextOf("SkinTile3", "Count"));
        }
        // The third video unlocks the skin and selects it.
        Do("click SkinTile3", "wait 1");
        Assert.Equal(3, Count(MoPubBase.Received, "ShowRewardedVideo android-phone-rewarded"));
        Assert.False(Shown("RewardedVideo"));
        Assert.Equal(3, Data.currentSkinIndex);
        Assert.Equal("Video", MainLoop.currentSkin.name);
        // After a restart the skin is still owned, so tapping it selects it without showing a
        // video.
        Boot();
        Do("wait 1", "click SkinsButton", "wait 0.5", "click SkinTile3", "wait 1");
        Assert.Equal(0, Data.shopValues[3]);
        Assert.Equal(3, Data.currentSkinIndex);
        Assert.False(Has(MoPubBase.Received, "ShowRewardedVideo"));
    }
}
