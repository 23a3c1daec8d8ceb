/*
 * Runs one level button's two-tap selection. The first tap asks the panel to mark it, which clears
 * the mark on every other button, and a second tap on a marked button opens its level. Fading in
 * resets the mark, fades its images and texts from transparent over half a second, and enables the
 * button only for levels up to one past the newest beaten.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;

public class LevelSelectionButton : MonoBehaviour
{
	public LevelSelectionPanel LevelSelectionPanel;
	public List<Image> Images;
	public List<Text> Texts;

	public int LevelId;

	public bool ClickedOnce = false;
	public GameObject ClickedOnceCover;

	public Button Button;

	public void FadeInButton(int newestBeatedLevel)
	{
		ClickedOnce = false;
		ClickedOnceCover.SetActive(false);

		Images.ForEach(image => image.color = new Color(image.color.r,image.color.g,image.color.b,0));
		Texts.ForEach(text => text.color = new Color(text.color.r,text.color.g,text.color.b,0));

		Images.ForEach(image => image.DOFade(1, 0.5f).SetEase(Ease.InSine));
		Texts.ForEach(text => text.DOFade(1, 0.5f).SetEase(Ease.InSine));
		// With 4 levels beaten, ids up to 5 are clickable.
		Button.interactable = LevelId <= newestBeatedLevel + 1;

	}

	public void FadeOutButton()
	{
		// The cover is hidden but ClickedOnce is kept; FadeInButton clears it on the next show.
		ClickedOnceCover.SetActive(false);

		Images.ForEach(image => image.DOFade(0, 0.5f).SetEase(Ease.OutSine));
		Texts.ForEach(text => text.DOFade(0, 0.5f).SetEase(Ease.OutSine));
	}

	public void ButtonUnclicked()
	{
		ClickedOnceCover.SetActive(false);
		ClickedOnce = false;
	}

	public void ButtonClickOnce()
	{
		ClickedOnceCover.SetActive(true);
		ClickedOnce = true;
	}

	public void OnButtonClicked()
	{
		// The panel ignores both of these calls once it has closed.
		if (ClickedOnce)
		{
			ClickedOnceCover.SetActive(false);
			LevelSelectionPanel.GoToLevel(LevelId);
		} 
		else
		{
			LevelSelectionPanel.OnLevelSelectionButtonClickedOnce(this);
		}
	}
}
