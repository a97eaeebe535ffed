// Scene "main", built in code: every object, component, field value and button listener that the game's
// scripts expect, wired as the Unity inspector would have them. Top-level objects are built inactive and
// switched on at the end in a fixed order, so each Awake finds what it reads. Prefab models sit under an
// inactive "Prefabs" object (so they never run), which makes their copies active like a prefab's.
using System;
using System.Collections.Generic;
using System.Reflection;
using AudioHelm;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class SceneMain
{
    // The scene's top-level objects in activation order, and the UI canvas whose children are the panels.
    public static readonly List<GameObject> Roots = new List<GameObject>();
    /// <summary>
    /// Assigned during Build, so it is null before the first load.
    /// </summary>
    public static GameObject Canvas;

    // Assets, made once per boot and shared by every load of the scene, as Unity's assets are.
    static Sprite blank;
    static Material sky, invincibleMat;
    static PhysicMaterial bouncy;
    static List<GameConfig> configs;
    static AndroidGraphicsBucket lowBucket, mediumBucket;
    static List<Skin> skins;
    static PrefabCollection prefabs;

    /// <summary>
    /// Must run before Build, which reads every one of these fields, and again after any engine
    /// reset.
    /// </summary>
    public static void CreateAssets()
    {
        blank = BlankSprite("Blank");
        sky = new Material(Shader.Find("Skybox/Gradient")) { name = "Sky" };
        invincibleMat = new Material(Shader.Find("UI/Default")) { name = "Invincible" };
        bouncy = new PhysicMaterial { name = "BouncyBall", bounciness = 1f };
        // Only the first config, `Low`, has the low flags on, and Build gives configs[0] to
        // MainLoop.
        configs = new List<GameConfig> { Config("Low", true), Config("Medium", false), Config("High", false) };
        lowBucket = Bucket("Low", 512, 1024, 2, 30);
        mediumBucket = Bucket("Medium", 2048, 4096, 8, 45);
        // The fourth skin is the only one with a rewarded-video price (3); the others are 0.
        skins = new List<Skin>
        {
            MakeSkin("Classic", Color.white, 0),
            MakeSkin("Candy", new Color(1f, 0.4f, 0.7f), 0),
            MakeSkin("Lime", new Color(0.5f, 1f, 0.2f), 0),
            MakeSkin("Video", new Color(0.2f, 0.8f, 1f), 3),
        };
        // An empty collection, shared with the Config component on every load.
        prefabs = ScriptableObject.CreateInstance<PrefabCollection>();
    }

    static GameConfig Config(string name, bool low)
    {
        GameConfig c = ScriptableObject.CreateInstance<GameConfig>();
        c.name = name;
        c.withAds = true;
        c.withRevives = true;
        c.LowDefInvincibleAnims = low;
        c.lowCollisionOnInvincible = low;
        return c;
    }

    static AndroidGraphicsBucket Bucket(string name, int graphicsMemory, int systemMemory, int processors, int shaderLevel)
    {
        AndroidGraphicsBucket b = ScriptableObject.CreateInstance<AndroidGraphicsBucket>();
        b.name = name;
        b.GraphicsMemorySize = graphicsMemory;
        b.SystemMemorySize = systemMemory;
        b.ProcessorCount = processors;
        b.ShaderLevel = shaderLevel;
        return b;
    }

    /// <summary>
    /// The three sprites are named after the skin, for example `CandyHead`, `CandyBody` and
    /// `CandyFire` for `Candy`. The main and default colours are the same.
    /// </summary>
    static Skin MakeSkin(string name, Color color, int rewardedVideoPrice)
    {
        Skin s = ScriptableObject.CreateInstance<Skin>();
        s.name = name;
        s.MainBall = BlankSprite(name + "Head");
        s.DefaultBall = BlankSprite(name + "Body");
        s.FireBall = BlankSprite(name + "Fire");
        s.MainColor = s.DefaultColor = color;
        s.MainColorized = s.DefaultColorized = true;
        s.RewardedVideoPrice = rewardedVideoPrice;
        return s;
    }

    static Sprite BlankSprite(string name)
    {
        // Every sprite uses the same 100 by 100 rect and differs only in name.
        Sprite s = Sprite.Create(new Rect(0, 0, 100, 100));
        s.name = name;
        return s;
    }

    public static void Build()
    {
        // Clearing the list stops the activation loop below, and FindActive, from reaching objects
        // left over from an earlier load.
        Roots.Clear();

        // Persistent managers (kept across loads by their singleton): made on the first load only.
        Persistent<LanreTiaAnalyticsManager>(a => a.TenjinApiKey = "TENJIN-DEMO-KEY");
        Persistent<LanreTiaAdsManager>(a =>
        {
            a.AppLovinSDKKey = "applovin-demo-sdk-key";
            a.AndroidPhoneAdIds.BannerAdUnits.Add("android-phone-banner");
            a.AndroidPhoneAdIds.InterstitialAdUnits.Add("android-phone-interstitial");
            a.AndroidPhoneAdIds.RewardedVideoAdUnits.Add("android-phone-rewarded");
        });
        // A null setup just creates the component with its defaults.
        Persistent<LanreTiaPurchaseManager>(null);
        Persistent<PlayerDataManager>(null);

        // Root objects start inactive, so the fields set here are in place before any Awake runs
        // at the end of Build.
        GameObject cameraObject = Root("Main Camera");
        cameraObject.tag = "MainCamera";
        cameraObject.transform.position = new Vector3(0, 0, -10);
        Camera camera = cameraObject.AddComponent<Camera>();
        camera.orthographic = true;
        // An orthographic size of 8 shows 16 world units from the bottom to the top of the view.
        camera.orthographicSize = 8;

        Root("EventSystem").AddComponent<EventSystem>();

        GameObject audio = Root("Audio");
        audio.tag = "Audio";
        audio.AddComponent<HelmController>();
        Add<AudioManager>(audio);

        // Config shares the one PrefabCollection made in CreateAssets.
        Add<Config>(Root("Config")).Prefabs = prefabs;
        Add<BlockColorManager>(Root("BlockColorManager"));
        UILoader loader = Add<UILoader>(Root("UILoader"));

        ShopManager shop = Add<ShopManager>(Root("ShopManager"));
        shop.skins = skins;
        shop.unlockedBlockSprite = blank;
        shop.unlockedColor = new Color(1f, 0.85f, 0.3f);

        Add<PlayerManager>(Root("PlayerManager"));
        BallManager ballManager = Add<BallManager>(Root("BallManager"));
        ballManager.highlightColor = new Color(1f, 0.6f, 0f);
        ballManager.InvinsibleMat = invincibleMat;
        Add<BallMovementManager>(Root("BallMovementManager"));
        ScoreManager score = Add<ScoreManager>(Root("ScoreManager"));

        MainLoop main = Add<MainLoop>(Root("MainLoop"));
        GameLoader gameLoader = Add<GameLoader>(Root("GameLoader"));
        gameLoader.Low = lowBucket;
        gameLoader.Medium = mediumBucket;
        // A copy of the list, so changes to it leave the shared configs list as it is.
        gameLoader.GameConfigs = new List<GameConfig>(configs);

        // ---- Prefab models (never active themselves) ----
        GameObject models = Root("Prefabs");
        Ball ballModel = BallModel(models);
        // With 0 children, Particles makes a single system on the object itself.
        BallFx hitBurst = Add<BallFx>(Particles("HitBurst", models, 0));
        hitBurst.particleSystemComponent = hitBurst.GetComponent<ParticleSystem>();
        GameObject killVfx = Particles("BlockKillVFX", models, 1);
        Add<BallFx>(killVfx).particleSystemComponent = killVfx.GetComponent<ParticleSystem>();
        GameObject celebration = Particles("CelebrationVFX", models, 2);
        Add<UIParticuleVFX>(celebration).particleSystemComponent = celebration.GetComponent<ParticleSystem>();
        GameObject bottomVfx = Particles("BottomVFX", models, 1);
        Add<UIParticuleVFX>(bottomVfx).particleSystemComponent = bottomVfx.GetComponent<ParticleSystem>();
        GameObject selector = Image("Selector", models).gameObject;

        Block blockModel = Add<Block>(Make("Block", models));
        // The visual size matches the 1.7 by 1.7 collider below.
        blockModel.GetComponent<RectTransform>().sizeDelta = new Vector2(1.7f, 1.7f);
        blockModel.colorImage = blockModel.gameObject.AddComponent<Image>();
        blockModel.colorImage.sprite = blank;
        blockModel.boxCollider = blockModel.gameObject.AddComponent<BoxCollider>();
        blockModel.boxCollider.size = new Vector3(1.7f, 1.7f, 1f);
        blockModel.valueTextComponent = Text("Value", blockModel.gameObject, "0");

        BallItem pickupModel = Add<BallItem>(Make("Pickup", models));
        pickupModel.gameObject.AddComponent<Image>().sprite = blank;
        BoxCollider pickupTrigger = pickupModel.gameObject.AddComponent<BoxCollider>();
        pickupTrigger.isTrigger = true;
        pickupTrigger.size = new Vector3(0.6f, 0.6f, 1f);
        // The `Top` marker sits 0.3 units above the pickup's centre.
        pickupModel.top = Make("Top", pickupModel.gameObject).transform;
        pickupModel.top.localPosition = new Vector3(0, 0.3f, 0);
        pickupModel.valueTextComponent = Text("Value", pickupModel.gameObject, "1");

        Bar barModel = Add<Bar>(Make("Bar", models));
        barModel.boxCollider = barModel.gameObject.AddComponent<BoxCollider>();
        barModel.imageRectTransform = Image("Image", barModel.gameObject).GetComponent<RectTransform>();

        Bonus starModel = Add<Bonus>(Make("Star", models));
        starModel.gameObject.AddComponent<Image>().sprite = blank;
        BoxCollider starTrigger = starModel.gameObject.AddComponent<BoxCollider>();
        starTrigger.isTrigger = true;
        starTrigger.size = new Vector3(0.8f, 0.8f, 1f);

        Mixer mixerModel = Add<Mixer>(Make("Mixer", models));
        // Every mixer copy starts with the Long type.
        mixerModel.type = Mixer.MixerType.Long;
        Image("Pivot", mixerModel.gameObject);
        Image("Arm", mixerModel.gameObject).gameObject.AddComponent<BoxCollider>();

        // ---- UI ----
        Canvas = Root("Canvas");
        // Panels under a parent take their active flag at once. Here the start menu and in-game UI
        // begin visible, and the other panels hidden.
        GameObject startUI = Panel("StartGameUI", Canvas, true);
        GameObject bestUI = Panel("BestUI", startUI, true);
        Text("BestLabel", bestUI, "BEST");
        Text bestScore = Text("BestScore", bestUI, "0");
        GameObject tapToPlay = Text("TapToPlay", startUI, "TAP TO PLAY").gameObject;
        tapToPlay.AddComponent<BlinkText>();
        // A tap-down on the text starts the game, rather than a full click.
        Add<TapDownButton>(tapToPlay).OnTapDown.AddListener(main.StartGame);
        Button("SettingsButton", startUI, main.showOptionPage, "Settings");
        Button("SkinsButton", startUI, main.showSkinPage, "Skins");
        GameObject notification = Notification("ShopNotification", startUI);

        GameObject inGameUI = Panel("InGameUI", Canvas, true);
        score.ScoreText = Text("Score", inGameUI, "0");

        GameObject gameOverUI = Panel("GameOverUI", Canvas, false);
        Text("GameOverLabel", gameOverUI, "SCORE");
        Text gameOverScore = Text("GameOverScore", gameOverUI, "0");
        Text("GameOverBestLabel", gameOverUI, "BEST");
        Text gameOverBest = Text("GameOverBestScore", gameOverUI, "0");
        GameObject gameOverNotification = Notification("GameOverShopNotification", gameOverUI);

        GameObject continueUI = Panel("ContinueGameUI", Canvas, false);
        GameObject revive = Make("Revive", continueUI);
        ReviveManager reviveManager = Add<ReviveManager>(revive);
        // `global::` is needed because inside SceneMain the name ReviveButton refers to the helper
        // method below, which shadows the type.
        reviveManager.buyButton = ReviveButton("BuyReviveButton", revive, global::ReviveButton.ReviveType.Buy);
        reviveManager.watchButton = ReviveButton("WatchReviveButton", revive, global::ReviveButton.ReviveType.Watch);
        Button("ContinueButton", continueUI, main.showInterstitialAd, "No thanks");

        UIPanel miner = Add<UIPanel>(Panel("MinerPanel", Canvas, false));
        Text("MinerLabel", miner.gameObject, "Your miner collected");
        Text minerText = Text("MinerAmount", miner.gameObject, "0K");
        Button("CollectButton", miner.gameObject, main.closeMinerAndStartGame, "Collect");

        GameObject pageBackground = Panel("PageBackground", Canvas, false);
        pageBackground.AddComponent<Image>().sprite = blank;
        OptionsUI options = OptionsPage(main);
        GameObject skinsPage = SkinsPage(main, shop, selector, celebration);

        // Both ads panels start inactive.
        RectTransform adsPanel = Make("AdsPanel", Canvas).GetComponent<RectTransform>();
        adsPanel.gameObject.SetActive(false);
        GameObject adsPanelDummy = Make("AdsPanelDummy", Canvas);
        adsPanelDummy.SetActive(false);

        // The menu's leaderboard and remove-ads buttons go through the options page's handlers, as the
        // inspector wires them; remove ads from the menu is the "cross" path.
        Button("LeaderboardButton", startUI, options.OnClickLeaderboard, "Leaderboard");
        // The menu path passes true, while the options page's own remove-ads button passes false.
        Button("RemoveAdsButton", startUI, () => options.OnClickRemoveAds(true), "Remove ads");

        // The loader panel starts hidden.
        loader.LoaderPanel = Panel("LoaderPanel", Canvas, false);
        loader.LoaderText = Text("LoaderText", loader.LoaderPanel, "Loading...");

        // ---- Effects' cameras and parents ----
        GameObject celebrationCamera = Root("CelebrationCamera");
        Camera celebrationCam = celebrationCamera.AddComponent<Camera>();
        celebrationCam.orthographic = true;
        celebrationCam.orthographicSize = 8;
        // Set up like the main camera: orthographic, size 8, at z = -10.
        celebrationCamera.transform.position = new Vector3(0, 0, -10);
        ParticleSystem confetti = Particles("Confetti", Root("Effects"), 0).GetComponent<ParticleSystem>();
        // Turning off play on awake means the confetti plays only when the game starts it.
        confetti.playOnAwake = false;

        // ---- The game world ----
        GameObject game = Panel("GameCanvas", null, true);
        Paddle paddle = Add<Paddle>(Make("Paddle", game));
        // The paddle sits 4 units below the centre.
        paddle.transform.position = new Vector3(0, -4, 0);
        paddle.valueTextComponent = Text("Count", paddle.gameObject, "0");
        GameObject bottomParent = Make("BottomFx", game);

        GameObject factories = Root("Factories");
        // Each factory gets its model from the inactive Prefabs object and a parent transform
        // under the scene.
        BallFactory balls = Factory<BallFactory, Ball>(factories, ballModel);
        // The balls live outside GameCanvas: the menu's auto fire goes on while a page hides the canvas.
        GameObject chain = Root("Chain");
        balls.ballsRoot = Make("Balls", chain).transform;
        balls.headRoot = Make("Head", chain).transform;
        BallFxFactory fxs = Factory<BallFxFactory, BallFx>(factories, hitBurst);
        // The same hit-burst model goes both into the pool's `model` and into `ballFxModel`.
        fxs.ballFxModel = hitBurst;
        fxs.blockFxsRoot = Make("Fx", game).transform;
        // Blocks, pickups, bars, stars and mixers are parented under GameCanvas, so hiding that
        // canvas hides them too.
        Factory<BlockFactory, Block>(factories, blockModel).blocksRoot = Make("Blocks", game).transform;
        Factory<BallItemFactory, BallItem>(factories, pickupModel).ballItemsRoot = Make("Pickups", game).transform;
        Factory<BarFactory, Bar>(factories, barModel).barsRoot = Make("Bars", game).transform;
        Factory<BonusFactory, Bonus>(factories, starModel).bonusesRoot = Make("Stars", game).transform;
        Factory<MixerFactory, Mixer>(factories, mixerModel).mixersRoot = Make("Mixers", game).transform;

        Add<Spawner>(Root("Spawner"));
        Add<SpawnManager>(Root("SpawnManager"));

        // ---- MainLoop's fields ----
        main.BestUI = bestUI;
        main.AdsPanel = adsPanel;
        main.AdsPanelDummy = adsPanelDummy;
        main.InGameUI = inGameUI;
        main.StartGameUI = startUI;
        main.ContinueGameUI = continueUI;
        main.TapToPlay = tapToPlay;
        main.BestScoreUI = bestScore;
        main.GameOverUI = gameOverUI;
        main.GameOverScore = gameOverScore;
        main.GameOverBestScore = gameOverBest;
        main.pageBackground = pageBackground;
        main.pageOptions = options;
        main.pageSkins = skinsPage;
        main.GameCanevas = game;
        main.MinerUI = miner;
        main.MinerText = minerText;
        main.prefab_BlockVFX = killVfx;
        main.Confetti = confetti;
        main.Notifications = notification;
        main.NotificationsGameOverScreen = gameOverNotification;
        main.skyboxMat = sky;
        main.InitColor1 = new Color(0.16f, 0.1f, 0.35f);
        main.InitColor2 = new Color(0.05f, 0.05f, 0.15f);
        main.a1 = new Color(0.35f, 0.1f, 0.45f);
        main.a2 = new Color(0.1f, 0.05f, 0.3f);
        main.c1 = new Color(0.1f, 0.3f, 0.5f);
        main.c2 = new Color(0.3f, 0.05f, 0.25f);
        main.star1 = new Color(1f, 0.8f, 0f);
        main.star2 = new Color(1f, 0.3f, 0f);
        // configs[0] is the `Low` config, the one with the low-definition flags on.
        main.gameConfig = configs[0];
        // The script's 20 makes blocks of ~110 for the 5-ball menu chain: it dies (and reloads the menu)
        // before "tap to play" shows; 8 keeps the demo alive and ends an unaided game in seconds.
        main.blockDifficultyFactor = 8;
        // The Android and iOS ids are the same strings.
        main.RemoveAds = new LanreTiaIAPProductId { AndroidId = "remove_ads", iOSId = "remove_ads" };
        main.BuyLifePack = new LanreTiaIAPProductId { AndroidId = "life_pack", iOSId = "life_pack" };
        main.AndroidLeaderboardID = "leaderboard_best_score";
        main.iOSLeaderBoardID = "leaderboard.best.score";
        main.Prefab_CellebrationVFX = celebration;
        main.Camera_CellebrationVFX = celebrationCamera;
        main.Prefab_BottomVFX = bottomVfx;
        main.Parent_BottomVFX = bottomParent;

        // Roots are switched on in the order Root was called: camera, event system, audio, config
        // and the managers first, and the world and factories later. Persistent managers are not
        // in this list.
        foreach (GameObject root in Roots)
            if (root != models) root.SetActive(true);
    }

    static OptionsUI OptionsPage(MainLoop main)
    {
        // The options page is built hidden, and Build stores it on MainLoop as `pageOptions`.
        OptionsUI o = Add<OptionsUI>(Panel("OptionsPage", Canvas, false));
        GameObject page = o.gameObject;
        o.LikeUsLink = "https://example.com/like";
        o.SolvenixLogoLink = "https://example.com/studio";
        o.premium = Make("Premium", page);
        o.laurel = Image("Laurel", o.premium).gameObject;
        o.diamond = Image("Diamond", o.premium).gameObject;
        // From the options page the remove-ads handler gets false, unlike the menu button.
        o.removeAds = Button("OptionsRemoveAdsButton", o.premium, () => o.OnClickRemoveAds(false), "Remove ads").gameObject;
        o.solvenixLogo = Button("StudioLogoButton", page, o.OnClickSolvenixLogo).gameObject;
        o.OptionList = Make("OptionList", page);
        // The toggles start on, matching the `ON` labels that Toggle writes.
        o.SoundButton = Toggle("SoundButton", o.OptionList, "Sound", o.OnToggleSound);
        o.MusicButton = Toggle("MusicButton", o.OptionList, "Music", o.OnToggleMusic);
        o.VibrationButton = Toggle("VibrationButton", o.OptionList, "Vibration", o.OnToggleVibration);
        o.RestorePurchasesButton = Button("RestorePurchasesButton", o.OptionList, o.OnClickRestore, "Restore purchases").gameObject;
        Button("RateUsButton", o.OptionList, o.OnClickRateUs, "Rate us");
        Button("LikeUsButton", o.OptionList, o.OnClickLikeUs, "Like us");
        Button("ContactUsButton", o.OptionList, o.OnClickContactUs, "Contact us");
        Button("OptionsLeaderboardButton", o.OptionList, o.OnClickLeaderboard, "Leaderboard");
        o.BackButton = Button("OptionsBackButton", page, main.closeCurrentPage, "Back");
        return o;
    }

    /// <summary>
    /// Builds one tile per skin, in list order, so tile i (`SkinTilei`) stands for skins[i].
    /// </summary>
    static GameObject SkinsPage(MainLoop main, ShopManager shop, GameObject selector, GameObject tapVfx)
    {
        GameObject page = Panel("SkinsPage", Canvas, false);
        GameObject tiles = Make("Tiles", page);
        for (int i = 0; i < skins.Count; i++)
        {
            BlockSkin tile = Add<BlockSkin>(Make("SkinTile" + i, tiles));
            tile.colorImage = tile.gameObject.AddComponent<Image>();
            tile.colorImage.sprite = blank;
            tile.gameObject.AddComponent<Button>().onClick.AddListener(tile.OnTap);
            Sound(tile.gameObject);
            // The price text starts empty.
            tile.valueTextComponent = Text("Price", tile.gameObject, "");
            tile.preview = Make("Preview", tile.gameObject);
            // Each tile previews three demo balls.
            for (int b = 0; b < 3; b++)
                Add<BallDemo>(Make("BallDemo" + b, tile.preview)).gameObject.AddComponent<Image>().sprite = blank;
            tile.rewardedVideo = Make("RewardedVideo", tile.gameObject);
            Text("Count", tile.rewardedVideo, "");
            // The rewarded-video badge and the loading spinner start hidden on every tile.
            tile.rewardedVideo.SetActive(false);
            tile.loader = Make("Loader", tile.gameObject);
            Image("Spinner", tile.loader);
            tile.loader.SetActive(false);
        }
        GameObject wallet = Make("Wallet", page);
        shop.walletBallDemo = Add<BallDemo>(Make("WalletBall", wallet));
        shop.walletBallDemo.gameObject.AddComponent<Image>().sprite = blank;
        // The wallet's ball is the only demo with the dance animation turned off.
        shop.walletBallDemo.withDanceAnim = false;
        shop.walletMoney = Text("WalletMoney", wallet, "0");
        shop.selector_prefab = selector;
        // The celebration effect model is used as the VFX for a tapped skin tile.
        shop.blockSkinVFX_prefab = tapVfx;
        Button("SkinsBackButton", page, main.closeCurrentPage, "Back");
        return page;
    }

    static ReviveButton ReviveButton(string name, GameObject parent, ReviveButton.ReviveType type)
    {
        GameObject go = Make(name, parent);
        go.AddComponent<Image>().sprite = blank;
        ReviveButton r = Add<ReviveButton>(go);
        r.type = type;
        go.AddComponent<Button>().onClick.AddListener(r.ReviveClicked);
        Sound(go);
        // A Buy button gets a vertical layout, a lives counter and a subtitle; a Watch button gets
        // only a fixed label.
        if (type == global::ReviveButton.ReviveType.Buy)
        {
            go.AddComponent<VerticalLayoutGroup>();
            r.counter = Text("Lives", go, "0");
            r.subText = Text("Buy", go, "Get lives");
        }
        else
        {
            Text("Label", go, "Watch ad to revive");
        }
        return r;
    }

    static GameObject Notification(string name, GameObject parent)
    {
        GameObject go = Make(name, parent);
        go.AddComponent<Image>().sprite = blank;
        NotificationShake shake = Add<NotificationShake>(go);
        shake.NewText = Text("New", go, "NEW!");
        go.AddComponent<Button>().onClick.AddListener(shake.OnClick);
        Sound(go);
        // Notifications start hidden.
        go.SetActive(false);
        return go;
    }

    static Ball BallModel(GameObject parent)
    {
        GameObject go = Make("Ball", parent);
        // The ball's tag comes from Ball.BallTag.
        go.tag = Ball.BallTag;
        go.GetComponent<RectTransform>().sizeDelta = new Vector2(0.5f, 0.5f);
        Rigidbody rb = go.AddComponent<Rigidbody>();
        rb.useGravity = false;
        // A 0.5 cube collider matches the 0.5 by 0.5 visual size. Gravity is off.
        go.AddComponent<BoxCollider>().size = new Vector3(0.5f, 0.5f, 0.5f);
        Image img = go.AddComponent<Image>();
        img.sprite = blank;
        GameObject trail = Make("Trail", go);
        trail.AddComponent<TrailRenderer>();
        // BallMovement is added first so that the Ball below can take it as its
        // movementController.
        BallMovement movement = Add<BallMovement>(go);
        movement.m_Rigidbody = rb;
        Ball ball = Add<Ball>(go);
        ball.movementController = movement;
        ball.BouncyBall = bouncy;
        ball.img = img;
        ball.trail = trail;
        return ball;
    }

    // A particle effect: a system on the object and `children` more below it, short and not looping.
    static GameObject Particles(string name, GameObject parent, int children)
    {
        GameObject go = Make(name, parent);
        // The bound `<=` makes `children + 1` systems; for example, 2 gives `CelebrationVFX`,
        // `CelebrationVFXPart1` and `CelebrationVFXPart2`.
        for (int i = 0; i <= children; i++)
        {
            ParticleSystem ps = (i == 0 ? go : Make(name + "Part" + i, go)).AddComponent<ParticleSystem>();
            // MainModule is a struct, but its setters write through to the particle system, so the
            // local copy is enough.
            ParticleSystem.MainModule m = ps.main;
            m.duration = 0.5f;
            m.startLifetime = 0.5f;
        }
        return go;
    }

    static F Factory<F, T>(GameObject parent, T model) where F : Pool<T> where T : PoolInstance
    {
        // The pool object is named after its type, for example `BallFactory`.
        F f = Add<F>(Make(typeof(F).Name, parent));
        f.model = model;
        return f;
    }

    static void Persistent<T>(Action<T> setup) where T : MonoBehaviour
    {
        // The search happens before creating anything, which keeps these managers to one instance
        // across loads.
        if (UnityEngine.Object.FindObjectOfType<T>() != null) return;
        GameObject go = new GameObject(typeof(T).Name);
        // Building inactive and activating after setup lets the component's Awake see the
        // configured values.
        go.SetActive(false);
        T c = Add<T>(go);
        setup?.Invoke(c);
        // The object is not added to Roots, so FindActive and PrintScreen never reach it.
        go.SetActive(true);
    }

    // ---- Small makers ----
    static GameObject Root(string name)
    {
        GameObject go = new GameObject(name);
        // Each root stays inactive until Build's final loop, except Prefabs, which that loop
        // skips.
        go.SetActive(false);
        Roots.Add(go);
        return go;
    }

    static GameObject Make(string name, GameObject parent)
    {
        GameObject go = new GameObject(name);
        // Passing false for worldPositionStays keeps the default local position, rotation and
        // scale. The parent must not be null.
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    static GameObject Panel(string name, GameObject parent, bool active)
    {
        // A null parent makes a root that stays inactive until Build's loop; otherwise `active`
        // applies at once.
        GameObject go = parent == null ? Root(name) : Make(name, parent);
        go.AddComponent<CanvasGroup>();
        if (parent != null) go.SetActive(active);
        return go;
    }

    static Text Text(string name, GameObject parent, string text)
    {
        Text t = Make(name, parent).AddComponent<Text>();
        t.text = text;
        return t;
    }

    static Image Image(string name, GameObject parent)
    {
        Image i = Make(name, parent).AddComponent<Image>();
        i.sprite = blank;
        return i;
    }

    static Button Button(string name, GameObject parent, UnityAction onClick, string label = null)
    {
        GameObject go = Image(name, parent).gameObject;
        Button b = go.AddComponent<Button>();
        b.onClick.AddListener(onClick);
        Sound(go);
        // The label is a child Text named `Label`, so FindActive can also match the name `Label`.
        if (label != null) Text("Label", go, label);
        return b;
    }

    // A two-state button: each click flips its state, shows it, and reports it (as OptionsUI.Init expects,
    // it starts on).
    static Button Toggle(string name, GameObject parent, string label, Action<bool> onToggle)
    {
        // Each toggle keeps its own `on` flag in the closure.
        bool on = true;
        Text text = null;
        // `text` is assigned just after the button is made, before any click can read it. For
        // example, the first click sets `on` to false, shows `Sound: OFF` and calls
        // onToggle(false).
        Button b = Button(name, parent, () =>
        {
            on = !on;
            text.text = label + (on ? ": ON" : ": OFF");
            onToggle(on);
        });
        text = Text("Label", b.gameObject, label + ": ON");
        return b;
    }

    // The UI click sound every button carries.
    static void Sound(GameObject go)
    {
        // Every button made here goes through this method.
        Add<AudioOnPointerClick>(go);
    }

    // Adds a game component and, like Unity's serializer, gives its null serialized UnityEvents and
    // strings an empty value.
    static T Add<T>(GameObject go) where T : Component
    {
        T c = go.AddComponent<T>();
        // The walk goes up the base types while they stay in the game's assembly, so fields of
        // Unity base types like MonoBehaviour are left alone, while a field such as AudioBase's
        // `clip` is reached for AudioOnPointerClick.
        for (Type t = typeof(T); t != null && t.Assembly == typeof(MainLoop).Assembly; t = t.BaseType)
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && f.GetValue(c) == null)
                {
                    // Only null fields are filled. Events get a new instance from their
                    // parameterless constructor and strings get `""`, while a non-null default
                    // such as `clip = "Click"` is kept.
                    if (typeof(UnityEventBase).IsAssignableFrom(f.FieldType)) f.SetValue(c, Activator.CreateInstance(f.FieldType));
                    else if (f.FieldType == typeof(string)) f.SetValue(c, "");
                }
        return c;
    }

    // ---- Lookups for the host's commands ----
    public static GameObject FindActive(string name)
    {
        foreach (GameObject root in Roots)
        {
            // Roots are searched in activation order, and the first match wins.
            GameObject found = root != null && root.activeInHierarchy ? FindIn(root.transform, name) : null;
            if (found != null) return found;
        }
        return null;
    }

    static GameObject FindIn(Transform t, string name)
    {
        // The search is depth-first and skips whole inactive subtrees. Names must match exactly,
        // case included.
        if (!t.gameObject.activeInHierarchy) return null;
        if (t.name == name) return t.gameObject;
        for (int i = 0; i < t.childCount; i++)
        {
            GameObject found = FindIn(t.GetChild(i), name);
            if (found != null) return found;
        }
        return null;
    }

    public static string PathOf(Transform t)
    {
        // Builds a path such as `Canvas/InGameUI/Score` by recursing up to the top-level object.
        return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
    }
}
