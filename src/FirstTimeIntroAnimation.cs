/*
 * Runs the first-launch intro: RunNormalFlow skips it by snapping objects to their final state,
 * while the intro itself goes StartFirstTimeIntroPart1 (vibration, shaking hand, hair and hand
 * moving in), then PlayRainbowAppearSound and StartFirstTimeIntroPart2 (rainbow grows and fades
 * in), then OnRainbowTouched. The shake tweener and the _rainBowTapped flag carry state from part
 * 1 to the touch handler, which stops the intro sounds, fades in the title and calls
 * IntroLogic.EndTutorial once its burst animation completes.
 */
using DG.Tweening;
using HedgehogTeam.EasyTouch;
using UnityEngine;
using UnityStandardAssets.ImageEffects;


public class FirstTimeIntroAnimation : MonoBehaviour
{
    public AudioSource FadeInRainbow;
    public AudioClip RainbowAppearAudioClip;
    public AudioClip TouchRainbowAudioClip;

    public IntroLogic IntroLogic;
    public Transform HandContainerTransform;
    public Transform HandTransform;
    public Transform HairContainerTransform;
    public GameObject FakeHair1;
    public GameObject FakeHair2;
    public GameObject HandClosed;
    public AudioSource VibrationAudioSource;
    public SpriteRenderer RainbowSprite;
    public GameObject TouchRainbowEffect;
    public SpriteRenderer TouchRainbowEffectSpriteRenderer;

    public QuickTap RainbowQuickTap;
    public QuickTouch RainbowQuickTouch;

    Tweener _shakeHandTweener;

    /// <summary>
    /// Set on the first rainbow touch so that later QuickTap or QuickTouch events are ignored.
    /// </summary>
    bool _rainBowTapped;

    public void RunNormalFlow()
    {
        // Puts the scene straight into the state the intro ends in, with the closed hand shown and
        // the hand container at the same spot part 1 tweens it to.
        HairContainerTransform.gameObject.SetActive(false);
        HandClosed.SetActive(true);
        HandTransform.gameObject.SetActive(false);
        HandContainerTransform.position = new Vector3(-13.2f, -32, 0);
        // Keeps the title's RGB and only sets alpha to 1, making it fully visible without the fade
        // used in the intro.
        GameplayManager.Instance.GameTitleText.color = new Color(GameplayManager.Instance.GameTitleText.color.r, GameplayManager.Instance.GameTitleText.color.g, GameplayManager.Instance.GameTitleText.color.b, 1);
    }

    public void StartFirstTimeIntroPart1(float duration)
    {
        VibrationAudioSource.Play();
        // The fade waits 5 s and lasts duration - 10 s, so it ends 5 s before the moves: with
        // duration 30 it runs from 5 s to 25 s.
        VibrationAudioSource.DOFade(1, duration - 10).SetEase(Ease.InSine).SetDelay(5);
        // The 999 s shake keeps going until OnRainbowTouched kills this tweener.
        _shakeHandTweener = HandTransform.transform.DOShakePosition(999f, 0.5f, 10, 90f, false, false);
        HairContainerTransform.transform.DOMove(new Vector3(-23f, 53.4f, 0), duration).SetEase(Ease.InSine);
        HandContainerTransform.transform.DOMove(new Vector3(-13.2f, -32, 0), duration).SetEase(Ease.InSine);
    }

    public void PlayRainbowAppearSound()
    {
        FadeInRainbow.Play();
        FadeInRainbow.DOFade(1, 5f).SetEase(Ease.InSine);
    }

    public void StartFirstTimeIntroPart2()
    {
        RainbowSprite.transform.DOScale(new Vector3(2.88f, 2.88f, 2.88f), 1.5f).SetEase(Ease.InSine);

        AudioManager.Instance.PlaySoundEffect(RainbowAppearAudioClip);
        // Both gesture components are enabled only after the 1 s fade completes, so the rainbow
        // can't be touched before it is fully visible.
        RainbowSprite.DOFade(1f, 1f).SetEase(Ease.InSine).OnComplete(() =>
        {
            RainbowQuickTap.enabled = true;
            RainbowQuickTouch.enabled = true;
        });
    }


    /// <summary>
    /// Parameterless entry for callers without a gesture; OnRainbowTouched never reads its
    /// argument, so null works.
    /// </summary>
    public void OnRainbowTouchedNS()
    {
        OnRainbowTouched(null);
    }

    public void OnRainbowTouched(Gesture gesture)
    {
        if (_rainBowTapped) return;
        _rainBowTapped = true;
        FadeInRainbow.Stop();
        VibrationAudioSource.Stop();
        _shakeHandTweener.Kill();
        GameplayManager.Instance.VibrateDeviceMedium();
        AudioManager.Instance.PlaySoundEffect(TouchRainbowAudioClip);
        TouchRainbowEffect.SetActive(true);

        HandClosed.SetActive(true);
        HandTransform.gameObject.SetActive(false);
        TouchRainbowEffectSpriteRenderer.DOFade(0, 2.5f).SetEase(Ease.OutCubic).SetDelay(1.5f);

        GameplayManager.Instance.GameTitleText.DOFade(1f, 2f).SetEase(Ease.InSine).SetDelay(0.5f);
        RainbowSprite.DOFade(0, 1f).SetEase(Ease.OutSine);
        // Fade_With_Original is tweened through a getter and setter, easing to 0.5 over 2 s.
        DOTween.To(() => { return GameplayManager.Instance.CameraPaperEffect.Fade_With_Original; },
            x => { GameplayManager.Instance.CameraPaperEffect.Fade_With_Original = x; }, 0.5f, 2).SetEase(Ease.OutCubic);

        // EndTutorial and hiding the fake hairs wait for this 2 s scale to finish, after the title
        // and rainbow fades have started.
        TouchRainbowEffect.transform.DOScale(new Vector3(25f, 25f, 25f), 2).SetEase(Ease.OutCubic).OnComplete(() =>
        {
            IntroLogic.EndTutorial();
            FakeHair1.gameObject.SetActive(false);
            FakeHair2.gameObject.SetActive(false);
        });
    }
}
