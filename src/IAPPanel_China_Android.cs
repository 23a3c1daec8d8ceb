/*
 * Runs an animated payment prompt with two payment buttons and a decline button, then hands
 * control back to the current level. ShowPanel zeroes each element's alpha, refreshes fonts and
 * texts through RefreshPanel, and fades the groups in with delays of 0, 0.2 and 0.6 seconds. The
 * purchase handlers and NoLove share two guards, _panelClosed and Purchasing. HidePanel then fades
 * everything out and runs a callback: a purchase continues to PlayPurchaseExtremeLoveEffect and
 * then AfterIAP, while NoLove goes straight to AfterIAP.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class IAPPanel_China_Android : MonoBehaviour
{
	public GameObject Panel;
	public Image BgImage;
	public Image BgImage2;
	public Image AlipayButtonImage;
	public Image WechatpayButtonImage;
	public List<Image> AlipayButtonImages;
	public List<Image> WechatpayButtonImages;
	public List<Image> NoImages;
	public Button AlipayButton;
	public Button WechatpayButton;
	public Button NoLoveButton;
	public Text TextTopTitle;
	public Text AlipayTitle;
	public Text WechatPayTitle;
	public Text NoTitle;
	public GameObject ExtremeLoveParticle;
	public AudioClip PurchaseLoveEffect;
	public AudioClip PurchaseLoveThankYou;
	public Color NonPurchasedColor;
	public bool Purchasing;

	/// <summary>
	/// Set by HidePanel and cleared only when ShowPanel's last fade ends, 0.6 + 0.5 = 1.1 seconds
	/// after it starts. Until then the button handlers return at once and HidePanel does nothing.
	/// The field starts false, so on a first show the buttons respond during the fade-in.
	/// </summary>
	bool _panelClosed;

	void Awake()
	{
		BgImage.color = new Color(BgImage.color.r, BgImage.color.g, BgImage.color.b, 0.0f);
		BgImage2.color = new Color(BgImage2.color.r, BgImage2.color.g, BgImage2.color.b, 0.0f);

		AlipayButtonImages.ForEach(image => image.color = new Color(image.color.r, image.color.g, image.color.b, 0.0f));
		WechatpayButtonImages.ForEach(image => image.color = new Color(image.color.r, image.color.g, image.color.b, 0.0f));
		NoImages.ForEach(image => image.color = new Color(image.color.r, image.color.g, image.color.b, 0.0f));

		AlipayTitle.color = new Color(AlipayTitle.color.r, AlipayTitle.color.g, AlipayTitle.color.b, 0.0f);
		WechatPayTitle.color = new Color(WechatPayTitle.color.r, WechatPayTitle.color.g, WechatPayTitle.color.b, 0.0f);

		Panel.SetActive(false);
	}

	public void RefreshPanel()
	{
		NoLoveButton.enabled = true;

		// Both payment titles always use the ChineseSimp font whatever the current language; only
		// NoTitle follows CurrentLanguage.
		AlipayTitle.font = GameplayManager.Instance.LanguageFontMap[AutoLocalization.AvailableLanguage.ChineseSimp];
		WechatPayTitle.font = GameplayManager.Instance.LanguageFontMap[AutoLocalization.AvailableLanguage.ChineseSimp];

		NoTitle.font = GameplayManager.Instance.LanguageFontMap[AutoLocalization.SingletonScriptableObject<AutoLocalization.LocalizationData>.Entity.CurrentLanguage];
		NoTitle.text = AutoLocalization.SingletonScriptableObject<AutoLocalization.LocalizationData>.Entity.GetLocalizedText("iap_item_zero");

		AlipayButton.enabled = true;
		WechatpayButton.enabled = true;
	}

	public void ShowPanel()
	{
		// Purchasing is cleared only here, so after a purchase the handlers stay blocked until the
		// panel is shown again.
		Purchasing = false;

		// Replaces the clip set on the component every time the panel is shown.
		PurchaseLoveThankYou = AudioManager.Instance.GetLocalizedAudioClip("iap_thankyou");

		TextTopTitle.font = GameplayManager.Instance.LanguageFontMap[AutoLocalization.SingletonScriptableObject<AutoLocalization.LocalizationData>.Entity.CurrentLanguage];
		TextTopTitle.text = AutoLocalization.SingletonScriptableObject<AutoLocalization.LocalizationData>.Entity.GetLocalizedText("support_us");

		TextTopTitle.color = new Color(TextTopTitle.color.r, TextTopTitle.color.g, TextTopTitle.color.b, 0.0f);

		BgImage.color = new Color(BgImage.color.r, BgImage.color.g, BgImage.color.b, 0.0f);
		BgImage2.color = new Color(BgImage2.color.r, BgImage2.color.g, BgImage2.color.b, 0.0f);

		WechatpayButtonImages.ForEach(image => image.color = new Color(image.color.r, image.color.g, image.color.b, 0.0f));
		AlipayButtonImages.ForEach(image => image.color = new Color(image.color.r, image.color.g, image.color.b, 0.0f));
		NoImages.ForEach(image => image.color = new Color(image.color.r, image.color.g, image.color.b, 0.0f));

		AlipayTitle.color = new Color(AlipayTitle.color.r, AlipayTitle.color.g, AlipayTitle.color.b, 0.0f);
		WechatPayTitle.color = new Color(WechatPayTitle.color.r, WechatPayTitle.color.g, WechatPayTitle.color.b, 0.0f);

		RefreshPanel();

		BgImage.DOFade(1.0f, 0.5f).SetEase(Ease.OutQuad);
		BgImage2.DOFade(1.0f, 0.5f).SetEase(Ease.OutQuad);

		TextTopTitle.DOFade(1.0f, 0.5f).SetEase(Ease.OutQuad);

		AlipayButtonImages.ForEach(image => image.DOFade(1.0f, 0.5f).SetEase(Ease.OutQuad));
		AlipayTitle.DOFade(1.0f, 0.5f).SetEase(Ease.OutQuad);

		WechatpayButtonImages.ForEach(image => image.DOFade(1.0f, 0.5f).SetEase(Ease.OutQuad).SetDelay(0.2f));
		WechatPayTitle.DOFade(1.0f, 0.5f).SetEase(Ease.OutQuad).SetDelay(0.2f);

		NoImages.ForEach(image => image.DOFade(1.0f, 0.5f).SetEase(Ease.OutQuad).SetDelay(0.6f));
		NoTitle.DOFade(1.0f, 0.5f).SetEase(Ease.OutQuad).SetDelay(0.6f).OnComplete(() => { _panelClosed = false; });

		Panel.SetActive(true);
	}

	public void HidePanel(System.Action onHidden)
	{
		if (_panelClosed)
		{
			return;
		}

		_panelClosed = true;

		AlipayButton.enabled = false;
		WechatpayButton.enabled = false;
		NoLoveButton.enabled = false;

		BgImage.DOFade(0.0f, 0.5f).SetEase(Ease.InQuad);
		BgImage2.DOFade(0.0f, 0.5f).SetEase(Ease.InQuad);

		TextTopTitle.DOFade(0.0f, 0.5f).SetEase(Ease.InQuad);

		AlipayButtonImages.ForEach(image => image.DOFade(0.0f, 0.5f).SetEase(Ease.InQuad));
		AlipayTitle.DOFade(0.0f, 0.5f).SetEase(Ease.InQuad);

		WechatpayButtonImages.ForEach(image => image.DOFade(0.0f, 0.5f).SetEase(Ease.InQuad).SetDelay(0.2f));
		WechatPayTitle.DOFade(0.0f, 0.5f).SetEase(Ease.InQuad).SetDelay(0.2f);

		NoImages.ForEach(image => image.DOFade(0.0f, 0.5f).SetEase(Ease.InQuad).SetDelay(0.6f));
		NoTitle.DOFade(0.0f, 0.5f).SetEase(Ease.InQuad).SetDelay(0.6f).OnComplete(() =>
		{
			Panel.SetActive(false);

			if (onHidden != null)
			{
				onHidden();
			}
		});
	}

	/// <summary>
	/// The guards run in order: panel hiding, purchase already running, then no network. No network
	/// shows the connect_fail popup and leaves Purchasing false, so the player can tap again.
	/// </summary>
	public void PurchaseAlipay()
	{
		if (_panelClosed)
		{
			return;
		}

		if (Purchasing)
		{
			return;
		}

		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			GameplayManager.Instance.PopupPanel.ShowPanel(AutoLocalization.SingletonScriptableObject<AutoLocalization.LocalizationData>.Entity.GetLocalizedText("connect_fail"), null);
			return;
		}

		Purchasing = true;
		FinishPurchase();
	}

	public void PurchaseWechatPay()
	{
		if (_panelClosed)
		{
			return;
		}

		if (Purchasing)
		{
			return;
		}

		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			GameplayManager.Instance.PopupPanel.ShowPanel(AutoLocalization.SingletonScriptableObject<AutoLocalization.LocalizationData>.Entity.GetLocalizedText("connect_fail"), null);
			return;
		}

		Purchasing = true;
		FinishPurchase();
	}

	public void FinishPurchase()
	{
		HidePanel(() =>
		{
			StartCoroutine(PlayPurchaseExtremeLoveEffect());
		});
	}

	/// <summary>
	/// Starts 0.5 s after the hide fade ends. Turning the particle object off and then on
	/// re-enables it even if an earlier run left it active. The thank-you clip plays 1 s after the
	/// effect sound, and AfterIAP follows 5 s later, 6.5 s in all.
	/// </summary>
	IEnumerator PlayPurchaseExtremeLoveEffect()
	{
		yield return new WaitForSeconds(0.5f);

		ExtremeLoveParticle.SetActive(false);
		ExtremeLoveParticle.SetActive(true);
		AudioManager.Instance.PlaySoundEffect(PurchaseLoveEffect, 0.5f);

		yield return new WaitForSeconds(1.0f);

		AudioManager.Instance.PlaySoundEffect(PurchaseLoveThankYou, 1.0f);

		yield return new WaitForSeconds(5.0f);

		AfterIAP();
	}

	/// <summary>
	/// HappyLogic is checked first, so a level that has it never reaches the level-id 1000 branch.
	/// In the flows shown, the panel is already hidden here and _panelClosed is still true. The
	/// closing HidePanel(null) therefore returns without effect unless ShowPanel has run since.
	/// </summary>
	void AfterIAP()
	{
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

		GameplayManager.Instance.VibrateDeviceMedium();

		HidePanel(() =>
		{
			AfterIAP();
		});
	}
}
