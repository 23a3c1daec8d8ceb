/*
 * Each test drives a Play session forward in game time with Wait and acts through Tap and Click.
 * It then checks panels, colliders, the current language and voice-over, and values read back from
 * saved settings with Saved.
 */
using AutoLocalization;
using Xunit;

/// <summary>Launch: the splash panels fade, language and voice-over are set and the menu (level 0)
/// starts; a returning player gets the audio splash, a first-time player the narrated intro.</summary>
public class LaunchTests
{
    [Fact]
    public void ReturningPlayerGetsTheAudioSplashThenTheMenu()
    {
        var play = new Play();
        play.Wait(1f);
        Assert.True(play.Manager.LaunchPanel.activeSelf);
        Assert.False(play.Manager.BeforeLaunchPanel.activeSelf);

        // The waits add up: at 1 s the launch panel is showing, at 7 s level 0 runs with the audio
        // splash up, and at 10 s the splash is gone and the play node's collider is enabled.
        play.Wait(6f);
        var intro = play.Logic<IntroLogic>();
        Assert.Equal(0, play.Level.LevelId);
        Assert.False(play.Manager.LaunchPanel.activeSelf);
        Assert.True(intro.BestWithAudioPanel.activeSelf);
        Assert.Equal(LocalizationData.Entity.GetLocalizedText("best_with_audio"), intro.BestWithAudioText.text);
        Assert.Equal(AvailableLanguage.ChineseSimp, LocalizationData.Entity.CurrentLanguage);
        Assert.Equal(1, play.Saved("CurrentLanguageSetting"));
        Assert.Equal(GameplayManager.VoiceOverType.PuTongHua, play.Manager.VoiceOver);

        play.Wait(3f);
        Assert.False(intro.BestWithAudioPanel.activeSelf);
        Assert.True(intro.MenuPlayNode.ChildrenNodes[0].Collider2D.enabled);
        // A new player's social and level selection strands stay down.
        Assert.False(intro.SocialRootNode.ChildrenNodes[0].SpriteRenderers[0].enabled);
    }

    [Fact]
    public void ARelaunchRestoresTheSavedLanguageVoiceOverAndVibrationSetting()
    {
        var play = new Play(levelBeated: 1).ToMenu();
        play.Tap(play.Logic<IntroLogic>().LanguageSettingRootNode.LastNode.gameObject);
        play.Wait(1.1f);
        play.Click("Language2");
        play.Click("Cantonese");
        play.Click("VibrationButtonImage");

        // The language, voice-over and vibration choices were all made in the first session, so
        // these assertions only pass if Relaunch brings each of them back.
        play.Relaunch().ToMenu();
        Assert.Equal(0, play.Level.LevelId);
        Assert.Equal(AvailableLanguage.ChineseTrad, LocalizationData.Entity.CurrentLanguage);
        Assert.Equal(GameplayManager.VoiceOverType.Cantonese, play.Manager.VoiceOver);
        Assert.True(play.Manager.CannotVibrate);
    }

    [Fact]
    public void FirstRunPlaysTheNarratedIntroThatEndsWithATapOnTheRainbow()
    {
        var play = new Play(returning: false);
        play.Wait(20f);
        var intro = play.Logic<IntroLogic>();
        var animation = intro.FirstTimeIntroAnimation;
        Assert.False(intro.BestWithAudioPanel.activeSelf);
        Assert.False(animation.RainbowQuickTap.enabled);
        Assert.False(intro.MenuPlayNode.ChildrenNodes[0].Collider2D.enabled);

        // After 50 s in all, the rainbow tap is enabled and PlayedIntro reads -1. Three seconds
        // after the tap it reads 1 and the menu's play collider is on.
        play.Wait(30f);
        Assert.True(animation.RainbowQuickTap.enabled);
        Assert.Equal(-1, play.Saved("PlayedIntro"));

        play.Tap(animation.RainbowSprite.gameObject);
        play.Wait(3f);
        Assert.Equal(1, play.Saved("PlayedIntro"));
        Assert.True(intro.MenuPlayNode.ChildrenNodes[0].Collider2D.enabled);
    }
}
