using System.Collections.Generic;

/// <summary>
/// The sound layers the player switches in the options, and the path UI sounds play through.
/// </summary>
public static class LanreTiaAudioController
{
	public enum EAudioLayer { Music, Sound }

	/// <summary>
	/// Every clip played, in order (no audio device here, so playing a clip records it).
	/// </summary>
	public static readonly List<string> Played = new List<string>();

	/// <summary>
	/// A layer is on unless the player data turned it off.
	/// </summary>
	public static bool IsLayerOn(EAudioLayer layer)
	{
		bool on;
		return PlayerDataManager.playerData == null || PlayerDataManager.playerData.AudioLayerToggle == null
			|| !PlayerDataManager.playerData.AudioLayerToggle.TryGetValue(layer, out on) || on;
	}

	public static void Play(string clip, EAudioLayer layer)
	{
		if (IsLayerOn(layer))
		{
			Played.Add(clip);
		}
	}
}
