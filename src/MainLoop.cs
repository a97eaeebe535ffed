/*
 * Runs one scene's session from menu to play to game over. Awake sets up layers, config, the
 * skybox animation, a per-second play-time saver, ads and the offline miner bonus, and Start plays
 * the menu intro. StartGame leaves the menu, StartGameOverScreen shows the continue screen with a
 * counted-up score, and reviveNow, hooked to the rewarded video, clears the blocks and resumes
 * play, while ContinueGame and the page methods reload the "main" scene. State survives those
 * reloads through static fields such as backFromPage, LoadShopOnOpen and the skybox flags. DOTween
 * ids let later calls kill earlier sequences, and Update fires the queued haptic at most once per
 * frame.
 */
using System;
using UnityEngine;
using DG.Tweening;
using UnityEngine.SceneManagement;
using MoreMountains.NiceVibrations;
using SA.CrossPlatform.GameServices;
using SA.CrossPlatform.Analytics;
using UnityEngine.SocialPlatforms;
using UnityEngine.Events;
using UnityEngine.UI;

public class MainLoop : MonoBehaviour
{
    public static Skin currentSkin;
    /// <summary>
    /// Set by closeCurrentPage before it reloads the scene. Start reads it and clears it, then
    /// plays the shorter intro without the best-score slide-up.
    /// </summary>
    public static bool backFromPage = false;

    /// <summary>
    /// Awake fills this only when it is empty. Unity's == treats a destroyed object as null, so
    /// after a scene reload the new MainLoop takes the slot once the old one has been destroyed.
    /// </summary>
    private static MainLoop instance;
    public static MainLoop Instance {
        get {
            if (instance != null) {
                return instance;
            }
            return null;
        }
    }

	// Universals
	#region Universals
	[Header("Interface")]
	public float HeightForIphoneXandAbove = 170;
	public float SecondHeightForIphoneXandAbove = 211;

	public GameObject BestUI;
	public RectTransform AdsPanel;
	public GameObject AdsPanelDummy;
	public GameObject InGameUI;
	public GameObject StartGameUI;
	public GameObject ContinueGameUI;
	public GameObject TapToPlay;
	public Text BestScoreUI;
	public GameObject GameOverUI;
	public Text GameOverScore;
	public Text GameOverBestScore;
	public GameObject pageBackground;
	public OptionsUI pageOptions;
	public GameObject pageSkins;

	public GameObject GameCanevas;

	public UIPanel MinerUI;
	public Text MinerText;

	public GameObject prefab_BlockVFX;
	/// <summary>
	/// Layer indices come from names in Awake. LayerMask.NameToLayer gives -1 for a name that
	/// doesn't exist.
	/// </summary>
	public static int fireLayer;
	public static int playerLayer;
	public static int levelLayer;
	public static int defaultLayer;

	public bool inMenu;
	public bool inOptions;
	/// <summary>
	/// GetGameState combines this with inMenu: true while the continue screen is up after a game
	/// over.
	/// </summary>
	public bool continueUIState;
	/// <summary>
	/// These two fields bound the game-over score count-up in programScoreAnim.
	/// </summary>
	private float TotalMaxDuration = 2;
	private float stepInterval = 0.01f;
	public ParticleSystem Confetti;

	/// <summary>
	/// Holds the pending haptic. Within one frame the last program* call wins, and Update plays it
	/// and resets it to None.
	/// </summary>
	private MoreMountains.NiceVibrations.HapticTypes HapticImpactThisFrame = MoreMountains.NiceVibrations.HapticTypes.None;

	public GameObject Notifications;
	public GameObject NotificationsGameOverScreen;
	#endregion

	// Skybox
	#region Skybox
	[Space(10)]
	[Header("Skybox")]
	public Material skyboxMat;
	public Color InitColor1;
	public Color InitColor2;
	[Space(10)]
	public Color a1;
	public Color a2;
	[Space(10)]
	public Color c1;
	public Color c2;
	[Space(10)]
	public Color star1;
	public Color star2;

	/// <summary>
	/// Static, so it keeps its value across scene reloads. While it is true, startSkyboxAnim does
	/// nothing, and only forceRestartSkyboxAnim clears it.
	/// </summary>
	private static bool skyboxAnim = false;
	/// <summary>
	/// Set by startInvincibilitySkybox and cleared by forceRestartSkyboxAnim. ContinueGame checks
	/// it so the star palette is undone before the scene reloads.
	/// </summary>
	private static bool invincibilityAnim = false;
    #endregion

	// Gameplay
	#region Gameplay
	[Space(10)]
	[Header("GameConfig")]
    public GameConfig gameConfig;
	[Space(10)]
	[Header("Gameplay")]
	public float dropBallItemDensity = 0.3f;
	/// <summary>
	/// Scales how fast block values grow with the ball count; see getCurrentMin and getCurrentMax.
	/// </summary>
	public int blockDifficultyFactor = 20;
	public float initExponent = 1.130866f;
	public bool invincible;

	/// <summary>
	/// Copied from gameConfig in Start, so Update skips the low-frame-rate check until Start has
	/// run.
	/// </summary>
	private bool pauseFireOnLowFrameRate;
	#endregion

	// IAP
	#region IAP
    public LanreTiaIAPProductId RemoveAds;
    public LanreTiaIAPProductId BuyLifePack;

    public string AndroidLeaderboardID;
    public string iOSLeaderBoardID;
    #endregion

