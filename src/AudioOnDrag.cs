/*
 * Plays the AudioBase sound on each drag event, so once per pointer movement.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class AudioOnDrag : AudioBase, IDragHandler {

    public void OnDrag(PointerEventData eventData)
    {
        PlayAudio();
    }
}
