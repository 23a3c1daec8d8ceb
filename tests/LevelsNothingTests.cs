/*
 * Plays the NothingLogic levels from the curious strand to level 1000 and checks their effects,
 * timers and hand-offs to what follows. Short interactions use Play.Wait, while long timed
 * stretches go through Run. Two tests go past the level itself: 504 on to 505 through the sharing
 * window, and 1000 through the rate and credits panels to level id 0.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The levels NothingLogic runs (501-505, 1000), played through the example's scene.</summary>
public class LevelsNothingTests
{
    // Long waits in coarse frames: only timers run there.
    static void Run(float seconds) => Engine.Run(seconds, 0.1f);

    [Fact]
    public void CuriousStrandBreakDropsTheEggAndEndsTheLevel()
    {
        var play = Play.AtLevel(501);
        var nothing = play.Logic<NothingLogic>();
        Assert.False(nothing.EggDropEffect.activeSelf);

        play.Pluck(play.Strand("CuriousStrand"));

        // The break must, in the same frame, show the egg effect, play the pop, set the strand's
        // gravity scale to 10 and finish the level.
        Assert.True(nothing.EggDropEffect.activeSelf);
        Assert.True(nothing.EggPop.isPlaying);
        Assert.Equal(10f, play.Strand("CuriousStrand").RigidBody2D.gravityScale);
        Assert.True(play.Level.LevelFinished);
    }

    [Fact]
    public void ListenStrandsAnswerTheClipsTouchAndTheLevelEndsWhenAllBroke()
    {
        var play = Play.AtLevel(502);

        play.Pluck(play.Strand("ListenStrand0"));
        // The clone's name is how the test finds the touch effect among live SelfDestroy objects
        // after the first break.
        Assert.Contains(Object.FindObjectsOfType<SelfDestroy>(), e => e.gameObject.name == "ListenTouchEffect(Clone)");
        play.Pluck(play.Strand("ListenStrand-12"));
        Assert.False(play.Level.LevelFinished);
        // With these three strands, the level stays open after two breaks and finishes on the
        // third.
        play.Pluck(play.Strand("ListenStrand12"));

        Assert.True(play.Level.LevelFinished);
    }

    [Fact]
    public void WeirdStrandsFloatUpOnceBroken()
    {
        var play = Play.AtLevel(503);
        var strand = play.Strand("WeirdStrand-8");

        play.Pluck(strand);
        // The height is read just after the break, so a rise over the next second shows the
        // gravity scale of -4 lifting it.
        var y = strand.transform.position.y;
        play.Wait(1f);

        Assert.Equal(-4f, strand.RigidBody2D.gravityScale);
        Assert.True(strand.transform.position.y > y);
        Assert.False(play.Level.LevelFinished);
        play.Pluck(play.Strand("WeirdStrand8"));
        Assert.True(play.Level.LevelFinished);
    }

    [Fact]
    public void PeacefulLevelEndsByItselfAndItsSharingWindowLeadsToTheNextLevel()
    {
        var play = new Play(levelBeated: 503).ToMenu();
        play.ContinueStory();
        var nothing = play.Logic<NothingLogic>();
        Assert.True(nothing.PeacefulAudioSource.isPlaying);

        // The level must still be running at 44 s and finished by 50 s, a window around its timer.
        // By then the central tree is fully opaque.
        Run(44f);
        Assert.False(play.Level.LevelFinished);
        Run(6f);

        Assert.True(play.Level.LevelFinished);
        Assert.Equal(1f, nothing.PeacefulCentralTreeSpriteRenderer.color.a);
        Assert.Equal(Play.Text("level_dialogue_504_0"), play.Manager.GameLevelTopDialogueText.text);

        play.WaitForSharingWindow();
        Assert.NotNull(play.Level.SharingTexture);
        Assert.True(play.Click("CloseSharingWindow"));
        Run(14f);
        Assert.Equal(505, play.Level.LevelId);
    }

    [Fact]
    public void EmotionStrandsComeOneByOneWithTheirLinesThenTheLevelFalls()
    {
        var play = Play.AtLevel(505);
        var nothing = play.Logic<NothingLogic>();
        // There are thirteen emotion strands, shown one by one. For index i, the sprite is
        // EmotionSprites[i] and the text is line i of level 505. Every later strand's end collider
        // is still disabled, so those strands cannot yet be grabbed.
        for (int i = 0; i < 13; i++)
        {
            var node = nothing.EmotionNodes[i].LastNode.GetComponent<EmotionNode>();
            Assert.Equal(node.EmotionSprites[i], node.SpriteRenderer.sprite);
            Assert.Equal(GameConstant.GetLevelDialogue(505, i), play.Manager.FullScreenDialogueText.text);
            Assert.True(nothing.EmotionNodes.Skip(i + 1).All(n => !n.LastNode.Collider2D.enabled));
            // A short pull, so that the next strand, shown under the fingers, stays.
            play.Pluck(nothing.EmotionNodes[i], distance: 4f);
            // Half a second lets the next strand come up before the following round checks it.
            play.Wait(0.5f);
        }

        Run(4f);
        Assert.Equal(Play.Text("level_dialogue_505_13"), play.Manager.FullScreenDialogueText.text);
        Run(19f);
        Assert.True(play.Level.transform.position.y > 900f);
        Assert.False(play.Level.LevelFinished);
        Run(2f);

        Assert.True(play.Level.LevelFinished);
    }

    [Fact]
    public void GratefulLinesLeadToTheRatePanelThenTheCreditsThenTheMenu()
    {
        var play = Play.AtLevel(1000);
        Run(22f);
        Assert.False(play.Manager.RateGamePanel.Panel.activeSelf);
        Run(2f);
        // The rate panel must appear between 22 s and 24 s into the level.
        Assert.True(play.Manager.RateGamePanel.Panel.activeSelf);

        Assert.True(play.Click("NoButton"));
        Run(1f);
        Assert.True(play.Manager.CreditsPanel.Panel.activeSelf);
        Run(20f);
        Assert.False(play.Level.LevelFinished);
        Run(1.5f);

        // After the rate panel is declined, the credits show within a second. The level finishes
        // between 21 s and 22.5 s after the click, and six seconds later level id 0 is loaded.
        Assert.True(play.Level.LevelFinished);
        Run(6f);
        Assert.Equal(0, play.Level.LevelId);
    }
}