    [Header("Effects")]
    // Effects
    public GameObject Prefab_CellebrationVFX;
    public GameObject Camera_CellebrationVFX;
	public GameObject Prefab_BottomVFX;
	public GameObject Parent_BottomVFX;

	[HideInInspector]
	public string LeaderBoardID;

	public bool isReviveGameAd;
	/// <summary>
	/// Set to true when a life pack is bought in buyLifePack.
	/// </summary>
	public bool isReviveGameIAP;

	/// <summary>
	/// Read from the "BestScore" PlayerPrefs key in Awake. GetInt returns 0 when the key is
	/// missing.
	/// </summary>
	public int PreviousHighScore;

	public bool isSignedIn {
		get {
			if ( UM_GameService.SignInClient.PlayerInfo.State == UM_PlayerState.SignedIn ) {
            	return true;
			}
            return false;
		}
	}

	/// <summary>
	/// Static flag set by openDirectToShop before it reloads. Start then kills the intro and opens
	/// the skins page, which clears the flag.
	/// </summary>
	public static bool LoadShopOnOpen = false;

	/// <summary>
	/// Initializes the ad manager only when the config wants ads and the manager isn't initialized
	/// yet. For premium users the banner load and show flags are turned off first, because
	/// Initialize is what reads them.
	/// </summary>
	private void EnableAds() {
		if (gameConfig.withAds && !GenericSingleton<LanreTiaAdsManager>.Instance.IsInitialized) {
			if (PlayerDataManager.playerData.IsPremiumUser) {
				GenericSingleton<LanreTiaAdsManager>.Instance.LoadBannerAdOnInit = false;
				GenericSingleton<LanreTiaAdsManager>.Instance.ShowBannerAdOnLoad = false;
			}
			GenericSingleton<LanreTiaAdsManager>.Instance.Initialize();
		}
	}

	/// <summary>
	/// Adds listeners on every Awake. Each path that reloads the scene calls RemoveCallbacks first,
	/// so the next MainLoop does not find this one's listeners still attached. Banner hide and
	/// destroy both use OnBannerFail.
	/// </summary>
	private void AssignCallbacks() {
		GenericSingleton<LanreTiaAdsManager>.Instance.OnRewardedVideoComplete.AddListener(reviveNow);
        GenericSingleton<LanreTiaAdsManager>.Instance.OnRewardedVideoClosed.AddListener(RewardAdCancelled);
        GenericSingleton<LanreTiaAdsManager>.Instance.OnInterstitialClosed.AddListener(ContinueGame);
		GenericSingleton<LanreTiaAdsManager>.Instance.OnBannerShow.AddListener(OnBannerShow);
		GenericSingleton<LanreTiaAdsManager>.Instance.OnBannerFailed.AddListener(OnBannerFail);
		GenericSingleton<LanreTiaAdsManager>.Instance.OnBannerHide.AddListener(OnBannerFail);
		GenericSingleton<LanreTiaAdsManager>.Instance.OnBannerDestroy.AddListener(OnBannerFail);
	}

	/// <summary>
	/// RemoveAllListeners clears every runtime listener on these events, not just the ones
	/// AssignCallbacks added.
	/// </summary>
	private void RemoveCallbacks() {
		GenericSingleton<LanreTiaAdsManager>.Instance.OnRewardedVideoComplete.RemoveAllListeners();
        GenericSingleton<LanreTiaAdsManager>.Instance.OnRewardedVideoClosed.RemoveAllListeners();
        GenericSingleton<LanreTiaAdsManager>.Instance.OnInterstitialClosed.RemoveAllListeners();
		GenericSingleton<LanreTiaAdsManager>.Instance.OnBannerShow.RemoveAllListeners();
		GenericSingleton<LanreTiaAdsManager>.Instance.OnBannerFailed.RemoveAllListeners();
		GenericSingleton<LanreTiaAdsManager>.Instance.OnBannerHide.RemoveAllListeners();
		GenericSingleton<LanreTiaAdsManager>.Instance.OnBannerDestroy.RemoveAllListeners();
	}

	public void OnBannerFail() {
		AdsPanelDummy.Deactivate();
		AdsPanel.Deactivate();
	}

	/// <summary>
	/// Awake also calls this when a banner was already showing before the scene loaded. The options
	/// logo only moves while the options page is open.
	/// </summary>
	public void OnBannerShow() {
		AdsPanelDummy.Activate();
		AdsPanel.Activate();
		if (inOptions) {
			pageOptions.moveLogoToWithBannerPosition();
		}
	}

    /// <summary>
    /// Restores premium status from the Android billing inventory. The check on IsPremiumUser means
    /// the save and the banner hide run only the first time.
    /// </summary>
    public void UnlockNonconsumablesForAndroid() {
        if (!PlayerDataManager.playerData.IsPremiumUser && SA.Android.Vending.Billing.AN_Billing.Inventory.IsProdcutPurchased (RemoveAds.GetProductId())) {
			Debug.Log ("User has purchased the remove Ads");
			PlayerDataManager.playerData.IsPremiumUser = true;
			GenericSingleton<LanreTiaAdsManager>.Instance.HideBannerPermanently();
            PlayerDataManager.SavePlayerData();
        }
    }

