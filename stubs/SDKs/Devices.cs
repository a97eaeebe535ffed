// Stand-in for the device plugins: Nice Vibrations (MMVibrationManager, HapticTypes), the Helm synth
// (AudioHelm.HelmController, a component) and the UI Extensions' VRInputModule. Plain: no vibration motor, no
// sound; each records what it received in its Received list, e.g. "Haptic Selection", "NoteOn 60 0.6 0.5".
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace MoreMountains.NiceVibrations
{
    public enum HapticTypes { None, Selection, Success, Warning, Failure, LightImpact, MediumImpact, HeavyImpact }

    public static class MMVibrationManager
    {
        public static readonly List<string> Received = StandIn.List(() => IsVibrationEnabled = true);

        public static bool IsVibrationEnabled { get; set; } = true;

        // Recorded only while vibration is enabled.
        public static void Haptic(HapticTypes type)
        {
            if (IsVibrationEnabled) Received.Add("Haptic " + type);
        }
    }
}

namespace AudioHelm
{
    public class HelmController : MonoBehaviour
    {
        // Every note played by any synth.
        public static readonly List<string> Received = StandIn.List();

        public void NoteOn(int note, float velocity, float length)
        {
            Received.Add("NoteOn " + note + " " + StandIn.Str(velocity) + " " + StandIn.Str(length));
        }
    }
}

namespace UnityEngine.UI.Extensions
{
    public static class VRInputModule
    {
        // Every event sent, e.g. "PointerEnter PlayButton", "PointerSubmit PlayButton".
        public static readonly List<string> Received = StandIn.List(() => cursorPosition = Vector3.zero);

        public static Vector3 cursorPosition;

        public static void PointerEnter(GameObject target)
        {
            Received.Add("PointerEnter " + target.name);
            ExecuteEvents.Execute(target, new PointerEventData(EventSystem.current), ExecuteEvents.pointerEnterHandler);
        }

        public static void PointerExit(GameObject target)
        {
            Received.Add("PointerExit " + target.name);
            ExecuteEvents.Execute(target, new PointerEventData(EventSystem.current), ExecuteEvents.pointerExitHandler);
        }

        public static void PointerSubmit(GameObject target)
        {
            Received.Add("PointerSubmit " + target.name);
            ExecuteEvents.Execute(target, new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);
        }
    }
}
