/*
 * Asset of per-tier game settings: cheat switches, feature toggles and performance options.
 * Initialize applies them to Unity's global state: frame rate, vsync, screen resolution, main
 * camera background, logging, Block's collision mode and maximum delta time.
 * setLowDefBonusConditionsIfNedeed later switches the target frame rate as invincibility starts or
 * ends, and only acts under the same forced-rate settings Initialize applies.
 */
using UnityEngine;

[System.Serializable, CreateAssetMenu(fileName = "New GameConfig", menuName = "GameConfig", order = 1)]
public class GameConfig : ScriptableObject
{

    [Space(10)]
    [Header("Cheat Code")]
    public bool unlockAllShop = false;
    public bool AllShopInvincibleInEditor = false;
    public bool lotsOfInvincibility = false;
    public bool lotsOfBallsAtStart = false;
    public bool oneBallAtStart = false;
    [Space(10)]
    [Header("For marketing Ads")]
    public bool forceBlackBackground = false;
    [Space(10)]
    [Header("Features")]
    public bool withRevives = true;
    public bool withAds = true;
    [Space(10)]
    [Header("Performance")]
    public bool ForcedNoVSync = false;
    public bool ForceFrameRate = false;
    public int ForcedFrameRate = 30;
    /// <summary>
    /// Each step adds 0.5 to the divisor Initialize uses: None would be 1, ByOneAndAHalf 1.5, up to
    /// ByFour at 4.
    /// </summary>
    public enum DownScalingType { None, ByOneAndAHalf, ByTwo, ByTwoAndAHalf, ByThree, ByThreeAndAHalf, ByFour }
    public DownScalingType resolutionDownScaling = DownScalingType.None;
    public bool ShowDebugLog = true;
    [Space(10)]
    [Header("Performance for Low-End Devices")]
    public bool lowCollisionOnInvincible = false;
    [Space(10)]
    [Header("Performance - Android and IOS")]
    public bool LowDefInvincibleAnims = false;
    public bool LowerFrameRateOnInvincible = false;
    public bool ForceMaximumDeltaTime = false;
    /// <summary>
    /// Defaults to a cap of one third of a second per frame.
    /// </summary>
    public float ForcedMaximumDeltaTime = 1f / 3;

    public bool pauseFireOnLowFrameRate;

    public void Initialize()
    {
        if (ForceFrameRate)
        {
            if (ForcedNoVSync)
            {
                QualitySettings.vSyncCount = 0;
            }
            // Rates below 24 are ignored, leaving Application.targetFrameRate unchanged; the log
            // below still reports whatever value is current.
            if (ForcedFrameRate >= 24)
            {
                Application.targetFrameRate = ForcedFrameRate;
            }
            Debug.Log("Target Frame Rate set to " + Application.targetFrameRate);
        }
        if (resolutionDownScaling != DownScalingType.None)
        {
            // The enum ordinal maps to the divisor, e.g. ByTwo is ordinal 2, so 1 + 2 / 2.0 = 2
            // and a 1920x1080 screen becomes 960x540 in full screen.
            float divideByThis = 1 + ((int)resolutionDownScaling / 2.0f);
            if (divideByThis > 1.0f)
            {
                int newScreenWidth = Mathf.FloorToInt(Screen.width / divideByThis);
                int newScreenHeight = Mathf.FloorToInt(Screen.height / divideByThis);
                Debug.Log("Perf: Resolution change to " + newScreenWidth + "x" + newScreenHeight);
                Screen.SetResolution(newScreenWidth, newScreenHeight, true);
            }
        }
        if (forceBlackBackground)
        {
            Camera cam = Camera.main;
            cam.clearFlags = CameraClearFlags.SolidColor;
            cam.backgroundColor = Color.black;
        }
        Debug.unityLogger.logEnabled = ShowDebugLog;
        Block.LowCollisionOnInvincible = lowCollisionOnInvincible;
        if (ForceMaximumDeltaTime)
        {
            Time.maximumDeltaTime = ForcedMaximumDeltaTime;
        }
    }

    public void setLowDefBonusConditionsIfNedeed(bool invincible)
    {
        // Requires the same forced rate of at least 24 that Initialize applies; entering
        // invincibility drops to 30 fps, leaving it restores the forced rate and asks MainLoop to
        // clean memory.
        if (LowerFrameRateOnInvincible && ForceFrameRate && ForcedFrameRate >= 24)
        {
            if (invincible)
            {
                Application.targetFrameRate = 30;
            }
            else
            {
                Application.targetFrameRate = ForcedFrameRate;
                MainLoop.Instance.memoryCleanUp();
            }

        }
    }
}