    /// <summary>
    /// Order matters here: gameConfig.Initialize runs before EnableAds reads withAds, and
    /// AssignCallbacks runs after the ad manager is initialized. TimeSpentInGame first writes one
    /// second after it starts, so CheckMiner still reads the previous session's LastSessionTime.
    /// </summary>
    private void Awake() {
		if (instance == null) {
            instance = this;
		}

		fireLayer = LayerMask.NameToLayer("FireBalls");
		playerLayer = LayerMask.NameToLayer("Player");
		levelLayer = LayerMask.NameToLayer("Level");
		defaultLayer = LayerMask.NameToLayer("DefaultBalls");

		
		inMenu = true;
		inOptions = false;

		HapticImpactThisFrame = MoreMountains.NiceVibrations.HapticTypes.None;

		gameConfig.Initialize();

		startSkyboxAnim();
		
		PreviousHighScore = PlayerPrefs.GetInt("BestScore");

		TimeSpentInGame();
		EnableAds();
		AssignCallbacks();
		// Catches a banner that was shown before this scene's listeners were attached.
		if (GenericSingleton<LanreTiaAdsManager>.Instance.BannerAdShown) {
			OnBannerShow();
		}

		CheckMiner();

		// When UpdateLeaderboard is set, sign-in is started with a null argument.
		if (PlayerDataManager.playerData.UpdateLeaderboard) {
			pageOptions.PerformSignIn(null);
		}
	}

	/// <summary>
	/// Pays 1000 per full hour away, up to 24 hours. For example, 5h40m away gives TotalHours 5.67
	/// &gt; 1 and Days 0, so amount is Hours = 5: the panel shows "5K" and adds 5000. One day and
	/// three hours gives Days 1, so amount is 24 (24000). Seventy minutes gives 1000. The money is
	/// saved by the next SavePlayerData call, such as the play-time tick.
	/// </summary>
	private void CheckMiner() {
		var now = DateTime.Now;
		TimeSpan timeDifference = now.Subtract(PlayerDataManager.playerData.LastSessionTime);
		if (timeDifference.TotalHours > 1) {
			int amount = timeDifference.Days < 1 ? timeDifference.Hours : 24;
			MinerText.SetText(string.Format("{0}K", amount));
			MinerUI.ActivatePanel();
			PlayerDataManager.playerData.money += amount * 1000;
		}
	}

	private const string kTimeSpentInGame = "TimeSpentInGame";
	private void TimeSpentInGame() {
		// Killing by id first keeps a single looping ticker, even though Awake runs on every scene
		// load.
		DOTween.Kill(kTimeSpentInGame);
		Sequence timeSequence = DOTween.Sequence();
		timeSequence.AppendInterval(1);
		// Each second adds one to TimeSpentInGame, stamps LastSessionTime and saves. That
		// timestamp is what CheckMiner compares against on the next launch.
		timeSequence.AppendCallback(() => {
			PlayerDataManager.playerData.TimeSpentInGame++;
			PlayerDataManager.playerData.LastSessionTime = DateTime.Now;
			PlayerDataManager.SavePlayerData();
		});
		// -1 loops forever, until the id is killed.
		timeSequence.SetLoops(-1);
		timeSequence.SetId<Sequence>(kTimeSpentInGame);
	}

	private const string kStartAnim = "StartAnim";
	void Start()
	{
		pageOptions.Init();
		
		StartGameUI.SetActive(true);
		BestScoreUI.gameObject.SetActive(true);
		ContinueGameUI.SetActive(false);
		continueUIState = false;

		ScoreManager.Instance.showScore(false);

		int bestScore = PlayerPrefs.GetInt("BestScore");
		BestScoreUI.text = bestScore.ToString();

		GameOverUI.SetActive(false);
		TapToPlay.SetActive(false);
		BestUI.SetActive(false);
        Notifications.SetActive(false);

		// With DEFANIM at 1.3, the back-from-page path starts auto-fire at 0.2s, shows TapToPlay
		// at 1.5s and the notification badge at 1.825s. The first-open path also slides BestUI up
		// 250 units over 1.3s, fades it in from 0.85s over 0.65s, and keeps the same TapToPlay and
		// badge times.
		float anim = DEFANIM;
		if (backFromPage) {
			backFromPage = false;
			BestUI.SetActive(true);
			TapToPlay.SetActive(false);

			Sequence startGame = DOTween.Sequence();
			startGame.AppendInterval(0.2f);
			startGame.AppendCallback(() => {
				Paddle.Instance.startAutoFire(8);
			});
			startGame.AppendInterval(anim);
			startGame.AppendCallback(() => {
				TapToPlay.SetActive(true);
			});
			startGame.AppendInterval(anim/4);
			startGame.AppendCallback(() => {
				programNotificationAnim();
			});
			// Tagged so StartGame, closeCurrentPage and the LoadShopOnOpen branch below can cancel
			// the intro.
			startGame.SetId<Sequence>(kStartAnim);

			StartGameUI.SetActive(true);
        	fadeCanvas(StartGameUI, 0, 1, pageAnimDuration);
		}
		else {
			Sequence startGame = DOTween.Sequence();
			startGame.AppendInterval(0.2f);
			startGame.AppendCallback(() => {
				Paddle.Instance.startAutoFire(8);
				Vector3 pos = BestUI.transform.position;
				// Moves BestUI 250 units below its position, then tweens it back to where it
				// started.
				BestUI.transform.position = new Vector3(pos.x, pos.y - 250, pos.z);
				BestUI.transform.DOMove(pos, anim);

				// Only after more than 15 games, and then with a 10% chance per intro.
				if (PlayerDataManager.playerData.NumberOfGamesCounter > 15) {
					if (UnityEngine.Random.Range(0f, 1f) < 0.1f) {
						playBottomVFX();
					}
				}
			});
			startGame.AppendInterval(anim/2);
			startGame.AppendCallback(() => {
				BestUI.SetActive(true);
				fadeCanvas(BestUI, 0, 1, anim/2);
			});
			startGame.AppendInterval(anim/2);
			startGame.AppendCallback(() => {
				TapToPlay.SetActive(true);
			});
			startGame.AppendInterval(anim/4);
			startGame.AppendCallback(() => {
				programNotificationAnim();
			});
			startGame.SetId<Sequence>(kStartAnim);
		}
		
		MMVibrationManager.Haptic(HapticTypes.Selection);
		// A shop request from openDirectToShop replaces the intro with the skins page.
		if (LoadShopOnOpen) {
			DOTween.Kill(kStartAnim);
			showSkinPage();
		}

		pauseFireOnLowFrameRate = gameConfig.pauseFireOnLowFrameRate;
	}

