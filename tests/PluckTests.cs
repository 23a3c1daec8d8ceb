using UnityEngine;
using Xunit;

/// <summary>Plucking a strand: two clip heads pinch a node and pull it along its growth until the root
/// leaves the skin's trigger (ClipControl, ClipHead, FurChildNode, FurRootNode).</summary>
public class PluckTests
{
    [Fact]
    public void PinchedStrandPulledAlongItsGrowthBreaksFromItsRoot()
    {
        var play = new Play().ToMenu();
        play.StartLevel(1);
        var strand = play.Strand("Strand-8");

        play.Pluck(strand);

        Assert.True(strand.BrokenFromRoot);
        Assert.False(play.Level.LevelFinished);
    }

    [Fact]
    public void OneFingerOrASidewaysPullLeavesTheStrandRooted()
    {
        var play = new Play().ToMenu();
        play.StartLevel(1);
        var strand = play.Strand("Strand-8");
        var node = (Vector2)strand.ChildrenNodes[3].transform.position;

        play.Drag(new[] { node }, Vector2.up * 10f, 0.5f);
        play.Pluck(strand, direction: new Vector2(1f, 0.6f));

        Assert.False(strand.BrokenFromRoot);
        Assert.Equal(strand.RootedPosition.y, strand.transform.position.y, 1);
    }

    /// <summary>The pull follows the fingers up to a force of 40, eases off above it, and never drops
    /// under 20 (FurRootNode.AttemptMoveFur).</summary>
    [Theory]
    [InlineData(30f, 30f)]
    [InlineData(105f, 91.875f)]
    [InlineData(200f, 20f)]
    public void PullSpeedFollowsTheForceCurve(float fingerSpeed, float strandSpeed)
    {
        var play = new Play().ToMenu();
        play.StartLevel(1);
        var strand = play.Strand("Strand-8");
        var c = (Vector2)strand.ChildrenNodes[3].transform.position;
        Vector2 a = c + new Vector2(-0.6f, 0.6f), b = c + new Vector2(0.6f, -0.6f);
        Input.SetFingers(Play.ScreenPoint(a), Play.ScreenPoint(b));
        play.Wait(0.1f);

        // One fixed step a frame: the fingers jump in one frame, and the next step pulls at that speed.
        var up = Vector2.up * fingerSpeed * Time.fixedDeltaTime;
        Input.SetFingers(Play.ScreenPoint(a + up), Play.ScreenPoint(b + up));
        Engine.Step(Time.fixedDeltaTime);
        var before = strand.transform.position.y;
        Engine.Step(Time.fixedDeltaTime);

        Assert.Equal(strandSpeed * Time.fixedDeltaTime, strand.transform.position.y - before, 2);
    }
}
