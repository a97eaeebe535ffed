/*
 * Wraps the MoPub mediation SDK, with AppLovin started alongside it, behind one persistent
 * singleton that requests, tracks and shows banner, interstitial and rewarded ads, and reports
 * each stage through UnityEvents and analytics calls. Initialize picks the ad unit lists for the
 * platform and screen size, subscribes to the SDK callbacks, and starts the SDK; the
 * SDK-initialized callback then requests each ad type its flag allows. The public Request and Show
 * methods and the private callbacks share the requesting and ready flags, which keep a second
 * request from starting while one is pending and gate every show call. Failed loads retry up to
 * four times in a row, and app resume after a show is what records the ad as displayed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
public class LanreTiaAdsManager : GenericSingleton<LanreTiaAdsManager>
{

    public string AppLovinSDKKey;
    // add events for new ad system
    public UnityEvent OnRewardedVideoRequested;
    public UnityEvent OnRewardedVideoLoaded;
    public UnityEvent OnRewardedVideoClosed;
    public UnityEvent OnRewardedVideoComplete;
    public UnityEvent OnRewardedVideoFailed;
    public UnityEvent OnInterstitialClosed;
    public UnityEvent OnInterstitialLoaded;
    public UnityEvent OnInterstitialRequested;
    public UnityEvent OnInterstitialFailed;
    public UnityEvent OnBannerLoaded;
    public UnityEvent OnBannerRequested;
    public UnityEvent OnBannerFailed;
    public UnityEvent OnBannerShow;
    public UnityEvent OnBannerHide;
    public UnityEvent OnBannerDestroy;

    /// <summary>
    /// Only the first entry of each chosen list is used for requests, banners and the SDK
    /// configuration, so the lists for the running platform and size class must each hold at least
    /// one id.
    /// </summary>
    public AdvertisementIDs IphoneAdIds = new AdvertisementIDs();
    public AdvertisementIDs IpadAdIds = new AdvertisementIDs();
    public AdvertisementIDs AndroidPhoneAdIds = new AdvertisementIDs();
    public AdvertisementIDs AndroidTabletAdIds = new AdvertisementIDs();
    public bool ShowAdflowInEditor;
    /// <summary>
    /// Used for banners on both Android and iOS when RequestBannerAd creates the banner view.
    /// </summary>
    public MoPubBase.AdPosition BannerAdPosition = MoPubBase.AdPosition.BottomCenter;
    /// <summary>
    /// These four flags are read only when the SDK reports it is initialized; ShowBannerAdOnLoad is
    /// also read each time a banner finishes loading.
    /// </summary>
    public bool LoadRewardedOnInit = true;
    public bool LoadInterstitialAdOnInit = true;
    public bool LoadBannerAdOnInit = true;
    public bool ShowBannerAdOnLoad = true;
    public float BannerAdRefreshRate = 18;
    protected override bool IsPersistant
    {
        get
        {
            return true;
        }
    }

    /// <summary>
    /// Tracks whether the banner is currently visible; it is reset to false on every request, load,
    /// hide, destroy or failure and set true only by ShowBanner.
    /// </summary>
    private bool bannerAdShown;
    public bool BannerAdShown { get { return bannerAdShown; } }
    /// <summary>
    /// Filled by SetAdUnitsFromPlatformAndDevice; on a platform other than Android or iOS they stay
    /// empty.
    /// </summary>
    private List<string> BannerAdUnits = new List<string>();
    private List<string> InterstitialAdUnits = new List<string>();
    private List<string> RewardedVideoAdUnits = new List<string>();
    /// <summary>
    /// Each ad type moves from requesting to ready when its load callback arrives, and both flags
    /// drop to false on failure, show, reward or close; a request starts only when neither flag is
    /// set, and a show needs ready without requesting.
    /// </summary>
    public bool IsInterstitialAdRequesting, IsInterstitialAdReady, IsRewardedVideoRequesting, IsRewardedVideoReady, IsBannerAdRequesting, IsBannerAdReady;
    private bool isInitializing = false;
    [HideInInspector]
    public string currentRewardId;
    [HideInInspector]
    public string currentInterstitialId;

    /// <summary>
    /// Consecutive load failures per ad type; each load success resets its count to zero, and a
    /// failure retries only while the count before incrementing is below four.
    /// </summary>
    private int loadedFailedReward;
    private int loadedFailedInterstitial;
    /// <summary>
    /// Set when a show call is issued and cleared on app resume or focus, so the displayed event is
    /// tracked once per show.
    /// </summary>
    private bool ShownInterstitial, ShownRewarded;
    private int loadedFailedBanner;
    /// <summary>
    /// MinValue marks that no ad has been shown yet this session, so the first show leaves
    /// TimeBetweenAds untouched.
    /// </summary>
    private DateTime LastAdTime = DateTime.MinValue;

    /// <summary>
    /// Stamped at each request so the load callbacks can report how many seconds the load took.
    /// </summary>
    private DateTime RewardedVideoRequestTime,InterstitialVideoRequestTime,BannerAdRequestTime;

    /// <summary>
    /// Session-only counts, reset whenever the component is recreated; the persisted totals live in
    /// PlayerDataManager.
    /// </summary>
    private int RewardedAdImpression = 0;
    private int InterstitialAdImpression = 0;

    /// <summary>
    /// Seconds between the last two shown full-screen ads of either type, for example 30 if an
    /// interstitial follows a rewarded video shown 30 seconds earlier.
    /// </summary>
    public double TimeBetweenAds;


    public bool IsInitialized
    {
        get
        {
            return MoPubAndroid.IsSdkInitialized;
        }
    }

    /// <summary>
    /// Returns early in the editor, while a start is pending, or once the SDK reports it is up, so
    /// repeated calls during startup are harmless.
    /// </summary>
    public void Initialize()
    {
        if (isInitializing || MoPubAndroid.IsSdkInitialized || Application.isEditor)
        {
            return;
        }

        isInitializing = true;

        // Subscribing first makes sure the SDK-initialized callback, which starts the first
        // requests, is not missed.
        SubscribeToCallbacks();

        // Must run before the configuration below, because it reads the first rewarded unit id
        // from the list chosen here.
        SetAdUnitsFromPlatformAndDevice();

        AppLovin.SetSdkKey(AppLovinSDKKey);
        AppLovin.InitializeSdk();

        var config = new MoPubBase.SdkConfiguration();

        // The AdMob mediation setting passes npa set to 1, the AdMob extra that asks for
        // non-personalized ads.
        config.MediationSettings = new[]
        {
            new MoPubBase.MediationSetting.AdMob
            {
                { "npa", "1" }
            }
        };

        config.AdUnitId = RewardedVideoAdUnits[0];
        config.NetworksToInit = new[]
        {
           MoPubBase.RewardedNetwork.Facebook,
           MoPubBase.RewardedNetwork.IronSource, 
          MoPubBase.RewardedNetwork.AdMob,
          MoPubBase.RewardedNetwork.Vungle,
          MoPubBase.RewardedNetwork.Unity,
          MoPubBase.RewardedNetwork.AdColony,
          MoPubBase.RewardedNetwork.AppLovin,
          MoPubBase.RewardedNetwork.Chartboost
        };
        MoPubAndroid.InitializeSdk(config);
        Debug.Log("************************************MoPub Init Called***************************");
    }

    private void SubscribeToCallbacks()
    {
        if (Application.isEditor)
        {
            return;
        }

        MoPubManager.OnSdkInitializedEvent += OnSdkInitalizedEvent;
        MoPubManager.OnConsentDialogLoadedEvent += OnConsentDialogLoadedEvent;
        MoPubManager.OnRewardedVideoLoadedEvent += OnRewardedVideoLoadedEvent;
        MoPubManager.OnRewardedVideoFailedEvent += OnRewardedVideoFailedEvent;
        MoPubManager.OnRewardedVideoShownEvent += OnRewardedVideoShownEvent;
        MoPubManager.OnRewardedVideoFailedToPlayEvent += OnRewardedVideoFailedToPlayEvent;
        MoPubManager.OnRewardedVideoReceivedRewardEvent += OnRewardedVideoReceivedRewardEvent;
        MoPubManager.OnRewardedVideoClosedEvent += OnRewardedVideoClosedEvent;
        MoPubManager.OnInterstitialDismissedEvent += OnInterstitialDismissedEvent;
        MoPubManager.OnInterstitialFailedEvent += OnInterstitialFailedEvent;
        MoPubManager.OnInterstitialLoadedEvent += OnInterstitialLoadedEvent;
        MoPubManager.OnInterstitialShownEvent += OnInterstitialShownEvent;
        MoPubManager.OnAdLoadedEvent += OnBannerAdLoaded;
        MoPubManager.OnAdFailedEvent += OnBannerAdFailed;
        MoPubManager.OnAdClickedEvent += OnBannerClicked;
        MoPubManager.OnAdExpandedEvent += OnBannerAdExpanded;
        MoPubManager.OnAdCollapsedEvent += OnBannerAdCollapsed;
    }

    /// <summary>
    /// Unsubscribes only when the SDK reports initialized, mirroring the handlers added in
    /// SubscribeToCallbacks.
    /// </summary>
    private void OnDisable()
    {
        if (Application.isEditor)
        {
            return;
        }
        if (!IsInitialized)
        {
            return;
        }
        MoPubManager.OnSdkInitializedEvent -= OnSdkInitalizedEvent;
        MoPubManager.OnConsentDialogLoadedEvent -= OnConsentDialogLoadedEvent;
        MoPubManager.OnRewardedVideoLoadedEvent -= OnRewardedVideoLoadedEvent;
        MoPubManager.OnRewardedVideoFailedEvent -= OnRewardedVideoFailedEvent;
        MoPubManager.OnRewardedVideoShownEvent -= OnRewardedVideoShownEvent;
        MoPubManager.OnRewardedVideoFailedToPlayEvent -= OnRewardedVideoFailedToPlayEvent;
        MoPubManager.OnRewardedVideoReceivedRewardEvent -= OnRewardedVideoReceivedRewardEvent;
        MoPubManager.OnRewardedVideoClosedEvent -= OnRewardedVideoClosedEvent;
        MoPubManager.OnInterstitialDismissedEvent -= OnInterstitialDismissedEvent;
        MoPubManager.OnInterstitialFailedEvent -= OnInterstitialFailedEvent;
        MoPubManager.OnInterstitialLoadedEvent -= OnInterstitialLoadedEvent;
        MoPubManager.OnInterstitialShownEvent -= OnInterstitialShownEvent;
        MoPubManager.OnAdLoadedEvent -= OnBannerAdLoaded;
        MoPubManager.OnAdFailedEvent -= OnBannerAdFailed;
        MoPubManager.OnAdClickedEvent -= OnBannerClicked;
        MoPubManager.OnAdExpandedEvent -= OnBannerAdExpanded;
        MoPubManager.OnAdCollapsedEvent -= OnBannerAdCollapsed;
    }

    /// <summary>
    /// Only starts loading the dialog; OnConsentDialogLoadedEvent shows it once the SDK reports it
    /// loaded.
    /// </summary>
    public void CheckGDPRConsent()
    {
        if (MoPubAndroid.ShouldShowConsentDialog)
        {
            MoPubAndroid.LoadConsentDialog();
        }
    }

    /// <summary>
    /// Asks the SDK for the rewards configured on currentRewardId and logs when the list is empty;
    /// true means at least one reward entry exists.
    /// </summary>
    public bool HasRewardAvailable()
    {
        if (MoPubAndroid.GetAvailableRewards(currentRewardId).Count <= 0)
            Debug.Log("**********************************************************************No Rewards Available");
        return MoPubAndroid.GetAvailableRewards(currentRewardId).Count > 0;
    }

    public int GetTotalAdImpressionsInSession()
    {
        return InterstitialAdImpression + RewardedAdImpression;
    }

    /// <summary>
    /// Rewarded views count double, so 3 interstitials and 2 rewarded videos give a score of 3 + 2
    /// × 2 = 7.
    /// </summary>
    public int GetTotalAdScoreInSession()
    {
        return InterstitialAdImpression + 2 * RewardedAdImpression;
    }

    public int GetTotalAdImpressions()
    {
        // Lifetime totals from the saved player data, which the Show methods increment and save
        // before each ad is displayed.
        return PlayerDataManager.playerData.NumberOfInterstitialAdsSeen + PlayerDataManager.playerData.NumberOfRewardedAdsSeen;
    }

    public int GetTotalAdScore()
    {
        return PlayerDataManager.playerData.NumberOfInterstitialAdsSeen + 2* PlayerDataManager.playerData.NumberOfRewardedAdsSeen;
    }

    /// <summary>
    /// Clears HasReceivedReward so the next close callback for this ad is judged on its own reward.
    /// </summary>
    public void RequestReward()
    {
        // In the editor with ShowAdflowInEditor, the load callback is called directly with a
        // placeholder id to run the rest of the flow without the SDK.
        if (Application.isEditor && ShowAdflowInEditor)
        {
            HasReceivedReward = false;
            RewardedVideoRequestTime = DateTime.Now;
            IsRewardedVideoRequesting = true;
            IsRewardedVideoReady = false;
            OnRewardedVideoLoadedEvent("testeditor");
            return;
        }
        if (!IsInitialized)
        {
            return;
        }
        // A load already pending or finished makes this a no-op, so callers can request freely
        // without starting duplicate loads.
        if (!IsRewardedVideoReady && !IsRewardedVideoRequesting)
        {

            HasReceivedReward = false;
            RewardedVideoRequestTime = DateTime.Now;
            currentRewardId = RewardedVideoAdUnits[0];
            MoPubAndroid.RequestRewardedVideo(currentRewardId);
            IsRewardedVideoRequesting = true;
            IsRewardedVideoReady = false;
            Debug.Log("**********************************************************************RequestReward");
            OnRewardedVideoRequested.Invoke();
        }
    }

    public void RequestInterstitial()
    {
        // The editor path only sets the requesting flags and raises the event; no load is
        // simulated, so the interstitial never becomes ready in the editor.
        if (Application.isEditor && ShowAdflowInEditor)
        {
            InterstitialVideoRequestTime = DateTime.Now;
            IsInterstitialAdRequesting = true;
            IsInterstitialAdReady = false;
            Debug.Log("**********************************************************************RequestInterstitial");
            OnInterstitialRequested.Invoke();
            return;
        }
        if (!IsInitialized)
        {
            return;
        }
        if (!IsInterstitialAdReady && !IsInterstitialAdRequesting)
        {
            InterstitialVideoRequestTime = DateTime.Now;
            currentInterstitialId = InterstitialAdUnits[0];
            MoPubAndroid.RequestInterstitialAd(currentInterstitialId);
            IsInterstitialAdRequesting = true;
            IsInterstitialAdReady = false;
            Debug.Log("**********************************************************************RequestInterstitial");
            OnInterstitialRequested.Invoke();
        }
    }

    /// <summary>
    /// No pending or ready check here, so every call creates the banner again and resets the banner
    /// flags.
    /// </summary>
    public void RequestBannerAd()
    {
        if (!IsInitialized)
        {
            return;
        }
        BannerAdRequestTime = DateTime.Now;

        IsBannerAdRequesting = true;
        IsBannerAdReady = false;
        bannerAdShown = false;
        if (Application.platform == RuntimePlatform.Android)
        {
            MoPubAndroid.CreateBanner(BannerAdUnits[0], BannerAdPosition);
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            // iOS screens with a diagonal over 6.5 inches get the 728x90 leaderboard size and
            // smaller ones the 320x50 size, the same threshold that chooses tablet ad units.
            if (DeviceDiagonalSizeInInches() > 6.5f)
            {
                MoPubiOS.CreateBanner(BannerAdUnits[0], BannerAdPosition, MoPubBase.BannerType.Size728x90);
            }
            else
            {
                MoPubiOS.CreateBanner(BannerAdUnits[0], BannerAdPosition, MoPubBase.BannerType.Size320x50);
            }
        }
        // Raised on every platform, even where no banner was created.
        OnBannerRequested.Invoke();
    }

    /// <summary>
    /// Each event fires only on the call where the total equals its threshold exactly; because it
    /// runs after the counters are incremented and saved, the ad being shown is already counted.
    /// </summary>
    private void SendAdScoreAnalytics()
    {
        if (GetTotalAdImpressions() == 10)
        {
            LanreTiaAnalyticsManager.Instance.LogTenjinCustomEvent(GameAnalyticsEvents.Ad_10);
        }

        if (GetTotalAdScore() == 10)
        {
            LanreTiaAnalyticsManager.Instance.LogTenjinCustomEvent(GameAnalyticsEvents.Ad_score_10);

            if (LanreTiaAnalyticsManager.Instance.IsUserInDay(1))
            {
                LanreTiaAnalyticsManager.Instance.LogTenjinCustomEvent(GameAnalyticsEvents.Ad_score_10_first_day);
            }
        }

        // Checked separately from the score-10 block, so a first-day user logs this event when the
        // lifetime score equals 5.
        if(LanreTiaAnalyticsManager.Instance.IsUserInDay(1) && GetTotalAdScore() == 5)
        {
            LanreTiaAnalyticsManager.Instance.LogTenjinCustomEvent(GameAnalyticsEvents.Ad_score_5_first_day);

        }
    }

    /// <summary>
    /// In the editor no interstitial exists, so closed is raised at once so the caller's flow
    /// continues.
    /// </summary>
    public void ShowInterstitial()
    {
        if (Application.isEditor)
        {
            OnInterstitialClosed.Invoke();
            return;
        }
        if (IsInterstitialAdReady && IsInitialized && !IsInterstitialAdRequesting)
        {
            try
            {
                // The interval is measured between show calls, not between closes, and the stamp
                // below is updated before the show is attempted.
                if (LastAdTime != DateTime.MinValue)
                {
                    TimeBetweenAds = DateTime.Now.Subtract(LastAdTime).TotalSeconds;
                }

                LastAdTime = DateTime.Now;

                InterstitialAdImpression++;
                Debug.Log("**********************************************************************ShowInterstitial");
                ShownInterstitial = true;
                // The persisted count is saved before the SDK show call, so an impression is
                // recorded even if the show then fails.
                PlayerDataManager.playerData.NumberOfInterstitialAdsSeen++;
                PlayerDataManager.SavePlayerData();

                SendAdScoreAnalytics();
                MoPubAndroid.ShowInterstitialAd(currentInterstitialId);
            }
            catch(Exception e)
            {
                Debug.Log(e.Message);
                OnInterstitialClosed.Invoke();
            }
        }
        else
        {
            // A missed show is tracked only when the SDK is up, but closed is raised in every miss
            // case.
            if (IsInitialized)
            {
                LanreTiaAnalyticsManager.Instance.TrackAdOnMiss(AdType.Interstitial, currentInterstitialId);
            }
            OnInterstitialClosed.Invoke();
        }
    }

    /// <summary>
    /// In the editor with ShowAdflowInEditor the reward callback runs directly, which raises
    /// OnRewardedVideoComplete; otherwise closed is raised as if the player skipped.
    /// </summary>
    public void ShowReward()
    {
        if (Application.isEditor)
        {
            if (ShowAdflowInEditor)
            {
                OnRewardedVideoReceivedRewardEvent("testeditor","testeditor",1);
            }
            else
            {
                OnRewardedVideoClosed.Invoke();
            }
            return;
        }
        if (IsRewardedVideoReady && IsInitialized && !IsRewardedVideoRequesting)
        {
            try
            {
                if(LastAdTime!=DateTime.MinValue)
                {
                    TimeBetweenAds = DateTime.Now.Subtract(LastAdTime).TotalSeconds;
                }

                LastAdTime = DateTime.Now;

                ShownRewarded = true;

                RewardedAdImpression++;
                
                Debug.Log("**********************************************************************ShowReward");
                PlayerDataManager.playerData.NumberOfRewardedAdsSeen++;
                PlayerDataManager.SavePlayerData();
                SendAdScoreAnalytics();
                MoPubAndroid.ShowRewardedVideo(currentRewardId);
            }
            catch(Exception e)
            {
                Debug.Log(e.Message);
                OnRewardedVideoFailedToPlayEvent(currentRewardId,e.Message);
                throw;
            }

        }
        else
        {
            if (IsInitialized)
            {
                // The miss is tagged as a shop ad when the shop is open and as the other rewarded
                // type otherwise, the same split used when the display is tracked.
                LanreTiaAnalyticsManager.Instance.TrackAdOnMiss(MainLoop.Instance.IsShopManagerOpen() ? AdType.ShopManager : AdType.TrustMeBro, currentRewardId);
            }
            OnRewardedVideoClosed.Invoke();
        }
    }

    /// <summary>
    /// Shows only a loaded banner with no request pending; otherwise the call does nothing and
    /// raises no event.
    /// </summary>
    public void ShowBanner()
    {
        if (!Application.isEditor)
        {
            if (!IsInitialized)
            {
                return;
            }
            if (!IsBannerAdRequesting && IsBannerAdReady)
            {
                bannerAdShown = true;
                Debug.Log("**********************************************************************ShowBanner");
                MoPubAndroid.ShowBanner(BannerAdUnits[0], true);
                LanreTiaAnalyticsManager.Instance.TrackBannerAd(BannerAdUnits[0]);
                OnBannerShow.Invoke();
            }
        }
    }

    public void HideBanner()
    {
        if (!Application.isEditor)
        {
            if (!IsInitialized)
            {
                return;
            }
            if (!IsBannerAdRequesting && IsBannerAdReady)
            {
                bannerAdShown = false;
                Debug.Log("**********************************************************************HideBanner");
                MoPubAndroid.ShowBanner(BannerAdUnits[0], false);
                OnBannerHide.Invoke();
            }
        }
    }

    /// <summary>
    /// Unlike hide, this runs whether or not a banner is ready, and leaves the ready and requesting
    /// flags as they are.
    /// </summary>
    public void DestroyBanner()
    {
        if (!Application.isEditor)
        {
            if (!IsInitialized)
            {
                return;
            }
            bannerAdShown = false;
            Debug.Log("**********************************************************************DestroyBanner");
            MoPubAndroid.DestroyBanner(BannerAdUnits[0]);
            OnBannerDestroy.Invoke();
        }
    }

    /// <summary>
    /// calling this stops the banner from appearing ever again
    /// </summary>
    public void HideBannerPermanently()
    {
        // Adding 4 to the failure count means any later banner failure is already past the retry
        // limit and will not request again, and the cleared flags stop the SDK-initialized
        // callback from requesting or showing a banner.
        IsBannerAdRequesting = false;
        loadedFailedBanner += 4;
        DestroyBanner();
        LoadBannerAdOnInit = false;
        ShowBannerAdOnLoad = false;
        IsBannerAdRequesting = false;
        IsBannerAdReady = false;
        bannerAdShown = false;
    }


    /// <summary>
    /// Converts pixel size to inches with the reported dpi; a 1080 by 1920 screen at 480 dpi gives
    /// 2.25 by 4 inches and a diagonal of about 4.59, below the 6.5 tablet threshold.
    /// </summary>
    static public float DeviceDiagonalSizeInInches()
    {
        float screenWidth = Screen.width / Screen.dpi;
        float screenHeight = Screen.height / Screen.dpi;
        float diagonalInches = Mathf.Sqrt(Mathf.Pow(screenWidth, 2f) + Mathf.Pow(screenHeight, 2f));
        return diagonalInches;
    }

    /// <summary>
    /// Screens over 6.5 inches diagonal use the iPad or Android tablet ids and smaller ones the
    /// phone ids; on other platforms the lists keep their previous contents.
    /// </summary>
    private void SetAdUnitsFromPlatformAndDevice()
    {
        var deviceDiagnoalSizeInches = DeviceDiagonalSizeInInches();
        var isBigDevice = deviceDiagnoalSizeInches > 6.5f;
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            BannerAdUnits = isBigDevice ? IpadAdIds.BannerAdUnits : IphoneAdIds.BannerAdUnits;
            InterstitialAdUnits = isBigDevice ? IpadAdIds.InterstitialAdUnits : IphoneAdIds.InterstitialAdUnits;
            RewardedVideoAdUnits = isBigDevice ? IpadAdIds.RewardedVideoAdUnits : IphoneAdIds.RewardedVideoAdUnits;
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            BannerAdUnits = isBigDevice ? AndroidTabletAdIds.BannerAdUnits : AndroidPhoneAdIds.BannerAdUnits;
            InterstitialAdUnits = isBigDevice? AndroidTabletAdIds.InterstitialAdUnits:  AndroidPhoneAdIds.InterstitialAdUnits;

            RewardedVideoAdUnits = isBigDevice ? AndroidTabletAdIds.RewardedVideoAdUnits : AndroidPhoneAdIds.RewardedVideoAdUnits;
        }
    }

    #region Mopub Callbacks

    /// <summary>
    /// Clears the initializing guard, loads the mediation plugins for every chosen unit id, and
    /// checks consent before starting the first requests in banner, interstitial, rewarded order.
    /// </summary>
    void OnSdkInitalizedEvent(string adUnitId)
    {
        isInitializing = false;
        MoPubAndroid.LoadInterstitialPluginsForAdUnits(InterstitialAdUnits.ToArray());
        MoPubAndroid.LoadRewardedVideoPluginsForAdUnits(RewardedVideoAdUnits.ToArray());
        MoPubAndroid.LoadBannerPluginsForAdUnits(BannerAdUnits.ToArray());
        CheckGDPRConsent();
        Debug.Log("**********************************************************************OnSdkInitalizedEvent ");
        if (LoadBannerAdOnInit)
        {
            RequestBannerAd();
        }

        if (LoadInterstitialAdOnInit)
        {
            RequestInterstitial();
        }

        if (LoadRewardedOnInit)
        {
            RequestReward();
        }
    }

    void OnConsentDialogLoadedEvent()
    {
        MoPubAndroid.ShowConsentDialog();
    }

    /// <summary>
    /// Selects the first available reward for the unit outside the editor, then marks the ad ready
    /// and resets the failure count so later failures get a fresh set of retries.
    /// </summary>
    void OnRewardedVideoLoadedEvent(string adUnitId)
    {
        currentRewardId = adUnitId;
        if (HasRewardAvailable() && !Application.isEditor)
        {
            MoPubAndroid.SelectReward(adUnitId, MoPubAndroid.GetAvailableRewards(adUnitId)[0]);
        }
        IsRewardedVideoReady = true;
        IsRewardedVideoRequesting = false;
        loadedFailedReward = 0;
        Debug.Log("**********************************************************************OnRewardedVideoLoadedEvent ");

        // Load time is measured from the request stamp, so with the editor flow it reflects the
        // instant simulated load.
        LanreTiaAnalyticsManager.Instance.TrackAdOnLoaded(AdAnalyticsEvents.Fullscreen_loaded,AdType.Revive,currentRewardId,DateTime.Now.Subtract(RewardedVideoRequestTime).TotalSeconds);
        OnRewardedVideoLoaded.Invoke();
    }

    /// <summary>
    /// The flags are cleared before retrying, since RequestReward only requests when neither flag
    /// is set; after four retries in a row the fifth failure stops.
    /// </summary>
    void OnRewardedVideoFailedEvent(string adUnitId, string error)
    {
        IsRewardedVideoRequesting = false;
        IsRewardedVideoReady = false;
        if (loadedFailedReward++ < 4)
        {
            RequestReward();
        }
        Debug.Log("**********************************************************************OnRewardedVideoFailedEvent " + error);

        LanreTiaAnalyticsManager.Instance.TrackAdOnFail(AdType.Revive, adUnitId, error);
        OnRewardedVideoFailed.Invoke();
    }

    /// <summary>
    /// Only clears the flags; the displayed event is tracked on app resume, not here.
    /// </summary>
    void OnRewardedVideoShownEvent(string adUnitId)
    {
        ShownRewarded = true;
        IsRewardedVideoRequesting = false;
        IsRewardedVideoReady = false;
        Debug.Log("**********************************************************************OnRewardedVideoShownEvent ");
    }

    /// <summary>
    /// Also called from ShowReward when the show throws; it raises closed so the caller treats the
    /// attempt as ended without a reward.
    /// </summary>
    void OnRewardedVideoFailedToPlayEvent(string adUnitId, string error)
    {
        Debug.Log("**********************************************************************OnRewardedVideoFailedToPlayEvent " + error);
        ShownRewarded = false;
        IsRewardedVideoReady = false;
        OnRewardedVideoClosed.Invoke();
    }

    /// <summary>
    /// Set by the reward callback and cleared when a new rewarded request starts; the close
    /// callback reads it to decide whether to raise closed.
    /// </summary>
    bool HasReceivedReward;

    void OnRewardedVideoReceivedRewardEvent(string adUnitId, string label, float amount)
    {
        Debug.Log("**********************************************************************OnRewardedVideoReceivedRewardEvent ");
        IsRewardedVideoRequesting = false;
        IsRewardedVideoReady = false;
        HasReceivedReward = true;
        Debug.Log("**********************************************************************HasReceivedReward  : " + HasReceivedReward);
        OnRewardedVideoComplete.Invoke();
    }

    /// <summary>
    /// When a reward was granted the caller has already received OnRewardedVideoComplete, so
    /// returning here keeps it from also getting a closed event; the same happens while a new
    /// request is pending.
    /// </summary>
    void OnRewardedVideoClosedEvent(string adUnitId)
    {
        //OnRewardedVideoReceivedRewardEvent gets called before OnRewardedVideoClosedEvent
        if (HasReceivedReward ||  IsRewardedVideoRequesting)
        {
            Debug.Log("**********************************************************************OnRewardedVideoClosed but has received reward so NOT calling the callback  ");
            return;
        }
        Debug.Log("**********************************************************************OnRewardedVideoClosedEvent ");
        IsRewardedVideoRequesting = false;
        IsRewardedVideoReady = false;
        OnRewardedVideoClosed.Invoke();
    }

    /// <summary>
    /// Clears the shown flag, so the resume handlers will not track this interstitial as displayed
    /// after it is dismissed.
    /// </summary>
    void OnInterstitialDismissedEvent(string adUnitId)
    {
        Debug.Log("**********************************************************************OnInterstitialDismissedEvent ");
        ShownInterstitial = false;
        IsInterstitialAdReady = false;
        IsInterstitialAdRequesting = false;
        
        OnInterstitialClosed.Invoke();
    }

    /// <summary>
    /// Flags are cleared before the retry so RequestInterstitial does not skip it; the retry limit
    /// matches the rewarded one at four in a row.
    /// </summary>
    void OnInterstitialFailedEvent(string adUnitId, string error)
    {
        ShownInterstitial = false;
        IsInterstitialAdRequesting = false;
        IsInterstitialAdReady = false;
        Debug.Log("**********************************************************************OnInterstitialFailedEvent " + error);
        LanreTiaAnalyticsManager.Instance.TrackAdOnFail(AdType.Interstitial, adUnitId, error);
        if (loadedFailedInterstitial++ < 4)
        {
            RequestInterstitial();
        }
        OnInterstitialFailed.Invoke();
    }

    void OnInterstitialLoadedEvent(string adUnitId)
    {
        Debug.Log("**********************************************************************OnInterstitialLoadedEvent ");
        IsInterstitialAdRequesting = false;
        IsInterstitialAdReady = true;
        loadedFailedInterstitial = 0;
        LanreTiaAnalyticsManager.Instance.TrackAdOnLoaded(AdAnalyticsEvents.Fullscreen_loaded, AdType.Interstitial, adUnitId, DateTime.Now.Subtract(InterstitialVideoRequestTime).TotalSeconds);
        OnInterstitialLoaded.Invoke();
    }

    void OnInterstitialShownEvent(string adUnitId)
    {
        Debug.Log("**********************************************************************OnInterstitialShownEvent ");
    }

    private void OnBannerAdCollapsed(string adUnitId)
    {
        Debug.Log("**********************************************************************OnBannerAdCollapsed ");
    }

    private void OnBannerAdExpanded(string adUnitId)
    {
        Debug.Log("**********************************************************************OnBannerAdExpanded ");
    }

    private void OnBannerClicked(string adUnitId)
    {
        Debug.Log("**********************************************************************OnBannerClicked ");
    }

    /// <summary>
    /// Retries through RequestBannerAd, which also resets the requesting flag; once the count
    /// reaches four no retry is made and the failed event still fires.
    /// </summary>
    private void OnBannerAdFailed(string adUnitId, string error)
    {
        Debug.Log("**********************************************************************OnBannerAdFailed " + error);
        LanreTiaAnalyticsManager.Instance.TrackAdOnFail(AdType.Banner, adUnitId, error);
        bannerAdShown = false;
        IsBannerAdReady = false;
        if (loadedFailedBanner++ < 4)
        {
            RequestBannerAd();
        }
        OnBannerFailed.Invoke();
    }

    /// <summary>
    /// bannerAdShown is reset before the optional auto-show, so a freshly loaded banner counts as
    /// hidden until ShowBanner runs.
    /// </summary>
    private void OnBannerAdLoaded(string adUnitId, float height)
    {
        Debug.Log("**********************************************************************OnBannerAdLoaded ");
        IsBannerAdReady = true;
        IsBannerAdRequesting = false;
        loadedFailedBanner = 0;
        bannerAdShown = false;

        // Reports the first banner unit id rather than the id from the callback, matching the id
        // used for creation.
        LanreTiaAnalyticsManager.Instance.TrackAdOnLoaded(AdAnalyticsEvents.Banner_loaded, AdType.Banner, BannerAdUnits[0], DateTime.Now.Subtract(BannerAdRequestTime).TotalSeconds);
        if (ShowBannerAdOnLoad)
        {
            ShowBanner();
        }
        OnBannerLoaded.Invoke();
    }

    #endregion //Mopub Callbacks

    /// <summary>
    /// Returning from pause after a show means the ad took over the screen, so that ad is tracked
    /// as displayed and its flags are cleared.
    /// </summary>
    void OnApplicationPause(bool isPaused)
    {
        if (!isPaused) // when going out of pause
        {
            // A pending request means a new load already started, so the flags are left alone and
            // the tracking is skipped.
            if (ShownInterstitial && !IsInterstitialAdRequesting)
            {
                IsInterstitialAdReady = false;
                IsInterstitialAdRequesting = false;
                ShownInterstitial = false;
                LanreTiaAnalyticsManager.Instance.TrackAdDisplayed(AdType.Interstitial, currentInterstitialId);
            }

            if (ShownRewarded && !IsRewardedVideoRequesting)
            {
                IsRewardedVideoReady = false;
                IsRewardedVideoRequesting = false;
                ShownRewarded = false;
                LanreTiaAnalyticsManager.Instance.TrackAdDisplayed(MainLoop.Instance.IsShopManagerOpen()? AdType.ShopManager: AdType.TrustMeBro, currentRewardId);
            }
        }
    }

    /// <summary>
    /// Mirrors the resume handling for focus; whichever of the two callbacks runs first clears the
    /// shown flags, so each ad is tracked only once.
    /// </summary>
    private void OnApplicationFocus(bool hasFocus)
    {
        if (hasFocus)
        {
            if (ShownInterstitial && !IsInterstitialAdRequesting)
            {
                IsInterstitialAdReady = false;
                IsInterstitialAdRequesting = false;
                ShownInterstitial = false;
                LanreTiaAnalyticsManager.Instance.TrackAdDisplayed(AdType.Interstitial, currentInterstitialId);
            }

            if (ShownRewarded && !IsRewardedVideoRequesting)
            {
                IsRewardedVideoReady = false;
                IsRewardedVideoRequesting = false;
                ShownRewarded = false;
                LanreTiaAnalyticsManager.Instance.TrackAdDisplayed(MainLoop.Instance.IsShopManagerOpen() ? AdType.ShopManager : AdType.TrustMeBro, currentRewardId);
            }
        }
    }

}
