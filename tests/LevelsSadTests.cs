/*
 * Plays the SadLogic levels 401 to 405 and checks how each level's effect starts and ends. Input
 * is either a pluck or fingers driven directly: Play.Drag for single swipes, and a frame-by-frame
 * two-finger loop to turn the music knob. The timed waits bracket when each level is expected to
 * finish.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The levels run by SadLogic (401-405), played through the example's scene.</summary>
public class LevelsSadTests
{
    [Fact]
    public void HeartBrokenEndsFifteenSecondsAfterTheFourthStrandWithTheRainbow()
    {
        var play = Play.AtLevel(401);
        var sad = play.Logic<SadLogic>();
        var strands = Enumerable.Range(0, 4).Select(i => play.Strand("HeartStrand" + i)).ToList();

        strands.ForEach(s => play.Pluck(s));
        // Fourteen seconds after the fourth pluck, every strand's GameObjectParam1 is shown along
        // with the rain and rainbow. The level is still open and finishes by 15.5 s.
        play.Wait(14f);

        Assert.All(strands, s => Assert.True(s.GameObjectParam1.activeSelf));
        Assert.True(sad.HeartBrokenRain.activeSelf);
        Assert.True(sad.HeartBrokenRainbow.activeSelf);
        Assert.False(play.Level.LevelFinished);
        play.Wait(1.5f);
        Assert.True(play.Level.LevelFinished);
    }

    [Fact]
    public void DisgustingGlitchesUntilEveryStrandIsPlucked()
    {
        var play = Play.AtLevel(402);
        var glitch = play.Manager.CameraDisgustingEffect;
        Assert.True(glitch.enabled);

        // The names are built from the x values, which gives Strand-12, Strand0 and Strand12.
        foreach (var x in new[] { -12f, 0f, 12f }) play.Pluck(play.Strand("Strand" + x));

        Assert.True(play.Level.LevelFinished);
        // The last of the three breaks finishes the level, switches the glitch effect off and
        // shows the finish background.
        Assert.False(glitch.enabled);
        Assert.True(play.Logic<SadLogic>().DisgustingFinishBg.activeSelf);
    }

    /// <summary>A finger pushes the PC's power button up, drags the phone's slider up and two fingers
    /// turn the music knob; each device's strand falls and the dialogues run to the end.</summary>
    [Fact]
    public void LonelyEndsOnceThePcThePhoneAndTheMusicAreSwitchedOff()
    {
        var play = Play.AtLevel(403);
        var sad = play.Logic<SadLogic>();
        // Looks up a child of the level by name and returns its world position as a 2D point.
        Vector2 At(string name) => play.Level.transform.Find(name).position;

        // The drag starts on the LonelyWinPowerAudio found under WinFurRootNode, which is the PC's
        // power button.
        play.Drag(new[] { (Vector2)sad.WinFurRootNode.GetComponentInChildren<LonelyWinPowerAudio>().transform.position }, Vector2.up * 6f, 0.2f);
        play.Drag(new[] { At("IPowerButton") }, Vector2.up * 8f, 0.5f);
        var knob = At("MusicKnob");
        for (int i = 0; i <= 60; i++)
        {
            // Over 61 frames the two fingers stay 2 units either side of the knob centre while the
            // arm turns from 0 to 130 degrees. That is about 2.17 degrees per frame, so at i = 30
            // the arm points at 65 degrees.
            var arm = (Vector2)(Quaternion.Euler(0f, 0f, 130f * i / 60f) * new Vector3(2f, 0f, 0f));
            Input.SetFingers(Play.ScreenPoint(knob - arm), Play.ScreenPoint(knob + arm));
            Engine.Step();
        }
        Input.SetFingers();
        play.Wait(3f);

        Assert.True(sad.IFurRootNode.BrokenFromRoot);
        Assert.True(sad.MusicFurRootNode.BrokenFromRoot);
        // Three seconds after the inputs, the phone's and the music's strands have fallen but the
        // PC's has not. The PC's strand falls within the next seven seconds.
        Assert.False(sad.WinFurRootNode.BrokenFromRoot);
        play.Wait(7f);
        Assert.True(sad.WinFurRootNode.BrokenFromRoot);
        play.Wait(20f);
        // The closing dialogues keep the level open for at least another 20 s, and it finishes
        // within 30.
        Assert.False(play.Level.LevelFinished);
        play.Wait(10f);
        Assert.True(play.Level.LevelFinished);
    }

    /// <summary>The third lost strand brings the last one down 30 units onto the skin; plucking it
    /// ends the level.</summary>
    [Fact]
    public void LostEndsWhenTheLastStrandComesDownAndIsPlucked()
    {
        var play = Play.AtLevel(404);
        Assert.Equal(GameConstant.GetLevelDialogue(404, 0), play.Manager.GameLevelTopDialogueText.text);
        var last = play.Logic<SadLogic>().LostFurLastOne;
        // The last strand's starting height is kept so the test can measure how far it later comes
        // down.
        var top = last.transform.position.y;

        for (int i = 0; i < 3; i++) play.Pluck(play.Strand("LostStrand" + i));
        play.Pluck(last);
        // Plucking the last strand before it comes down leaves it rooted. 9.5 s later it sits 30
        // units lower, to one decimal.
        Assert.False(last.BrokenFromRoot);
        play.Wait(9.5f);
        Assert.Equal(top - 30f, last.transform.position.y, 1);

        play.Pluck(last);

        Assert.True(last.BrokenFromRoot);
        Assert.True(play.Level.LevelFinished);
    }

    [Fact]
    public void FearTurnsTheLightOnWhenTheStrandBreaks()
    {
        var play = Play.AtLevel(405);
        var sad = play.Logic<SadLogic>();
        var noise = Camera.main.GetComponent<CameraFilterPack_Noise_TV>();
        Assert.True(noise.enabled);
        // Before the break the TV noise filter is on and the skin mesh is hidden.
        Assert.False(sad.SkinMesh.enabled);

        var strand = play.Strand("FearStrand");
        play.Pluck(strand);
        play.Wait(1.1f);

        Assert.True(play.Level.LevelFinished);
        Assert.False(noise.enabled);
        Assert.True(sad.SkinMesh.enabled);
        Assert.False(sad.RedLights.activeSelf);
        // Every node of the broken strand must have its light object switched off.
        Assert.All(strand.ChildrenNodes, n => Assert.False(n.GetComponent<FearNode>().LightGameObject.activeSelf));
    }
}
