// Jobs 4-9 and 23-25: steering and fire, the level, hits, pickups, the star, the score, sound,
// haptics and effects, all in a game started from the menu.
using System.Linq;
using AudioHelm;
using MoreMountains.NiceVibrations;
using UnityEngine;
using Xunit;

public class GameplayTests : Harness
{
    [Fact]
    public void Job04_HoldingFiresAndDraggingSteers()
    {
        Boot();
        Play();
        Do("wait 1");
        // The camera's height relative to the head is taken before steering, to check below that
        // it follows.
        Transform camera = Camera.main.transform;
        float x = Head.transform.position.x, y = Head.transform.position.y;
        float cameraOffset = camera.position.y - y;
        Assert.Equal(0, FireBallsNearHead);
        // 540, 960 is the middle of the stub's default 1080 by 1920 screen.
        Do("press 540 960");
        Assert.InRange(FireBallsNearHead, 1, 25);
        // A drag of 160 pixels to the right must move the head more than one unit right while it
        // keeps climbing.
        Do("move 700 960", "wait 0.1");
        Assert.True(Head.transform.position.x > x + 1f);
        Assert.True(Head.transform.position.y > y);
        // Compared to three decimals: the camera keeps the same vertical offset from the head.
        Assert.Equal(cameraOffset, camera.position.y - Head.transform.position.y, 3);
        Do("release", "wait 0.5");
        // Half a second after release no fire ball may remain within 10 units of the head.
        Assert.Equal(0, FireBallsNearHead);
    }

    [Fact]
    public void Job05_LevelItemsAppearAheadAndReturnToTheirPools()
    {
        Boot();
        // Densities are raised before the wait; the loop below requires items under every root,
        // Stars and Mixers included.
        SpawnManager.Instance.bonusDensity = 0.5f;
        SpawnManager.Instance.mixerDensity = 0.3f;
        Do("wait 6");
        // Read after the wait; items are judged against this bottom edge of the level.
        float bottom = Spawner.Instance.Bottom;
        Assert.Contains(Obj("Blocks").GetComponentsInChildren<Block>(), b => b.transform.position.y > Head.transform.position.y);
        foreach (string root in new[] { "Blocks", "Pickups", "Bars", "Stars", "Mixers" })
        {
            SpawnItem[] items = Obj(root).GetComponentsInChildren<SpawnItem>(true);
            Assert.NotEmpty(items);
            // Active items may sit at most 3 units below the bottom; items more than 5 below must
            // be inactive; between the two either is accepted.
            Assert.All(items.Where(i => i.gameObject.activeSelf), i => Assert.True(i.transform.position.y > bottom - 3, root));
            Assert.All(items.Where(i => i.transform.position.y < bottom - 5), i => Assert.False(i.gameObject.activeSelf, root));
        }
        // At least one block must have gone back to its pool: marked destroyed and inactive.
        Assert.Contains(Obj("Blocks").GetComponentsInChildren<Block>(true), b => b.PoolInstanceIsDestroyed && !b.gameObject.activeSelf);
    }

    [Fact]
    public void Job06_HitsLowerBlocksScoreAndAHeadHitCostsABall()
    {
        Boot();
        Play();
        int balls = Paddle.Instance.BallCount;
        // RunUntil steps at most 50 frames per second of game time, so this is up to 500 frames.
        Assert.True(RunUntil(() => Paddle.Instance.BallCount < balls, 10));
        Assert.Equal(balls - 1, Paddle.Instance.BallCount);
        Assert.True(Score > 0);
        Assert.Contains(Obj("Blocks").GetComponentsInChildren<Block>(), b => b.Value < b.getOriginalValue());
        Assert.True(RunUntil(() => UnityEngine.Object.FindObjectsOfType<BallFx>().Any(f => f.name.StartsWith("BlockKillVFX")), 10));
        Assert.NotEmpty(Obj("Fx").GetComponentsInChildren<BallFx>(true));
    }

    [Fact]
    public void Job06_TheNewHeadTakesTheOldHeadsPlaceAcross()
    {
        Boot();
        Play();
        Do("press 540 960", "wait 0.3", "move 800 960");
        // The visual x is read after the drag so the hit below can be compared against it.
        float x = Head.movementController.Position_Visual.x;
        Paddle.Instance.Hit();
        // The head that replaces the hit one must sit at the same visual x.
        Assert.Equal(x, Head.movementController.Position_Visual.x);
    }

    [Fact]
    public void Job06_AReusedBlockStartsAfreshAndCanDropABallAgain()
    {
        Boot();
        Play();
        Block block = BlockFactory.Instance.CreateBlock();
        block.Value = 10;
        // Half a unit above the head, so the climbing chain reaches it within the one second
        // allowed below.
        block.transform.position = Head.transform.position + Vector3.up * 0.5f;
        Assert.True(RunUntil(() => block.Value < 10, 1));
        block.Kill(false);
        // The killed block must be the next one handed out, which shows the factory reuses it.
        Assert.Same(block, BlockFactory.Instance.CreateBlock());
        block.Value = 3;
        // Setting Value on the reused block also sets its original value, here 3, not the 10 from
        // before.
        Assert.Equal(3, block.getOriginalValue());
        // A density of 1 makes the kill below add exactly one ball pickup.
        Main.dropBallItemDensity = 1f;
        int items = Obj("Pickups").GetComponentsInChildren<BallItem>().Length;
        block.Kill(false);
        Assert.Equal(items + 1, Obj("Pickups").GetComponentsInChildren<BallItem>().Length);
    }