	private const string kNotificationsAnim = "NotificationsAnim";
	/// <summary>
	/// Shows the badge only when ShopManager reports something new to buy; otherwise it stays
	/// hidden as Start left it. The badge pops in over 0.3s, and the looping sequence starts a 0.5s
	/// shake every 2s. The shake is a separate tween, so only the interval sets the loop length.
	/// </summary>
	public void programNotificationAnim() {
		if (ShopManager.Instance.newItemPurchasable()) {
			Notifications.transform.localScale = Vector3.zero;
			Notifications.SetActive(true);
			Notifications.transform.DOScale(Vector3.one, 0.3f);

			Sequence seq = DOTween.Sequence();
			seq.AppendCallback(() => {
				if (Notifications.transform) {
					Notifications.transform.DOShakeRotation(0.5f, 10f, 10, 90);
				}
			});
			seq.AppendInterval(2f);
			
			seq.SetLoops(-1);
			seq.SetId<Sequence>(kNotificationsAnim);
		}
	}

	/// <summary>
	/// reviveNow also calls this, so a revive adds to NumberOfGamesCounter as well. A rewarded ad
	/// is requested every time; an interstitial is requested only for non-premium users.
	/// </summary>
	public void StartGame() {
		PlayerDataManager.playerData.NumberOfGamesCounter++;
		PlayerDataManager.SavePlayerData();
		
		
		GenericSingleton<LanreTiaAdsManager>.Instance.RequestReward();
        if (!PlayerDataManager.playerData.IsPremiumUser) GenericSingleton<LanreTiaAdsManager>.Instance.RequestInterstitial();
		
		DOTween.Kill(kStartAnim);

        inMenu = false;
		inOptions = false;
		
		fadeCanvas (StartGameUI, 1, 0, 0.5f);
		if (MinerUI.gameObject.activeSelf) {
			MinerUI.Deactivate();
		}
		fadeCanvas (InGameUI, 0, 1, 2f);
		ScoreManager.Instance.showScore(true);

		invincible = false;

		Confetti.Stop();

		MMVibrationManager.Haptic(HapticTypes.Selection);
		GenericSingleton<LanreTiaAnalyticsManager>.Instance.StartGameTime();

		// The config can force bonusDensity to 1 for testing heavy invincibility.
		if (gameConfig.lotsOfInvincibility) {
			SpawnManager.Instance.bonusDensity = 1;
		}
	}

	/// <summary>
	/// Game is playing, GameOver is the continue screen after game over, Level is the menu.
	/// </summary>
	public GameState GetGameState() {
		// inMenu takes priority: while it is true the state is Level whatever continueUIState
		// holds.
		if (!inMenu && !continueUIState) {
			return GameState.Game;
		} else if (!inMenu && continueUIState) {
			return GameState.GameOver;
		} else {
			return GameState.Level;
		}
	}

	private const string kReviveOpenAnim = "ReviveOpenAnim";
	private const string kReviveLoopAnim = "ReviveLoopAnim";
	/// <summary>
	/// Runs when a rewarded video completes. It stops the game-over tweens, removes every block and
	/// restarts play. With 10 blocks the kill effects play 0.08s apart over 0.8s, while the blocks
	/// themselves are killed at once inside the loop.
	/// </summary>
	public void reviveNow() {
		DOTween.Kill(gameOverCountDown);
		DOTween.Kill(kReviveLoopAnim);
		DOTween.Kill(kReviveOpenAnim);
		
		fadeCanvas(GameOverUI, 1, 0, 0.5f);
		ContinueGameUI.SetActive(false);
		continueUIState = false;
		
		MMVibrationManager.Haptic(HapticTypes.Success);

		Block[] blocks = GameCanevas.GetComponentsInChildren<Block>();
		Sequence destroyInSequence = DOTween.Sequence();
		for (int i = 0; i < blocks.Length; i++)
		{
			// Position and value are copied into per-iteration locals before Kill, so each delayed
			// callback keeps its own block's data.
			Vector3 position = blocks[i].transform.position;
			int value = blocks[i].getOriginalValue();
			destroyInSequence.AppendCallback(() => {
				Block.createKillVFX(position, value);
				Instance.programHighHapticImpactThisFrame();
			});
			destroyInSequence.AppendInterval(0.08f);
			blocks[i].Kill();
		}
		destroyInSequence.Play();
		
		Vector3 paddlePosition = Paddle.Instance.lastPositionForRevive;
		// The snake restarts 2 units below where the paddle was when the game ended.
		paddlePosition.y -= 2;
		Paddle.Instance.transform.position = paddlePosition;
		Paddle.Instance.startNewSnake();
		
		memoryCleanUp();
		StartGame();

		// Runs after StartGame so the revived run begins without auto-fire.
		Paddle.Instance.stopAutoFire();
		Confetti.gameObject.SetActive(false);
	}

