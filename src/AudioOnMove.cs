/*
 * Plays the AudioBase sound whenever a move event reaches this object.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class AudioOnMove : AudioBase, IMoveHandler {

	public void OnMove(AxisEventData eventData)
	{
		PlayAudio();
	}
}
