/*
 * Plays the AudioBase sound whenever a cancel event reaches this object.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class AudioOnCancel : AudioBase, ICancelHandler {

	public void OnCancel(BaseEventData eventData)
	{
		PlayAudio();
	}
}
