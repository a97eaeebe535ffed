    /*
     * Runs the settings panel: on enable it shows or hides the premium promo, plays DOTween intro
     * animations on its images, and lays out the option list around it. When a banner ad is
     * showing it lifts and shrinks the logo, and OnDisable undoes that through the shared hdiff
     * and moveLogoDone fields. Init brings the toggle buttons in line with saved player data, and
     * each toggle handler stores, saves, gives haptic feedback and logs analytics. The remaining
     * handlers open mail, rating and store dialogs, sign the player in before showing
     * leaderboards, and buy or restore ad removal, which ends in a removal animation that closes
     * the page.
     */
    using UnityEngine;
using UnityEngine.UI;
using MoreMountains.NiceVibrations;
using SA.Android.GMS.Common;
using SA.CrossPlatform.GameServices;
using SA.CrossPlatform.InApp;
using SA.CrossPlatform.Social;
using SA.CrossPlatform.UI;
using SA.Foundation.Utility;
using DG.Tweening;

/// <summary>
/// Settings panel built on UIPanel; the inherited IsPanelActive picks the analytics menu a
/// leaderboard tap is logged under and takes part in the rate-us early return.
/// </summary>
public class OptionsUI : UIPanel {
    public Button      SoundButton;
    public Button      MusicButton;
    public Button      VibrationButton;
    public GameObject  RestorePurchasesButton;
    public Button      BackButton;
    public string      LikeUsLink;
    public string      SolvenixLogoLink;
    public GameObject  removeAds;
    public GameObject  premium;
    public GameObject  laurel;
    public GameObject  diamond;
    public GameObject  solvenixLogo;
    public GameObject  OptionList;
    /// <summary>
    /// World-space height the logo is lifted by; OnEnable sets it to 84, and OnDisable lowers the
    /// logo by the same value so the two moves cancel.
    /// </summary>
    float              hdiff;
    /// <summary>
    /// True while the logo is in its lifted, shrunk state; stops the lift from being applied twice
    /// and tells OnDisable whether there is anything to undo.
    /// </summary>
    bool  moveLogoDone;

    private void OnEnable(){
        // The withAds check below also turns the object off directly when ads are disabled.
        RestorePurchasesButton.Deactivate();
        // Cleared on every enable so the banner check further down can apply the lift once per
        // showing.
        moveLogoDone = false;
        if(!PlayerDataManager.playerData.IsPremiumUser){
            premium.SetActive(true);
            float duration = 0.7f;
            programImageFade(laurel, duration);
            // Shakes the laurel around X for the same 0.7s its fade takes, so both effects end
            // together.
            laurel.transform.DOShakeRotation(duration, new Vector3(90, 0, 0), 10, 90, true);
            Vector3 diamondPosition = diamond.transform.localPosition;
            // The diamond starts 60 units above its resting place (y 100 becomes 160) and tweens
            // back to the saved position over 0.5s.
            diamond.transform.localPosition = new Vector3(diamondPosition.x, diamondPosition.y + 60, diamondPosition.z);
            diamond.transform.DOLocalMove(diamondPosition, 0.5f, false);
            programImageFade(diamond, 0.6f);
            programImageFade(removeAds, duration);
            Vector3 removeAdsScale = removeAds.transform.localScale;
            // Remove-ads starts at 70% of its scale (1 becomes 0.7) and grows back to the stored
            // scale over 0.7s.
            removeAds.transform.localScale = new Vector3(removeAdsScale.x * 0.7f, removeAdsScale.y * 0.7f, removeAdsScale.z * 0.7f);
            removeAds.transform.DOScale(removeAdsScale, duration);
        }else{
            premium.SetActive(false);
        }

		// With ads off, the promo pieces are hidden one by one; the premium container itself stays
		// active for non-premium players, so the list position is not reset here.
		if(!MainLoop.Instance.gameConfig.withAds){
            RestorePurchasesButton.SetActive(false);
            removeAds.SetActive(false);
            diamond.SetActive(false);
            laurel.SetActive(false);
        }
        bool show = true;
        hdiff = 84;
        // Lifts the logo only when a banner is already on screen, using the hdiff just set.
        if(GenericSingleton<LanreTiaAdsManager>.Instance.BannerAdShown && show){
            moveLogoToWithBannerPosition();
        }
        bool setDefaulPos = false;
        if(!show){
            solvenixLogo.GetComponent<Image>().color = Color.clear;
            setDefaulPos = true;
        }
        // When the promo is hidden there is nothing to make room for, so the option list moves to
        // local y 0 and its rect height becomes 1000.
        if(!premium.activeSelf){
            setDefaulPos = true;
        }
        if(setDefaulPos){
            Vector3 optionListPosition = OptionList.transform.localPosition;
            optionListPosition.y = 0;
            OptionList.transform.localPosition = optionListPosition;
            RectTransform rectTr = OptionList.GetComponent<RectTransform>();
            Vector2  rectSize = rectTr.sizeDelta;
            rectSize.y = 1000;
            rectTr.sizeDelta = rectSize;
        }
    }

