/*
 * Serializable save profile that PlayerDataManager reads and writes. The constructor sets
 * defaults, so a fresh profile starts with vibration and both audio layers on and with unset
 * dates.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class LanreTiaPlayerData{

	public bool IsVibrationOn;
	public Dictionary<LanreTiaAudioController.EAudioLayer, bool> AudioLayerToggle;
	
	public bool IsPremiumUser;
 
	public int money;

	public int NumberOfGamesCounter;

	public List<int> shopValues;

	/// <summary>
	/// String in the dictionary is the type of ad the player watched
	/// int is the number of ads left
	/// </summary>
	public Dictionary<string, int> RewardedVideosLeft;

	public  int currentSkinIndex;

	public bool IsRated;

	//life
	public int life;

	/// <summary>
	/// MinValue marks an unset date. PlayerDataManager stamps both dates with the current time for
	/// a new profile, and TrackSessionStart reports a MinValue last session as 0 days.
	/// </summary>
	public DateTime DateOfInstall;
	public DateTime LastSessionTime;

	public int NumberOfInterstitialAdsSeen;

	public int NumberOfRewardedAdsSeen;

	public float TimeSpentInGame;


	/// <summary>
	/// Highest install-day number for which the daily session event was handled. At startup it is
	/// compared with DaysSinceInstall, and the event fires only when that value is larger.
	/// </summary>
	public int DayOfPlayer;

	public bool UpdateLeaderboard;

	public LanreTiaPlayerData()
	{
		IsVibrationOn = true;
		AudioLayerToggle = new Dictionary<LanreTiaAudioController.EAudioLayer, bool>();
		AudioLayerToggle.Add(LanreTiaAudioController.EAudioLayer.Music, true);
		AudioLayerToggle.Add(LanreTiaAudioController.EAudioLayer.Sound, true);
		RewardedVideosLeft = new Dictionary<string, int>();

		TimeSpentInGame = 0f;

		DateOfInstall = DateTime.MinValue;
		LastSessionTime = DateTime.MinValue;
	}

}