	/// <summary>
	/// Closes the miner panel and starts the game straight away.
	/// </summary>
	public void closeMinerAndStartGame() {
		MinerUI.DeactivatePanel();
		StartGame();
	}

	public void StartGameOverScreen() {
		
		// Does nothing while a page has paused the balls.
		if (BallMovement.paused) {
			return;
		}

		GenericSingleton<LanreTiaAnalyticsManager>.Instance.EndGameTime();
		// Analytics milestones at exactly 18 and 8 games; the 8th game also logs a first-day event
		// when IsUserInDay(1) is true.
		if (PlayerDataManager.playerData.NumberOfGamesCounter == 18) {
            GenericSingleton<LanreTiaAnalyticsManager>.Instance.LogTenjinCustomEvent(GameAnalyticsEvents.Run_18);
        }
        if (PlayerDataManager.playerData.NumberOfGamesCounter == 8) {
            GenericSingleton<LanreTiaAnalyticsManager>.Instance.LogTenjinCustomEvent(GameAnalyticsEvents.Run_8);
			if (GenericSingleton<LanreTiaAnalyticsManager>.Instance.IsUserInDay(1)) {
				GenericSingleton<LanreTiaAnalyticsManager>.Instance.LogTenjinCustomEvent(GameAnalyticsEvents.Run_8_first_day);
			}

        }
		ScoreManager.Instance.showScore(false);
		programScoreAnim();

		GenericSingleton<LanreTiaAnalyticsManager>.Instance.TrackScreen("GameOverScreen");
		GameOverUI.SetActive(true);
		fadeCanvas (GameOverUI, 0, 1, 0.5f);
		ContinueGameUI.SetActive(true);
		continueUIState = true;
		
		Confetti.Play();

		programFailureHapticImpact();

		// Shows the stored best score; this method does not write it.
		int bestScore = PlayerPrefs.GetInt("BestScore");
		GameOverBestScore.text = bestScore.ToString();

		PlayerDataManager.SavePlayerData();
	}

	private const string gameOverCountDown = "GameOverCountDown";
	/// <summary>
	/// Counts up from 0 in steps of parts; each step takes stepInterval/2 of text tween plus
	/// stepInterval of pause. The note index is i / (100 * parts): a score of 150 with parts 1
	/// plays index 0 up to 99, then index 1. A score of 500 with parts 3 plays index 1 from 300
	/// onward.
	/// </summary>
	private void programScoreAnim() {
		Sequence seq = DOTween.Sequence();
        int finalScore = ScoreManager.Instance.Score;
		int parts = 1;
        if (stepInterval * finalScore > TotalMaxDuration) {
            // Caps the count-up at TotalMaxDuration seconds by stepping in chunks. With
            // stepInterval 0.01 and max 2, a score of 500 gives parts = ceil(500/200) = 3, so
            // about 167 steps instead of 501. Scores up to 200 step by 1.
            parts = Math.Max(1, (int)Math.Ceiling(finalScore/(TotalMaxDuration/stepInterval)));
        }
		for (int i = 0; i < finalScore + 1; i += parts) {
			seq.Append(GameOverScore.DOText(i.ToString(), stepInterval/2, true, ScrambleMode.None));
			int index = (int)(i / (100.0f*parts));
			seq.AppendCallback(() => {
				AudioManager.Instance.playScoreNote(index);
				Instance.programLightHapticImpact();
			});
			seq.AppendInterval(stepInterval);
		}

		// The steps can skip the exact score (500 in steps of 3 ends at 498), so the final value
		// is written once more before the closing star sound and the shop badge check.
		seq.Append(GameOverScore.DOText(finalScore.ToString(), stepInterval/2, true, ScrambleMode.None));
		seq.AppendCallback(() => {
			AudioManager.Instance.playCollectStar();
			Instance.programSuccessHapticImpactThisFrame();
			NotificationsGameOverScreen.SetActive(ShopManager.Instance.newItemPurchasable());
		});

		// reviveNow and ContinueGame kill this id so the count-up stops when the player moves on.
		seq.SetId<Sequence>(gameOverCountDown);
		seq.Play();
	}

	/// <summary>
	/// Reached from the interstitial-closed and reward-cancelled listeners, and directly. It logs a
	/// game over only while the continue UI is active, stops the looping tweens and restores the
	/// skybox if the star palette is active. It also removes the ad listeners before the reload.
	/// </summary>
	public void ContinueGame() {
		if (ContinueGameUI.activeInHierarchy) {
			GenericSingleton<LanreTiaAnalyticsManager>.Instance.TrackGameOver();
		}
		DOTween.Kill(gameOverCountDown);
		DOTween.Kill(kReviveOpenAnim);
        DOTween.Kill(kReviveLoopAnim);
        DOTween.Kill(kNotificationsAnim);

        forceRestartSkyboxAnimIfNeeded();
		MinerUI.Deactivate();
		MMVibrationManager.Haptic(HapticTypes.Selection);
		PlayerDataManager.SavePlayerData();
		RemoveCallbacks();
		SceneManager.LoadScene("main");
		memoryCleanUp();
	}

	public void removeAdsCallback() {
        GenericSingleton<LanreTiaAdsManager>.Instance.HideBannerPermanently();
		closeCurrentPage();
	}

