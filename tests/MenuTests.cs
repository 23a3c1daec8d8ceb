/*
 * Drives the launched game through Play. Taps on a menu strand's last node open a panel, Click
 * presses a named button that is enabled and interactable, Wait moves the simulated clock, and
 * Saved reads the prefs file. Each test then checks panel visibility, GameplayManager state and
 * what was persisted.
 */
using System.Linq;
using AutoLocalization;
using PaperPlaneTools;
using UnityEngine;
using Xunit;

/// <summary>The menu's panels and the settings: back to menu, level selection, language, social,
/// support, hint, vibration, trailer mode and popup.</summary>
public class MenuTests
{
    [Fact]
    public void BackToMenuAsksAndCancelOrConfirmQuitsToTheMenu()
    {
        var play = new Play().ToMenu();
        var level = play.StartLevel(1);
        Assert.True(play.Manager.AskBackToMenuButton.activeSelf);

        play.Click("AskBackToMenuButton");
        Assert.True(play.Manager.BackToMenuPanel.activeSelf);
        // Cancelling only hides the question panel, and the level keeps running.
        play.Click("NoBackToMenu");
        Assert.False(play.Manager.BackToMenuPanel.activeSelf);

        play.Click("AskBackToMenuButton");
        // Confirming sets QuittedFromLevel but saves no LevelBeated (Saved gives -1 for a missing
        // key). After 3 s, the menu level 0 runs outside story mode.
        play.Click("BackToMenu");
        Assert.True(level.QuittedFromLevel);
        Assert.Equal(-1, play.Saved("LevelBeated"));
        play.Wait(3f);
        Assert.Equal(0, play.Level.LevelId);
        Assert.False(play.Level.InStoryMode);
    }

    [Fact]
    public void LevelSelectionMarksOnFirstTapStartsOnSecondAndLocksLaterLevels()
    {
        // With level 1 beaten, level 2 is open and level 3 has no enabled interactable button, so
        // Click returns false for it.
        var play = new Play(levelBeated: 1).ToMenu();
        play.Tap(play.Logic<IntroLogic>().LevelSelectionRootNode.LastNode.gameObject);
        Assert.True(play.Manager.LevelSelectionPanel.Panel.activeSelf);

        Assert.False(play.Click("Level3"));
        // The first click only marks the level, showing its cover word while level 0 keeps
        // running. The second click starts it.
        Assert.True(play.Click("Level2"));
        Assert.Equal(LocalizationData.Entity.GetLocalizedText("level_cover_word_2"), play.Manager.LevelSelectionPanel.LevelTitleText.text);
        Assert.Equal(0, play.Level.LevelId);
        play.Click("Level2");
        play.Wait(3f);
        Assert.Equal(2, play.Level.LevelId);
        Assert.False(play.Manager.LevelSelectionPanel.Panel.activeSelf);
    }

    [Fact]
    public void TraditionalChineseSwitchesTextsAndFontsAndAsksForTheVoiceOver()
    {
        var play = new Play(levelBeated: 1).ToMenu();
        play.Wait(10f);
        Assert.Equal("两只手指夹着毛慢慢拔下来以继续游戏", play.Manager.LevelHintText.text);
        play.Tap(play.Logic<IntroLogic>().LanguageSettingRootNode.LastNode.gameObject);
        Assert.True(play.Manager.LanguageSettingPanel.Panel.activeSelf);
        play.Wait(1.1f);

        // Language2 selects ChineseTrad and at once swaps the title text, its font and the hint,
        // then opens the voice-over question.
        play.Click("Language2");
        Assert.Equal(AvailableLanguage.ChineseTrad, LocalizationData.Entity.CurrentLanguage);
        Assert.Equal("拔出情緒", play.Manager.GameTitleText.text);
        Assert.Same(play.Manager.TradChineseFont, play.Manager.GameTitleText.font);
        Assert.Equal(LocalizationData.Entity.GetLocalizedText("tip_0"), play.Manager.LevelHintText.text);
        Assert.True(play.Manager.VoiceoverPanel.activeSelf);

        // The PuTongHua choice moves the language on to ChineseTw. The panel is then reopened
        // directly with ShowVoiceoverPanel(null) to try Cantonese, after which the saved setting
        // is 2, the panel is closed and localized intro audio resolves.
        play.Click("PuTongHua");
        Assert.Equal(AvailableLanguage.ChineseTw, LocalizationData.Entity.CurrentLanguage);
        Assert.Equal(GameplayManager.VoiceOverType.PuTongHua, play.Manager.VoiceOver);
        play.Manager.ShowVoiceoverPanel(null);
        play.Click("Cantonese");
        Assert.Equal(GameplayManager.VoiceOverType.Cantonese, play.Manager.VoiceOver);
        Assert.Equal(2, play.Saved("CurrentLanguageSetting"));
        Assert.False(play.Manager.VoiceoverPanel.activeSelf);
        Assert.NotNull(AudioManager.Instance.GetLocalizedAudioClip("Intro_0"));
        play.Wait(1.5f);
        Assert.False(play.Manager.LanguageSettingPanel.Panel.activeSelf);
    }

