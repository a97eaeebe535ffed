// Shared helper for the SDK stand-ins (plain, no network, no keys): each stand-in's list of received calls is
// cleared on Engine.OnReset, player-visible things are printed, and a hidden component delivers the callbacks
// that real SDKs send later (ads) on the next frame.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

internal static class StandIn
{
    // A new list of received calls; cleared, and onReset run, on every Engine.Reset.
    public static List<string> List(Action onReset = null)
    {
        var list = new List<string>();
        Engine.OnReset += () =>
        {
            list.Clear();
            if (onReset != null) onReset();
        };
        return list;
    }

    // A line for what the player would see (an ad, a dialog, a mail form, a store sheet, a leaderboard).
    public static void Show(string line) { Debug.Log(line); }

    public static string Str(object value) { return Convert.ToString(value, CultureInfo.InvariantCulture); }
}

// Runs the queued SDK callbacks in its Update, i.e. on the next frame. Created on first use, kept across scenes.
internal class StandInCallbacks : MonoBehaviour
{
    static StandInCallbacks runner;
    static readonly List<Action> queue = new List<Action>();

    static StandInCallbacks()
    {
        Engine.OnReset += () =>
        {
            queue.Clear();
            runner = null;
        };
    }

    public static void Later(Action callback)
    {
        if (runner == null)
        {
            var go = new GameObject("SDK callbacks");
            DontDestroyOnLoad(go);
            runner = go.AddComponent<StandInCallbacks>();
        }
        queue.Add(callback);
    }

    void Update()
    {
        var due = queue.ToArray();
        queue.Clear();
        foreach (var callback in due)
        {
            callback();
        }
    }
}
