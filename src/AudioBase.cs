using UnityEngine;

/// <summary>
/// Base of the AudioOn* components: PlayAudio plays this component's clip on the Sound layer, so
/// nothing plays while the player has the sound off.
/// </summary>
public class AudioBase : MonoBehaviour
{
	public string clip = "Click";

	public void PlayAudio()
	{
		LanreTiaAudioController.Play(clip, LanreTiaAudioController.EAudioLayer.Sound);
	}
}
