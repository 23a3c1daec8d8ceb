/*
 * Plays the trailer. It applies the current language's font and localized texts, then for each of
 * six fur roots changes the background colour and emotion music, breaks the root and pushes it
 * harder. A seventh root breaks, the title and description appear, the level finishes, and LevelId
 * 107 also fades in the store sprites and date text.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TrailerLogic : MonoBehaviour
{
    /// <summary>
    /// Needs at least seven roots: indices 0–5 are looped and 6 ends the trailer.
    /// </summary>
    public List<FurRootNode> RootNodes;

    public SpriteRenderer BgSpriteRenderer;

    public GameObject GameTitle;

    /// <summary>
    /// Rebuilt in StartTrailer with seven colours; index i+1 is the colour after root i, so the
    /// last loop step lands on white.
    /// </summary>
    public List<Color> BgSpriteColors;

    public Text GameTitleText;
    public Text GameDescriptionText;

    /// <summary>
    /// Needs six clips, one per looped root.
    /// </summary>
    public List<AudioClip> EmotionAudioClips;
    public AudioSource EmotionAudioSource;

    public AudioClip GenericBreakRootAudioClip;
    public AudioClip ShowTitleAudioClip;

    public Text DateText;

    public SpriteRenderer AppStore1;
    public SpriteRenderer AppStore2;

    private GameLevel.GameLevelType _currentGameLevelType;

    public void StartTrailer()
    {
        GameTitleText.font =
            GameplayManager.Instance.LanguageFontMap[AutoLocalization.SingletonScriptableObject<AutoLocalization.LocalizationData>.Entity.CurrentLanguage];
        DateText.text = string.Empty;

        GameTitleText.font =
            GameplayManager.Instance.LanguageFontMap[AutoLocalization.SingletonScriptableObject<AutoLocalization.LocalizationData>.Entity.CurrentLanguage];
        GameDescriptionText.font =
            GameplayManager.Instance.LanguageFontMap[AutoLocalization.SingletonScriptableObject<AutoLocalization.LocalizationData>.Entity.CurrentLanguage];

        GameTitleText.text = AutoLocalization.SingletonScriptableObject<AutoLocalization.LocalizationData>.Entity.GetLocalizedText("game_title");
        GameDescriptionText.text = AutoLocalization.SingletonScriptableObject<AutoLocalization.LocalizationData>.Entity.GetLocalizedText("game_desc");

        // Entry 0 equals the starting background, so the first loop step doesn't visibly change
        // colour.
        this.BgSpriteColors = new List<Color>()
        {
            GameConstant.ThemeBgColor.Nothing,
            GameConstant.ThemeBgColor.Anger,
            GameConstant.ThemeBgColor.Passion,
            GameConstant.ThemeBgColor.Lazy,
            GameConstant.ThemeBgColor.Joyful,
            GameConstant.ThemeBgColor.Sad,
            Color.white
        };

        // Root 0 is activated here and again when the loop starts 2 s later.
        RootNodes[0].Activate();
        BgSpriteRenderer.color = GameConstant.ThemeBgColor.Nothing;
        StartCoroutine(StartTrailerHelper());
    }

    /// <summary>
    /// Each step takes 0.9 s: the root is set colour and activated; at 0.2 s music clip i plays,
    /// the root breaks and is pushed; at 0.9 s the next colour is shown and the root deactivated.
    /// The six steps end 7.4 s in.
    /// </summary>
    private IEnumerator StartTrailerHelper()
    {
        yield return new WaitForSeconds(2f);
        for (var i = 0; i < 6; ++i)
        {
            BgSpriteRenderer.color = BgSpriteColors[i];
            RootNodes[i].Activate();
            yield return new WaitForSeconds(0.2f);
            EmotionAudioSource.Stop();
            EmotionAudioSource.clip = EmotionAudioClips[i];
            EmotionAudioSource.Play();
            RootNodes[i].BreakFromRoot();
            AudioManager.Instance.PlaySoundEffect(GenericBreakRootAudioClip);

            {
                // Extra Force
                if (GameplayManager.Instance.CurrentGameLevel.LevelId != 108)
                {
                    // Added on top of the velocity the break gives: 280 normally, 300 for LevelId
                    // 108.
                    RootNodes[i].RigidBody2D.velocity += RootNodes[i].GrowDirection * 280f;
                    foreach (FurChildNode rp in RootNodes[i].ChildrenNodes)
                    {
                        rp.Rigidbody2D.velocity += RootNodes[i].GrowDirection * 280f;
                    }
                }
                else
                {
                    RootNodes[i].RigidBody2D.velocity += RootNodes[i].GrowDirection * 300f;
                    foreach (FurChildNode rp in RootNodes[i].ChildrenNodes)
                    {
                        rp.Rigidbody2D.velocity += RootNodes[i].GrowDirection * 300f;
                    }
                }
            }

            yield return new WaitForSeconds(0.7f);
            BgSpriteRenderer.color = BgSpriteColors[i + 1];
            RootNodes[i].Deactivate(true);
        }

        EmotionAudioSource.Stop();

        // The extra velocity here is smaller (120 or 140) and is added before BreakFromRoot, the
        // reverse of the loop's order.
        RootNodes[6].Activate();
        yield return new WaitForSeconds(0.2f);
        AudioManager.Instance.PlaySoundEffect(GenericBreakRootAudioClip);

        {
            // Extra Force
            if (GameplayManager.Instance.CurrentGameLevel.LevelId != 108)
            {
                RootNodes[6].RigidBody2D.velocity += RootNodes[6].GrowDirection * 120f;
                foreach (FurChildNode rp in RootNodes[6].ChildrenNodes)
                {
                    rp.Rigidbody2D.velocity += RootNodes[6].GrowDirection * 120f;
                }
            }
            else
            {
                RootNodes[6].RigidBody2D.velocity += RootNodes[6].GrowDirection * 140f;
                foreach (FurChildNode rp in RootNodes[6].ChildrenNodes)
                {
                    rp.Rigidbody2D.velocity += RootNodes[6].GrowDirection * 140f;
                }
            }
        }

        RootNodes[6].BreakFromRoot();

        // The title appears 0.7 s after the last break, the description fades in 1 s later over 2
        // s, and the level finishes 2 s after that.
        yield return new WaitForSeconds(0.7f);
        AudioManager.Instance.PlaySoundEffect(ShowTitleAudioClip);
        GameTitle.SetActive(true);
        yield return new WaitForSeconds(1f);
        GameDescriptionText.DOFade(1f, 2f).SetEase(Ease.InSine);

        yield return new WaitForSeconds(2f);
        GameplayManager.Instance.CurrentGameLevel.FinishLevel();

        // Only LevelId 107 fades in AppStore1, AppStore2 and DateText; DateText was emptied in
        // StartTrailer.
        if (GameplayManager.Instance.CurrentGameLevel.LevelId == 107)
        {
            // Show App Store
            AppStore1.DOFade(1f, 2f).SetEase(Ease.InSine);
            AppStore2.DOFade(1f, 2f).SetEase(Ease.InSine);
            DateText.DOFade(1f, 2f).SetEase(Ease.InSine);
        }
    }
}
