/// <summary>
/// Event names sent to the analytics services (written as the enum names).
/// </summary>
public enum GameAnalyticsEvents
{
	Game_version, First_daily_session, Days_played_3, Days_played_4, Main_menu, Settings_menu, Remove_ads_cross,
	Item_purchase, Earn_currency, Spend_currency, Run_over, Run_8, Run_8_first_day, Run_18,
	Ad_10, Ad_score_10, Ad_score_10_first_day, Ad_score_5_first_day
}

public enum AdAnalyticsEvents
{
	Banner_loaded, Banner_displayed, Fullscreen_loaded, Fullscreen_displayed, Ad_loaded_failed, Ad_missed,
	Ad_displayed_failed, Ad_completion
}

/// <summary>
/// The ad's place: a rewarded video loads as Revive and shows as ShopManager (from the shop) or
/// TrustMeBro (elsewhere).
/// </summary>
public enum AdType { Banner, Interstitial, Revive, ShopManager, TrustMeBro }
