/*
 * Picks a graphics tier at startup by asking the Medium, then Low, Android bucket whether the
 * device can handle it, then initializes the matching GameConfig and hands it to MainLoop. The
 * choice is kept in static fields, and Awake skips selection when IsInitialized is true.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameLoader : MonoBehaviour {

    [Space(10)]
    public static int CurrentConfigIndex = 0;
    public static GameConfig CurrentGameConfig;
    public static bool IsInitialized = false;
    [Header("Android Graphics Buckets")]
    public AndroidGraphicsBucket Medium;
    public AndroidGraphicsBucket Low;
    [Header("Game Configs")]
    [Header("Order:Low, Medium, High")]
    public List<GameConfig> GameConfigs = new List<GameConfig>();

    private void Awake()
    {
        if (!IsInitialized)
        {
            SetGameConfig();
        }
    }

    void SetGameConfig()
    {
        // Passing Medium selects index 2 (High), passing only Low selects 1 (Medium), otherwise 0
        // (Low), so GameConfigs needs three entries.
        if (Medium != null && Medium.CanThisDeviceHandle())
        {
            CurrentConfigIndex = 2;
        }
        else if (Low != null && Low.CanThisDeviceHandle())
        {
            CurrentConfigIndex = 1;
        }
        else
        {
            CurrentConfigIndex = 0;
        }
        CurrentGameConfig = GameConfigs[CurrentConfigIndex];
        CurrentGameConfig.Initialize();
        MainLoop.Instance.gameConfig = CurrentGameConfig;
    }

}
