/*
 * Plays the fun, happy, surprise, kind and love levels through the Play harness and checks what
 * each shows, sounds and ends with. Each test starts a level and fetches its HappyLogic. It then
 * drives fingers with Hold, Pluck or Input.SetFingers, advances time with Wait, and asserts on
 * strands, audio, dialogue text and LevelFinished.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The levels run by HappyLogic, played through the example's scene: fun (3), happy (101),
/// surprise (102), kind (104) and love (105).</summary>
public class LevelsHappyTests
{
    /// <summary>One finger held on a strand's node for a while, then lifted.</summary>
    static void Hold(Play play, FurChildNode node, float seconds)
    {
        // The touch point is computed once from where the node is when the hold begins. It stays
        // down for the whole wait, even if the node moves.
        Input.SetFingers(Play.ScreenPoint(node.transform.position));
        play.Wait(seconds);
        // Clearing the fingers and stepping one more frame lets the release register before the
        // caller's asserts run.
        Input.SetFingers();
        Engine.Step();
    }

    [Fact]
    public void FunGunFiresWhileTouchedAndTwentyShipsDownDropTheGiftOntoTheGround()
    {
        var play = Play.AtLevel(3, 1000);
        var happy = play.Logic<HappyLogic>();
        var strand = play.Strand("FunStrand");
        Assert.NotEmpty(happy.EnemyShips);
        Assert.Equal(0, happy.FunCurrentScore);

        // A finger on the strand keeps the gun firing.
        Input.SetFingers(Play.ScreenPoint(strand.ChildrenNodes[8].transform.position));
        // The loop waits in 0.1 s slices so it stops right after the break, capped at 15 s. If the
        // strand never breaks, the assert below fails instead of the loop hanging.
        for (var t = 0f; t < 15f && !strand.BrokenFromRoot; t += 0.1f) play.Wait(0.1f);
        Input.SetFingers();
        Assert.True(strand.BrokenFromRoot);
        // Right after the break the score reads "1000" but the level is still open. It finishes
        // only within the next five seconds, with the gift's click effect shown.
        Assert.Equal("1000", happy.FunScoreTextMesh.text);
        Assert.False(play.Level.LevelFinished);

        play.Wait(5f);
        Assert.True(play.Level.LevelFinished);
        Assert.True(strand.FirstNode.GetComponentInChildren<FunGift>().ClickEffect.activeSelf);
    }

    [Fact]
    public void HappyPlaysItsMusicAndEachTouchBreaksAStrandAndDropsItsFace()
    {
        var play = Play.AtLevel(101, 1000);
        var happy = play.Logic<HappyLogic>();
        Assert.True(happy.HappyBGM.isPlaying);

        // For each index i, the face colour must match FaceColors[i] and a 0.1 s hold on node 2
        // must break the strand. Its face then becomes a simulated body reparented to the level,
        // and laugh source i must have started.
        for (int i = 0; i < 4; i++)
        {
            var strand = play.Strand("HappyStrand" + i);
            var face = strand.LastNode.GetComponentInChildren<HappyNodeLogic>();
            Assert.Equal(happy.FaceColors[i], face.FaceSpriteRenderer.color);
            Hold(play, strand.ChildrenNodes[2], 0.1f);

            Assert.True(strand.BrokenFromRoot);
            Assert.True(face.Rigidbody2D.simulated && face.CircleCollider2D.enabled);
            Assert.Equal(play.Level.transform, face.transform.parent);
            Assert.True(happy.HappyLaughAudioSources[i].startedAt >= 0f);
        }
        Assert.True(play.Level.LevelFinished);

        // More faces spring up, a pair every quarter second.
        play.Wait(1.1f);
        // The count is the four original faces plus eight new ones. A pair every quarter second
        // over 1.1 s gives four pairs, at 0.25, 0.5, 0.75 and 1.0 s.
        Assert.Equal(4 + 8, play.Level.GetComponentsInChildren<HappyNodeLogic>().Length);
    }

    [Fact]
    public void SurpriseStrandBreakSetsOffThePartyAndUnlocksItsMenuTitle()
    {
        var play = Play.AtLevel(102, 1000);
        var happy = play.Logic<HappyLogic>();

        play.Pluck(play.Strand("SurpriseStrand"));

        Assert.True(happy.SurpriseEffect.activeSelf);
        Assert.False(happy.SurpriseEffect3.activeSelf);
        Assert.True(play.Level.LevelFinished);
        Assert.Equal(Play.Text("level_cover_word_102"), play.Manager.LevelMenu.LevelMenuItems.First(i => i.LevelId == 102).LevelTitle.text);
        play.Wait(2.1f);
        Assert.True(happy.SurpriseEffect2.activeSelf && happy.SurpriseEffect3.activeSelf);
        Assert.Equal(Play.Text("level_dialogue_102_0"), play.Manager.GameLevelTopDialogueText.text);
    }

    [Fact]
    public void KindLiftPulledDownPicksUpTheChickAndSpringingBackSendsItHome()
    {
        var play = Play.AtLevel(104, 1000);
        var happy = play.Logic<HappyLogic>();
        var strand = play.Strand("KindStrand");
        var lift = strand.LastNode.GetComponent<KindLiftLogic>();
        var chick = GameObject.Find("Chick").transform;

        // Pulled down past the chick: the strand stops at the chick's height.
        play.Pluck(strand, 1, 40f, 2f);
        // Despite the long pull, the strand's end stays above y -30 and the lift holds the chick.
        // The level stays open until the lift springs back and carries the chick to
        // ChickFinalDestination.
        Assert.True(strand.LastNode.transform.position.y > -30f);
        Assert.Equal(chick, lift.Chicken);
        Assert.False(play.Level.LevelFinished);

        play.Wait(5f);
        Assert.True(play.Level.LevelFinished);
        Assert.Equal(happy.ChickFinalDestination.position, chick.position);
        Assert.Equal(Play.Text("level_dialogue_104_0"), chick.GetComponentInChildren<TextMesh>().text);
    }

    [Fact]
    public void HoldingTheHeartsEndsLoveThroughItsLinesTheSupportPanelAndTheRatePanel()
    {
        var play = Play.AtLevel(105, 1000);
        var happy = play.Logic<HappyLogic>();
        var strand = play.Strand("HeartStrand");
        HeartNodeLogic Heart(int i) => strand.ChildrenNodes[i].GetComponent<HeartNodeLogic>();
        Assert.Equal(Heart(6), happy.CurrentHeartNodeLogic);

        // Let go halfway: the hearts play back to the last one.
        Hold(play, strand.ChildrenNodes[3], 1.2f);
        // The 1.2 s hold moves the current heart from 6 to 4. Two seconds after release it is back
        // at 6, with heart 5's animation rewound to zero.
        Assert.Equal(Heart(4), happy.CurrentHeartNodeLogic);
        play.Wait(2f);
        Assert.Equal(Heart(6), happy.CurrentHeartNodeLogic);
        Assert.Equal(0f, Heart(5).Animator.normalizedTime);

        Hold(play, strand.ChildrenNodes[3], 3.6f);
        Assert.True(happy.LoveParticle.gameObject.activeSelf);
        play.Wait(2.6f);
        Assert.Equal(Play.Text("level_dialogue_105_0"), play.Manager.FullScreenDialogueText.text);
        play.Wait(16f);
        Assert.Equal(Play.Text("level_dialogue_105_4"), play.Manager.FullScreenDialogueText.text);
        play.Wait(6f);
        Assert.True(play.Manager.IAPPanel_China_Android.Panel.activeSelf);
        Assert.False(play.Level.LevelFinished);

        Assert.True(play.Click("NoLoveButton"));
        play.Wait(2f);
        Assert.Equal(Play.Text("level_dialogue_105_5"), play.Manager.FullScreenDialogueText.text);
        play.Wait(12f);
        Assert.True(play.Manager.RateGamePanel.Panel.activeSelf);
        play.Wait(1f);
        Assert.True(play.Click("NoButton"));
        play.Wait(2f);
        Assert.True(play.Level.LevelFinished);
    }
}
