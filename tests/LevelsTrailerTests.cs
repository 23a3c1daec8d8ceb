using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The trailer levels 106-108 (TrailerLogic): seven strands shown and plucked by the script,
/// one a colour, then the title; no touches needed.</summary>
public class LevelsTrailerTests
{
    /// <summary>Steps until the strand breaks and returns its root's speed along its growth then; fails
    /// when it has not broken after 10 seconds of frames.</summary>
    static float LaunchSpeed(FurRootNode strand)
    {
        var frames = 0;
        while (!strand.BrokenFromRoot)
        {
            Assert.True(frames++ < 600, "the strand did not break within 10 seconds");
            Engine.Step();
        }
        return Vector2.Dot(strand.RigidBody2D.velocity, strand.GrowDirection);
    }

    [Fact]
    public void Trailer106PlucksItsSevenStrandsInTurnAndEndsOnTheTitle()
    {
        var play = new Play(1000).ToMenu();
        play.StartLevel(106, 2.1f);
        var logic = play.Logic<TrailerLogic>();
        Assert.Equal(GameConstant.ThemeBgColor.Nothing, logic.BgSpriteRenderer.color);

        Assert.Equal(280f, LaunchSpeed(logic.RootNodes[0]), 1);
        Assert.False(logic.RootNodes[1].BrokenFromRoot);
        Assert.Equal(GameConstant.ThemeBgColor.Nothing, logic.BgSpriteRenderer.color);
        play.Wait(0.8f);
        Assert.Equal(GameConstant.ThemeBgColor.Anger, logic.BgSpriteRenderer.color);
        Assert.Equal(120f, LaunchSpeed(logic.RootNodes[6]), 1);
        Assert.True(logic.RootNodes.All(r => r.BrokenFromRoot));
        Assert.False(play.Level.LevelFinished);

        play.Wait(1f);
        Assert.True(logic.GameTitle.activeSelf);
        Assert.Equal(Color.white, logic.BgSpriteRenderer.color);
        play.Wait(3f);
        Assert.True(play.Level.LevelFinished);
        Assert.Equal(Play.Text("game_desc"), logic.GameDescriptionText.text);
        Assert.Equal(1f, logic.GameDescriptionText.color.a, 2);
    }

    /// <summary>107 ends with its last strand (every root broken) and fades in the store badges after
    /// the title.</summary>
    [Fact]
    public void Trailer107EndsWithItsLastStrandAndShowsTheStoreBadges()
    {
        var play = new Play(1000).ToMenu();
        play.StartLevel(107, 2.1f);
        var logic = play.Logic<TrailerLogic>();

        LaunchSpeed(logic.RootNodes[6]);
        Assert.True(play.Level.LevelFinished);
        play.Wait(3.6f);
        Assert.Equal(0f, logic.AppStore1.color.a, 2);
        play.Wait(2.2f);

        Assert.Equal(1f, logic.AppStore1.color.a, 2);
        Assert.Equal(1f, logic.DateText.color.a, 2);
    }

    /// <summary>108 launches its strands harder: 300, and 140 for the last.</summary>
    [Fact]
    public void Trailer108LaunchesItsStrandsHarder()
    {
        var play = new Play(1000).ToMenu();
        play.StartLevel(108, 2.1f);
        var logic = play.Logic<TrailerLogic>();

        Assert.Equal(300f, LaunchSpeed(logic.RootNodes[0]), 1);
        Assert.Equal(140f, LaunchSpeed(logic.RootNodes[6]), 1);
    }
}
