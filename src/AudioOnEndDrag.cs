/*
 * Plays the AudioBase sound when a drag that started on this object ends.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class AudioOnEndDrag : AudioBase, IEndDragHandler {


    public void OnEndDrag(PointerEventData eventData)
    {
        PlayAudio();
    }
}
