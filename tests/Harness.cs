// Shared test helper: boots scene "main" as the host does, on a fresh data folder per test, drives
// it with the host's commands and finds the scene's objects. The game's log is dropped.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Harness : IDisposable
{
    protected readonly string Dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

    // Each (re)start begins as a new process would: the game's statics that outlive a scene are cleared.
    static void ClearStatics()
    {
        LanreTiaAudioController.Played.Clear();
        MainLoop.currentSkin = null;
        MainLoop.backFromPage = false;
        MainLoop.LoadShopOnOpen = false;
        BallMovement.paused = false;
        GameLoader.IsInitialized = false;
        PlayerDataManager.playerData = null;
        foreach (string f in new[] { "skyboxAnim", "invincibilityAnim" }) Static(typeof(MainLoop), f, false);
        foreach (string f in new[] { "mousePreviousPos", "mouseCurrentPos" }) Static(typeof(BallMovement), f, Vector2.zero);
    }

    static void Static(Type type, string field, object value)
    {
        type.GetField(field, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, value);
    }

    static void Quiet(Action action)
    {
        TextWriter o = Console.Out;
        Console.SetOut(TextWriter.Null);
        try { action(); } finally { Console.SetOut(o); }
    }

    // Starts the app, or restarts it on the same data folder.
    protected void Boot() { ClearStatics(); Quiet(() => Program.Boot(Dir)); }

    // Starts once, changes the saved player data as the game saves it, then restarts on it.
    protected void Prepare(Action<LanreTiaPlayerData> change)
    {
        Boot();
        change(Data);
        PlayerDataManager.SavePlayerData();
        Boot();
    }

    protected static void Do(params string[] commands) { Quiet(() => { foreach (string c in commands) Program.Execute(c); }); }

    // Runs frames until the condition holds, for at most `seconds` of game time.
    protected static bool RunUntil(Func<bool> condition, float seconds)
    {
        bool held = false;
        Quiet(() =>
        {
            for (int i = 0; i < seconds * 50 && !(held = condition()); i++) Engine.Step();
            held = condition();
        });
        return held;
    }

    // From the menu (once MainLoop.Start has hidden the score and "tap to play" shows): tap to play;
    // a second tap, once "tap to play" is gone, stops the menu's auto fire.
    protected static void Play()
    {
        Assert.True(RunUntil(() => Shown("TapToPlay") && !Shown("Score"), 6));
        Do("tap", "wait 0.5", "tap");
        Assert.Equal(GameState.Game, Main.GetGameState());
    }

    // Lets the chain climb into the blocks until it is empty and the continue screen shows.
    protected static void ToGameOver()
    {
        Assert.True(RunUntil(() => Main.GetGameState() == GameState.GameOver, 40), "no game over");
    }

    protected static MainLoop Main => MainLoop.Instance;
    protected static LanreTiaPlayerData Data => PlayerDataManager.playerData;
    protected static int Score => ScoreManager.Instance.Score;
    protected static Ball Head => Paddle.Instance.MainBall;
    protected static bool Shown(string name) => SceneMain.FindActive(name) != null;
    protected static string TextOf(string name) => Obj(name).GetComponent<Text>().text;
    protected static string TextOf(string parent, string child) => Obj(child, Obj(parent).transform).GetComponent<Text>().text;
    // Shown fire balls within 10 units of the head's height (just fired ones).
    protected static int FireBallsNearHead => UnityEngine.Object.FindObjectsOfType<Ball>()
        .Count(b => b.type == Ball.BallType.FireBall && b.img.enabled && Mathf.Abs(b.transform.position.y - Head.transform.position.y) < 10);
    protected static int FireBalls => UnityEngine.Object.FindObjectsOfType<Ball>().Count(b => b.type == Ball.BallType.FireBall);
    protected static bool Has(List<string> received, string prefix) => received.Any(s => s.StartsWith(prefix));
    protected static int Count(List<string> received, string prefix) => received.Count(s => s.StartsWith(prefix));

    // The scene object of that name, active or not (the first found, in the scene's order).
    protected static GameObject Obj(string name, Transform under = null)
    {
        foreach (Transform root in under != null ? new[] { under } : SceneMain.Roots.Select(r => r.transform).ToArray())
        {
            if (root.name == name) return root.gameObject;
            for (int i = 0; i < root.childCount; i++)
            {
                GameObject found = Obj(name, root.GetChild(i));
                if (found != null) return found;
            }
        }
        return null;
    }

    public void Dispose()
    {
        try { Directory.Delete(Dir, true); } catch (IOException) { }
    }
}
