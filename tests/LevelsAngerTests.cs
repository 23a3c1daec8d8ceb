using UnityEngine;
using Xunit;

/// <summary>The levels AngerLogic runs (301-305), played through the example's scene.</summary>
public class LevelsAngerTests
{
    /// <summary>Touching the angry strand keeps it angry and stuck; left alone for 10 seconds it calms
    /// down and plucks out.</summary>
    [Fact]
    public void AngerCalmsTenSecondsAfterTheLastTouchThenPlucks()
    {
        var play = Play.AtLevel(301);
        var fur = play.Strand("AngryStrand");

        play.Wait(5f);
        play.Pluck(fur);
        Assert.False(fur.BrokenFromRoot);
        play.Wait(7f);
        Assert.True(fur.CannotBePulled);
        play.Wait(5f);
        Assert.False(fur.CannotBePulled);

        play.Pluck(fur);
        Assert.True(play.Level.LevelFinished);
    }

    /// <summary>The pump rides on the finger; each stroke that sucks the strand for a moment pushes it
    /// down, until its root leaves the skin and the level ends.</summary>
    [Fact]
    public void StressedStrandPumpedDownTheSkinEndsTheLevel()
    {
        var play = Play.AtLevel(302);
        var fur = play.Strand("StressedStrand");
        Assert.True(play.Manager.ClipControl.ToiletMode);

        var pumps = 0;
        while (!fur.BrokenFromRoot && pumps++ < 20)
        {
            var y = fur.LastNode.transform.position.y;
            play.Drag(new[] { (Vector2)fur.ChildrenNodes[12].transform.position }, Vector2.right * 3f, 1f);
            Assert.True(fur.LastNode.transform.position.y < y - 4f);
        }

        Assert.True(play.Level.LevelFinished);
        Assert.False(play.Manager.ClipControl.ToiletMode);
    }

    /// <summary>The shaver shaves only while its plug is in the charger; shaving along the roots takes
    /// every strand off and ends the level.</summary>
    [Fact]
    public void HurryShavedAlongTheRootsWithThePlugChargingEnds()
    {
        var play = Play.AtLevel(303);
        var charger = play.Logic<AngerLogic>().ShaverCharger;
        var y = play.Strand("HurryStrand0").transform.position.y;
        Assert.True(play.Manager.ClipControl.ShaverMode);

        Sweep(y);
        // Unplugged, the shaver took no node of the 30 strands.
        Assert.Equal(720, play.Level.GetComponentsInChildren<HurryFurNodeLogic>().Length);
        Sweep(y, charger.transform.position);
        play.Wait(0.5f);

        Assert.True(play.Level.LevelFinished);
        Assert.False(play.Manager.ClipControl.ShaverMode);
    }

    /// <summary>The pluck ends the obsessive level with a fresh sharing screenshot in place of the one
    /// taken at its start.</summary>
    [Fact]
    public void ObsessiveStrandPluckedEndsWithAFreshScreenshot()
    {
        var play = Play.AtLevel(304);
        play.Wait(1f);
        var shot = play.Level.SharingTexture;
        Assert.NotNull(shot);

        play.Pluck(play.Strand("ObsessiveStrand"));
        play.Wait(0.6f);

        Assert.True(play.Level.LevelFinished);
        Assert.NotNull(play.Level.SharingTexture);
        Assert.NotSame(shot, play.Level.SharingTexture);
    }

    /// <summary>Left alone, the obsessive level ends by itself a minute after it starts.</summary>
    [Fact]
    public void ObsessiveLevelLeftAloneEndsAfterAMinute()
    {
        var play = Play.AtLevel(304);

        play.Wait(55f);
        Assert.False(play.Level.LevelFinished);
        play.Wait(5f);

        Assert.True(play.Level.LevelFinished);
    }

    /// <summary>Without an accelerometer the alarm shows; a tap on it rings through the three lines, drops
    /// the strand and ends the level.</summary>
    [Fact]
    public void DeterminedAlarmTappedDropsTheStrandAndEnds()
    {
        var play = Play.AtLevel(305);
        var anger = play.Logic<AngerLogic>();

        play.Tap(anger.DetermineAlarm);
        play.Wait(12f);

        Assert.True(anger.DeterminedFur.BrokenFromRoot);
        Assert.True(play.Level.LevelFinished);
    }

    /// <summary>With an accelerometer the alarm hides and the hint shows; shaking the device drops the
    /// strand and ends the level.</summary>
    [Fact]
    public void DeterminedShakenDropsTheStrandAndEnds()
    {
        SystemInfo.supportsAccelerometer = true;
        try
        {
            var play = Play.AtLevel(305);
            var anger = play.Logic<AngerLogic>();
            Assert.False(anger.DetermineAlarm.activeSelf);
            Assert.True(anger.HintIcon.activeSelf);

            for (var i = 0; i < 90; i++)
            {
                Input.acceleration = new Vector3(i % 2 == 0 ? 3f : -3f, -1f, 0f);
                Engine.Step();
            }
            Input.acceleration = new Vector3(0f, -1f, 0f);
            play.Wait(6f);

            Assert.True(anger.DeterminedFur.BrokenFromRoot);
            Assert.True(play.Level.LevelFinished);
        }
        finally
        {
            SystemInfo.supportsAccelerometer = false;
        }
    }

    /// <summary>Finger 0 takes the shaver along y across the screen; finger 1 holds the plug, if any.</summary>
    static void Sweep(float y, Vector3? plug = null)
    {
        for (var x = -28f; x <= 28f; x += 0.5f)
        {
            var shaver = Play.ScreenPoint(new Vector2(x, y));
            Input.SetFingers(plug == null ? new[] { shaver } : new[] { shaver, Play.ScreenPoint(plug.Value) });
            Engine.Step();
        }
        Input.SetFingers();
        Engine.Step();
    }
}
