// Jobs 27-31: the library pieces, driven through their public calls in a booted scene or after a reset.
using System.Collections.Generic;
using DG.Tweening;
using GameAnalyticsSDK;
using GameAnalyticsSDK.Events;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using Xunit;

public class LibraryTests : Harness
{
    [Fact]
    public void Job27_BallBlasterFiresItsNumberEverySpeedSeconds()
    {
        Boot();
        Play();
        Do("wait 1");
        // Created after play starts; only its number and speed are set.
        BallBlaster blaster = new GameObject("Blaster").AddComponent<BallBlaster>();
        blaster.number = 3;
        blaster.speed = 0.5f;
        // With a speed of 0.5 s: three fire balls shortly after start, none at about 0.46 s, three
        // again at about 0.56 s.
        Do("wait 0.06");
        Assert.Equal(3, FireBallsNearHead);
        Do("wait 0.4");
        Assert.Equal(0, FireBallsNearHead);
        Do("wait 0.1");
        Assert.Equal(3, FireBallsNearHead);
        // The third ball of a volley is expected to be named "Fire-2".
        Assert.True(SceneMain.FindActive("Fire-2") != null);
    }

    [Fact]
    public void Job28_ShopDemoBallsTakeTheTileSkinAndSwing()
    {
        Boot();
        Do("wait 1", "click SkinsButton", "wait 0.1");
        // The preview under the first skin tile holds two demo balls: the first is still, the
        // second swings.
        Transform preview = Obj("Preview", Obj("SkinTile0").transform).transform;
        Ball still = preview.GetChild(0).GetComponent<Ball>(), swinging = preview.GetChild(1).GetComponent<Ball>();
        Assert.Equal("ClassicBody", swinging.img.sprite.name);
        float x = swinging.transform.position.x, x0 = still.transform.position.x;
        Do("wait 0.3");
        Assert.NotEqual(x, swinging.transform.position.x);
        Assert.Equal(x0, still.transform.position.x);
    }

    [Fact]
    public void Job29_VRCursorFollowsTheMouseAndSendsPointerEvents()
    {
        // One target at x = 1; at 0.01 units a pixel, a pointer x of 100 puts the cursor on it.
        VRCursor cursor = Cursor(1f);
        Hover(100, 300);
        Do("tap 100 300");
        Hover(900, 1500);
        // Enter, submit, then exit, in that order, and nothing else.
        Assert.Equal(new[] { "PointerEnter Target1", "PointerSubmit Target1", "PointerExit Target1" }, VRInputModule.Received);
        Assert.Equal(new Vector3(9, 14, 0), cursor.transform.position);
        Assert.Equal(cursor.transform.position, VRInputModule.cursorPosition);
    }

    [Fact]
    public void Job29_LeavingOneOfTwoOverlappedCollidersKeepsTheOther()
    {
        // Targets at x = 1 and x = 2.1; pointer x of 100, 160 and 220 pixels moves the cursor to
        // 1, 1.6 and 2.2.
        Cursor(1f, 2.1f);
        Hover(100, 300);
        Hover(160, 300);
        Hover(220, 300);
        Do("tap 220 300");
        // Target2.1 is entered before Target1 is left, and the tap goes to the target still under
        // the cursor.
        Assert.Equal(new[] { "PointerEnter Target1", "PointerEnter Target2.1", "PointerExit Target1", "PointerSubmit Target2.1" }, VRInputModule.Received);
    }

    // A cursor moved by the mouse at 0.01 units a pixel, and a target "Target<x>" at (x, 2) for each x.
    VRCursor Cursor(params float[] targets)
    {
        // Resets the engine on the test's data folder with an empty scene, not the booted game.
        Engine.Reset(Dir);
        VRCursor cursor = new GameObject("Cursor").AddComponent<VRCursor>();
        cursor.xSens = cursor.ySens = 0.01f;
        cursor.gameObject.AddComponent<BoxCollider>().isTrigger = true;
        cursor.gameObject.AddComponent<Rigidbody>().isKinematic = true;
        foreach (float x in targets)
        {
            GameObject target = new GameObject("Target" + x);
            target.AddComponent<BoxCollider>();
            target.transform.position = new Vector3(x, 2, 0);
        }
        return cursor;
    }

    static void Hover(float x, float y)
    {
        Engine.SetPointer(new Vector3(x, y, 0), false);
        // Each hover runs 0.06 s so the cursor and trigger contacts catch up with the pointer.
        Engine.Run(0.06f);
    }

    [Fact]
    public void Job30_DOSpiralOnATransformAndOnARigidbody()
    {
        // No game is booted; only the tweens below run.
        Engine.Reset(Dir);
        Transform t = new GameObject("Spiral").transform;
        // Linear ease so the spiral radius grows evenly with time.
        t.DOSpiral(2f, Vector3.forward, SpiralMode.Expand, 1f, 10f).SetEase(Ease.Linear);
        Rigidbody body = new GameObject("Body").AddComponent<Rigidbody>();
        body.useGravity = false;
        body.position = new Vector3(5, 0, 0);
        // No direction is given; the third value, 3, is where the body's z ends up, as checked
        // below.
        body.DOSpiral(1f, null, SpiralMode.ExpandThenContract, 2f, 10f, 3f).SetEase(Ease.Linear);
        Engine.Run(0.52f);
        // After 0.52 s the transform's spiral is about half a unit out and the body's about one
        // unit from its start.
        Assert.InRange(t.localPosition.magnitude, 0.45f, 0.55f);
        Assert.InRange(new Vector2(body.position.x - 5, body.position.y).magnitude, 0.9f, 1.1f);
        Engine.Run(0.6f);
        // After 1.12 s the transform lies in the z = 0 plane about 1.1 units out, and the body is
        // back at x = 5 with z = 3.
        Assert.InRange(t.localPosition.magnitude, 1.05f, 1.15f);
        Assert.Equal(0f, t.localPosition.z);
        Assert.Equal(5f, body.position.x, 2);
        Assert.Equal(3f, body.position.z, 2);
    }

    [Fact]
    public void Job31_GABusinessEventsReachGameAnalytics()
    {
        Engine.Reset(Dir);
        // Null custom fields add nothing to the logged line.
        GA_Business.NewEvent("USD", 99, "skin", "lime", "shop", null);
        GA_Business.NewEventGooglePlay("EUR", 199, "pack", "life_pack", "revive", "rcpt", "sig", new Dictionary<string, object> { { "level", 3 } });
        // Google Play events add store, receipt, signature and each custom field as key=value,
        // after the common fields.
        Assert.Equal(new[] { "BusinessEvent USD 99 skin lime shop",
            "BusinessEvent EUR 199 pack life_pack revive store=google_play receipt=rcpt signature=sig level=3" }, GameAnalytics.Received);
    }
}
