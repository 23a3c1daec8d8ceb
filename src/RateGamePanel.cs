/*
 * Shows a yes/no rating prompt and hands control back to the current level once it closes.
 * ShowPanel localizes the labels and fades the panel in. RateGame and NoRateGame each fade it out
 * through HidePanel and then reach AfterRateGame. Before that, RateGame stores a rated flag, opens
 * a rating dialog or web page, and later plays a particle with two sounds. _panelClosed ties the
 * paths together: HidePanel sets it so repeat presses are ignored, and only the end of ShowPanel's
 * fade-in clears it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using PaperPlaneTools;
using UnityEngine;
using UnityEngine.UI;
using static AutoLocalization.SingletonScriptableObject<AutoLocalization.LocalizationData>;

public class RateGamePanel : MonoBehaviour {
    public GameObject Panel;

    public Button RateGameButton;
    public Button NoButton;

    public Image BgImage;
    public Image BgImage2;

    public List<Image> RateGameButtonImages;
    public List<Image> NoImages;

    public Text RateGameTitle;
    public Text NoTitle;

    public GameObject RateGameParticle;

    public AudioClip RateGameEffect;
    public AudioClip RateGameThankYou;

    private bool _panelClosed;

    /// <summary>
    /// Everything starts transparent and the panel inactive, so ShowPanel's fades begin from alpha
    /// 0.
    /// </summary>
    private void Awake() {
        BgImage2.color =
            new Color(BgImage2.color.r, BgImage2.color.g, BgImage2.color.b, 0);
        BgImage.color =
            new Color(BgImage.color.r, BgImage.color.g, BgImage.color.b, 0);
        RateGameButtonImages.ForEach(image => {
            image.color = new Color(image.color.r, image.color.g, image.color.b, 0);
        });
        NoImages.ForEach(image => {
            image.color = new Color(image.color.r, image.color.g, image.color.b, 0);
        });
        NoImages.ForEach(image => {
            image.color = new Color(image.color.r, image.color.g, image.color.b, 0);
        });
        NoTitle.color = new Color(NoTitle.color.r, NoTitle.color.g, NoTitle.color.b, 0);
        NoTitle.color = new Color(NoTitle.color.r, NoTitle.color.g, NoTitle.color.b, 0);

        Panel.SetActive(false);
    }

    public void RefreshPanel() {
        RateGameTitle.font = GameplayManager.Instance.LanguageFontMap[
            Entity.CurrentLanguage];
        NoTitle.font = GameplayManager.Instance.LanguageFontMap[
            Entity.CurrentLanguage];

        RateGameTitle.text = Entity.GetLocalizedText("rate_game_yes");
        NoTitle.text = Entity.GetLocalizedText("rate_game_no");
    }

    public void ShowPanel() {
        // The clip is looked up on every show and replaces the inspector clip, so RateGameHelper
        // plays the clip for the current language.
        RateGameThankYou = AudioManager.Instance.GetLocalizedAudioClip("rategame_thankyou");

        RefreshPanel();

        // Alpha is reset on each show, so a reopened panel fades in from fully transparent even
        // after a partial fade.
        RateGameButtonImages.ForEach(image => {
            image.color = new Color(image.color.r, image.color.g, image.color.b, 0);
        });
        NoImages.ForEach(image => {
            image.color = new Color(image.color.r, image.color.g, image.color.b, 0);
        });

        RateGameTitle.color =
            new Color(RateGameTitle.color.r, RateGameTitle.color.g, RateGameTitle.color.b, 0);
        NoTitle.color = new Color(NoTitle.color.r, NoTitle.color.g, NoTitle.color.b, 0);

        // Background and Rate elements take 0.5 s and the No elements start 0.25 s later, so the
        // fade-in ends at 0.75 s.
        BgImage2.DOFade(1, 0.5f).SetEase(Ease.InSine);
        BgImage.DOFade(1, 0.5f).SetEase(Ease.InSine);

        RateGameButtonImages.ForEach(
            image => { image.DOFade(1, 0.5f).SetEase(Ease.InSine); });
        RateGameTitle.DOFade(1, 0.5f).SetEase(Ease.InSine);
        NoImages.ForEach(image => {
            image.DOFade(1, 0.5f).SetEase(Ease.InSine).SetDelay(.25f);
        });
        // Until this last fade ends, the _panelClosed value left true by an earlier HidePanel
        // keeps both handlers inert.
        NoTitle.DOFade(1, 0.5f).SetEase(Ease.InSine).SetDelay(.25f).OnComplete(() => {
            _panelClosed = false;
        });

        RateGameButton.enabled = true;
        NoButton.enabled = true;
        Panel.SetActive(true);
    }

    public void HidePanel(Action onHidden) {
        // A second call before the next show returns at once, so onHidden cannot run twice for one
        // close.
        if (_panelClosed) return;
        _panelClosed = true;

        RateGameButton.enabled = false;
        NoButton.enabled = false;

        // Backgrounds fade over 1 s and the rest over 0.5 s, with No delayed 0.25 s. onHidden
        // fires at 0.75 s, right after the panel is deactivated.
        BgImage2.DOFade(0, 1f).SetEase(Ease.OutSine);
        BgImage.DOFade(0, 1f).SetEase(Ease.OutSine);

        RateGameButtonImages.ForEach(
            image => { image.DOFade(0, 0.5f).SetEase(Ease.OutSine); });
        RateGameTitle.DOFade(0, 0.5f).SetEase(Ease.OutSine);
        NoImages.ForEach(image => {
            image.DOFade(0, 0.5f).SetEase(Ease.OutSine).SetDelay(.25f);
        });
        NoTitle.DOFade(0, 0.5f).SetEase(Ease.OutSine).SetDelay(.25f).OnComplete(() => {
            Panel.SetActive(false);
            if (onHidden != null) onHidden();
        });
    }

    public void RateGame() {
        if (_panelClosed) return;

        // Save writes the flag to disk now rather than waiting for a normal quit.
        PlayerPrefs.SetInt("GameRated", 1);
        PlayerPrefs.Save();

        GameplayManager.Instance.VibrateDeviceMedium();
        // In the mainland China region a web page opens instead of RateBox's localized prompt.
        if (GameplayManager.Instance.IsMainLandChinaRegion()) {
            Application.OpenURL("https://www.weibo.com/0000000000");
        } else {
            RateBox.Instance.Show(Entity.GetLocalizedText("rate_title"),
                Entity.GetLocalizedText("rate_desc"),
                Entity.GetLocalizedText("rate_button_yes"),
                Entity.GetLocalizedText("rate_button_later"), null);
        }

        HidePanel(() => { StartCoroutine(RateGameHelper()); });
    }

    private IEnumerator RateGameHelper() {
        // Toggling the object off and then on restarts the particle even if an earlier run left it
        // active.
        RateGameParticle.SetActive(false);
        RateGameParticle.SetActive(true);
        AudioManager.Instance.PlaySoundEffect(RateGameEffect, 0.4f);
        // The effect plays at 0 s and the thank-you clip at 1 s, and the level resumes at 4 s, all
        // counted from when the panel finishes hiding.
        yield return new WaitForSeconds(1);
        AudioManager.Instance.PlaySoundEffect(RateGameThankYou, 1f);
        yield return new WaitForSeconds(3);

        AfterRateGame();
    }

    public void NoRateGame() {
        if (_panelClosed) return;
        GameplayManager.Instance.VibrateDeviceMedium();
        // Declining skips the particle and sounds and hands control back as soon as the fade-out
        // ends.
        HidePanel(() => { AfterRateGame(); });
    }

    private void AfterRateGame() {
        // Level id 1000 continues through its NothingLogic component, and every other level is
        // finished through HappyLogic.
        if (GameplayManager.Instance.CurrentGameLevel.LevelId == 1000) {
            GameplayManager.Instance.CurrentGameLevel.GetComponent<NothingLogic>()
                .ContinueFromRateGamePanel();
        } else {
            GameplayManager.Instance.CurrentGameLevel.GetComponent<HappyLogic>()
                .FinishLoveLevel();
        }
    }
}