	/// <summary>
	/// Forces a garbage collection and unloads unused assets; called after a revive and after a
	/// reload request.
	/// </summary>
	public void memoryCleanUp() {
		System.GC.Collect();
		Resources.UnloadUnusedAssets();
	}

	/// <summary>
	/// A negative from keeps the current alpha. On completion the object is active only if to &gt;
	/// 0, so a fade to 0 also deactivates it. Callers activate the object first when fading in,
	/// because an inactive object isn't drawn while its alpha rises. Objects without a CanvasGroup
	/// are left as they are.
	/// </summary>
	public void fadeCanvas(GameObject canvas, float from, float to, float duration) {
		CanvasGroup canvasG = canvas.GetComponent<CanvasGroup>();
		if (canvasG) {
			
			if (from >= 0)
				canvasG.alpha = from;
			DOTween.To(()=> canvasG.alpha, x => canvasG.alpha = x, to, duration).OnComplete(()=>{
				canvas.SetActive((to > 0));
			});
		}
	}

	public void fadeCanvasIfNeeded(GameObject canvas, float from, float to, float duration) {
		CanvasGroup canvasG = canvas.GetComponent<CanvasGroup>();
		if (canvasG) {
			// Skips the fade when the alpha already equals the target, so a visible canvas isn't
			// reset and faded again.
			if (canvasG.alpha == to) {
				return;
			}
			if (from >= 0)
				canvasG.alpha = from;
			DOTween.To(()=> canvasG.alpha, x => canvasG.alpha = x, to, duration).OnComplete(()=>{
				canvas.SetActive((to > 0));
			});
		}
	}

	/// <summary>
	/// Uses the first Image in the object or its children. The from alpha is applied at once, then
	/// the colour tweens to alpha to.
	/// </summary>
	public void fadeImage(GameObject target, float from, float to, float duration) {
		Image image = target.GetComponentInChildren<Image>();
		if (image)
		{
			Color color = image.color;
			color.a = from;
			image.color = color;
			image.DOColor(new Color(color.r, color.g, color.b, to), duration);
		}
	}

    /// <summary>
    /// These setters only queue a haptic type; Update plays it, so several calls in one frame give
    /// one vibration.
    /// </summary>
    public void programFailureHapticImpact() {
        HapticImpactThisFrame = MoreMountains.NiceVibrations.HapticTypes.Failure;
    }

    public void programHighHapticImpactThisFrame() {
        HapticImpactThisFrame = MoreMountains.NiceVibrations.HapticTypes.HeavyImpact;
    }

	public void programSuccessHapticImpactThisFrame() {
        HapticImpactThisFrame = MoreMountains.NiceVibrations.HapticTypes.Success;
    }

	public void programSelectionHapticImpactThisFrame() {
        HapticImpactThisFrame = MoreMountains.NiceVibrations.HapticTypes.Selection;
    }

    public void programLightHapticImpact() {
        HapticImpactThisFrame = MoreMountains.NiceVibrations.HapticTypes.LightImpact;
    }

	void Update ()
	{

		if (HapticImpactThisFrame != MoreMountains.NiceVibrations.HapticTypes.None) {
            MMVibrationManager.Haptic(HapticImpactThisFrame);
            HapticImpactThisFrame = MoreMountains.NiceVibrations.HapticTypes.None;
        }
		// A full garbage collection runs every 30th frame.
		if (Time.frameCount % 30 == 0) {
            System.GC.Collect();
        }
		
		// A frame longer than 0.15s sets Paddle.pauseAutoFire to 15 when the config enables this.
		if (pauseFireOnLowFrameRate && Time.deltaTime > 0.15f) {
			Paddle.pauseAutoFire = 15;
		}
	}

	/// <summary>
	/// Integer division makes the minimum rise every 6 balls: with factor 20 and 14 capped balls,
	/// min grows by 20 * 2 = 40, while getCurrentMax grows by 20 * 14 = 280.
	/// </summary>
	public static int getCurrentMin(int minBlockValue) {
        return minBlockValue + Instance.blockDifficultyFactor * (Paddle.Instance.CappedBallCount / 6);
    }

    public static int getCurrentMax(int maxBlockValue) {
        return maxBlockValue + Instance.blockDifficultyFactor * Paddle.Instance.CappedBallCount;
    }

    public void startBonusStar() {
		// A second star while invincible is ignored and does not extend the 8 seconds.
		if (invincible) {
			return;
		}
		invincible = true;
		float duration = 8f;

		gameConfig.setLowDefBonusConditionsIfNedeed(true);
		Paddle.Instance.doInvinsibleAnim();
		Paddle.Instance.MainBall.movementController.fastestSpeed(true);
		startInvincibilitySkybox();
		Sequence invincibleSequence = DOTween.Sequence();
		invincibleSequence.AppendInterval(duration);
		// Undoes every step above after 8 seconds and brings the normal skybox back by restarting
		// its animation.
		invincibleSequence.AppendCallback(() => {
			invincible = false;
			Paddle.Instance.stopInvinsibleAnim();
			gameConfig.setLowDefBonusConditionsIfNedeed(false);
			Paddle.Instance.MainBall.movementController.fastestSpeed(false);
			forceRestartSkyboxAnim();
		});
		invincibleSequence.SetId<Sequence>("BonusStar");
	}

