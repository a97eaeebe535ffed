/*
 * Serializable container of ad unit ID strings, kept in separate banner, interstitial and rewarded
 * video lists.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class AdvertisementIDs
{
    public List<string> BannerAdUnits = new List<string>();
    public List<string> InterstitialAdUnits = new List<string>();
    public List<string> RewardedVideoAdUnits = new List<string>();
}
