/*
 * Drives one level entry in a menu: it picks the title text and theme colour from the level id,
 * sizes the title by its length, and matches the title's font and material to the current
 * language. Init and Refresh both rebuild the title, with Init hiding it and Refresh setting its
 * visibility from Unlocked. Levels 102 and 305 get alternate titles depending on the newest level
 * played. The unlock and lock calls change only the title's alpha and the Unlocked flag, either
 * instantly or through a tween, and a trigger contact plays feedback.
 */
using UnityEngine;
using DG.Tweening;

public class LevelMenuItem : MonoBehaviour
{
	public int LevelId;
	public TextMesh LevelTitle;
	public bool Unlocked = false;
	public SpriteImageColorAssigner SpriteImageColorAssigner;
	public GameObject TopGap;

	// Use this for initialization
	public void Init (int newestPlayedLevel)
	{
		// Level 102 shows a row of question marks until the newest played level reaches 102. Level
		// 305 switches to its alternate localized title and a fixed Anger theme once 305 is
		// reached. Every other case takes the cover word and theme for the id.
		if (LevelId == 102 && newestPlayedLevel < 102)
		{
			LevelTitle.text = "?????";
			SpriteImageColorAssigner.ThemeColor = GameConstant.GetLevelNameById(LevelId);
			SpriteImageColorAssigner.AssignColor();
		}
		else if (LevelId == 305 && newestPlayedLevel >= 305)
		{
			LevelTitle.text = AutoLocalization.SingletonScriptableObject<AutoLocalization.LocalizationData>.Entity.GetLocalizedText("level_cover_word_305_real");
			SpriteImageColorAssigner.ThemeColor = GameLevel.GameLevelType.Anger;
			SpriteImageColorAssigner.AssignColor();
		}
		else
		{
			LevelTitle.text = GameConstant.GetLevelCoverWord(LevelId);
			SpriteImageColorAssigner.ThemeColor = GameConstant.GetLevelNameById(LevelId);
			SpriteImageColorAssigner.AssignColor();
		}

		// Shrinks the font by one point per character beyond seven, kept within 30 to 50: a
		// 12-character title gets 45, a 3-character title gets 54 clamped to 50, and a
		// 30-character title gets 27 clamped to 30.
		LevelTitle.fontSize = Mathf.Clamp(50 - (LevelTitle.text.Length - 7), 30, 50);
		// Init leaves the title transparent; Refresh or an unlock call makes it visible.
		LevelTitle.color = new Color(LevelTitle.color.r, LevelTitle.color.g, LevelTitle.color.b,0);
		// The renderer's material is set from the same font, because a TextMesh draws its glyphs
		// from its font's texture and a mismatched material shows the wrong characters.
		LevelTitle.font = GameplayManager.Instance.LanguageFontMap[AutoLocalization.SingletonScriptableObject<AutoLocalization.LocalizationData>.Entity.CurrentLanguage];
		MeshRenderer levelTitleRenderer = LevelTitle.GetComponentInChildren<MeshRenderer>();
		levelTitleRenderer.material = GameplayManager.Instance.LanguageFontMap[AutoLocalization.SingletonScriptableObject<AutoLocalization.LocalizationData>.Entity.CurrentLanguage].material;
	}

	/// <summary>
	/// Swaps the entry to another level with the plain cover word and theme, with no special case
	/// for 102 or 305 and no change to font size or alpha.
	/// </summary>
	public void ChangeItem (int levelId)
	{
		LevelId = levelId;
		LevelTitle.text = GameConstant.GetLevelCoverWord(LevelId);
		LevelTitle.font = GameplayManager.Instance.LanguageFontMap[AutoLocalization.SingletonScriptableObject<AutoLocalization.LocalizationData>.Entity.CurrentLanguage];
		MeshRenderer levelTitleRenderer = LevelTitle.GetComponentInChildren<MeshRenderer>();
		levelTitleRenderer.material = GameplayManager.Instance.LanguageFontMap[AutoLocalization.SingletonScriptableObject<AutoLocalization.LocalizationData>.Entity.CurrentLanguage].material;
		SpriteImageColorAssigner.ThemeColor = GameConstant.GetLevelNameById(LevelId);
		SpriteImageColorAssigner.AssignColor();
	}