    [Fact]
    public void Job07_TouchingAPickupAddsItsValueToTheChain()
    {
        Boot();
        Play();
        BallItem item = BallItemFactory.Instance.CreateBallItem();
        item.Value = 3;
        item.transform.position = Head.transform.position + Vector3.up * 0.5f;
        int balls = Paddle.Instance.BallCount;
        Assert.True(RunUntil(() => item.given, 1));
        Assert.Equal(balls + 3, Paddle.Instance.BallCount);
        // Some note ending in " 1 1.5" must have been sent to the synth when the pickup was taken.
        Assert.Contains(HelmController.Received, n => n.EndsWith(" 1 1.5"));
    }

    [Fact]
    public void Job08_AStarGivesEightSecondsOfInvincibility()
    {
        Boot();
        Play();
        Bonus star = BonusFactory.Instance.CreateRandomBonus();
        star.transform.position = Head.transform.position + Vector3.up * 0.5f;
        Assert.True(RunUntil(() => Main.invincible, 1));
        float start = Time.time;
        // During invincibility the head's vertical speed is expected to be 10.
        Assert.Equal(10, Head.movementController.VerticalSpeed);
        Assert.Same(BallManager.Instance.InvinsibleMat, Head.img.material);
        Do("wait 0.5");
        Assert.Equal(Main.star1, Main.skyboxMat.GetColor("_Color1"));
        Assert.True(RunUntil(() => !Main.invincible, 9));
        // Frames of 0.02 s allow 0.1 s either side of eight seconds.
        Assert.InRange(Time.time - start, 7.9f, 8.1f);
        Assert.Null(Head.img.material);
    }

    [Fact]
    public void Job09_ScoreIsShownInKAndMForm()
    {
        Boot();
        Play();
        // 1,234,000 is shown as "1,234K"; adding 15,000,000 gives 16,234,000, shown as whole
        // millions, "16M".
        ScoreManager.Instance.AddScore(1234000);
        Do("wait 0.02");
        Assert.Equal("1,234K", Obj("Score").GetComponent<UnityEngine.UI.Text>().text);
        ScoreManager.Instance.AddScore(15000000);
        Do("wait 0.02");
        Assert.Equal("16M", Obj("Score").GetComponent<UnityEngine.UI.Text>().text);
    }

    [Fact]
    public void Job23_HitsPlayNotesAndButtonsPlayTheirSound()
    {
        Boot();
        Do("wait 1", "click SettingsButton", "click OptionsBackButton");
        // Both the settings button and the back button must play "Click", in that order.
        Assert.Equal(new[] { "Click", "Click" }, LanreTiaAudioController.Played);
        int notes = HelmController.Received.Count;
        Play();
        Assert.True(RunUntil(() => Score > 0, 10));
        Assert.True(HelmController.Received.Count > notes);
        ToGameOver();
        Do("wait 1");
        Assert.Contains("NoteOn 48 0.2 0.05", HelmController.Received);
    }

    [Fact]
    public void Job24_AtMostOneHapticPerFrame()
    {
        Boot();
        Play();
        int seen = MMVibrationManager.Received.Count;
        // 150 steps of 0.02 s cover three seconds of play; between two checks at most one haptic
        // may be added.
        for (int frame = 0; frame < 150; frame++)
        {
            Do("wait 0.02");
            Assert.InRange(MMVibrationManager.Received.Count - seen, 0, 1);
            seen = MMVibrationManager.Received.Count;
        }
        Assert.Contains("Haptic LightImpact", MMVibrationManager.Received);
        Assert.Contains("Haptic HeavyImpact", MMVibrationManager.Received);
    }

    [Fact]
    public void Job25_EffectsPlayAndClearThemselves()
    {
        Prepare(d => d.money = 5000);
        Do("wait 1.4");
        // The "tap to play" colour is sampled 1.5 s apart; its alpha must differ, so it blinks.
        Color blink = Obj("TapToPlay").GetComponent<UnityEngine.UI.Text>().color;
        Do("wait 1.5");
        Assert.NotEqual(blink.a, Obj("TapToPlay").GetComponent<UnityEngine.UI.Text>().color.a);
        Assert.NotEqual(Quaternion.identity, Obj("ShopNotification").transform.localRotation);
        Play();
        ToGameOver();
        Assert.True(Main.Confetti.isPlaying);
        Assert.NotEmpty(Obj("Fx").GetComponentsInChildren<BallFx>(true));
        // The two calls must add four effects under the celebration parent and one under the
        // bottom parent, and all of them must be gone 1.2 s later.
        Main.playMegaCelebrationFx(Vector3.zero);
        Main.playBottomVFX();
        Assert.Equal(4, Main.Camera_CellebrationVFX.transform.childCount);
        Assert.Equal(1, Main.Parent_BottomVFX.transform.childCount);
        Do("wait 1.2");
        Assert.Equal(0, Main.Camera_CellebrationVFX.transform.childCount);
        Assert.Equal(0, Main.Parent_BottomVFX.transform.childCount);
    }
}
