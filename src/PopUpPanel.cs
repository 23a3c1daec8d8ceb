/*
 * Shows a timed message over a panel. Awake starts everything transparent and inactive. ShowPanel
 * fades the message and images in over half a second, holds them, then fades them out after a
 * 2.5-second delay. When the message's fade-out ends, the optional callback runs and the panel is
 * deactivated.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;

public class PopUpPanel : MonoBehaviour
{
	public GameObject Panel;
	public List<Image> PopUpImages;

	public Text MessageText;

	void Awake()
	{
		PopUpImages.ForEach(image => image.color = new Color(image.color.r,image.color.g,image.color.b,0));
		MessageText.color = new Color(MessageText.color.r,MessageText.color.g,MessageText.color.b,0);
		MessageText.text = string.Empty;
		Panel.SetActive(false);
	}

	public void ShowPanel(string message,System.Action onHide = null)
	{
		Panel.SetActive(true);
		MessageText.font = GameplayManager.Instance.LanguageFontMap[AutoLocalization.SingletonScriptableObject<AutoLocalization.LocalizationData>.Entity.CurrentLanguage];
		MessageText.text = message;
		PopUpImages.ForEach(image => image.DOFade(1, 0.5f).SetEase(Ease.InSine));
		MessageText.DOFade(1, 0.5f).SetEase(Ease.InSine);
		// The message is fully visible from 0.5 s, starts fading at 2.5 s and is gone at 3.0 s.
		// The callback runs before deactivation, so it still sees the panel active.
		MessageText.DOFade(0, 0.5f).SetEase(Ease.OutSine).SetDelay(2.5f).OnComplete(
			() => 
			{
				if (onHide != null)
				{
					onHide();
				}
				Panel.SetActive(false); 
			});
		// The images use the same delay but no callback, so only the message tween decides when
		// the panel closes.
		PopUpImages.ForEach(image => image.DOFade(0, 0.5f).SetEase(Ease.OutSine).SetDelay(2.5f));
	}
}