    private void OnDisable(){
        // Undoes moveLogoToWithBannerPosition, so the next OnEnable lifts and shrinks the logo from
        // its scene place again.
        if(moveLogoDone){
            Vector3 solvenix_logo_pos = solvenixLogo.transform.position;
            solvenix_logo_pos.y -= hdiff;
            solvenixLogo.transform.position = solvenix_logo_pos;
            // Dividing by 0.8 reverses the earlier multiply, for example 0.8 returns to 1.
            solvenixLogo.transform.localScale = solvenixLogo.transform.localScale / 0.8f;
        }
    }

    public void moveLogoToWithBannerPosition(){
        // An inactive logo is never moved, and because moveLogoDone stays false, OnDisable leaves
        // it alone as well.
        if(!moveLogoDone && solvenixLogo.activeSelf){
            moveLogoDone = true;
            Vector3 solvenix_logo_pos = solvenixLogo.transform.position;
            solvenix_logo_pos.y += hdiff;
            solvenixLogo.transform.position = solvenix_logo_pos;
            Vector3 solvenix_logo_scale = solvenixLogo.transform.localScale;
            float scaleFactor = 0.8f;
            solvenix_logo_scale = new Vector3(solvenix_logo_scale.x * scaleFactor, solvenix_logo_scale.y * scaleFactor, solvenix_logo_scale.z * scaleFactor);
            solvenixLogo.transform.localScale = solvenix_logo_scale;
        }
    }

    /// <summary>
    /// The zero-length DOFade sets alpha to 0 at once, and its completion starts a fade back to 1
    /// over half the given time, so 0.7 gives 0.35s. The target needs an Image component.
    /// </summary>
    private void programImageFade(GameObject target, float duration){
        Image img = target.GetComponent<Image>();
        img.DOFade(0,0).OnStepComplete(delegate{
            img.DOFade(1,duration/2.0f);
        });
    }

    /// <summary>
    /// Loads player data if it has not been loaded yet, then invokes the click event of each button
    /// whose saved setting is off, so whatever is wired to that event runs as if the player had
    /// pressed it. Settings that are on are left alone.
    /// </summary>
    public void Init()
    {
        if (PlayerDataManager.playerData == null) PlayerDataManager.LoadPlayerData();
        if (SoundButton && !PlayerDataManager.playerData.AudioLayerToggle[LanreTiaAudioController.EAudioLayer.Sound])
            SoundButton.onClick.Invoke();
        if (MusicButton && !PlayerDataManager.playerData.AudioLayerToggle[LanreTiaAudioController.EAudioLayer.Music])
            MusicButton.onClick.Invoke();
        if (VibrationButton && !PlayerDataManager.playerData.IsVibrationOn)
            VibrationButton.onClick.Invoke();

        // Applies the saved vibration flag to the haptics library directly, whichever way the
        // button branch above went.
        MMVibrationManager.IsVibrationEnabled = PlayerDataManager.playerData.IsVibrationOn;
    }