    /// <summary>
    /// Shader property names on the skybox material.
    /// </summary>
    private static string exponentTag = "_Exponent";
	private static string color1Tag = "_Color1";
	private static string color2Tag = "_Color2";
	/// <summary>
	/// Guarded by the static flag, so it starts only once until forceRestartSkyboxAnim clears it.
	/// Over 20s the exponent goes from initExponent to 5 and the colours from the Init pair to the
	/// a pair, then the looping main animation takes over.
	/// </summary>
	public void startSkyboxAnim() {
		if (!skyboxAnim) {
			skyboxAnim = true;
			float duration = 20f;
			float peakExponent = 10f;
			Sequence seq = DOTween.Sequence();
			seq.AppendCallback(() => {
				skyboxMat.SetFloat(exponentTag, initExponent);
				skyboxMat.DOFloat(peakExponent/2f, exponentTag, duration);

				skyboxMat.SetColor(color1Tag, InitColor1);
				skyboxMat.SetColor(color2Tag, InitColor2);
				skyboxMat.DOColor(a1, color1Tag, duration);
				skyboxMat.DOColor(a2, color2Tag, duration);
			});
			seq.AppendInterval(duration);
			seq.OnComplete(()=>{
				startMainSkyboxAnim();
			});
		}
	}

	/// <summary>
	/// Loops forever, back and forth: the exponent between 10 and -0.47 over 20s, colour 1 over 6s
	/// and colour 2 over 7.8s, so the two colours drift out of step.
	/// </summary>
	public void startMainSkyboxAnim() {
		float from = 10f;
		float to = -0.47f;
		float duration = 20f;

        skyboxMat.SetFloat(exponentTag, from);
		skyboxMat.DOFloat(to, exponentTag, duration).SetLoops(-1, LoopType.Yoyo);

		duration = 6f;
		skyboxMat.SetColor(color1Tag, a1);
		skyboxMat.SetColor(color2Tag, a2);
		skyboxMat.DOColor(c1, color1Tag, duration).SetLoops(-1, LoopType.Yoyo);
		skyboxMat.DOColor(c2, color2Tag, duration*1.3f).SetLoops(-1, LoopType.Yoyo);
	}

	public void forceRestartSkyboxAnimIfNeeded () {
		if (invincibilityAnim) {
			forceRestartSkyboxAnim();
		}
	}

	/// <summary>
	/// Kill(skyboxMat) stops every tween whose target is the material, including the loops above.
	/// Both flags are cleared so that startSkyboxAnim passes its guard after the 0.4s return to the
	/// Init colours.
	/// </summary>
	public void forceRestartSkyboxAnim () {
		skyboxAnim = false;
		invincibilityAnim = false;
		DOTween.Kill(skyboxMat);

		float duration = 0.4f;

		skyboxMat.DOColor(InitColor1, color1Tag, duration);
		skyboxMat.DOColor(InitColor2, color2Tag, duration);

		Sequence skyboxStart = DOTween.Sequence();
		skyboxStart.AppendInterval(duration);
		skyboxStart.AppendCallback(() => {
			startSkyboxAnim();
		});
		skyboxStart.Play();
	}

	public void startInvincibilitySkybox() {
		// Only the first call changes anything until forceRestartSkyboxAnim resets the flag.
		// Killing the material's tweens first stops the looping colours from fighting the star
		// colours.
		if (!invincibilityAnim) {
			invincibilityAnim = true;
			DOTween.Kill(skyboxMat);
			float duration = 0.4f;
			skyboxMat.DOColor(star1, color1Tag, duration);
			skyboxMat.DOColor(star2, color2Tag, duration);
		}
	}

	private const float DEFANIM = 1.3f;
	private float pageAnimDuration = 0.4f;

	#region Page Management
	/// <summary>
	/// Shared setup for the skins and options pages: the menu and game canvases fade out, the balls
	/// pause and the background fades in.
	/// </summary>
	public void showPage() {
		MinerUI.DeactivatePanel();
		BallMovement.paused = true;
		fadeCanvas (StartGameUI, 1, 0, pageAnimDuration);
		fadeCanvas (GameCanevas, 1, 0, pageAnimDuration);
		pageBackground.SetActive(true);
		fadeCanvas (pageBackground, 0, 1, pageAnimDuration);
		ScoreManager.Instance.showScore(false);
	}

	/// <summary>
	/// Leaves a page by reloading the scene. The listeners are removed first and backFromPage is
	/// set so Start plays the short intro. It also undoes showSkinPage's spawner offset and
	/// unpauses the balls.
	/// </summary>
	public void closeCurrentPage() {
		DOTween.Kill(kStartAnim);
		DOTween.Kill(kNotificationsAnim);
		RemoveCallbacks();
		ShopManager.Instance.RemoveCallbacks();
		BallMovement.paused = false;
		Spawner.Instance.windowBottomOffset = Spawner.Instance.windowBottomOffsetInitial;
		inOptions = false;
        backFromPage = true;
		SceneManager.LoadScene("main");
		MMVibrationManager.Haptic(HapticTypes.Selection);
		Confetti.Stop();
	}

	/// <summary>
	/// Like closeCurrentPage, but it sets LoadShopOnOpen instead of backFromPage. The intro is left
	/// running and Start kills it after the reload.
	/// </summary>
	public void openDirectToShop() {
		LoadShopOnOpen = true;
		DOTween.Kill(kNotificationsAnim);
		RemoveCallbacks();
		ShopManager.Instance.RemoveCallbacks();
		BallMovement.paused = false;
		Spawner.Instance.windowBottomOffset = Spawner.Instance.windowBottomOffsetInitial;
		inOptions = false;
		SceneManager.LoadScene("main");
		MMVibrationManager.Haptic(HapticTypes.Selection);
		Confetti.Stop();
	}

