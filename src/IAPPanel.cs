/*
 * Shows a support panel of offer rows and fades it in and out with DOTween, then hands control
 * back to the current level after a choice. ShowPanel sets every graphic's alpha to zero, calls
 * RefreshPanel for localized text and fonts, and starts fades that are staggered row by row.
 * HidePanel disables the buttons and runs the reverse fades. When the last fade ends it
 * deactivates the panel and invokes its callback. The shared _panelClosed flag turns true when
 * hiding starts and false only when the last show fade completes. The Finish methods hide first,
 * then run an effect coroutine that ends in AfterIAP.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using AutoLocalization;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class IAPPanel : MonoBehaviour
{
    public GameObject Panel;
    public Image BgImage;
    public Image BgImage2;
    public Image ExtremeLoveButtonImage;
    public Image GreatLoveButtonImage;
    public Image GenerousLoveButtonImage;
    public Image WatchAdButtonImage;

    /// <summary>
    /// Each row's graphics are grouped in a list so the whole row can be zeroed and faded as a unit
    /// with one ForEach.
    /// </summary>
    public List<Image> ExtremeLoveImages;
    public List<Image> GreatLoveImages;
    public List<Image> GenerousLoveImages;
    public List<Image> NoImages;
    public List<Image> WatchAdButtonImages;

    public Button ExtremeLoveButton;
    public Button GreatLoveButton;
    public Button GenerousLoveButton;
    public Button NoLoveButton;
    public Button WatchAdButtonButton;
    public Text TextTopTitle;

    public Text ExtremeLoveTitle;
    public Text GreatLoveTitle;
    public Text GenerousLoveTitle;
    public Text NoTitle;
    public Text WatchAdTitle;
    
    public Text ExtremeLovePrice;
    public Text GreatLovePrice;
    public Text GenerousLovePrice;

    public GameObject ExtremeLoveParticle;
    public GameObject GreatLoveParticle;
    public GameObject GenerousLoveParticle;

    public AudioClip PurchaseLoveEffect;
    public AudioClip PurchaseLoveThankYou;

    public Color NonPurchasedColor;
    public Color PurchasedColor;

    /// <summary>
    /// Reset to false by ShowPanel and PurchaseFailed, and checked by the purchase handlers and
    /// NoLove, which return early while it is true.
    /// </summary>
    public bool Purchasing = false;

    /// <summary>
    /// Input gate shared by HidePanel, NoLove and the purchase handlers. It is set true when a hide
    /// starts and stays true until a later ShowPanel's final fade completes, so those methods
    /// ignore input during that whole stretch.
    /// </summary>
    private bool _panelClosed = false;


    void Awake()
    {
        // Only alpha is zeroed and RGB is kept, so the first ShowPanel fade starts from fully
        // transparent with the colours set up in the scene.
        BgImage.color = new Color(BgImage.color.r, BgImage.color.g, BgImage.color.b, 0f);
        BgImage2.color = new Color(BgImage2.color.r, BgImage2.color.g, BgImage2.color.b, 0f);

        ExtremeLoveImages.ForEach(image => image.color = new Color(image.color.r, image.color.g, image.color.b, 0f));

        GreatLoveImages.ForEach(image => image.color = new Color(image.color.r, image.color.g, image.color.b, 0f));

        GenerousLoveImages.ForEach(image => image.color = new Color(image.color.r, image.color.g, image.color.b, 0f));

        NoImages.ForEach(image => image.color = new Color(image.color.r, image.color.g, image.color.b, 0f));

        ExtremeLoveTitle.color = new Color(ExtremeLoveTitle.color.r, ExtremeLoveTitle.color.g, ExtremeLoveTitle.color.b, 0f);
        GreatLoveTitle.color = new Color(GreatLoveTitle.color.r, GreatLoveTitle.color.g, GreatLoveTitle.color.b, 0f);
        GenerousLoveTitle.color = new Color(GenerousLoveTitle.color.r, GenerousLoveTitle.color.g, GenerousLoveTitle.color.b, 0f);
        NoTitle.color = new Color(NoTitle.color.r, NoTitle.color.g, NoTitle.color.b, 0f);

        ExtremeLovePrice.color = new Color(ExtremeLovePrice.color.r, ExtremeLovePrice.color.g, ExtremeLovePrice.color.b, 0f);
        GreatLovePrice.color = new Color(GreatLovePrice.color.r, GreatLovePrice.color.g, GreatLovePrice.color.b, 0f);
        GenerousLovePrice.color = new Color(GenerousLovePrice.color.r, GenerousLovePrice.color.g, GenerousLovePrice.color.b, 0f);


        WatchAdButtonImages.ForEach(image => image.color = new Color(image.color.r, image.color.g, image.color.b, 0f));

        WatchAdTitle.color = new Color(ExtremeLoveTitle.color.r, ExtremeLoveTitle.color.g, ExtremeLoveTitle.color.b, 0f);

        Panel.SetActive(false);
    }

    public void WatchAd()
    {

    }

    public void RefreshPanel()
    {
        NoLoveButton.enabled = true;
        // Every title and price font is looked up with the current language as the key, so text
        // switches font when the language changes.
        ExtremeLoveTitle.font = GameplayManager.Instance.LanguageFontMap[SingletonScriptableObject<LocalizationData>.Entity.CurrentLanguage];
        GreatLoveTitle.font = GameplayManager.Instance.LanguageFontMap[SingletonScriptableObject<LocalizationData>.Entity.CurrentLanguage];
        GenerousLoveTitle.font = GameplayManager.Instance.LanguageFontMap[SingletonScriptableObject<LocalizationData>.Entity.CurrentLanguage];
        NoTitle.font = GameplayManager.Instance.LanguageFontMap[SingletonScriptableObject<LocalizationData>.Entity.CurrentLanguage];

        ExtremeLoveTitle.text = SingletonScriptableObject<LocalizationData>.Entity.GetLocalizedText("iap_item_high");
        GreatLoveTitle.text = SingletonScriptableObject<LocalizationData>.Entity.GetLocalizedText("iap_item_mid");
        GenerousLoveTitle.text = SingletonScriptableObject<LocalizationData>.Entity.GetLocalizedText("iap_item_low");
        NoTitle.text = SingletonScriptableObject<LocalizationData>.Entity.GetLocalizedText("iap_item_zero");

        ExtremeLovePrice.font = GameplayManager.Instance.LanguageFontMap[SingletonScriptableObject<LocalizationData>.Entity.CurrentLanguage];
        GreatLovePrice.font = GameplayManager.Instance.LanguageFontMap[SingletonScriptableObject<LocalizationData>.Entity.CurrentLanguage];
        GenerousLovePrice.font = GameplayManager.Instance.LanguageFontMap[SingletonScriptableObject<LocalizationData>.Entity.CurrentLanguage];

        // The ad button is disabled and its graphics and title are hidden on every refresh,
        // whatever state they were in before.
        WatchAdButtonButton.enabled = false;
        WatchAdButtonImages.ForEach(image => image.gameObject.SetActive(false));
        WatchAdTitle.gameObject.SetActive(false);
        // Prices are cleared to empty on each refresh.
        ExtremeLovePrice.text = string.Empty;
        GreatLovePrice.text = string.Empty;
        GenerousLovePrice.text = string.Empty;
        // Re-enables the Button components that HidePanel disabled, so a reshown panel accepts
        // clicks again. NoLoveButton is re-enabled at the top of this method.
        ExtremeLoveButton.enabled = true;
        GreatLoveButton.enabled = true;
        GenerousLoveButton.enabled = true;
    }

    public void ShowPanel()
    {
        Purchasing = false;
        // Fetched on every show so the thank-you clip matches the language that is current at that
        // moment.
        PurchaseLoveThankYou = AudioManager.Instance.GetLocalizedAudioClip("iap_thankyou");

        TextTopTitle.font = GameplayManager.Instance.LanguageFontMap[SingletonScriptableObject<LocalizationData>.Entity.CurrentLanguage];
        TextTopTitle.text = SingletonScriptableObject<LocalizationData>.Entity.GetLocalizedText("support_us");
        // Awake does not zero this title's alpha, so it is zeroed here before its fade-in.
        TextTopTitle.color = new Color(TextTopTitle.color.r, TextTopTitle.color.g, TextTopTitle.color.b, 0f);

        // Alpha is zeroed again on every show because a previous hide leaves it at zero only if
        // its tweens finished; this gives every fade the same starting point.
        BgImage.color = new Color(BgImage.color.r, BgImage.color.g, BgImage.color.b, 0f);
        BgImage2.color = new Color(BgImage2.color.r, BgImage2.color.g, BgImage2.color.b, 0f);

        ExtremeLoveImages.ForEach(image => image.color = new Color(image.color.r, image.color.g, image.color.b, 0f));

        GreatLoveImages.ForEach(image => image.color = new Color(image.color.r, image.color.g, image.color.b, 0f));

        GenerousLoveImages.ForEach(image => image.color = new Color(image.color.r, image.color.g, image.color.b, 0f));

        NoImages.ForEach(image => image.color = new Color(image.color.r, image.color.g, image.color.b, 0f));

        ExtremeLoveTitle.color = new Color(ExtremeLoveTitle.color.r, ExtremeLoveTitle.color.g, ExtremeLoveTitle.color.b, 0f);
        GreatLoveTitle.color = new Color(GreatLoveTitle.color.r, GreatLoveTitle.color.g, GreatLoveTitle.color.b, 0f);
        GenerousLoveTitle.color = new Color(GenerousLoveTitle.color.r, GenerousLoveTitle.color.g, GenerousLoveTitle.color.b, 0f);
        NoTitle.color = new Color(NoTitle.color.r, NoTitle.color.g, NoTitle.color.b, 0f);

        ExtremeLovePrice.color = new Color(ExtremeLovePrice.color.r, ExtremeLovePrice.color.g, ExtremeLovePrice.color.b, 0f);
        GreatLovePrice.color = new Color(GreatLovePrice.color.r, GreatLovePrice.color.g, GreatLovePrice.color.b, 0f);
        GenerousLovePrice.color = new Color(GenerousLovePrice.color.r, GenerousLovePrice.color.g, GenerousLovePrice.color.b, 0f);

        // Text and fonts are refreshed after alpha is cleared and before the fades start, so new
        // content only becomes visible as it fades in.
        RefreshPanel();

        // Rows start at delays of 0, 0.2, 0.4 and 0.6 seconds and each fade lasts 0.5 seconds, so
        // the full show takes 1.1 seconds. The last row is the final tween to finish.
        BgImage.DOFade(1f, 0.5f).SetEase(Ease.InSine);
        BgImage2.DOFade(1f, 0.5f).SetEase(Ease.InSine);
        TextTopTitle.DOFade(1f, 0.5f).SetEase(Ease.InSine);

        ExtremeLoveImages.ForEach(image => image.DOFade(1f, 0.5f).SetEase(Ease.InSine));
        ExtremeLoveTitle.DOFade(1f, 0.5f).SetEase(Ease.InSine);
        ExtremeLovePrice.DOFade(1f, 0.5f).SetEase(Ease.InSine);

        GreatLoveImages.ForEach(image => image.DOFade(1f, 0.5f).SetEase(Ease.InSine).SetDelay(0.2f));
        GreatLoveTitle.DOFade(1f, 0.5f).SetEase(Ease.InSine).SetDelay(0.2f);
        GreatLovePrice.DOFade(1f, 0.5f).SetEase(Ease.InSine).SetDelay(0.2f);

        GenerousLoveImages.ForEach(image => image.DOFade(1f, 0.5f).SetEase(Ease.InSine).SetDelay(0.4f));
        GenerousLoveTitle.DOFade(1f, 0.5f).SetEase(Ease.InSine).SetDelay(0.4f);
        GenerousLovePrice.DOFade(1f, 0.5f).SetEase(Ease.InSine).SetDelay(0.4f);

        NoImages.ForEach(image => image.DOFade(1f, 0.5f).SetEase(Ease.InSine).SetDelay(0.6f));
        // _panelClosed is cleared only when this last tween completes, at 1.1 s. Until then,
        // clicks on any handler that checks the flag are ignored.
        NoTitle.DOFade(1f, 0.5f).SetEase(Ease.InSine).SetDelay(0.6f).OnComplete(() =>
        {
            _panelClosed = false;
        });

        Panel.SetActive(true);
    }

    public void HidePanel(Action onHidden)
    {
        // While hidden or hiding, repeated calls return at once and their onHidden callback is
        // never invoked.
        if (_panelClosed)
        {
            return;
        }

        _panelClosed = true;

        // Disabling the Button components blocks clicks during the fade-out. The ad button is not
        // touched here.
        ExtremeLoveButton.enabled = false;
        GreatLoveButton.enabled = false;
        GenerousLoveButton.enabled = false;
        NoLoveButton.enabled = false;


        BgImage.DOFade(0f, 0.5f).SetEase(Ease.OutSine);
        BgImage2.DOFade(0f, 0.5f).SetEase(Ease.OutSine);
        TextTopTitle.DOFade(0f, 0.5f).SetEase(Ease.OutSine);

        ExtremeLoveImages.ForEach(image => image.DOFade(0f, 0.5f).SetEase(Ease.OutSine));
        ExtremeLoveTitle.DOFade(0f, 0.5f).SetEase(Ease.OutSine);
        ExtremeLovePrice.DOFade(0f, 0.5f).SetEase(Ease.OutSine);

        GreatLoveImages.ForEach(image => image.DOFade(0f, 0.5f).SetEase(Ease.OutSine).SetDelay(0.2f));
        GreatLoveTitle.DOFade(0f, 0.5f).SetEase(Ease.OutSine).SetDelay(0.2f);
        GreatLovePrice.DOFade(0f, 0.5f).SetEase(Ease.OutSine).SetDelay(0.2f);

        GenerousLoveImages.ForEach(image => image.DOFade(0f, 0.5f).SetEase(Ease.OutSine).SetDelay(0.4f));
        GenerousLoveTitle.DOFade(0f, 0.5f).SetEase(Ease.OutSine).SetDelay(0.4f);
        GenerousLovePrice.DOFade(0f, 0.5f).SetEase(Ease.OutSine).SetDelay(0.4f);

        NoImages.ForEach(image => image.DOFade(0f, 0.5f).SetEase(Ease.OutSine).SetDelay(0.6f));
        // Uses the same 0.2 s stagger as ShowPanel, so this tween ends last at 1.1 s. Only then is
        // the panel deactivated and onHidden invoked, if it is not null.
        NoTitle.DOFade(0f, 0.5f).SetEase(Ease.OutSine).SetDelay(0.6f).OnComplete(() =>
        {
            Panel.SetActive(false);

            if (onHidden != null)
            {
                onHidden();
            }
        });
    }

    public void PurchaseExtremeLove()
    {
        // The handlers share this guard: a closing or closed panel comes first, then a purchase
        // already in progress.
        if (_panelClosed)
        {
            return;
        }

        if (Purchasing)
        {
            return;
        }
    }

    public void PurchaseGenerousLove()
    {
        if (_panelClosed)
        {
            return;
        }

        if (Purchasing)
        {
            return;
        }
    }

    public void PurchaseGreatLove()
    {
        if (_panelClosed)
        {
            return;
        }

        if (Purchasing)
        {
            return;
        }
    }

    /// <summary>
    /// Clears Purchasing so another attempt can pass the handlers' guard, then shows a localized
    /// failure popup through the shared popup panel.
    /// </summary>
    public void PurchaseFailed()
    {
        Purchasing = false;
        GameplayManager.Instance.PopupPanel.ShowPanel(SingletonScriptableObject<LocalizationData>.Entity.GetLocalizedText("purchase_fail"), null);
    }

    /// <summary>
    /// The effect coroutine starts from the hide callback, so it runs only after the fade-out ends
    /// and the panel is deactivated.
    /// </summary>
    public void FinishPurchaseExtremeLove()
    {
        HidePanel(() =>
        {
            StartCoroutine(PlayPurchaseExtremeLoveEffect());
        });
    }

    IEnumerator PlayPurchaseExtremeLoveEffect()
    {
        // Turning the particle object off and on restarts it from the beginning, even if it is
        // still active from an earlier run.
        ExtremeLoveParticle.SetActive(false);
        ExtremeLoveParticle.SetActive(true);
        // The tiers differ only in particle and effect volume: 0.5 here, 0.3 and 0.1 for the
        // others. The thank-you follows 1 s later, and AfterIAP runs 6 s after the start.
        AudioManager.Instance.PlaySoundEffect(PurchaseLoveEffect, 0.5f);
        yield return new WaitForSeconds(1f);
        AudioManager.Instance.PlaySoundEffect(PurchaseLoveThankYou, 1f);
        yield return new WaitForSeconds(5f);
        AfterIAP();
    }

    public void FinishPurchaseGreatLove()
    {
        HidePanel(() =>
        {
            StartCoroutine(PlayPurchaseGreatLoveEffect());
        });
    }

    IEnumerator PlayPurchaseGreatLoveEffect()
    {
        GreatLoveParticle.SetActive(false);
        GreatLoveParticle.SetActive(true);
        // Middle tier at 0.3 volume, with the same 1 s and 5 s waits as the other tiers.
        AudioManager.Instance.PlaySoundEffect(PurchaseLoveEffect, 0.3f);
        yield return new WaitForSeconds(1f);
        AudioManager.Instance.PlaySoundEffect(PurchaseLoveThankYou, 1f);
        yield return new WaitForSeconds(5f);
        AfterIAP();
    }

    public void FinishPurchaseGenerousLove()
    {
        HidePanel(() =>
        {
            StartCoroutine(PlayGenerousGreatLoveEffect());
        });
    }

    IEnumerator PlayGenerousGreatLoveEffect()
    {
        GenerousLoveParticle.SetActive(false);
        GenerousLoveParticle.SetActive(true);
        // Lowest tier at 0.1 volume; the timing matches the other tiers.
        AudioManager.Instance.PlaySoundEffect(PurchaseLoveEffect, 0.1f);
        yield return new WaitForSeconds(1f);
        AudioManager.Instance.PlaySoundEffect(PurchaseLoveThankYou, 1f);
        yield return new WaitForSeconds(5f);
        AfterIAP();
    }

    private void AfterIAP()
    {
        // The current level decides what follows. A level with HappyLogic resumes its dialogue.
        // Otherwise level id 1000 continues through NothingLogic. Any other level gets
        // HidePanel(null).
        if (GameplayManager.Instance.CurrentGameLevel.GetComponent<HappyLogic>() != null)
        {
            GameplayManager.Instance.CurrentGameLevel.GetComponent<HappyLogic>().ShowDialogueSecondPart();
        }
        else if (GameplayManager.Instance.CurrentGameLevel.LevelId == 1000)
        {
            GameplayManager.Instance.CurrentGameLevel.GetComponent<NothingLogic>().ContinueFromIAPPanel();
        }
        else
        {
            // When reached from NoLove or a Finish method, the panel has already begun hiding and
            // _panelClosed is true, so this call returns immediately.
            HidePanel(null);
        }
    }

    public void NoLove()
    {
        if (_panelClosed)
        {
            return;
        }

        if (Purchasing)
        {
            return;
        }

        // Gives haptic feedback, then hides. AfterIAP runs only after the fade-out completes, and
        // this path plays no particle or sound effect.
        GameplayManager.Instance.VibrateDeviceMedium();
        HidePanel(() =>
        {
            AfterIAP();
        });
    }
}
