// Shared test helper: boots scene "main" as the host does, on a fresh data folder per test,
// and drives it through the host's commands.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Harness : IDisposable
{
    protected readonly string Dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

    protected Harness()
    {
        Debug.unityLogger.logEnabled = false;
    }

    // Starts (or restarts, keeping the data folder) the app and silences its log.
    protected void Boot()
    {
        TextWriter o = Console.Out;
        Console.SetOut(TextWriter.Null);
        try { Program.Boot(Dir); } finally { Console.SetOut(o); }
    }

    // Runs host commands with the game's output dropped.
    protected static void Do(params string[] commands)
    {
        TextWriter o = Console.Out;
        Console.SetOut(TextWriter.Null);
        try { foreach (string c in commands) Program.Execute(c); } finally { Console.SetOut(o); }
    }

    protected static MainLoop Main => MainLoop.Instance;
    protected static LanreTiaPlayerData Data => PlayerDataManager.playerData;
    protected static GameObject Find(string name) => SceneMain.FindActive(name);
    protected static bool Shown(string name) => Find(name) != null;
    protected static string TextOf(string name) => Find(name).GetComponent<Text>().text;

    // Runs frames until the condition holds (at most `seconds` of game time); true if it held.
    protected static bool RunUntil(Func<bool> condition, float seconds)
    {
        TextWriter o = Console.Out;
        Console.SetOut(TextWriter.Null);
        try
        {
            for (int i = 0; i < seconds * 50; i++)
            {
                if (condition()) return true;
                Engine.Step();
            }
            return condition();
        }
        finally { Console.SetOut(o); }
    }

    // Boots to the menu and taps to play; the second tap stops the menu's auto fire.
    protected void StartGame()
    {
        Boot();
        Do("wait 1.6", "tap", "tap");
        Assert.Equal(GameState.Game, Main.GetGameState());
    }

    // Plays a game until its chain is empty and the continue screen shows.
    protected void PlayToGameOver()
    {
        StartGame();
        Assert.True(RunUntil(() => Main.GetGameState() == GameState.GameOver, 60), "no game over");
    }

    protected static int Count(List<string> received, string prefix) => received.FindAll(s => s.StartsWith(prefix)).Count;

    public void Dispose()
    {
        try { Directory.Delete(Dir, true); } catch (IOException) { }
    }
}