    /// <summary>
    /// Saves straight away so the choice persists. The analytics value is isOn.ToString(), which is
    /// "True" or "False".
    /// </summary>
    public void OnToggleSound(bool isOn) {
        PlayerDataManager.playerData.AudioLayerToggle[LanreTiaAudioController.EAudioLayer.Sound] = isOn;
        PlayerDataManager.SavePlayerData();
        MainLoop.Instance.programSelectionHapticImpactThisFrame();
        AudioManager.Instance.playSetSoundOn();
        GenericSingleton<LanreTiaAnalyticsManager>.Instance.TrackButtonTap(GameAnalyticsEvents.Settings_menu, "Sound", isOn.ToString());
    }

    /// <summary>
    /// Same steps as the sound toggle, except that no confirmation sound plays.
    /// </summary>
    public void OnToggleMusic(bool isOn) {
        PlayerDataManager.playerData.AudioLayerToggle[LanreTiaAudioController.EAudioLayer.Music] = isOn;
        PlayerDataManager.SavePlayerData();
        MainLoop.Instance.programSelectionHapticImpactThisFrame();
        GenericSingleton<LanreTiaAnalyticsManager>.Instance.TrackButtonTap(GameAnalyticsEvents.Settings_menu, "Music", isOn.ToString());
    }


    public void OnToggleVibration(bool isOn) {
        // The chained assignment writes the same value to the haptics library and to player data.
        MMVibrationManager.IsVibrationEnabled = PlayerDataManager.playerData.IsVibrationOn = isOn;
        PlayerDataManager.SavePlayerData();
        MainLoop.Instance.programSelectionHapticImpactThisFrame();
        GenericSingleton<LanreTiaAnalyticsManager>.Instance.TrackButtonTap(GameAnalyticsEvents.Settings_menu, "Vibration", isOn.ToString());
    }

    /// <summary>
    /// Opens a mail composer with the product name as its subject; the result callback ignores the
    /// outcome.
    /// </summary>
    public void OnClickContactUs() {
        var builder = new UM_EmailDialogBuilder();
        builder.SetSubject(Application.productName);
        builder.SetText(LocalizedText.GetLocalizedText("Hello!"));
        builder.AddRecipient("contact@studio.example");
        UM_SocialService.SharingClient.ShowSendMailDialog(builder, (SA.Foundation.Templates.SA_Result x) => {
        });
        GenericSingleton<LanreTiaAnalyticsManager>.Instance.TrackButtonTap(GameAnalyticsEvents.Settings_menu, "Contact", string.Empty);
    }
    public void OnClickRateUs() {
        // Logged before the early return, so every tap is counted even when no dialog follows.
        GenericSingleton<LanreTiaAnalyticsManager>.Instance.TrackButtonTap(GameAnalyticsEvents.Settings_menu, "Rate", string.Empty);
        if (PlayerDataManager.playerData.IsRated && !IsPanelActive)
            return;

        // Store link built from the running app's identifier in the Play Store market scheme.
        var appurl =
            string.Format("market://details?id={0}", Application.identifier);

        // showing prompt whether user liked or not
        var builder =
            new UM_NativeDialogBuilder(string.Empty,
                                       string.Format(LocalizedText.GetLocalizedText("Do you like {0} ?"),
                                                     Application.productName));
        // Answering "No" opens a second dialog asking for feedback. Only "Yes" there opens mail
        // and marks the game as rated; "No" leaves IsRated unchanged.
        builder.SetNegativeButton(LocalizedText.GetLocalizedText("No"),
                                  () => {
                                      var emailDialogBuilder = new UM_EmailDialogBuilder();
                                      emailDialogBuilder.SetSubject(string.Format(LocalizedText.GetLocalizedText("My feedback on {0}"), Application.productName));
                                      emailDialogBuilder.SetText(LocalizedText.GetLocalizedText("Feedback"));
                                      emailDialogBuilder.AddRecipient("contact@studio.example");
                                      var dialog =
                                      new UM_NativeDialogBuilder(string.Empty,
                                                                  LocalizedText.GetLocalizedText("Do you want to tell us why?"));
                                      dialog.SetNegativeButton(LocalizedText.GetLocalizedText("No"),
                                                                () => {

                                                                });
                                      dialog.SetPositiveButton(LocalizedText.GetLocalizedText("Yes"),
                                                                () => {
                                                                    UM_SocialService.SharingClient.ShowSendMailDialog(emailDialogBuilder, (SA.Foundation.Templates.SA_Result x) => {
                                                                    });
                                                                    PlayerDataManager.playerData.IsRated = true;
                                                                    PlayerDataManager.SavePlayerData();
                                                                });
                                      dialog.Build().Show();
                                  });

        // showing prompt to vote for application on the Play Market
        builder.SetPositiveButton(LocalizedText.GetLocalizedText("Yes"),
                                  () => {
                                      // The rated flag is set and saved before the store link
                                      // opens, so it persists even if the app is left afterwards.
                                      PlayerDataManager.playerData.IsRated = true;
                                      PlayerDataManager.SavePlayerData();
                                      Application.OpenURL(appurl);
                                  });

        builder.Build().Show();
    }

