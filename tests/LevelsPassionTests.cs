using System.Linq;
using Xunit;

/// <summary>The levels run by PassionLogic (2, 4, 5, 103), played from the level selection.</summary>
public class LevelsPassionTests
{
    static string TopText(Play play) => play.Manager.GameLevelTopDialogueText.text;

    /// <summary>Level 2: the thinking lines play until the plucked strand has dropped its key low
    /// enough; the key then stays and a tap on it ends the level (PassionLogic.DetachKey,
    /// ThoughtsKeyLogic).</summary>
    [Fact]
    public void ThinkingEndsWhenTheDroppedKeyIsTapped()
    {
        var play = new Play(1000).ToMenu();
        play.StartLevel(2, 3.1f);
        Assert.Equal(Play.Text("level_dialogue_2_0"), TopText(play));
        var strand = play.Strand("KeyStrand");
        var key = strand.FirstNode.GetComponent<ThoughtsKeyLogic>();

        play.Pluck(strand);
        play.Wait(1f);
        Assert.False(key.BoxCollider2D.enabled);
        play.Wait(4f);

        Assert.Same(play.Level.transform, key.KeyTransform.parent);
        Assert.True(key.KeyTransform.position.y <= -15f);
        Assert.False(play.Level.LevelFinished);
        play.Tap(key.KeyTransform.gameObject);
        Assert.True(play.Level.LevelFinished);
        play.Wait(1.1f);
        Assert.Equal(Play.Text("level_dialogue_2_3"), TopText(play));
    }

    /// <summary>Level 4: a second after the start the fishing line rises into the skin above; pulled
    /// down out of it, it pops its fish, which bounces until the level ends (PassionLogic.StartMotivated,
    /// MotivatedFurFixedUpdate, FurBreakFromRootFishPoped).</summary>
    [Fact]
    public void MotivatedLineRisesUntilPluckedDownThenItsFishBouncesToTheEnd()
    {
        var play = new Play(1000).ToMenu();
        play.StartLevel(4, 2.5f);
        var strand = play.Strand("MotivatedStrand");
        var y = strand.transform.localPosition.y;
        play.Wait(0.5f);
        Assert.Equal(y, strand.transform.localPosition.y, 1);
        play.Wait(0.5f);
        Assert.True(strand.transform.localPosition.y > y + 5f);

        play.Pluck(strand, 5, 20f, 1f);
        Assert.True(strand.BrokenFromRoot);
        Assert.False(play.Level.LevelFinished);

        play.Wait(1f);
        Assert.Equal(Play.Text("level_dialogue_4_1"), TopText(play));
        Assert.NotNull(play.Level.SharingTexture);
        play.Wait(2f);
        Assert.False(play.Level.LevelFinished);
        play.Wait(2f);
        Assert.True(play.Level.LevelFinished);
    }

    /// <summary>Level 4: a strand left to rise to local y 82 is lost; a new one is cloned at a spawn
    /// point, rises slower, and ends the level when plucked (PassionLogic.SpawnNextMotivatedFur).</summary>
    [Fact]
    public void AMissedMotivatedStrandGivesWayToASlowerOne()
    {
        var play = new Play(1000).ToMenu();
        play.StartLevel(4);
        var first = play.Strand("MotivatedStrand");

        play.Wait(4.2f);
        Assert.True(first.Deactivated);
        Assert.Equal(Play.Text("level_dialogue_4_2"), TopText(play));
        play.Wait(2f);
        var next = play.Level.GetComponentsInChildren<FurRootNode>().Single(r => r.gameObject.name == "MotivatedStrandPrefab(Clone)");
        Assert.Equal(Play.Text("level_dialogue_4_3"), TopText(play));
        play.Wait(1f);
        var y = next.transform.localPosition.y;
        play.Wait(0.5f);

        Assert.Equal(13f * 0.5f, next.transform.localPosition.y - y, 1);
        play.Pluck(next, 5, 20f, 1f);
        play.Wait(5f);
        Assert.True(play.Level.LevelFinished);
    }

    /// <summary>Level 5: the start shows the achievement strand and its text; plucked, it unlocks the
    /// achievement (PassionLogic.StartAchievement, AchievementBreakFromRoot).</summary>
    [Fact]
    public void AchievementStrandShowsAtTheStartAndUnlocksWhenPlucked()
    {
        var play = new Play(1000).ToMenu();
        play.StartLevel(5);
        var logic = play.Logic<PassionLogic>();
        Assert.Equal(Play.Text("achievement_unlocked"), logic.AchievementTextMesh.text);
        Assert.True(logic.AchievementRootNode.FirstNode.Collider2D.enabled);
        Assert.False(logic.AchievementBackUpAnimation.activeSelf);

        play.Pluck(logic.AchievementRootNode);
        Assert.True(play.Level.LevelFinished);
        play.Wait(1.1f);

        Assert.True(logic.AchievementBackUpAnimation.activeSelf);
        Assert.Equal(1, play.Saved("PlayedAchievementLevel"));
    }

    /// <summary>Level 103: the music and first line come a second in; each plucked brush paints its
    /// arc, and the third arc brings the sun and ends the level (PassionLogic.StartPassion,
    /// FurBreakFromRootStartPainting, PassionPaintBrush).</summary>
    [Fact]
    public void PassionEndsWhenTheThirdBrushHasPaintedItsArc()
    {
        var play = new Play(1000).ToMenu();
        play.StartLevel(103, 3.1f);
        var logic = play.Logic<PassionLogic>();
        Assert.True(logic.PassionBgm.isPlaying);
        Assert.Equal(Play.Text("level_dialogue_103_0"), TopText(play));

        foreach (var k in new[] { 1, 2 }) play.Pluck(play.Strand("PaintStrand" + k));
        play.Wait(4f);
        Assert.False(play.Level.LevelFinished);
        var last = play.Strand("PaintStrand3");
        play.Pluck(last);
        for (var t = 0f; t < 4f && !play.Level.LevelFinished; t += 0.05f) play.Wait(0.05f);

        Assert.True(play.Level.LevelFinished);
        Assert.Equal(logic.PassionPaintPath3.Last().position, last.LastNode.transform.position);
        play.Wait(1.6f);
        Assert.Equal(1f, logic.SunSprite1.color.a, 2);
        Assert.Equal(Play.Text("level_dialogue_103_1"), TopText(play));
    }
}
