/*
 * A shop tile for one skin that reuses Block's value display. Value is the number of paid taps
 * left before the skin unlocks, and each tap costs the difference between rounded cumulative
 * costs. The tile's sibling index picks its entry in ShopManager.skins and its stored value, so
 * the tile order must match that list. Skins with a rewarded-video price go through the ad flow
 * instead of money. Unlocking shows the preview, and selecting moves the one shared selector and
 * saves the current skin index.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class BlockSkin : Block
{
    public int index;
    /// <summary>
    /// Only the most recent locked tile that was tapped keeps a spinner; a new tap hides the old
    /// one.
    /// </summary>
    public static BlockSkin LastTap = null;
    bool isUnlocked = false;

    string tapTag = "TapAnim";

    [Space(10)]
    public GameObject preview;
    [Space(10)]
    public GameObject rewardedVideo;
    [Space(10)]
    public GameObject loader;

    public Skin skin;

    /// <summary>
    /// Is computed once in Start from the stored value and is reported to analytics when the skin
    /// unlocks.
    /// </summary>
    int totalCost = 0;
    public Vector3 originalScale;


    void Awake()
    {
        index = this.transform.GetSiblingIndex();
        skin = ShopManager.Instance.skins[index];

        //Load RemainsVideo
        if (PlayerDataManager.playerData.RewardedVideosLeft != null)
            skin.RewardedVideoPrice = PlayerDataManager.playerData.RewardedVideosLeft.ContainsKey(index.ToString()) ? PlayerDataManager.playerData.RewardedVideosLeft[index.ToString()] : skin.RewardedVideoPrice;
        

        originalScale = this.transform.localScale;
    }
    public void UpdateRewardedVideoPrice()
    {
        if (skin.RewardedVideoPrice > 0)
        {
            rewardedVideo.Activate();
            rewardedVideo.GetComponentInChildren<Text>().SetText(string.Format("{0}x",
                skin.RewardedVideoPrice

                ));
        }
        else
        {
            rewardedVideo.Deactivate();
        }
    }
    void Start()
    {
        int valueSaved = ShopManager.Instance.getStoredValue(index);
        Value = valueSaved;
        totalCost = getCost(valueSaved);


        // Index 0 is always unlocked whatever its stored value.
        if (valueSaved <= 0 || index == 0)
        {
            unlockNow(false);
            updateSelect(index == PlayerDataManager.playerData.currentSkinIndex);
        }
        else
        {
            isUnlocked = false;
            showPreview(false);
            UpdateRewardedVideoPrice();
        }
    }

    int getCost(int value)
    {
        int cost = ShopManager.Instance.getCost(value);
        // Rounds costs to display-friendly numbers: 1,234,567 becomes 1,300,000, 23,456 becomes
        // 23,000, and 234 becomes 240. Costs of 100 or less are unchanged.
        if (cost > 1000000)
            cost = 100000 * (1 + Mathf.FloorToInt(cost / 100000f));
        else if (cost > 100000)
            cost = 10000 * (1 + Mathf.FloorToInt(cost / 10000f));
        else if (cost > 10000)
            cost = (Mathf.FloorToInt(cost / 1000f)) * 1000;
        else if (cost > 1000)
            cost = (Mathf.FloorToInt(cost / 100f)) * 100;
        else if (cost > 100)
            cost = 10 * (1 + Mathf.FloorToInt(cost / 10f));
        return cost;
    }

    public void ShowHideLoader(bool show = true)
    {
        if (show == true)
        {
            // Kills any earlier spin first, so repeated calls never stack rotations.
            DOTween.Kill("LoaderAnim");
            loader.Activate();
            var loaderIcon = loader.transform.GetChild(0);

            // The first child turns one full circle per second on the fixed update, forever, until
            // it is hidden.
            loaderIcon.DOLocalRotate(new Vector3(0, 0, -360), 1f, RotateMode.LocalAxisAdd)
            .SetEase(Ease.Linear).SetUpdate(UpdateType.Fixed).SetLoops(-1, LoopType.Restart).SetId("LoaderAnim");
        }
        else
        {
            DOTween.Kill("LoaderAnim");
            // Resets the icon so the next show starts upright.
            loader.transform.GetChild(0).rotation = Quaternion.identity;
            loader.Deactivate();
        }
    }
    public void OnTap()
    {
        if (isUnlocked == true)
        {
            ShopManager.Instance.selectThisSkin(this);
        }
        else
        {

            if (LastTap != null)
                LastTap.ShowHideLoader(false);
            
            LastTap = this;


            Debug.Log("*************************************************Skin On Tap");
            //Must watch video to unlock
            if (skin.RewardedVideoPrice > 0)
            {
                Debug.Log("*************************************************Rewarded Skin");

                // Callbacks are removed and then assigned, so each tap leaves one registration.
                ShopManager.Instance.RemoveCallbacks();
                ShopManager.Instance.AssignCallbacks();
                if (!GenericSingleton<LanreTiaAdsManager>.Instance.IsRewardedVideoReady)
                {
                    Debug.Log("*************************************************Ad Not ready ,Requesting...");


                    GenericSingleton<LanreTiaAdsManager>.Instance.RequestReward();
                    ShowHideLoader();
                }
                else
                {
                    Debug.Log("*************************************************Showing Ad to unlock skin...");
                    generateTapVFX();
                    GenericSingleton<LanreTiaAdsManager>.Instance.ShowReward();

                }

                // Video skins never reach the money path below.
                return;
            }

            // A tap costs the rise in rounded cost between Value-1 and Value; for example, rounded
            // costs of 240 and 160 make this tap cost 80.
            int valueIncrement = getCost(Value) - getCost(Value - 1);
            if (PlayerDataManager.playerData.money >= valueIncrement)
            {
                // Lowering Value runs OnValueChange, which shows the next tap's cost.
                Value--;
                GenericSingleton<LanreTiaAnalyticsManager>.Instance.TrackCurrency(GameAnalyticsEvents.Spend_currency, valueIncrement);

                PlayerManager.Instance.updateMoney(-valueIncrement);
                ShopManager.Instance.setStoredValue(index, Value);
                ShopManager.Instance.updateWalletMoneyDisplayed();
                // A Value of 0 means the last paid tap, which unlocks the skin instead of playing
                // tap feedback.
                if (Value > 0)
                {
                    playTapAnim();
                    generateTapVFX();
                    MainLoop.Instance.programLightHapticImpact();
                    int realValueReduce = 1;
                    AudioManager.Instance.playBlockHitSound(realValueReduce / (index + 1));
                }
                else
                {
                    unlockNow(true);
                }
            }
            else
            {
                MainLoop.Instance.programFailureHapticImpact();
                AudioManager.Instance.playCollectStar();
                ShopManager.Instance.playNotEnoughFundAnim(this);
            }
        }
    }
    public void playTapAnim()
    {

        float scale = 0.2f;
        // Taps during a running punch do not restart it, and each punch starts from the scale
        // saved in Awake.
        if (DOTween.IsTweening(tapTag))
            return;
        transform.localScale = originalScale;
        this.transform.DOPunchScale(new Vector3(scale, scale, scale), 0.4f, 0).SetId(tapTag);

    }
    public void generateTapVFX()
    {
        Color c;
        // Orange is used while the video badge is shown; otherwise the skin's own colour.
        if (rewardedVideo.activeSelf == true)
            c = new Color(1f, 0.59607846f, 0f);
        else
            c = BlockColorManager.Instance.GetBlockSkinColor(index);

        MainLoop.Instance.playCelebrationFxOnTapPosition(c);
    }

    public override void OnValueChange()
    {
        // The base call records originalValue, then the colour and text are replaced with the skin
        // colour and the formatted cost.
        base.OnValueChange();
        blockColor = BlockColorManager.Instance.GetBlockSkinColor(index);
        colorImage.color = blockColor;

        int displayedCost = getCost(Value);
        valueTextComponent.text = ScoreManager.KiloFormat(displayedCost);
    }

    public void unlockNow(bool withSelection)
    {
        isUnlocked = true;
        valueTextComponent.text = string.Empty;
        showPreview(true);
        // Passing false is used for skins already unlocked at start: it skips the sounds, effects,
        // analytics and selection.
        if (withSelection)
        {
            MainLoop.Instance.programSuccessHapticImpactThisFrame();
            playUnlockSound();
            generateTapVFX();
            GenericSingleton<LanreTiaAnalyticsManager>.Instance.TrackSkinUnlock(skin.name, totalCost.ToString());
            ShopManager.Instance.selectThisSkin(this);
        }
    }

    public void playUnlockSound()
    {
        int realValueReduce = 1;
        AudioManager.Instance.playBlockKillSound(realValueReduce / (index + 1));
    }

    public void updateSelect(bool selected)
    {
        // Every call applies the unlocked look, even when the tile is not selected.
        colorImage.color = ShopManager.Instance.unlockedColor;
        colorImage.sprite = ShopManager.Instance.unlockedBlockSprite;
        var selector = ShopManager.Instance.selector;


        if (selected)
        {
            if (selector == null)
            {
                selector = GameObject.Instantiate(ShopManager.Instance.selector_prefab);
                ShopManager.Instance.selector = selector;//update current skin selection shader
            }
            // One selector object is shared by all tiles and is moved under whichever tile was
            // picked.
            selector.transform.SetParent(this.transform, false);
            selector.transform.localPosition = Vector3.zero;

            PlayerDataManager.playerData.currentSkinIndex = index;
            PlayerDataManager.SavePlayerData();
        }

        // A false argument never hides the selector; it only skips moving it.
        if (selector != null && selected)
            selector.SetActive(selected);

    }

    public void showPreview(bool show)
    {
        preview.SetActive(show);
    }
    void OnDestroy()
    {
        DOTween.Kill("LoaderAnim");
    }
    protected override float Extent
    {
        get
        {
            return 10000f;
        }
    }
}
