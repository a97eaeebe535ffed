/*
 * Plays the AudioBase sound whenever a pointer is pressed on this object.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class AudioOnPointerDown : AudioBase, IPointerDownHandler {


    public void OnPointerDown(PointerEventData eventData)
    {
        PlayAudio();
    }
}
