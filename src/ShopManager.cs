/*
 * Runs the skin shop. It builds a price table, tracks the selected BlockSkin, shows the wallet
 * balance and the not-enough-funds feedback, and reads and writes per-skin values in
 * PlayerDataManager.playerData.shopValues. Rewarded-video unlocks go through the ads manager
 * events that AssignCallbacks wires up: a loaded video is shown at once, and each completed one
 * lowers BlockSkin.LastTap's remaining video count until it reaches zero and the skin unlocks. The
 * first instance to wake becomes the static Instance and builds the prices.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;

public class ShopManager : MonoBehaviour
{
    [Header("Runtime")]
    [Space(10)]
    public BlockSkin selectedSkin;
    public GameObject selector;

    [Space(10)]
    [Header("Config")]
    [Space(10)]
    public Sprite unlockedBlockSprite;
    public Color unlockedColor;

    public BallDemo walletBallDemo;
    public Text walletMoney;

    [Space(10)]
    public GameObject selector_prefab;
    public GameObject blockSkinVFX_prefab;

    [Space(10)]
    [Header("All Skins")]
    [Space(2)]
    public List<Skin> skins;

    [Space(10)]
    [Header("Prices")]
    int[] prices;

    [Space(10)]
    public int firstPrice = 2500;
    public float priceFactor = 1.066f;
    public int nPrice = 4000;

    /// <summary>
    /// Resting position of the wallet text, captured on the first shake. Vector3.zero means it has
    /// not been captured yet. Later shakes restart from this position, so repeated shakes cannot
    /// drift the text.
    /// </summary>
    Vector3 fundWalletPosition = Vector3.zero;
    /// <summary>
    /// Tween ids that let each new shake kill the previous one by tag.
    /// </summary>
    string fundWalletTag = "FundWalletAnim";
    string fundBlockTag = "FundBlockAnim";

    static TweenCallback mc;

    [Space(10)]
    static ShopManager instance;
    public static ShopManager Instance
    {
        get
        {
            if (instance != null)
            {
                return instance;
            }
            return null;
        }
    }

    /// <summary>
    /// Only the first instance builds prices and clears the static BlockSkin.LastTap, so no video
    /// reward lands on a block tapped before.
    /// </summary>
    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            calculatePrices();
            BlockSkin.LastTap = null;
        }
    }

    /// <summary>
    /// UnityEvent keeps duplicate listeners, so calling this twice runs each handler twice per
    /// event. RemoveCallbacks clears every runtime listener on these events, not just these three.
    /// </summary>
    public void AssignCallbacks()
    {
        LanreTiaAdsManager.Instance.OnRewardedVideoLoaded.AddListener(RewardedVideoLoaded);
        LanreTiaAdsManager.Instance.OnRewardedVideoComplete.AddListener(RewardedVideoComplete);
        LanreTiaAdsManager.Instance.OnRewardedVideoClosed.AddListener(RewardedVideoClosed);
    }

    void RewardedVideoComplete()
    {
        if (BlockSkin.LastTap != null)
        {
            Debug.Log($"BlockSkin.LastTap.skin.RewardedVideoPrice before : {BlockSkin.LastTap.skin.RewardedVideoPrice}");
            // Each finished video lowers the tapped skin's count by one, e.g. 3 becomes 2. The new
            // count is shown on the block and stored under the block's index as a string key.
            BlockSkin.LastTap.skin.RewardedVideoPrice--;
            Debug.Log($"BlockSkin.LastTap.skin.RewardedVideoPrice after : {BlockSkin.LastTap.skin.RewardedVideoPrice}");
            BlockSkin.LastTap.UpdateRewardedVideoPrice();
            Debug.Log($"BlockSkin.LastTap display updated");

            PlayerDataManager.playerData.RewardedVideosLeft[BlockSkin.LastTap.index.ToString()] = BlockSkin.LastTap.skin.RewardedVideoPrice;

            // Zero is the stored value for an unlocked skin, the same value getStoredValue reports
            // when unlockAllShop is set.
            if (BlockSkin.LastTap.skin.RewardedVideoPrice == 0)
            {
                setStoredValue(BlockSkin.LastTap.index, 0);
                BlockSkin.LastTap.unlockNow(true);
            }
            else
            {
                // The loaded handler is removed first, so the next video is only fetched and is
                // not shown automatically.
                LanreTiaAdsManager.Instance.OnRewardedVideoLoaded.RemoveListener(RewardedVideoLoaded);
                LanreTiaAdsManager.Instance.RequestReward();
            }

            PlayerDataManager.SavePlayerData();
        }
    }

    void RewardedVideoClosed()
    {
        Debug.Log("*************************************************RewardedVideoClosed() Shop Manager ...");
    }

    void RewardedVideoLoaded()
    {
        Debug.Log("*************************************************Shop Manager rewarded video loaded...");
        if (BlockSkin.LastTap != null)
        {
            BlockSkin.LastTap.ShowHideLoader(false);
        }
        LanreTiaAdsManager.Instance.ShowReward();
    }

    public void RemoveCallbacks()
    {
        LanreTiaAdsManager.Instance.OnRewardedVideoLoaded.RemoveAllListeners();
        LanreTiaAdsManager.Instance.OnRewardedVideoComplete.RemoveAllListeners();
        LanreTiaAdsManager.Instance.OnRewardedVideoClosed.RemoveAllListeners();
    }

    /// <summary>
    /// Entry 0 is free, entry 1 is firstPrice, and each later entry is round(previous × priceFactor
    /// + nPrice). With the defaults, 2500 gives round(2665 + 4000) = 6665, then 11105. The table
    /// has skins.Count + 5 entries.
    /// </summary>
    void calculatePrices()
    {
        int size = skins.Count + 5;
        prices = new int[size];
        prices[0] = 0;
        prices[1] = firstPrice;

        for (int i = 2; i < size; i++)
        {
            prices[i] = (int)Mathf.Round(prices[i - 1] * priceFactor + nPrice);
        }
    }

    /// <summary>
    /// Negative tiers cost nothing. Any other tier must be below skins.Count + 5.
    /// </summary>
    public int getCost(int value)
    {
        if (value < 0)
            return 0;
        else
            return prices[value];
    }

    public void selectThisSkin(BlockSkin block)
    {
        if (block != selectedSkin)
        {
            if (selectedSkin != null)
                selectedSkin.updateSelect(false);

            selectedSkin = block;
            block.updateSelect(true);

            MainLoop.Instance.programSelectionHapticImpactThisFrame();
            block.playUnlockSound();

            MainLoop.currentSkin = block.skin;
            PlayerDataManager.SavePlayerData();

            if (MainLoop.currentSkin)
            {
                MainLoop.currentSkin.applySkinToWallet(walletBallDemo);
            }
        }

    }

    /// <summary>
    /// Takes the first nonzero shopValues entry after index 0 as the next tier, falling back to 50.
    /// For example, [0, 0, 3, 5] gives tier 3, so money is compared with prices[3].
    /// </summary>
    public bool newItemPurchasable()
    {
        int tier = 50;
        for (int i = 1; i < PlayerDataManager.playerData.shopValues.Count; i++)
        {
            if (PlayerDataManager.playerData.shopValues[i] > 0)
            {
                tier = PlayerDataManager.playerData.shopValues[i];
                break;
            }
        }

        return PlayerDataManager.playerData.money >= getCost(tier);
    }

    public void updateWalletMoneyDisplayed()
    {
        Instance.walletMoney.text = ScoreManager.KiloFormat(PlayerDataManager.playerData.money);

        if (MainLoop.currentSkin)
        {
            MainLoop.currentSkin.applySkinToWallet(walletBallDemo);
        }
    }

    /// <summary>
    /// Tints the balance orange for 0.3 s, fades it back to white over 1 s, and shakes it
    /// horizontally for 1 s. The block, if one is given, wobbles and is reset to no rotation both
    /// before and after.
    /// </summary>
    public void playNotEnoughFundAnim(BlockSkin block)
    {
        float shakeTime = 0.3f;

        Instance.walletMoney.DOColor(new Color(255f / 255f, 152f / 255f, 0f / 255f), shakeTime).OnComplete(() => {
            Instance.walletMoney.DOColor(Color.white, 1f);
        });

        shakeTime = 1.0f;
        Vector3 shakeSpace = new Vector3(-30f, 0f, 0f);

        DG.Tweening.DOTween.Kill(fundWalletTag, false);
        Instance.walletMoney.transform.DOKill(false);

        if (fundWalletPosition == Vector3.zero)
        {
            fundWalletPosition = Instance.walletMoney.transform.position;
        }
        else
        {
            Instance.walletMoney.transform.position = fundWalletPosition;
        }

        Instance.walletMoney.transform.DOShakePosition(shakeTime, shakeSpace, 50, 0f, false, true).SetId<Tweener>(fundWalletTag);

        if (block)
        {
            DG.Tweening.DOTween.Kill(fundBlockTag, false);
            block.transform.DOKill(false);
            block.transform.localRotation = Quaternion.identity;
            block.transform.DOShakeRotation(shakeTime, 10f, 10, 90f, true).SetId<Tweener>(fundBlockTag).OnComplete(() =>
                {
                    block.transform.localRotation = Quaternion.identity;
                });
        }

    }

    /// <summary>
    /// With unlockAllShop set, every skin reads 0. Without saved values, skin n reads n, so its
    /// default tier equals its index.
    /// </summary>
    public int getStoredValue(int index)
    {
        if (MainLoop.Instance.gameConfig.unlockAllShop)
        {
            return 0;
        }

        if (PlayerDataManager.playerData.shopValues == null)
        {
            return index;
        }
        else
        {
            return PlayerDataManager.playerData.shopValues[index];
        }
    }

    /// <summary>
    /// Without a shopValues list nothing is written, but the player data is still saved.
    /// </summary>
    public void setStoredValue(int index, int Value)
    {
        if (PlayerDataManager.playerData.shopValues != null)
        {
            PlayerDataManager.playerData.shopValues[index] = Value;
        }

        PlayerDataManager.SavePlayerData();
    }
}
