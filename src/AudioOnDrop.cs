/*
 * Plays the AudioBase sound when something is dropped onto this object.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class AudioOnDrop : AudioBase, IDropHandler {



    public void OnDrop(PointerEventData eventData)
    {
        PlayAudio();
    }
 }
