/*
 * Follows story mode through Play. Plucking the menu's play strand finishes the menu level, the
 * level menu is built, and the story enters the next level after a timed wait. Finishing a level
 * saves LevelBeated and NewestLevelPlayed and opens the sharing window, and closing that window
 * moves on. NPBinding.Sharing keeps what was last shared and lets a test close the share sheet
 * with a result.
 */
using System.Linq;
using UnityEngine;
using VoxelBusters.NativePlugins;
using Xunit;

/// <summary>Story mode: the play strand starts it, the level menu scrolls to the level; a finished
/// level saves progress and shows the sharing window, whose closing moves on to the next level.</summary>
public class StoryTests
{
    [Fact]
    public void PluckingThePlayStrandScrollsTheMenuToLevelOneAndStartsIt()
    {
        var play = new Play().ToMenu();
        play.Pluck(play.Logic<IntroLogic>().MenuPlayNode);
        // Plucking the play strand counts as finishing the menu level itself.
        Assert.True(play.Level.LevelFinished);

        play.Wait(3f);
        var menu = play.Manager.LevelMenu;
        // The menu lists every LevelIdMap id but three. 201 is there, while 205 and 305 are not;
        // later tests show those appearing further into the story.
        Assert.Equal(GameConstant.LevelIdMap.Count - 3, menu.LevelMenuItems.Count);
        Assert.Contains(menu.LevelMenuItems, item => item.LevelId == 201);
        Assert.DoesNotContain(menu.LevelMenuItems, item => item.LevelId == 205 || item.LevelId == 305);
        Assert.Equal(0, play.Level.LevelId);

        // After about 10 s in all, level 1 runs in story mode with only it unlocked. The clips
        // take input 1.5 s later.
        play.Wait(7f);
        Assert.Equal(1, play.Level.LevelId);
        Assert.True(play.Level.InStoryMode);
        Assert.True(menu.LevelMenuItems.First(item => item.LevelId == 1).Unlocked);
        Assert.False(menu.LevelMenuItems.First(item => item.LevelId == 2).Unlocked);
        play.Wait(1.5f);
        Assert.True(play.Manager.ClipControl.EnableControl);
    }

    /// <summary>
    /// Shared setup: a new player continues the story to level 1 and plucks every strand.
    /// </summary>
    static Play FinishLevelOne()
    {
        var play = new Play().ToMenu();
        play.ContinueStory();
        foreach (var strand in play.Level.FurRootNodes.ToList()) play.Pluck(strand);
        return play;
    }

    [Fact]
    public void FinishingLevelOneSavesProgressAndTheSharingWindowLeadsToLevelTwo()
    {
        var play = FinishLevelOne();
        Assert.True(play.Level.LevelFinished);
        Assert.Equal(1, play.Saved("LevelBeated"));
        Assert.Equal(1, play.Saved("NewestLevelPlayed"));
        Assert.False(play.Manager.AskBackToMenuButton.activeSelf);

        // Seven seconds after finishing, the sharing window holds a screen-wide screenshot.
        // Closing it leads to level 2 within 12 s.
        play.Wait(7f);
        Assert.True(play.Manager.ScreenshootSpritePanelGameObject.activeSelf);
        Assert.NotNull(play.Level.SharingTexture);
        Assert.Equal(Screen.width, play.Manager.ScreenshootSpriteRenderer.sprite.texture.width);
        Assert.True(play.Manager.ScreenshootButton.interactable);

        Assert.True(play.Click("CloseSharingWindow"));
        play.Wait(12f);
        Assert.Equal(2, play.Level.LevelId);
        Assert.False(play.Manager.ScreenshootSpritePanelGameObject.activeSelf);
    }

