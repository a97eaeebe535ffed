/*
 * Persistent singleton that starts Facebook, Firebase, GameAnalytics and Tenjin when the game
 * starts, then forwards game, ad, purchase and session events to them. Firebase readiness arrives
 * asynchronously on the main thread and sets isReady. Every method that logs a Firebase event
 * returns silently until then, while the Tenjin calls are not gated. Day counts come from
 * DaysSinceInstall, which reads PlayerDataManager.playerData, so that profile must be loaded
 * before any day-based call.
 */
using UnityEngine;
using System;
using Facebook.Unity;
using Firebase;
using Firebase.Analytics;
using Firebase.Extensions;
using GameAnalyticsSDK;
using GameAnalyticsSDK.Setup;

public class LanreTiaAnalyticsManager : GenericSingleton<LanreTiaAnalyticsManager>
{
    /// <summary>
    /// Set true only inside the Firebase dependency callback and never reset. If the dependency
    /// check fails, all Firebase tracking stays off for the life of this object.
    /// </summary>
    public bool isReady;
    /// <summary>
    /// Passed to Tenjin.getInstance each time this class fetches the Tenjin instance.
    /// </summary>
    public string TenjinApiKey;

    #region Time

    /// <summary>
    /// Stamped by StartGameTime and EndGameTime and subtracted in TrackGameOver, so both must be
    /// set, in that order, before a game-over event. Otherwise the duration uses a stale or default
    /// value.
    /// </summary>
    DateTime GameStartTime;
    DateTime GameEndTime;

    #endregion

    protected override bool IsPersistant
    {
        get
        {
            return true;
        }
    }

    #region Firebase

    private Firebase.FirebaseApp firebaseAppInstance;


    #endregion

    #region MonoBehavior

    private void Start()
    {

        // If the Facebook SDK is already initialised, the app is activated at once. Otherwise it
        // is initialised, and InitFacebookCallback activates it after init succeeds.
        if (FB.IsInitialized)
        {
            FB.ActivateApp();
        }
        else
        {
            FB.Init(InitFacebookCallback);
        }

        // Read here; the continuation runs on Unity's main thread, a frame or more later.
        string appVersion = UnityEngine.Application.version;
        firebaseAppInstance = Firebase.FirebaseApp.DefaultInstance;
        Firebase.FirebaseApp.CheckAndFixDependenciesAsync().ContinueWithOnMainThread(task =>
        {
            // The continuation runs whether or not the check succeeded. Any status other than
            // Available leaves isReady false and disables the Firebase events.
            var dependencyStatus = task.Result;
            if (dependencyStatus == Firebase.DependencyStatus.Available)
            {
                // Set a flag here to indicate whether Firebase is ready to use by your app.
                isReady = true;
                Debug.Log("*********************************************FIREBASE INITED");

                Firebase.Analytics.FirebaseAnalytics.SetAnalyticsCollectionEnabled(true);

                Firebase.Analytics.FirebaseAnalytics.SetUserProperty(
                 GameAnalyticsEvents.Game_version.ToString(),
                 appVersion);

                // DaysSinceInstall counts the install day as 1. A value above the stored
                // DayOfPlayer marks the first Firebase-ready session of a new day. Example:
                // installed yesterday with DayOfPlayer 1, today yields 2 > 1, so DayOfPlayer
                // becomes 2 and First_daily_session is logged. A second start on the same day
                // skips this branch.
                if (DaysSinceInstall() > PlayerDataManager.playerData.DayOfPlayer)
                {
                    PlayerDataManager.playerData.DayOfPlayer = DaysSinceInstall();
                    // isReady was already set to true above, so TrackSessionStart's guard lets the
                    // event through.
                    TrackSessionStart(PlayerDataManager.playerData.LastSessionTime);


                    // Reached only inside the new-day branch, so the day-3 Tenjin event is sent
                    // when the stored day first advances to 3.
                    if (DaysSinceInstall() == 3)
                    {
                        LogTenjinCustomEvent(GameAnalyticsEvents.Days_played_3);
                    }
                }
            }
            else
            {
                Debug.Log("*********************************************FIREBASE FAILURE");

            }
        });

        // GameAnalytics and Tenjin start immediately. They do not wait for the Firebase check.
        GameAnalytics.Initialize();

        InitTenjin();


    }

