/*
 * Plays the AudioBase sound each time a pointer click lands on this object.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class AudioOnPointerClick : AudioBase, IPointerClickHandler {

    public void OnPointerClick(PointerEventData eventData)
    {
        PlayAudio();
    }
}