    [Fact]
    public void SocialLinksOpenAndRatingOpensTheRateBox()
    {
        var play = new Play(levelBeated: 1).ToMenu();
        // OpenedUrls is static and kept across tests, so it is cleared first to count only this
        // test's links.
        Application.OpenedUrls.Clear();
        play.Tap(play.Logic<IntroLogic>().SocialRootNode.LastNode.gameObject);
        Assert.True(play.Manager.SocialPanel.Panel.activeSelf);

        // Facebook has no clickable button here, while WeChat opens a link containing weixin.
        Assert.False(play.Click("FacebookButton"));
        play.Click("WeChatButton");
        Assert.Contains(Application.OpenedUrls, url => url.Contains("weixin"));
        // Rating shows the rate box with the localized title and saves GameRated as 1.
        play.Click("RateGame");
        Assert.Equal(LocalizationData.Entity.GetLocalizedText("rate_title"), RateBox.Instance.Shown.Title);
        Assert.Equal(1, play.Saved("GameRated"));

        play.Click("CloseSocial");
        play.Wait(1f);
        Assert.False(play.Manager.SocialPanel.Panel.activeSelf);
        // With the panel closed, OpenWeibo opens nothing, so the URL count is unchanged.
        var urls = Application.OpenedUrls.Count;
        play.Manager.SocialPanel.OpenWeibo();
        Assert.Equal(urls, Application.OpenedUrls.Count);
    }

    /// <summary>
    /// Shared setup for the support tests: opens the China Android purchase panel from its strand.
    /// After 1.2 s it checks that the menu's play strand cannot be pulled while the panel is open.
    /// </summary>
    static Play SupportPanel()
    {
        var play = new Play(levelBeated: 1).ToMenu();
        play.Tap(play.Logic<IntroLogic>().IapRootNode.LastNode.gameObject);
        Assert.True(play.Manager.IAPPanel_China_Android.Panel.activeSelf);
        play.Wait(1.2f);
        Assert.True(play.Logic<IntroLogic>().MenuPlayNode.CannotBePulled);
        return play;
    }

    [Fact]
    public void SupportPanelPaidThanksAndTheMenuGoesOn()
    {
        var play = SupportPanel();
        // Alipay starts a purchase. Within 8 s it completes, the panel closes, the love particle
        // shows and the play strand is pullable again.
        play.Click("AlipayButton");
        Assert.True(play.Manager.IAPPanel_China_Android.Purchasing);
        play.Wait(8f);
        Assert.False(play.Manager.IAPPanel_China_Android.Panel.activeSelf);
        Assert.True(play.Manager.IAPPanel_China_Android.ExtremeLoveParticle.activeSelf);
        Assert.False(play.Logic<IntroLogic>().MenuPlayNode.CannotBePulled);
    }

    [Fact]
    public void SupportPanelOfflineShowsThePopupAndDeclineCloses()
    {
        var play = SupportPanel();
        // The network is unreachable only for this click and is restored at once, since the
        // setting is static and would otherwise stay unreachable. No purchase starts, and the
        // popup shows connect_fail, then hides itself within 3.5 s.
        Application.internetReachability = NetworkReachability.NotReachable;
        play.Click("WechatpayButton");
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Assert.False(play.Manager.IAPPanel_China_Android.Purchasing);
        Assert.True(play.Manager.PopupPanel.Panel.activeSelf);
        Assert.Equal(LocalizationData.Entity.GetLocalizedText("connect_fail"), play.Manager.PopupPanel.MessageText.text);
        play.Wait(3.5f);
        Assert.False(play.Manager.PopupPanel.Panel.activeSelf);

        // Declining closes the panel without the love particle.
        Assert.True(play.Click("NoLoveButton"));
        play.Wait(1.5f);
        Assert.False(play.Manager.IAPPanel_China_Android.Panel.activeSelf);
        Assert.False(play.Manager.IAPPanel_China_Android.ExtremeLoveParticle.activeSelf);
    }

    [Fact]
    public void LevelHintShowsAfterItsCountdownAndHidesOnFinish()
    {
        var play = new Play().ToMenu();
        play.StartLevel(1);
        // The hint is still empty 8 s into the level and shown by 11 s.
        play.Wait(8f);
        Assert.Equal("", play.Manager.LevelHintText.text);
        play.Wait(3f);
        Assert.Equal("两只手指夹着毛慢慢拔下来", play.Manager.LevelHintText.text);

        // Plucking every strand, over a copy of the list, finishes the level and clears the hint.
        foreach (var strand in play.Level.FurRootNodes.ToList()) play.Pluck(strand);
        Assert.True(play.Level.LevelFinished);
        Assert.Equal("", play.Manager.LevelHintText.text);
    }

    [Fact]
    public void ALevelWithATipOfItsOwnShowsItAfterItsCountdown()
    {
        // Level 204 shows its own tip_204 text on the same countdown.
        var play = Play.AtLevel(204);
        play.Wait(8f);
        Assert.Equal("", play.Manager.LevelHintText.text);
        play.Wait(3f);
        Assert.Equal(LocalizationData.Entity.GetLocalizedText("tip_204"), play.Manager.LevelHintText.text);
    }

    [Fact]
    public void SettingsToggleVibrationAndTrailerMode()
    {
        var play = new Play().ToMenu();
        // Each press flips vibration and saves CannotVibrate as 1 or 0, showing the off sprite
        // while vibration is disabled.
        play.Click("VibrationButtonImage");
        Assert.True(play.Manager.CannotVibrate);
        Assert.Equal(1, play.Saved("CannotVibrate"));
        Assert.Same(play.Manager.VibrationOffSprite, play.Manager.VibrationButtonImage.sprite);
        play.Click("VibrationButtonImage");
        Assert.Equal(0, play.Saved("CannotVibrate"));

        play.Click("TrailerMode");
        Assert.True(play.Manager.TrailerMode);
        Assert.False(play.Manager.GameTitleText.gameObject.activeSelf);
    }
}