	public void showSkinPage() {
		LoadShopOnOpen = false;
		DOTween.Kill(kNotificationsAnim);
		
		RemoveCallbacks();

        GenericSingleton<LanreTiaAnalyticsManager>.Instance.TrackScreen("SkinsScreen");
        GenericSingleton<LanreTiaAnalyticsManager>.Instance.TrackButtonTap(GameAnalyticsEvents.Main_menu, "Customize");
		// Set to -10000 while the shop is open; closeCurrentPage and openDirectToShop restore
		// windowBottomOffsetInitial.
		Spawner.Instance.windowBottomOffset = -10000;
        showPage();
		inOptions = false;
		pageSkins.SetActive(true);
		ShopManager.Instance.updateWalletMoneyDisplayed();
		fadeCanvas (pageSkins, 0, 1, pageAnimDuration);
	}

    public bool IsShopManagerOpen() {
        return pageSkins.activeInHierarchy;
    }

	public void showOptionPage() {
		GenericSingleton<LanreTiaAnalyticsManager>.Instance.TrackScreen("OptionsScreen");
        GenericSingleton<LanreTiaAnalyticsManager>.Instance.TrackButtonTap(GameAnalyticsEvents.Main_menu, "Settings");
		showPage();
		inOptions = true;
		// Matches the options panel's fade times to the other pages' 0.4s.
		pageOptions.FadeInTime = pageOptions.FadeOutTime = pageAnimDuration;
		pageOptions.ActivatePanel();

		Confetti.Play();
	}

	#endregion

	#region Reward
	public void showRewardAd() {
		GenericSingleton<LanreTiaAdsManager>.Instance.ShowReward();
	}

	/// <summary>
	/// Closing a rewarded video without a reward goes through the same path as declining the
	/// revive.
	/// </summary>
	public void RewardAdCancelled() {
		ContinueGame();
	}

	/// <summary>
	/// Premium users skip the ad: invoking OnInterstitialClosed directly reaches ContinueGame
	/// through the listener added in AssignCallbacks.
	/// </summary>
	public void showInterstitialAd() {
		if (PlayerDataManager.playerData.IsPremiumUser) {
			GenericSingleton<LanreTiaAdsManager>.Instance.OnInterstitialClosed.Invoke();
		} else {
			GenericSingleton<LanreTiaAdsManager>.Instance.ShowInterstitial();
		}
	}
	#endregion

	#region IAP

	/// <summary>
	/// The loader stays up until either callback runs. Success adds 10 lives, saves and plays the
	/// celebration; failure only closes the loader.
	/// </summary>
	public void buyLifePack () {
		UILoader.Instance.StartLoader("");
		GenericSingleton<LanreTiaPurchaseManager>.Instance.PurchaseProduct(BuyLifePack.GetProductId(), x => {
			// consumable goes here
			UILoader.Instance.StopLoader(false);
			PlayerDataManager.playerData.life += 10;
			isReviveGameIAP = true;
			PlayerDataManager.SavePlayerData();
			ReviveManager.Instance.buyPackCelebration();
			Instance.programSuccessHapticImpactThisFrame();
		}, () => {
			UILoader.Instance.StopLoader(false);
			Debug.Log("Purchase Failed");
		});
	}

	public void playCelebrationFxOnTapPosition(Color color) {
		playCelebrationFx(Input.mousePosition, color);
	}

	/// <summary>
	/// The screen position is mapped into the world through the celebration camera. Particle colour
	/// and duration are only changed for a non-white colour or a positive forcedDuration. Each
	/// system is stopped before its duration changes, because Unity won't change a duration while a
	/// system is playing.
	/// </summary>
	public void playCelebrationFx(Vector3 position, Color color, float forcedDuration = -1) {
		GameObject celebrationObject =  Instantiate(Prefab_CellebrationVFX, Camera_CellebrationVFX.transform);
		Camera cellebrationCamera = Camera_CellebrationVFX.GetComponent<Camera>();
		celebrationObject.transform.position = cellebrationCamera.ScreenToWorldPoint(position);
		if (color != Color.white || forcedDuration > 0) {
			ParticleSystem[] systems = celebrationObject.GetComponentsInChildren<ParticleSystem>();
			for (int i = 0; i < systems.Length; i++) {
				ParticleSystem.MainModule main = systems[i].main;
				main.startColor = color;
				if (forcedDuration > 0) {
					systems[i].Stop();
					main.duration = forcedDuration;
					main.startLifetime = forcedDuration;
					systems[i].Play();
				}
			}
		}
	}

	/// <summary>
	/// Four bursts at one point: two white, one orange, one yellow.
	/// </summary>
	public void playMegaCelebrationFx(Vector3 position) {
		MainLoop.Instance.playCelebrationFx(position, Color.white);
		MainLoop.Instance.playCelebrationFx(position, Color.white);
		MainLoop.Instance.playCelebrationFx(position, new Color(1.0f, 0.59607846f, 0.0f) );
		MainLoop.Instance.playCelebrationFx(position, Color.yellow);
	}

	/// <summary>
	/// Each call adds a new instance under Parent_BottomVFX.
	/// </summary>
	public void playBottomVFX() {
		Instantiate(Prefab_BottomVFX, Parent_BottomVFX.transform);
	}

	#endregion
}

/// <summary>
/// Level is the menu (the chain's death there reloads the level), Game is playing, GameOver is the
/// continue screen.
/// </summary>
public enum GameState { GameOver = -1, Level = 0, Game = 1 }