	public void SpecialChangeItem(string levelWord,Sprite emojiSprite,Color coverColor)
	{

		// The image, colour and title change only after the fade-out finishes, and the new colour
		// replaces the faded alpha.
		SpriteImageColorAssigner.SpriteRenderer.DOFade(0, 0.5f).SetEase(Ease.OutSine).OnComplete(() => 
		{
			SpriteImageColorAssigner.SpriteRenderer.sprite = emojiSprite;
			SpriteImageColorAssigner.SpriteRenderer.color = coverColor;
			// The font size is not recomputed for the new word here.
			LevelTitle.text = levelWord;
		});
	}

	/// <summary>
	/// Unlike Init, this reads the newest played level from PlayerPrefs (0 when the key is missing)
	/// and leaves the theme colour untouched.
	/// </summary>
	public void Refresh ()
	{
		if (Unlocked) 
		{
			LevelTitle.color = new Color(LevelTitle.color.r,LevelTitle.color.g,LevelTitle.color.b,1);
		} 
		else 
		{
			LevelTitle.color = new Color(LevelTitle.color.r,LevelTitle.color.g,LevelTitle.color.b,0);
		}
		// The plain cover word is set first and then overridden for the two special levels.
		LevelTitle.text = GameConstant.GetLevelCoverWord(LevelId);
		if (LevelId == 305 && PlayerPrefs.GetInt("NewestLevelPlayed") >=305)
		{
			LevelTitle.text = AutoLocalization.SingletonScriptableObject<AutoLocalization.LocalizationData>.Entity.GetLocalizedText("level_cover_word_305_real");
		}
		else if (LevelId == 102 && PlayerPrefs.GetInt("NewestLevelPlayed") <102)
		{
			LevelTitle.text = "?????";
		}
		LevelTitle.fontSize = Mathf.Clamp(50 - (LevelTitle.text.Length - 7), 30, 50);
		LevelTitle.font = GameplayManager.Instance.LanguageFontMap[AutoLocalization.SingletonScriptableObject<AutoLocalization.LocalizationData>.Entity.CurrentLanguage];
		MeshRenderer levelTitleRenderer = LevelTitle.GetComponentInChildren<MeshRenderer>();
		levelTitleRenderer.material = GameplayManager.Instance.LanguageFontMap[AutoLocalization.SingletonScriptableObject<AutoLocalization.LocalizationData>.Entity.CurrentLanguage].material;
	}

	public void UnlockItem()
	{
		if (Unlocked) 
		{
			return;
		}

		// Tweens only the alpha to 1 over two seconds, keeping the RGB captured at call time.
		DOTween.To(()=> LevelTitle.color, x=> LevelTitle.color = x, 
			new Color(LevelTitle.color.r,LevelTitle.color.g,LevelTitle.color.b,1), 2)
			.SetEase(Ease.InSine);
		// Set immediately rather than after the tween, so a repeat call while the title is fading
		// in returns early.
		Unlocked = true;
	}

	public void UnlockItemInstant()
	{

		LevelTitle.color = new Color(LevelTitle.color.r,LevelTitle.color.g,LevelTitle.color.b,1);
		Unlocked = true;
	}

	public void LockItemInstant()
	{
		LevelTitle.color = new Color(LevelTitle.color.r,LevelTitle.color.g,LevelTitle.color.b,0);
		Unlocked = false;
	}

	/// <summary>
	/// Any 2D trigger contact, whatever the collider, vibrates the device and plays the level
	/// menu's transition sound at full volume.
	/// </summary>
	void OnTriggerEnter2D (Collider2D col)
	{
		GameplayManager.Instance.VibrateDeviceLight();
		AudioManager.Instance.PlaySoundEffect(GameplayManager.Instance.LevelMenu.TransitionEffect, 1f);
	}
}
