using System;
using System.Diagnostics;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class Scratch : Harness
{
    readonly ITestOutputHelper log;
    public Scratch(ITestOutputHelper l) { log = l; }

    [Fact]
    public void Explore()
    {
        var sw = Stopwatch.StartNew();
        Boot();
        log.WriteLine("boot " + sw.ElapsedMilliseconds);
        Do("wait 1.6");
        log.WriteLine("menu " + sw.ElapsedMilliseconds + " tap shown " + Shown("TapToPlay"));
        Do("tap", "tap");
        log.WriteLine("state " + Main.GetGameState() + " " + sw.ElapsedMilliseconds);
        float t0 = Time.time;
        RunUntil(() => Main.GetGameState() == GameState.GameOver, 60);
        log.WriteLine("gameover after " + (Time.time - t0) + "s game, wall " + sw.ElapsedMilliseconds + " score " + ScoreManager.Instance.Score + " balls " + Paddle.Instance.BallCount);
        log.WriteLine("exceptions " + Engine.Exceptions.Count + (Engine.Exceptions.Count > 0 ? Engine.Exceptions[0].ToString() : ""));
    }
}