    /// <summary>
    /// Fetches the Tenjin instance, sets consent, then connects, so Connect runs with the chosen
    /// consent. It runs at start and again on every resume from pause.
    /// </summary>
    private void InitTenjin()
    {

        BaseTenjin instance = Tenjin.getInstance(TenjinApiKey);

        if (CheckOptInValue())
        {
            instance.OptIn();
        }
        else
        {
            instance.OptOut();
        }

        instance.Connect();
    }




    private void InitFacebookCallback()
    {
        if (FB.IsInitialized)
        {
            FB.ActivateApp();
        }
        else
        {
            Debug.Log("Failed to Initialize the Facebook SDK");
        }
    }



    /// <summary>
    /// Hard-coded true, so InitTenjin always opts in.
    /// </summary>
    bool CheckOptInValue()
    {
        return true;
    }



    #endregion


    #region Firebase Analytics Methods

    #region Screen Tracking

    /// <summary>
    /// Same as Screen Open
    /// </summary>
    /// <param name="screenName"></param>
    public void TrackScreen(string screenName)
    {
        if (!isReady) return;

        Firebase.Analytics.FirebaseAnalytics.SetCurrentScreen(screenName, "Navigation");
    }

    #endregion

    #region General Event Tracking

    /// <summary>
    /// An empty parameter name logs the bare event. Otherwise one string parameter is attached. The
    /// enum's name becomes the Firebase event name.
    /// </summary>
    public void TrackButtonTap(GameAnalyticsEvents eventName, string paramterName = "", string parameterValue = "")
    {
        if (!isReady) return;

        if (paramterName == string.Empty)
            Firebase.Analytics.FirebaseAnalytics.LogEvent(eventName.ToString());
        else
            Firebase.Analytics.FirebaseAnalytics.LogEvent(eventName.ToString(), paramterName, parameterValue);
    }

    public void TrackSkinUnlock(string skinName, string skinCost)
    {
        if (!isReady) return;

        Firebase.Analytics.FirebaseAnalytics.LogEvent(GameAnalyticsEvents.Item_purchase.ToString(), skinName, skinCost);
    }

    /// <summary>
    /// The event name also serves as the parameter name. For example, an event X with currency 50
    /// logs event X with parameter X = 50.
    /// </summary>
    public void TrackCurrency(GameAnalyticsEvents eventName, double currency)
    {
        if (!isReady) return;

        Firebase.Analytics.FirebaseAnalytics.LogEvent(eventName.ToString(), eventName.ToString(), currency);
    }
    #endregion

    #region IAP Purchase Event

    /// <summary>
    /// Not gated by isReady. The purchase goes to Tenjin only on Android or iPhone; other platforms
    /// only write the log lines. On Android the signature goes in the last argument with null
    /// fifth, while on iOS the signature goes fifth and the last argument is null.
    /// </summary>
    public void TrackProductPurchase(string id, string currencyCode, int quantity, double unitPrice,string receipt, string signature)
    {
        Debug.Log("************************************ : "+id);
        Debug.Log("************************************ : "+currencyCode);
        Debug.Log("************************************ : "+quantity);
        Debug.Log("************************************ : "+unitPrice);

        if (Application.platform == RuntimePlatform.Android)
        {
            BaseTenjin instance = Tenjin.getInstance(TenjinApiKey);
            instance.Transaction(id, currencyCode, quantity, unitPrice, null, receipt, signature);
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            BaseTenjin instance = Tenjin.getInstance(TenjinApiKey);

            instance.Transaction(id, currencyCode, quantity, unitPrice, signature, receipt, null);

        }
    }
    #endregion

    #endregion

    #region Game Over Screen

    /// <summary>
    /// Skipped before Firebase is ready, which leaves the previous or default start time in place.
    /// </summary>
    public void StartGameTime()
    {
        if (!isReady) return;
        GameStartTime = System.DateTime.Now;
    }

    public void EndGameTime()
    {
        if (!isReady) return;
        GameEndTime = System.DateTime.Now;
    }

