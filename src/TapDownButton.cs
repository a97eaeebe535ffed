/*
 * Invokes OnTapDown and logs a Launch_game main-menu tap whenever the primary mouse button goes
 * down while neither the mouse nor a just-begun first touch is over a UI element.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class TapDownButton : MonoBehaviour {

    public UnityEvent OnTapDown;

    void LateUpdate()
    {
        if (!IsPointerOverGameObject())
        {
            if (Input.GetMouseButtonDown(0))
            {
                OnTapDown.Invoke();
                GenericSingleton<LanreTiaAnalyticsManager>.Instance.TrackButtonTap(GameAnalyticsEvents.Main_menu, "Launch_game", string.Empty);
            }
        }
    }

    /// <summary>
    /// Only the first touch is checked, and only in the frame it began.
    /// </summary>
    public static bool IsPointerOverGameObject()
    {
        //check mouse
        if (EventSystem.current.IsPointerOverGameObject())
            return true;

        //check touch
        if (Input.touchCount > 0 && Input.touches[0].phase == TouchPhase.Began)
            if (EventSystem.current.IsPointerOverGameObject(Input.touches[0].fingerId))
                return true;

        return false;
    }
}
