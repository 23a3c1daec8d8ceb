/*
 * Plays the LazyLogic levels 201 to 205 and checks when each strand resists or gives way, and what
 * the level shows as it ends. The last test starts from the menu with 204 beaten and continues the
 * story. It therefore also covers level 205's sharing window and the hand-off to level 301.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The levels LazyLogic runs (201-205), played through the example's scene.</summary>
public class LevelsLazyTests
{
    [Fact]
    public void ProcrastinationStrandPulledDownSaysItsLineAndTheLevelEndsWithItRooted()
    {
        var play = Play.AtLevel(201);
        var strand = play.Strand("ProcrastinationStrand");

        play.Pluck(strand, 5);
        play.Wait(1f);

        Assert.Equal(Play.Text("level_dialogue_201_0"), strand.LastNode.GetComponent<ProcrastinationLogic>().DialogueTextMesh.text);
        Assert.False(play.Level.LevelFinished);
        play.Wait(3f);
        Assert.True(play.Level.LevelFinished);
        Assert.False(strand.BrokenFromRoot);
    }

    [Fact]
    public void BoringStrandsComeBackUntilTheTenthBreakEndsTheLevel()
    {
        var play = Play.AtLevel(202);
        var contrast = Camera.main.GetComponent<CameraFilterPack_Color_Contrast>();
        Assert.Equal(1.5f, contrast.Contrast);

        // A short pull, so that the copy spawned under the fingers stays.
        play.Pluck(play.Strand("BoringStrand"), distance: 4f);
        play.Wait(1.2f);
        // Contrast starts at 1.5 and must have eased to 1.34, compared to three decimals, 1.2 s
        // after the first break.
        Assert.Equal(1.34f, contrast.Contrast, 3);
        for (int i = 0; i < 9; i++)
        {
            Assert.False(play.Level.LevelFinished);
            // Single fails the test unless exactly one strand is still rooted and not marked
            // ActAsPrefab. Each pluck must therefore leave precisely one new strand to pull.
            play.Pluck(play.Level.GetComponentsInChildren<FurRootNode>().Single(s => !s.BrokenFromRoot && !s.ActAsPrefab), distance: 4f);
        }

        Assert.True(play.Level.LevelFinished);
        // Ten breaks in all: the first pluck plus the nine from the loop.
        Assert.Equal(10, play.Level.GetComponentsInChildren<FurRootNode>().Count(s => s.BrokenFromRoot));
        Assert.Equal(Play.Text("level_dialogue_202_5"), play.Manager.GameLevelTopDialogueText.text);
    }

    [Fact]
    public void RealStrandCanBePulledOnlyOnceTheDecoysFade()
    {
        var play = Play.AtLevel(203);
        var real = play.Strand("RealStrand");
        var decoy = play.Logic<LazyLogic>().DistractionFurLogics[0];

        play.Pluck(real);
        // The first pluck must fail while the decoys are solid. After 4.5 s the first decoy's
        // alpha is down to 0.15 and the same pluck succeeds.
        Assert.False(real.BrokenFromRoot);
        play.Wait(4.5f);
        Assert.Equal(0.15f, decoy.FurSpriteRenderers[0].color.a);
        play.Pluck(real);

        Assert.True(play.Level.LevelFinished);
        Assert.Equal(Play.Text("level_dialogue_203_3"), play.Manager.GameLevelTopDialogueText.text);
    }

    [Fact]
    public void TiredStrandDriftsWithTheBlinksAndItsBreakStartsTheSnoring()
    {
        var play = Play.AtLevel(204);
        var strand = play.Strand("TiredStrand");
        Assert.True(play.Manager.CameraBlinkEffect.enabled);

        play.Wait(3f);
        // After three seconds the blinks have moved the rooted position off x 0, yet a pluck still
        // breaks the strand.
        Assert.NotEqual(0f, strand.RootedPosition.x);
        play.Pluck(strand);

        Assert.True(play.Level.LevelFinished);
        Assert.True(play.Logic<LazyLogic>().SnoozingAudioSource.isPlaying);
    }

    [Fact]
    public void TappedAlarmWakesTheStrandToItsLineAndTheStoryGoesOnAfterTheSharingWindow()
    {
        var play = new Play(levelBeated: 204).ToMenu();
        play.ContinueStory();
        Assert.Equal(205, play.Level.LevelId);
        var lazy = play.Logic<LazyLogic>();

        play.Tap(lazy.Procrastination2Alarm.gameObject);
        Assert.True(lazy.Procrastination2FurAnimator.enabled);
        Assert.True(lazy.Procrastination2AlarmAudioSource.isPlaying);
        // Tapping the alarm starts the animator and the alarm sound. The level is still open at
        // 6.8 s and finished by 7.2 s, which brackets its timer.
        play.Wait(6.8f);
        Assert.False(play.Level.LevelFinished);
        play.Wait(0.4f);

        Assert.True(play.Level.LevelFinished);
        Assert.Equal(Play.Text("level_dialogue_205_0"), play.Strand("SleepyStrand").GetComponent<ProcrastinationLogic>().DialogueTextMesh.text);
        play.Wait(0.6f);
        Assert.False(lazy.Procrastination2AlarmAudioSource.isPlaying);

        play.WaitForSharingWindow();
        Assert.True(play.Click("CloseSharingWindow"));
        // Once the sharing window is closed the story moves on by itself: 14 s later level 301 is
        // running.
        play.Wait(14f);
        Assert.Equal(301, play.Level.LevelId);
    }
}