    public void TrackGameOver()
    {
        if (!isReady) return;

        // Duration in seconds between the two stamps. Example: a start at 12:00:00 and an end at
        // 12:01:30 give 90.
        double duration = GameEndTime.Subtract(GameStartTime).TotalSeconds;
        int gameScore = ScoreManager.Instance.Score;
        // PlayerPrefs returns 0 when BestScore is absent. Example: a stored 150 against a
        // PreviousHighScore of 120 sends High_score_yes "30". When the stored score is not higher,
        // that parameter is an empty string.
        int hightScore = PlayerPrefs.GetInt("BestScore");
        
        bool isBreakHightscore = hightScore > MainLoop.Instance.PreviousHighScore;
        int highScoreDifference = hightScore- MainLoop.Instance.PreviousHighScore;

        // With no current skin set, the event reports the name "Default".
        var skinName = MainLoop.currentSkin == null ? "Default" : MainLoop.currentSkin.name;


        //total play game times
        var runTimes = PlayerDataManager.playerData.NumberOfGamesCounter;

        //number of days since install
        var days = DaysSinceInstall();


        FirebaseAnalytics.LogEvent(GameAnalyticsEvents.Run_over.ToString(),
          new Parameter("Score", gameScore),
          new Parameter("High_score_yes", isBreakHightscore ? highScoreDifference.ToString() : string.Empty),
          new Parameter("High_score", hightScore),
          new Parameter("Duration_in_second", duration),
          new Parameter("Skin_name", skinName),
          new Parameter("Revive_ad", MainLoop.Instance.isReviveGameAd.ToString()),
          new Parameter("Revive_iap", MainLoop.Instance.isReviveGameIAP.ToString()),
          new Parameter("Total_runs", runTimes),
          new Parameter("Total_ad_score", GenericSingleton<LanreTiaAdsManager>.Instance.GetTotalAdScore()),
          new Parameter("Total_days", days));
    }

    #endregion

    #region Ad Tracking

    #region Generic Ad Tracking

    public void TrackAdOnRequest(AdAnalyticsEvents adEvent, AdType adType, string adUnit)
    {
        if (!isReady) return;

        FirebaseAnalytics.LogEvent(adEvent.ToString(),
       new Parameter("Ad_type", adType.ToString()),
       new Parameter("Ad_unit", adUnit)
       );

    }

    public void TrackAdOnLoaded(AdAnalyticsEvents adEvent, AdType adType, string adUnit, double latency)
    {
        if (!isReady) return;

        FirebaseAnalytics.LogEvent( adEvent.ToString(),
            new Parameter("Ad_type",adType.ToString()),
            new Parameter("Ad_unit", adUnit),
            new Parameter("Latency", latency) 
            );
    }

    /// <summary>
    /// Always logs under Ad_loaded_failed and passes the error text through unchanged.
    /// </summary>
    public void TrackAdOnFail(AdType adType, string adUnit, string error)
    {
        if (!isReady) return;

        FirebaseAnalytics.LogEvent( AdAnalyticsEvents.Ad_loaded_failed.ToString(),
            new Parameter("Ad_type",adType.ToString()),
            new Parameter("Ad_unit", adUnit),
            new Parameter("Ad_error",error)
            );
    }

    public void TrackAdOnMiss(AdType adType, string adUnit)
    {
        if (!isReady) return;

        FirebaseAnalytics.LogEvent( AdAnalyticsEvents.Ad_missed.ToString(),
            new Parameter("Ad_type",adType.ToString()),
            new Parameter("Ad_unit", adUnit)
            );
    }


    /// <summary>
    /// Banner events carry only the ad unit, with no ad type or totals.
    /// </summary>
    public void TrackBannerAd(string adUnit)
    {
        if (!isReady) return;

        FirebaseAnalytics.LogEvent(AdAnalyticsEvents.Banner_displayed.ToString(),
           new Parameter("Ad_unit", adUnit)
           );
    }

    public void TrackAdDisplayFailed(AdType adType, string adUnit, string error)
    {
        if (!isReady) return;

        FirebaseAnalytics.LogEvent( AdAnalyticsEvents.Ad_displayed_failed.ToString(),
            new Parameter("Ad_type",adType.ToString()),
            new Parameter("Ad_unit", adUnit),
            new Parameter("Ad_error",error)
            );
    }
    /// <summary>
    /// Completion is sent as the string "True" or "False", not as a number.
    /// </summary>
    public void TrackAdOnCompleted(AdType adType, string adUnit, bool isAdComplete)
    {
        if (!isReady) return;

        FirebaseAnalytics.LogEvent( AdAnalyticsEvents.Ad_completion.ToString(),
            new Parameter("Ad_type",adType.ToString()),
            new Parameter("Ad_unit", adUnit),
            new Parameter("Ad_complete",isAdComplete.ToString())
            );
    }

