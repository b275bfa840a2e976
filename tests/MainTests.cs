/*
 * Plays level 1 of the Main scene through the example's text commands and checks the planes, the
 * tank and the colour objects. The constructor chooses level 1, starts the game and runs five
 * frames, so each test begins with the Main scene built and its Start methods already run. Each
 * test then drives the scene with calls and frames and reads the results back through paths,
 * components and PlayerPrefs.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class MainTests : GameTest
{
    public MainTests()
    {
        Run("Canvas selectLevel 1", "Canvas startGame 1", "frame 5");
    }

    /// <summary>
    /// Counts the direct children with that name, inactive ones included, since Transform
    /// enumerates all of its children.
    /// </summary>
    static int Clones(string plane, string name) => Find(plane).transform.Cast<Transform>().Count(t => t.name == name);

    [Fact]
    public void PlanesFlyForwardAndJoinTheirLevel()
    {
        var level = Get<LoadLevel>("Level");
        var field = typeof(PlaneHealth).GetField("levelController", BindingFlags.Instance | BindingFlags.NonPublic);
        Assert.Same(level, field.GetValue(Get<PlaneHealth>("Level/Plane1")));
        Assert.Same(level, field.GetValue(Get<PlaneHealth>("Level/Plane2")));

        var z = Find("Level/Plane1").transform.position.z;
        Run("frame 10");
        // Ten frames of 0.02 s at speed 10 move the plane 2 units along its forward axis, which is
        // z at first.
        Assert.Equal(z + 10 * 0.02f * Get<PlaneMover>("Level/Plane1").speed, Find("Level/Plane1").transform.position.z, 3);
    }

    [Fact]
    public void BodyHitsCountDoubleAndSmokeTheEngineOnce()
    {
        var plane = Get<PlaneHealth>("Level/Plane1");
        // The test expects 50 points of body damage to take 100 from the health (1000 to 900) and
        // a wing-smoke copy at the hit point, which Arg parses from "20,31,1".
        Run("Level/Plane1 damageBody 50 20,31,1");
        Assert.Equal(900, plane.health);
        Assert.Equal("(20.00, 31.00, 1.00)", Find("Level/Plane1/WingSmoke(Clone)").transform.position.ToString());
        Assert.Equal(1, Clones("Level/Plane1", "Smoke(Clone)"));

        Run("Level/Plane1 damageBody 50 20,31,1");
        Assert.Equal(800, plane.health);
        Assert.Equal(2, Clones("Level/Plane1", "WingSmoke(Clone)"));
        Assert.Equal(1, Clones("Level/Plane1", "Smoke(Clone)"));
        Assert.False(Get<Rigidbody>("Level/Plane1").useGravity);

        Run("Level/Plane1 damageBody 400 20,31,1");
        Assert.True(Get<Rigidbody>("Level/Plane1").useGravity);
    }

    [Fact]
    public void WingHitsLoseControlBelowOneHundred()
    {
        // 900 points of wing damage leave 100 health with no loss of control; the single point
        // below takes the health under 100.
        Run("Level/Plane1 damageWing 900 20,31,1");
        Assert.Equal(100, Get<PlaneHealth>("Level/Plane1").health);
        Assert.False(Get<Rigidbody>("Level/Plane1").useGravity);

        Run("Level/Plane1 damageWing 1 20,31,1");
        Assert.True(Get<Rigidbody>("Level/Plane1").useGravity);
    }

    [Fact]
    public void PlaneOutOfControlFallsTiltsAndExplodesAfterTenSeconds()
    {
        Run("Level/Plane1 setLostControl", "frame");
        Assert.Equal(RigidbodyConstraints.None, Get<Rigidbody>("Level/Plane1").constraints);
        Assert.Null(Get<PlaneMover>("Level/Plane1"));
        var plane = Find("Level/Plane1").transform;
        Assert.True(plane.forward.y < 0);
        var position = plane.position;

        // Counting the frame after setLostControl, this makes 499 frames. The 500th frame, 10 s at
        // 0.02 s, removes the plane, and the copy of the Detonator logs on the 501st frame,
        // because a new behaviour only starts in the next frame.
        Run("frame 498");
        Assert.True(plane.forward.y < -0.9f);
        // z stays the same because PlaneMover was removed.
        Assert.Equal(position.z, plane.position.z);
        Assert.NotNull(Find("Level/Plane1"));
        Assert.DoesNotContain("Explosion", Run("frame"));
        Assert.Null(Find("Level/Plane1"));
        Assert.Contains("Explosion of size 10", Run("frame"));
        Assert.Equal("500000", PlayerPrefs.GetString("money"));
    }

    [Fact]
    public void FloorTriggerOrCollisionExplodesAtOnce()
    {
        Run("Level/Plane1 setLostControl");
        var log = Run("Level/Plane1 OnCollisionEnter Floor", "frame 502");
        Assert.Null(Find("Level/Plane1"));
        // The 502 frames also pass the ten-second Invoke, but Frame skips Invokes whose target is
        // destroyed, so only one explosion is logged.
        Assert.Single(log.Split('\n'), line => line.StartsWith("Explosion"));
        Assert.Equal("500000", PlayerPrefs.GetString("money"));

        Run("Level/Plane2 OnTriggerEnter Floor");
        Assert.Contains("Explosion", Run("frame"));
        Assert.Equal("1000000", PlayerPrefs.GetString("money"));
    }

    [Fact]
    public void LastPlaneDownPaysUnlocksNextLevelAndReturnsToLevelSelect()
    {
        Run("Level/Plane1 OnTriggerEnter Floor", "frame");
        Assert.Equal("500000", PlayerPrefs.GetString("money"));
        Assert.NotNull(Find("Level"));

        // The first frame removes the plane and loads Menu at its end; the second frame runs the
        // menu's Start methods, after which the level select is showing.
        Run("Level/Plane2 OnTriggerEnter Floor", "frame 2");
        Assert.Equal("1000000", PlayerPrefs.GetString("money"));
        Assert.Equal(2, PlayerPrefs.GetInt("level"));
        Assert.True(Levels.returnLevelSelectDialog);
        Assert.True(Active("Canvas/Levels"));
        Assert.True(Active("Canvas/Levels/Page1/Button2/Image"));

        // Replaying level 1 with level 3 saved leaves it at 3, because LoadLevel only ever raises
        // the saved level.
        PlayerPrefs.SetInt("level", 3);
        Run("Canvas selectLevel 1", "Canvas startGame 1", "frame 5", "Level/Plane1 OnTriggerEnter Floor", "Level/Plane2 OnTriggerEnter Floor", "frame");
        Assert.Equal(3, PlayerPrefs.GetInt("level"));
    }

    [Fact]
    public void TankDrivesAlongItsRightAndTurnsClockwise()
    {
        Run("axis Vertical 1", "frame 50");
        // 50 frames make one second, and the test expects 3 units along x, the tank's right axis.
        Assert.Equal(3, Find("Tank").transform.position.x, 3);

        Run("axis Vertical 0", "axis Horizontal 1", "frame");
        // One frame with Horizontal 1 is expected to tip the right axis down by sin 2°, a 2 degree
        // turn in 0.02 s.
        Assert.Equal(-Math.Sin(2 * Math.PI / 180), Find("Tank").transform.right.y, 4);
    }

    [Fact]
    public void ColourChangesByChannelOrAtRandomOnClick()
    {
        Run("Cube SetRed 0.5", "Lamp SetBlue 0.25");
        Assert.Equal(new Color(0.5f, 1, 1, 1), Get<Renderer>("Cube").material.color);
        Assert.Equal(new Color(1, 1, 0.25f, 1), Get<Light>("Lamp").color);

        Run("Cube OnPointerClick");
        var color = Get<Renderer>("Cube").material.color;
        Assert.NotEqual(new Color(0.5f, 1, 1, 1), color);
        // The click picks a random colour, and the test expects the alpha to stay 1.
        Assert.Equal(1, color.a);
    }
}
