/*
 * Runs a social-links panel. ShowPanel hides the Facebook, Twitter and Weibo buttons, sets the
 * localized title and fades every listed image and text in. HidePanel fades them out and
 * deactivates the panel. _closed is set by HidePanel and cleared by ShowPanel, and it makes every
 * button handler return early, so taps during or after the fade-out do nothing. The handlers
 * vibrate the device and either open a service's page or record in PlayerPrefs that the game was
 * rated and show the rating dialog.
 */
using System.Collections.Generic;
using DG.Tweening;
using PaperPlaneTools;
using UnityEngine;
using UnityEngine.UI;
using static AutoLocalization.SingletonScriptableObject<AutoLocalization.LocalizationData>;

public class SocialPanel : MonoBehaviour {
    public GameObject FacebookButton;
    public GameObject WeChatButton;
    public GameObject TwitterButton;
    public GameObject WeiboButton;
    public GameObject Panel;
    public Text GameTitle;

    public List<Image> Images;
    public List<Text> Texts;

    private bool _closed;


    public void ShowPanel() {
        // The WeChat button is left as it is; only these three are forced off on every show.
        FacebookButton.SetActive(false);
        TwitterButton.SetActive(false);
        WeiboButton.SetActive(false);
        _closed = false;
        GameTitle.text = Entity.GetLocalizedText("game_title");
        // Alpha is zeroed first so the 1 s fade-in always starts from transparent.
        Images.ForEach(image => {
            image.color = new Color(image.color.r, image.color.g, image.color.b, 0);
        });
        Texts.ForEach(text => {
            text.color = new Color(text.color.r, text.color.g, text.color.b, 0);
        });
        Images.ForEach(
            image => { image.DOFade(1, 1).SetEase(Ease.InSine); });
        Texts.ForEach(
            text => { text.DOFade(1, 1).SetEase(Ease.InSine); });
        Panel.SetActive(true);
    }

    public void HidePanel() {
        _closed = true;
        Texts.ForEach(
            text => { text.DOFade(0, 0.5f).SetEase(Ease.OutSine); });
        Images.ForEach(image => {
            // The panel is deactivated from each image's completion callback. With several images
            // it is set inactive several times at 0.5 s, and with an empty Images list it stays
            // active.
            image.DOFade(0, 0.5f).SetEase(Ease.OutSine).OnComplete(() => {
                Panel.SetActive(false);
            });
        });
    }

    public void RateGame() {
        if (_closed) return;

        // This is the same stored key that RateGamePanel writes, so either panel marks the game as
        // rated.
        PlayerPrefs.SetInt("GameRated", 1);
        PlayerPrefs.Save();

        GameplayManager.Instance.VibrateDeviceMedium();
        RateBox.Instance.Show(Entity.GetLocalizedText("rate_title"),
            Entity.GetLocalizedText("rate_desc"),
            Entity.GetLocalizedText("rate_button_yes"),
            Entity.GetLocalizedText("rate_button_later"), null);
    }

    public void OpenFacebook() {
        if (_closed) return;
        GameplayManager.Instance.VibrateDeviceMedium();
        // The level clock is read before the deep link is opened. When no more than one second has
        // passed by the check, the web address is opened as well.
        var time = Time.timeSinceLevelLoad;
        Application.OpenURL("fb://profile/000000000000000");
        if (Time.timeSinceLevelLoad - time <= 1) {
            Application.OpenURL(
                "https://www.facebook.com/example-studio/");
        }
    }

    public void OpenDiscord() {
        if (_closed) return;
        GameplayManager.Instance.VibrateDeviceMedium();
        Application.OpenURL("https://discord.gg/example");
    }

    public void OpenStore() {
        if (_closed) return;
        
        PlayerPrefs.SetInt("GameRated", 1);
        PlayerPrefs.Save();

        GameplayManager.Instance.VibrateDeviceMedium();
        RateBox.Instance.Show(Entity.GetLocalizedText("rate_title"),
            Entity.GetLocalizedText("rate_desc"),
            Entity.GetLocalizedText("rate_button_yes"),
            Entity.GetLocalizedText("rate_button_later"), null);
        GameplayManager.Instance.VibrateDeviceMedium();
    }

    public void OpenTwitter() {
        if (_closed) return;
        GameplayManager.Instance.VibrateDeviceMedium();
        var time = Time.timeSinceLevelLoad;
        // Uses the same deep-link-then-web-page pattern as OpenFacebook.
        Application.OpenURL("twitter://user?user_id=000000000000000000");
        if (Time.timeSinceLevelLoad - time <= 1) {
            Application.OpenURL("https://twitter.com/example_studio");
        }
    }

    public void OpenInstagram() {
        if (_closed) return;
        GameplayManager.Instance.VibrateDeviceMedium();
        var time = Time.timeSinceLevelLoad;
        // Uses the same deep-link-then-web-page pattern as OpenFacebook.
        Application.OpenURL("instagram://user?username=examplestudio");
        if (Time.timeSinceLevelLoad - time <= 1) {
            Application.OpenURL("https://www.instagram.com/examplestudio/");
        }
    }

    public void OpenWechat() {
        if (_closed) return;
        Application.OpenURL(
            "https://mp.weixin.qq.com/mp/profile_ext?action=home&__biz=EXAMPLE_BIZ_ID&scene=124#wechat_redirect");
        GameplayManager.Instance.VibrateDeviceMedium();
    }

    public void OpenWeibo() {
        if (_closed) return;
        Application.OpenURL("https://www.weibo.com/0000000000");
        GameplayManager.Instance.VibrateDeviceMedium();
    }

    public void OpenTelegram() {
        if (_closed) return;
        GameplayManager.Instance.VibrateDeviceMedium();
        Application.OpenURL("https://t.me/examplestudio");
    }
}
