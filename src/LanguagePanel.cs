/*
 * Shows a language picker with the device's system language on the top button, then applies the
 * player's choice to the game, the title text and the voice-over setting. ShowPanel resets and
 * reveals the buttons, maps Application.systemLanguage to an AvailableLanguage, swaps that
 * language onto FirstButton and fades in. _active turns true only when the 1-second panel fade
 * completes, so SelectLanguage ignores taps until then. HidePanel clears _active at once and
 * deactivates the panel after its fade-out.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class LanguagePanel : MonoBehaviour
{
	public GameObject Panel;
	public LanguageSelectionButton FirstButton;
	public List<LanguageSelectionButton> LanguageSelectionButtons;
	public Image ImagePanel;

	bool _active;

	public void SelectLanguage(LanguageSelectionButton button)
	{
		if (!_active)
		{
			return;
		}

		GameplayManager.Instance.VibrateDeviceMedium();

		// The branches below read CurrentLanguage after this call, so they act on whatever
		// language SetGameLanguage has left in the asset.
		GameplayManager.Instance.SetGameLanguage((int)button.Language);

		if (GameplayManager.Instance.CurrentGameLevel != null
			&& GameplayManager.Instance.CurrentGameLevel.GetComponent<IntroLogic>() != null)
		{
			GameplayManager.Instance.GameTitleText.font = GameplayManager.Instance.LanguageFontMap[AutoLocalization.SingletonScriptableObject<AutoLocalization.LocalizationData>.Entity.CurrentLanguage];
			GameplayManager.Instance.GameTitleText.text = AutoLocalization.SingletonScriptableObject<AutoLocalization.LocalizationData>.Entity.GetLocalizedText("game_title");
		}

		// Both Chinese variants select PuTongHua voice-over, but only ChineseTrad opens the
		// voice-over panel, with a callback that does nothing. Every other language selects
		// English. The choice is stored as an int under the "VoiceOver" key and saved at once.
		if (AutoLocalization.SingletonScriptableObject<AutoLocalization.LocalizationData>.Entity.CurrentLanguage == AutoLocalization.AvailableLanguage.ChineseTrad)
		{
			GameplayManager.Instance.VoiceOver = GameplayManager.VoiceOverType.PuTongHua;
			PlayerPrefs.SetInt("VoiceOver", (int)GameplayManager.Instance.VoiceOver);
			PlayerPrefs.Save();
			GameplayManager.Instance.ShowVoiceoverPanel(() =>
			{
			});
		}
		else if (AutoLocalization.SingletonScriptableObject<AutoLocalization.LocalizationData>.Entity.CurrentLanguage == AutoLocalization.AvailableLanguage.ChineseSimp)
		{
			GameplayManager.Instance.VoiceOver = GameplayManager.VoiceOverType.PuTongHua;
			PlayerPrefs.SetInt("VoiceOver", (int)GameplayManager.Instance.VoiceOver);
			PlayerPrefs.Save();
		}
		else
		{
			GameplayManager.Instance.VoiceOver = GameplayManager.VoiceOverType.English;
			PlayerPrefs.SetInt("VoiceOver", (int)GameplayManager.Instance.VoiceOver);
			PlayerPrefs.Save();
		}

		GameplayManager.Instance.RefreshHintText();
	}

	public void ShowPanel()
	{
		ImagePanel.color = new Color(ImagePanel.color.r, ImagePanel.color.g, ImagePanel.color.b, 0.0f);

		LanguageSelectionButtons.ForEach(b => b.ResetButton());

		Panel.SetActive(true);

		AutoLocalization.AvailableLanguage prioritisedLanguage;

		// Chinese and ChineseSimplified both map to ChineseSimp. Unlisted system languages,
		// Italian among them, fall to English, so the Italian and ChineseTw values are never
		// prioritised here.
		switch (Application.systemLanguage)
		{
			case SystemLanguage.ChineseTraditional:
				prioritisedLanguage = AutoLocalization.AvailableLanguage.ChineseTrad;
				break;
			case SystemLanguage.ChineseSimplified:
			case SystemLanguage.Chinese:
				prioritisedLanguage = AutoLocalization.AvailableLanguage.ChineseSimp;
				break;
			case SystemLanguage.Japanese:
				prioritisedLanguage = AutoLocalization.AvailableLanguage.Japanese;
				break;
			case SystemLanguage.Korean:
				prioritisedLanguage = AutoLocalization.AvailableLanguage.Korean;
				break;
			case SystemLanguage.French:
				prioritisedLanguage = AutoLocalization.AvailableLanguage.French;
				break;
			case SystemLanguage.Russian:
				prioritisedLanguage = AutoLocalization.AvailableLanguage.Russian;
				break;
			case SystemLanguage.Portuguese:
				prioritisedLanguage = AutoLocalization.AvailableLanguage.Portuguese;
				break;
			case SystemLanguage.Spanish:
				prioritisedLanguage = AutoLocalization.AvailableLanguage.Spanish;
				break;
			case SystemLanguage.German:
				prioritisedLanguage = AutoLocalization.AvailableLanguage.German;
				break;
			case SystemLanguage.Danish:
				prioritisedLanguage = AutoLocalization.AvailableLanguage.Danish;
				break;
			case SystemLanguage.Turkish:
				prioritisedLanguage = AutoLocalization.AvailableLanguage.Turkish;
				break;
			case SystemLanguage.Thai:
				prioritisedLanguage = AutoLocalization.AvailableLanguage.Thai;
				break;
			case SystemLanguage.Vietnamese:
				prioritisedLanguage = AutoLocalization.AvailableLanguage.Vietnamese;
				break;
			case SystemLanguage.Finnish:
				prioritisedLanguage = AutoLocalization.AvailableLanguage.Finnish;
				break;
			case SystemLanguage.Greek:
				prioritisedLanguage = AutoLocalization.AvailableLanguage.Greek;
				break;
			case SystemLanguage.Indonesian:
				prioritisedLanguage = AutoLocalization.AvailableLanguage.Indonesian;
				break;
			case SystemLanguage.Arabic:
				prioritisedLanguage = AutoLocalization.AvailableLanguage.Arabic;
				break;
			case SystemLanguage.Swedish:
				prioritisedLanguage = AutoLocalization.AvailableLanguage.Swedish;
				break;
			case SystemLanguage.Norwegian:
				prioritisedLanguage = AutoLocalization.AvailableLanguage.Norwegian;
				break;
			default:
				prioritisedLanguage = AutoLocalization.AvailableLanguage.English;
				break;
		}

		// First throws InvalidOperationException when no button in the list carries the
		// prioritised language. The list therefore needs a button for every language this switch
		// can return, English included.
		ExchangeButton(FirstButton, LanguageSelectionButtons.First(b => b.Language == prioritisedLanguage));

		ImagePanel.DOFade(1.0f, 1.0f).SetEase(Ease.OutQuad).OnComplete(() => { _active = true; });
		LanguageSelectionButtons.ForEach(b => b.FadeInButton());
	}

	/// <summary>
	/// Swaps only the label text and the Language value, so the prioritised language appears in
	/// FirstButton's place. Passing the same button twice leaves it unchanged.
	/// </summary>
	public void ExchangeButton(LanguageSelectionButton button1, LanguageSelectionButton button2)
	{
		string button1Text = button1.Text.text;
		AutoLocalization.AvailableLanguage button1Language = button1.Language;

		button1.Text.text = button2.Text.text;
		button1.Language = button2.Language;

		button2.Text.text = button1Text;
		button2.Language = button1Language;
	}

	public void HidePanel()
	{
		// Cleared before the fade starts, so taps during the 1-second fade-out are ignored.
		_active = false;

		ImagePanel.DOFade(0.0f, 1.0f).SetEase(Ease.InQuad).OnComplete(() =>
		{
			Panel.SetActive(false);
		});
		LanguageSelectionButtons.ForEach(b => b.FadeOutButton());
	}
}
