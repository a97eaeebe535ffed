/*
 * Plays the AudioBase sound whenever a pointer leaves this object's area.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class AudioOnPointerExit : AudioBase, IPointerExitHandler {

    public void OnPointerExit(PointerEventData eventData)
    {
        PlayAudio();
    }
}
