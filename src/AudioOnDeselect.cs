/*
 * Plays the AudioBase sound whenever this object receives a deselect event.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class AudioOnDeselect : AudioBase, IDeselectHandler {

	public void OnDeselect(BaseEventData eventData)
	{
		PlayAudio();
	}
}
