/*
 * Shows and hides the level selection panel and routes button taps. ShowPanel resets the alpha to
 * zero, fades everything in and passes the saved beaten level to each button. HidePanel fades
 * everything out and sets _closed, which turns later selections and level changes into no-ops
 * until the next ShowPanel. Going to a level quits the current one, hides the panel and starts the
 * level-change coroutine.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;

public class LevelSelectionPanel : MonoBehaviour
{
	public Text LevelTitleText;
	public List<Image> Images;
	public List<Text> Texts;
	public List<LevelSelectionButton> LevelSelectionButtons;
	public GameObject Panel;

	/// <summary>
	/// True from HidePanel until the next ShowPanel; it blocks a second hide and ignores taps
	/// during the fade-out.
	/// </summary>
	bool _closed = false;

	public void ShowPanel()
	{
		// About one show in four calls a method on the singleton returned by a Java class's static
		// getInstance.
		if (Random.value > 0.75f)
		{
			AndroidJavaClass ajc = new AndroidJavaClass("hair.valvarel.com.pluckitplugin.CallToShowAd");
			AndroidJavaObject callToShowADAJO = ajc.CallStatic<AndroidJavaObject>("getInstance");
			callToShowADAJO.Call("ShowInterstialAd");
		}

		LevelTitleText.font = GameplayManager.Instance.LanguageFontMap[AutoLocalization.SingletonScriptableObject<AutoLocalization.LocalizationData>.Entity.CurrentLanguage];
		LevelTitleText.text = string.Empty;
		_closed = false;
		Images.ForEach(image => image.color = new Color(image.color.r,image.color.g,image.color.b,0));
		Texts.ForEach(text => text.color = new Color(text.color.r,text.color.g,text.color.b,0));
		// Defaults to 0 when no level has been beaten, so only ids up to 1 are enabled.
		int newestBeatedLevel = PlayerPrefs.GetInt("LevelBeated",0);
		Images.ForEach(image => image.DOFade(1, 0.5f).SetEase(Ease.InSine));
		Texts.ForEach(text => text.DOFade(1, 0.5f).SetEase(Ease.InSine));
		LevelSelectionButtons.ForEach(b => b.FadeInButton(newestBeatedLevel));
		Panel.SetActive(true);
	}

	public void HidePanel()
	{
		if (_closed)
		{
			return;
		}
		_closed = true;
		Images.ForEach(image => image.DOFade(0, 0.5f).SetEase(Ease.OutSine));
		// Each text's fade completion deactivates Panel; if Texts is empty, Panel stays active.
		Texts.ForEach(text => text.DOFade(0, 0.5f).SetEase(Ease.OutSine).OnComplete(() => {Panel.SetActive(false); }));
		LevelSelectionButtons.ForEach(b => b.FadeOutButton());
	}

	public void OnLevelSelectionButtonClickedOnce(LevelSelectionButton button)
	{
		if (_closed)
		{
			return;
		}
		LevelSelectionButtons.ForEach(b => b.ButtonUnclicked());
		button.ButtonClickOnce();
		if (!GameplayManager.Instance.TrailerMode)
		{
			// The key is built from the id, so level 7 reads "level_cover_word_7".
			LevelTitleText.text = AutoLocalization.SingletonScriptableObject<AutoLocalization.LocalizationData>.Entity.GetLocalizedText("level_cover_word_" + button.LevelId);
		}
	}

	public void GoToLevel(int levelId)
	{
		if (_closed)
		{
			return;
		}

		// No switch is made once the current level has finished.
		if (GameplayManager.Instance.CurrentGameLevel.LevelFinished)
		{
			return;
		}

		GameplayManager.Instance.CurrentGameLevel.QuitLevel();
		GameplayManager.Instance.GameTitleText.text = string.Empty;

		// Hiding first sets _closed, so further taps are ignored while the coroutine runs.
		HidePanel();
		StartCoroutine(GameplayManager.Instance.GoToSpecificLevel(0,levelId,0.3f,false));

	}

   
}
