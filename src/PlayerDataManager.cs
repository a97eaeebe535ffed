/*
 * Persistent singleton that owns the static player profile. Awake loads the profile before the
 * base setup runs, and creates and saves a fresh dated profile when none loads. Other code reads
 * playerData directly and calls SavePlayerData to keep changes.
 */
using UnityEngine;

public class PlayerDataManager : GenericSingleton<PlayerDataManager> {

	public static LanreTiaPlayerData playerData = null;

	protected override bool IsPersistant
	{
		get
		{
			return true;
		}
	}

	protected override void Awake()
	{
		LoadPlayerData();

		base.Awake();

	}

	/// <summary>
	/// Each load also goes through LanreTiaAnalyticsManager.Instance, so a load on install day 4
	/// sends the day-4 Tenjin event.
	/// </summary>
	public static void LoadPlayerData()
	{
		// Null covers both a missing save and an object that is not LanreTiaPlayerData. Either
		// case starts a fresh profile stamped with the current time.
		playerData = Utilities.Load("PlayerData", null, null) as LanreTiaPlayerData;

		if (playerData == null) 
		{
            playerData = new LanreTiaPlayerData();
            playerData.DateOfInstall = System.DateTime.Now;
			playerData.LastSessionTime = System.DateTime.Now;
		}

        Debug.Log("****************************LanreTiaAnalyticsManager.Instance.IsUserInDay : "+ GenericSingleton<LanreTiaAnalyticsManager>.Instance.DaysSinceInstall());


        if (GenericSingleton<LanreTiaAnalyticsManager>.Instance.IsUserInDay(4))
		{
			GenericSingleton<LanreTiaAnalyticsManager>.Instance.LogTenjinCustomEvent(GameAnalyticsEvents.Days_played_4);
		}

		
		// Saves right away, so a newly created profile's install date is stored.
		SavePlayerData();

	}

	public static void SavePlayerData()
	{
        // Any exception from the save is swallowed, so after a failed save only the in-memory copy
        // exists.
        try
        {
            Utilities.Save(playerData, "PlayerData", null, null);
        }
        catch (System.Exception)
        {

        }

	}
    
}
