/*
 * Fades one language button's images and label between transparent and opaque. LanguagePanel calls
 * ResetButton before FadeInButton, so each fade starts from zero alpha.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class LanguageSelectionButton : MonoBehaviour
{
	public List<Image> Images;
	public Text Text;
	public AutoLocalization.AvailableLanguage Language;

	public void ResetButton()
	{
		Images.ForEach(m => m.color = new Color(m.color.r, m.color.g, m.color.b, 0.0f));
		Text.color = new Color(Text.color.r, Text.color.g, Text.color.b, 0.0f);
	}

	public void FadeInButton()
	{
		Images.ForEach(m => m.DOFade(1.0f, 1.0f).SetEase(Ease.OutQuad));
		// The target colour keeps the label's RGB as read when the call starts, so only alpha
		// moves, to 1 over 1 second.
		DOTween.To(() => Text.color, x => Text.color = x, new Color(Text.color.r, Text.color.g, Text.color.b, 1.0f), 1.0f).SetEase(Ease.OutQuad);
	}

	public void FadeOutButton()
	{
		Images.ForEach(m => m.DOFade(0.0f, 1.0f).SetEase(Ease.InQuad));
		DOTween.To(() => Text.color, x => Text.color = x, new Color(Text.color.r, Text.color.g, Text.color.b, 0.0f), 0.0f).SetEase(Ease.InQuad);
	}
}