    /// <summary>
    /// First_ad carries the total time in game only while lifetime impressions are at most 1.
    /// First_ad_impression carries Time.time, the seconds since start, only while session
    /// impressions are at most 1. Otherwise both are empty strings.
    /// </summary>
    public void TrackAdDisplayed(AdType adType, string adUnit)
    {
        if (!isReady) return;

        FirebaseAnalytics.LogEvent( AdAnalyticsEvents.Fullscreen_displayed.ToString(),
            new Parameter("Ad_type",adType.ToString()),
            new Parameter("Ad_unit", adUnit),
            
            new Parameter("Total_ads", GenericSingleton<LanreTiaAdsManager>.Instance.GetTotalAdImpressions()),
            new Parameter("Total_ad_score", GenericSingleton<LanreTiaAdsManager>.Instance.GetTotalAdScore()),
            new Parameter("Total_days",DaysSinceInstall()),
            new Parameter("Time_between_ads", GenericSingleton<LanreTiaAdsManager>.Instance.TimeBetweenAds),
            new Parameter("First_ad", GenericSingleton<LanreTiaAdsManager>.Instance.GetTotalAdImpressions() > 1 ? string.Empty : PlayerDataManager.playerData.TimeSpentInGame.ToString()),
            new Parameter("First_ad_impression", GenericSingleton<LanreTiaAdsManager>.Instance.GetTotalAdImpressionsInSession() > 1 ? string.Empty : Time.time.ToString())
            );
    }

    #endregion

    #region SpecificEvents

    /// <summary>
    /// Both dates are cut to midnight, so the gap counts calendar days. Example: a last session at
    /// 23:50 yesterday and a call at 00:10 give 1. A MinValue last-session time reports 0.
    /// </summary>
    public void TrackSessionStart(DateTime lastSessionTime)
    {
        if (!isReady) return;

        var currentDate = DateTime.Now;
        currentDate = new DateTime(currentDate.Year, currentDate.Month, currentDate.Day, 0, 0, 0);

        var lastSessionDate = new DateTime(lastSessionTime.Year, lastSessionTime.Month, lastSessionTime.Day, 0, 0, 0);

        Firebase.Analytics.FirebaseAnalytics.LogEvent( GameAnalyticsEvents.First_daily_session.ToString(),
            new Parameter("Total_days", DaysSinceInstall()),
            new Parameter("Days_last_session", lastSessionTime ==DateTime.MinValue ?  0 : currentDate.Subtract(lastSessionDate).Days),
            new Parameter("Total_ad_score", GenericSingleton<LanreTiaAdsManager>.Instance.GetTotalAdScore()));
    }

    #endregion
    #endregion

    #region Tenjin

    /// <summary>
    /// Not gated by isReady. A null or empty value sends the event name alone.
    /// </summary>
    public void LogTenjinCustomEvent(GameAnalyticsEvents eventName, string eventValue  = null)
    {
      

        BaseTenjin instance = Tenjin.getInstance(TenjinApiKey);

        if (!string.IsNullOrEmpty(eventValue))
        {
            instance.SendEvent(eventName.ToString(), eventValue);
        }
        else
        {
            instance.SendEvent(eventName.ToString());
        }
    }

    #endregion

    #region Up-monetization

    /// <summary>
    /// Returns the calendar-day difference plus one, so the install day is day 1. Example:
    /// installed Monday and called Wednesday gives 3. It uses local time and needs playerData to be
    /// loaded first.
    /// </summary>
    public int DaysSinceInstall()
    {
        DateTime currentDate = DateTime.Now;
        currentDate = new DateTime(currentDate.Year, currentDate.Month, currentDate.Day, 0, 0, 0);

        var dateOfInstall = PlayerDataManager.playerData.DateOfInstall;
        var installationDate = new DateTime(dateOfInstall.Year, dateOfInstall.Month, dateOfInstall.Day, 0, 0, 0);

        return currentDate.Subtract(installationDate).Days + 1;
    }

    public bool IsUserInDay(int day)
    {
        if (DaysSinceInstall() == day) return true;

        return false;
    }

    /// <summary>
    /// pauseStatus false means the app resumed, so Tenjin is set up and connected again each time.
    /// </summary>
    private void OnApplicationPause(bool pauseStatus)
    {
        if (!pauseStatus)
        {
            //App Resume
            InitTenjin();
        }
    }

    #endregion
}
