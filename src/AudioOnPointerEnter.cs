/*
 * Plays the AudioBase sound whenever a pointer enters this object's area.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class AudioOnPointerEnter : AudioBase, IPointerEnterHandler {

    public void OnPointerEnter(PointerEventData eventData)
    {
        PlayAudio();
    }
}