    public void OnClickLikeUs() {
        GenericSingleton<LanreTiaAnalyticsManager>.Instance.TrackButtonTap(GameAnalyticsEvents.Settings_menu, "Like", string.Empty);
        // Opens whatever link the inspector assigned to LikeUsLink.
        Application.OpenURL(LikeUsLink);
    }


    public void OnClickRestore() {
        GenericSingleton<LanreTiaAnalyticsManager>.Instance.TrackButtonTap(GameAnalyticsEvents.Settings_menu, "Restore_iap", string.Empty);

        // The loader stays up until one of the two purchase callbacks stops it.
        UILoader.Instance.StartLoader(string.Empty);
        // A successful restore marks the player as premium, hides the banner for good and plays
        // the removal animation, which closes the page. On failure the loader is only stopped.
        GenericSingleton<LanreTiaPurchaseManager>.Instance.RestorePurchases(()=>{
            UILoader.Instance.StopLoader(false);
            PlayerDataManager.playerData.IsPremiumUser = true;
            PlayerDataManager.SavePlayerData();
            GenericSingleton<LanreTiaAdsManager>.Instance.HideBannerPermanently();
            MainLoop.Instance.programSuccessHapticImpactThisFrame();
            playRemoveAdsButtonRemovalAnim();
        }, ()=>{
            UILoader.Instance.StopLoader(false);
        });
    }

    public void OnClickSolvenixLogo() {
        GenericSingleton<LanreTiaAnalyticsManager>.Instance.TrackButtonTap(GameAnalyticsEvents.Settings_menu, "Logo", string.Empty);
        Application.OpenURL(SolvenixLogoLink);
    }

    public void OnClickReplayTutorial() {
    }

    public void OnClickLeaderboard() {
        // The event is filed under the settings menu while this panel is active, and under the
        // main menu otherwise.
        if(IsPanelActive){
            GenericSingleton<LanreTiaAnalyticsManager>.Instance.TrackButtonTap(GameAnalyticsEvents.Settings_menu, "Leaderboard", string.Empty);
        }else{
            GenericSingleton<LanreTiaAnalyticsManager>.Instance.TrackButtonTap(GameAnalyticsEvents.Main_menu, "Leaderboard", string.Empty);
        }
        // A signed-in player goes straight to the leaderboard UI; otherwise sign-in runs first
        // with LeaderboardSignIn as its continuation.
        if (MainLoop.Instance.isSignedIn)
            LeaderboardSignIn();
        else
            PerformSignInAndShowLeaderBoard();

    }

    public void PerformSignInAndShowLeaderBoard() {
        PerformSignIn(LeaderboardSignIn);
    }

