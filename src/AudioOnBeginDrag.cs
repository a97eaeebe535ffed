/*
 * Plays the AudioBase sound each time a drag begins on this object.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class AudioOnBeginDrag : AudioBase, IBeginDragHandler {

    public void OnBeginDrag(PointerEventData eventData)
    {
        PlayAudio();
    }
}