    [Fact]
    public void SharingPausesTimeUntilTheShareSheetClosesOncePerWindow()
    {
        var play = FinishLevelOne();
        play.Wait(7f);
        // Sharing freezes time until the share sheet closes with COMPLETED. The shared text
        // carries level 1's cover word, and the image is the level's sharing texture.
        Assert.True(play.Click("ScreenshootButton"));

        Assert.Equal(0f, Time.timeScale);
        Assert.Contains(LocalizationData().GetLocalizedText("level_cover_word_1"), NPBinding.Sharing.LastShared.Text);
        Assert.Same(play.Level.SharingTexture, NPBinding.Sharing.LastShared.Image);
        NPBinding.Sharing.Close(eShareResult.COMPLETED);
        Assert.Equal(1f, Time.timeScale);

        // A second press in the same window starts no share, and the level stays at 1.
        play.Click("ScreenshootButton");
        Assert.Null(NPBinding.Sharing.Pending);
        Assert.Equal(1, play.Level.LevelId);
    }

    [Fact]
    public void ReachingCuriousInStoryModeStepsOnToListen()
    {
        // From progress 405 the story lands on 502 with 501 unlocked, so it steps past 501.
        var play = new Play(levelBeated: 405).ToMenu();
        play.ContinueStory(16f);

        Assert.Equal(502, play.Level.LevelId);
        Assert.True(play.Level.InStoryMode);
        Assert.True(play.Manager.LevelMenu.LevelMenuItems.First(item => item.LevelId == 501).Unlocked);
    }

    [Fact]
    public void FinishingProcrastinationRelabelsItsMenuItemOnTheWayToTheNextLevel()
    {
        var play = new Play(levelBeated: 105).ToMenu();
        play.ContinueStory();
        Assert.Equal(201, play.Level.LevelId);

        // Plucking that strand at node 5 finishes level 201. Once the story moves on, menu item
        // 201 is replaced by 205 and level 202 runs.
        play.Pluck(play.Strand("ProcrastinationStrand"), 5);
        play.WaitForSharingWindow();
        play.Click("CloseSharingWindow");
        play.Wait(14f);

        var ids = play.Manager.LevelMenu.LevelMenuItems.Select(item => item.LevelId).ToList();
        Assert.Contains(205, ids);
        Assert.DoesNotContain(201, ids);
        Assert.Equal(202, play.Level.LevelId);
    }

    [Fact]
    public void ATrailerLevelLeavesTheStoryToResumeAfterTheNewestStoryLevel()
    {
        var play = new Play(levelBeated: 105).ToMenu();
        // Level 106, started from selection, shares text without its cover-word key and closes
        // back to the menu. NewestLevelPlayed stays at 105, so the story resumes at 201.
        play.StartLevel(106);
        play.WaitForSharingWindow(20f);
        Assert.True(play.Click("ScreenshootButton"));
        Assert.DoesNotContain("level_cover_word_106", NPBinding.Sharing.LastShared.Text);
        NPBinding.Sharing.Close(eShareResult.COMPLETED);
        Assert.True(play.Click("CloseSharingWindow"));
        play.Wait(6f);
        Assert.Equal(0, play.Level.LevelId);
        Assert.Equal(105, play.Saved("NewestLevelPlayed"));

        play.ContinueStory();
        Assert.Equal(201, play.Level.LevelId);
    }

    [Fact]
    public void TheStoryReachingLevel305ShowsItsRealWordAndImageOnItsMenuItem()
    {
        // At level 305, the menu item switches to the _real cover word and sprite.
        var play = new Play(levelBeated: 304).ToMenu();
        play.ContinueStory();
        Assert.Equal(305, play.Level.LevelId);
        var item = play.Manager.LevelMenu.LevelMenuItems.First(i => i.LevelId == 305);
        Assert.Equal(Play.Text("level_cover_word_305_real"), item.LevelTitle.text);
        Assert.Equal("emoji_305_real", item.SpriteImageColorAssigner.SpriteRenderer.sprite.name);
    }

    static AutoLocalization.LocalizationData LocalizationData() => AutoLocalization.LocalizationData.Entity;
}