    void LeaderboardSignIn() {
        UM_GameService.LeaderboardsClient.ShowUI(result => {
            if (result.IsSucceeded) {
                Debug.Log("User opened Leaderboards native view");
                // On success it only sets the UpdateLeaderboard flag in memory; nothing is saved
                // here.
                PlayerDataManager.playerData.UpdateLeaderboard = true;
            } else {
                Debug.Log("Failed to start Leaderboards native view: " + result.Error.FullMessage);
            }
        });
    }

    public void PerformSignIn(System.Action OnSignIn) {
        bool isAndroidPlayServicesInstalled = true;

        // Defaults to the iOS leaderboard ID and switches to the Android one on Android. This
        // happens before the signed-in return, so the ID is set even when no sign-in follows.
        MainLoop.Instance.LeaderBoardID = MainLoop.Instance.iOSLeaderBoardID;
        if (Application.platform == RuntimePlatform.Android)
        {
            MainLoop.Instance.LeaderBoardID = MainLoop.Instance.AndroidLeaderboardID;
            // If Play Services does not report SUCCESS, sign-in is skipped without any message and
            // OnSignIn never runs.
            isAndroidPlayServicesInstalled = AN_GoogleApiAvailability.IsGooglePlayServicesAvailable() == AN_ConnectionResult.SUCCESS;
        }

        if (MainLoop.Instance.isSignedIn) return;

        if (isAndroidPlayServicesInstalled)
        {
            UM_GameService.SignInClient.SingIn(result => {
                if (result.IsSucceeded) {
                    Debug.Log("Player is signed in");
                    // The continuation runs only after a successful sign-in.
                    OnSignIn.SafeInvoke();
                } else {
                    Debug.Log("signed in failed: " + result.Error.FullMessage);
                }
            });
        }


    }

    /// <summary>
    /// isCross selects the analytics event and the ending: the settings button plays the removal
    /// animation, while the cross variant closes the current page at once.
    /// </summary>
    public void OnClickRemoveAds(bool isCross){
        if(isCross){
            GenericSingleton<LanreTiaAnalyticsManager>.Instance.TrackButtonTap(GameAnalyticsEvents.Remove_ads_cross, string.Empty, string.Empty);
        }else{
            GenericSingleton<LanreTiaAnalyticsManager>.Instance.TrackButtonTap(GameAnalyticsEvents.Settings_menu, "Remove_ads", string.Empty);
        }

        UILoader.Instance.StartLoader(string.Empty);
        GenericSingleton<LanreTiaPurchaseManager>.Instance.PurchaseProduct(
        MainLoop.Instance.RemoveAds.GetProductId(), 
        x => {
            UILoader.Instance.StopLoader(false);
            PlayerDataManager.playerData.IsPremiumUser = true;
            PlayerDataManager.SavePlayerData();
            MainLoop.Instance.programSuccessHapticImpactThisFrame();
            GenericSingleton<LanreTiaAdsManager>.Instance.HideBannerPermanently();
            if(!isCross){
                playRemoveAdsButtonRemovalAnim();
            }else{
                MainLoop.Instance.closeCurrentPage();
            }
        },
        () => {
            UILoader.Instance.StopLoader(false);
            Debug.Log("Purchase Failed");
        });
    }

    /// <summary>
    /// Fires the celebration effect at the button. The diamond rises 60 units over 0.6s and then
    /// fades in 0.2s, and the laurel and button shrink to zero over 0.8s. The page closes at 1.1s,
    /// after every tween has finished.
    /// </summary>
    private void playRemoveAdsButtonRemovalAnim(){
        MainLoop.Instance.playMegaCelebrationFx(removeAds.transform.position);
        float posy = diamond.transform.position.y;
        diamond.transform.DOMoveY(posy + 60, 0.6f).OnComplete(delegate{
            diamond.GetComponent<Image>().DOFade(0,0.2f);
        });
        laurel.transform.DOScale(Vector3.zero, 0.8f);
        removeAds.transform.DOScale(Vector3.zero, 0.8f);
        Sequence seq =  DOTween.Sequence();
        seq.AppendInterval(1.1f);
        seq.AppendCallback(delegate{
            MainLoop.Instance.closeCurrentPage();
        });
        seq.Play();
    }

}
