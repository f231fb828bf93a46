/*
 * Tests components outside the full scene. Each scene test starts with NewHost, builds only the
 * objects one component reads, then steps frames at the host's fixed step and checks speeds,
 * gravity, input flags and collider sizes. The serialization and color tests need no host.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using CnControls;
using UnityEngine;
using Xunit;

/// <summary>The components the start's scene does not hold, each with the few objects it needs.</summary>
public class ComponentJobTests
{
    /// <summary>An empty scene with an orthographic main camera.</summary>
    private static Camera NewHost(float size = 5)
    {
        // Clears state left by earlier tests, then sends printed lines to a fresh in-memory
        // writer.
        EngineHost.Reset();
        EngineHost.Out = new StringWriter();
        // The MainCamera tag is what Unity's Camera.main looks up.
        GameObject cam = new GameObject("Main Camera") { tag = "MainCamera" };
        cam.AddComponent<Camera>().orthographicSize = size;
        return cam.GetComponent<Camera>();
    }

    private static void Frames(float seconds)
    {
        // Rounding rather than truncating keeps a float quotient just under a whole count from
        // losing a frame. Less than half a step runs no frame.
        for (int i = (int)Math.Round(seconds / EngineHost.Step); i > 0; i--)
            EngineHost.Frame();
    }

    [Fact]
    public void MovingFieldSpeedsUpToItsMaximumAndScalesThePlayersGravity()
    {
        NewHost();
        GameObject fieldObj = new GameObject("Field");
        Rigidbody2D body = fieldObj.AddComponent<Rigidbody2D>();
        body.gravityScale = 0;
        GameObject player = new GameObject("Player");
        player.transform.SetParent(fieldObj.transform);
        Rigidbody2D plBody = player.AddComponent<Rigidbody2D>();
        plBody.gravityScale = 2;
        MovingFieldController field = fieldObj.AddComponent<MovingFieldController>();
        foreach (string wall in new[] { "collTop", "collBot", "collLeft", "collRight" })
            Scene.Set(field, wall, new GameObject(wall).AddComponent<BoxCollider2D>());
        // One frame before Play: the field already moves up at 1 and leaves the player's gravity
        // at 2.
        EngineHost.Frame();
        Assert.Equal(1, body.velocity.y);
        Assert.Equal(2, plBody.gravityScale);
        // With size 5 on the 1080×1920 screen, half the view width is 5 × 1080 / 1920 = 2.8125.
        // The width 7.625 is that full width (5.625) plus 2.
        Assert.Equal(new Vector2(7.625f, 1), GameObject.Find("collTop").GetComponent<BoxCollider2D>().size);

        field.Play();
        Frames(1.01f);
        Assert.Equal(1.3f, field.CurSpeed, 3);
        // 2.6 is the starting gravity 2 times the speed 1.3, so gravity follows the field's speed.
        Assert.Equal(2.6f, plBody.gravityScale, 3);
        Frames(40);
        Assert.InRange(field.CurSpeed, 10f, 10.15f);
        // Slowing resets the speed to 1, and Stop halts the body.
        field.DoSlow(100);
        Assert.Equal(1, field.CurSpeed);
        field.Stop();
        Assert.Equal(0, body.velocity.y);
    }

    [Fact]
    public void TapToMoveSpeedsUpByDistanceZoneAndSnapsWhenClose()
    {
        // Size 10 widens the view, so targets 9, 4.5 and 2 units right land in three distance
        // zones.
        Camera cam = NewHost(10);
        GameObject scripts = new GameObject("Scripts");
        GameController game = scripts.AddComponent<GameController>();
        PauseController pause = scripts.AddComponent<PauseController>();
        game.enabled = pause.enabled = false;
        game.pause = pause;
        Scene.Set(game, "isPlay", true);
        GameObject player = new GameObject("Player");
        Rigidbody2D body = player.AddComponent<Rigidbody2D>();
        body.gravityScale = 0;
        Platformer2DUserControl control = player.AddComponent<Platformer2DUserControl>();
        Scene.Set(control, "gController", game);
        control.speed = 0.1f;

        CnInputManager.SetButton("Tap", true);
        float[] targets = { 9f, 4.5f, 2f };
        float[][] ranges = { new[] { 0.8f, 1.05f }, new[] { 0.3f, 0.55f }, new[] { -0.2f, 0.2f } };
        for (int zone = 0; zone < 3; zone++)
        {
            // The world x is turned into a screen pixel through the viewport fraction times
            // Screen.width.
            Input.mousePosition = new Vector3(cam.WorldToViewportPoint(new Vector3(targets[zone], 0)).x * Screen.width, 0, 0);
            Frames(1);
            // The nearest zone's range allows zero, so velocity is checked only in the two far
            // zones.
            Assert.True(body.velocity.x > 0 || zone == 2);
            Assert.InRange(control.currentCF, ranges[zone][0], ranges[zone][1]);
        }
        // Half a unit away the control snaps: both the factor and the velocity become zero.
        Input.mousePosition = new Vector3(cam.WorldToViewportPoint(player.transform.position + new Vector3(0.5f, 0)).x * Screen.width, 0, 0);
        Frames(0.02f);
        Assert.Equal(0, control.currentCF);
        Assert.Equal(0, body.velocity.x);

        CnInputManager.SetButton("Tap", false);
        PlayerControlStyle.CurrentPlayerControl.isTouch = false;
        Input.acceleration = new Vector3(-0.5f, 0, 0);
        Frames(0.02f);
        // The shared control style is set back to touch at once, before the assertion can fail.
        PlayerControlStyle.CurrentPlayerControl.isTouch = true;
        Assert.Equal(-0.1f, body.velocity.x, 3);
    }

    [Fact]
    public void SwipesReportTheirDirectionAndForce()
    {
        NewHost();
        SwipeControll swipe = new GameObject("Swipe").AddComponent<SwipeControll>();
        Input.mousePosition = new Vector3(100, 100, 0);
        Input.SetMouseButton(true);
        EngineHost.Frame();
        Assert.True(swipe.Tap);
        // A 30-pixel move is not yet a swipe. The 70-pixel move from the start is one, with force
        // 0.7.
        Input.mousePosition = new Vector3(130, 110, 0);
        EngineHost.Frame();
        Assert.False(swipe.SwipeRight);
        Input.mousePosition = new Vector3(170, 100, 0);
        EngineHost.Frame();
        Assert.True(swipe.SwipeRight);
        Assert.Equal(0.7f, swipe.SwipeForceMultyplier, 3);
        // A further move does not report the right swipe again.
        Input.mousePosition = new Vector3(300, 100, 0);
        EngineHost.Frame();
        Assert.False(swipe.SwipeRight);

        // The release frame ends the mouse gesture before the touch path starts.
        Input.SetMouseButton(false);
        EngineHost.Frame();
        Input.touches = new[] { new Touch { phase = TouchPhase.Began, position = new Vector2(100, 100) } };
        EngineHost.Frame();
        // From (100,100) to (60,40): dx −40, dy −60. The larger vertical part gives a down swipe.
        Input.touches = new[] { new Touch { phase = TouchPhase.Moved, position = new Vector2(60, 40) } };
        EngineHost.Frame();
        Assert.True(swipe.SwipeDown);
    }

    /// <summary>
    /// A concrete serializable storage type, used as the third type argument for list values.
    /// </summary>
    [Serializable]
    public class ListStorage : SerializableDictionary.Storage<List<int>> { }

    [Fact]
    public void SerializableDictionariesSurviveUnityAndRuntimeSerialization()
    {
        SerializableDictionary<string, int> plain = new SerializableDictionary<string, int> { { "a", 1 }, { "b", 2 } };
        plain.OnBeforeSerialize();
        SerializableDictionary<string, int> loaded = new SerializableDictionary<string, int>();
        // Copying the private key and value arrays acts like Unity saving the object and loading
        // it into a new one.
        foreach (string field in new[] { "m_keys", "m_values" })
        {
            FieldInfo f = typeof(SerializableDictionaryBase<string, int, int>).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic);
            f.SetValue(loaded, f.GetValue(plain));
        }
        loaded.OnAfterDeserialize();
        Assert.Equal(2, loaded["b"]);
        Assert.Equal(2, loaded.Count);

        SerializableDictionary<string, List<int>, ListStorage> stored = new SerializableDictionary<string, List<int>, ListStorage>(new Dictionary<string, List<int>> { { "x", new List<int> { 3, 4 } } });
        stored.OnBeforeSerialize();
        // Clear empties the dictionary. OnAfterDeserialize then rebuilds it from the arrays filled
        // by OnBeforeSerialize.
        stored.Clear();
        stored.OnAfterDeserialize();
        Assert.Equal(new List<int> { 3, 4 }, stored["x"]);

        // The ISerializable path: GetObjectData, the non-public (info, context) constructor, then
        // OnDeserialization to finish.
        SerializationInfo info = new SerializationInfo(plain.GetType(), new FormatterConverter());
        plain.GetObjectData(info, new StreamingContext());
        SerializableDictionary<string, int> copy = (SerializableDictionary<string, int>)Activator.CreateInstance(plain.GetType(),
            BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { info, new StreamingContext() }, null);
        copy.OnDeserialization(null);
        Assert.Equal(1, copy["a"]);
        Assert.Equal(2, copy.Count);
    }

    [Fact]
    public void HexTurnsIntoAColorWithOrWithoutAlpha()
    {
        Color orange = PlayerController.HexToColor("#FF8000");
        Assert.Equal(new[] { 1f, 128 / 255f, 0f, 1f }, new[] { orange.r, orange.g, orange.b, orange.a });
        // Eight digits carry alpha: 0x80 is 128/255. Six digits give alpha 1, and a three-digit
        // short form throws.
        Assert.Equal(128 / 255f, PlayerController.HexToColor("0x00FF0080").a);
        Assert.Throws<ArgumentOutOfRangeException>(() => PlayerController.HexToColor("#FFF"));
    }
}
