/*
 * Runs the scripted moments of several emotion levels: heartbroken, disgusting, lost, fear and
 * lonely. Outside callers reach the public methods when a fur root activates or breaks, or when a
 * power-off button is pressed. Private coroutines then play timed effects and usually end with
 * FinishLevel on the current game level. Each level has its own counter or references. Only the
 * Fear level shares state between methods: StartFear fetches the camera noise filter, and
 * FearFurBrokenFromRoot later disables it, so StartFear must run first.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;

public class SadLogic : MonoBehaviour
{
    /// <summary>
    /// Sky colour the heartbroken background tweens to after the rain ends.
    /// </summary>
    public Color HeartBrokenHappySkyColor;
    public SpriteRenderer HeartBrokenBg;
    public AudioSource RainAudioSource;
    public GameObject HeartBrokenRainbow;
    public GameObject HeartBrokenRain;
    public List<ParticleSystem> HeartBrokenSmallRains;
    /// <summary>
    /// Index of the next heartbroken dialogue, counting 0, 1, 2; at 3 the finale runs instead and
    /// the index is not incremented.
    /// </summary>
    private int _currentDialogue;

    public GameObject DisgustingFinishBg;

    /// <summary>
    /// Number of lost-level roots broken so far; exactly 3 starts the scripted descent of
    /// LostFurLastOne.
    /// </summary>
    private int _lostFurBrokenCount;
    public FurRootNode LostFurLastOne;
    public AudioClip LostFireworkExplode;

    public AudioClip LightOnAudioClip;
    public AudioSource FearWhiteNoise;
    public SpriteRenderer FearBg;
    public SpriteRenderer SkinSprite;
    public MeshRenderer SkinMesh;
    public GameObject RedLights;
    public CameraFilterPack_Noise_TV FearTvEffect;

    public FurRootNode WinFurRootNode;
    public FurRootNode IFurRootNode;
    public FurRootNode MusicFurRootNode;
    public AudioClip IPowerOffAudioClip;
    public AudioClip MusicOffAudioClip;
    public GameObject MusicMessageAnimator;
    public GameObject IMessageAnimator;
    public GameObject WinMessageAnimator;
    /// <summary>
    /// Power-off presses in the lonely level; exactly 3 starts the closing dialogues.
    /// </summary>
    private int _lonelyButtonPressedCount;

    #region HeartBroken Level

    /// <summary>
    /// Each call shows dialogue number _currentDialogue with its voice clip; once three dialogues
    /// have been shown, the call runs the finale instead.
    /// </summary>
    public void StartNextHeartBrokenDialogue(FurRootNode rootNode)
    {
        rootNode.GameObjectParam1.SetActive(true);
        if (_currentDialogue == 3)
        {
            //To final stage
            StartCoroutine(FinishHeartBreak());
        }
        else
        {
            // Key combines level id and dialogue index, e.g. level 5 with index 2 gives
            // "level_dialogue_5_2".
            GameplayManager.Instance.ShowFullScreenDialogue(
                AutoLocalization.SingletonScriptableObject<AutoLocalization.LocalizationData>.Entity.GetLocalizedText(
                    $"level_dialogue_{GameplayManager.Instance.CurrentGameLevel.LevelId}_{_currentDialogue}"));
                    AudioClip audioClip = GameConstant.GetLevelDialogueAudioClip(
                    GameplayManager.Instance.CurrentGameLevel.LevelId,
                    _currentDialogue
                );
                AudioManager.Instance.PlaySoundEffect(audioClip);
            // Incrementing before the fade makes the rain volume 0.1 after the first dialogue, 0.2
            // after the second and 0.3 after the third.
            _currentDialogue++;
            RainAudioSource.DOFade(_currentDialogue * 0.1f, 1f).SetEase(Ease.InSine);
        }
    }

    /// <summary>
    /// Timeline: the rain swells to full volume over 2 s while the small rain emitters ease to zero
    /// over 5 s; the rain fades out from 6 s to 9 s; the sky recolours and the rainbow shows at 11
    /// s; the level finishes at 15 s.
    /// </summary>
    private IEnumerator FinishHeartBreak()
    {
        GameplayManager.Instance.CaptureSharingSreenShoot(5f);
        GameplayManager.Instance.ShowFullScreenDialogue(string.Empty);

        RainAudioSource.DOFade(1f, 2f).SetEase(Ease.InSine);

        HeartBrokenSmallRains.ForEach(p =>
        {
            // The emission module is a struct that forwards property writes to its particle
            // system, so tweening the captured copy changes the real emitter.
            var emission = p.emission;
            DOTween.To(() => { return emission.rateOverTimeMultiplier; }, x => emission.rateOverTimeMultiplier = x,
                0f, 5f).SetEase(Ease.InSine);
        });
        HeartBrokenRain.SetActive(true);
        // The 6 s delay starts this fade after the 2 s swell above, so the two tweens on the same
        // volume don't overlap.
        RainAudioSource.DOFade(0f, 3f).SetEase(Ease.OutSine).SetDelay(6f);

        // 11 s covers the 9 s fade-out plus 2 s of quiet before the sky changes.
        yield return new WaitForSeconds(11f);
        HeartBrokenBg.DOColor(HeartBrokenHappySkyColor, 2f).SetEase(Ease.InSine);
        HeartBrokenRainbow.SetActive(true);
        yield return new WaitForSeconds(4f);
        GameplayManager.Instance.CurrentGameLevel.FinishLevel();
    }

    #endregion

    #region Disgusting level

    public void StartDisgusting()
    {
        GameplayManager.Instance.CameraDisgustingEffect.enabled = true;
        GameplayManager.Instance.CaptureSharingSreenShoot(1f);
    }

    /// <summary>
    /// Reverses StartDisgusting's camera effect and shows the finish background.
    /// </summary>
    public void EndDisgusting()
    {
        DisgustingFinishBg.SetActive(true);
        GameplayManager.Instance.CameraDisgustingEffect.enabled = false;
    }

    #endregion

    #region Lost Level

    public void StartLost()
    {
        GameplayManager.Instance.CurrentGameLevel.ShowMenuDialogueTextOfIndex(0);
    }

    /// <summary>
    /// Uses First() and Last(), so ChildrenNodes must not be empty; both end children need a
    /// LostNode component.
    /// </summary>
    public void LostFurActivate(FurRootNode rootNode)
    {
        rootNode.ChildrenNodes.First().GetComponent<LostNode>().AlignDirection(rootNode.GrowDirection);
        rootNode.ChildrenNodes.Last().GetComponent<LostNode>().AlignDirection(rootNode.GrowDirection);
    }

    /// <summary>
    /// Turns off gravity and sets the root and every child to 100 units/s along GrowDirection, so
    /// the fur flies off in a straight line.
    /// </summary>
    public void LostFurRootBreak(FurRootNode rootNode)
    {
        _lostFurBrokenCount++;
        rootNode.RigidBody2D.gravityScale = 0f;
        rootNode.RigidBody2D.velocity = rootNode.GrowDirection * 100f;
        rootNode.ChildrenNodes.ForEach(c =>
        {
            c.Rigidbody2D.gravityScale = 0f;
            c.Rigidbody2D.velocity = rootNode.GrowDirection * 100f;
        });
        StartCoroutine(LostFurRootBreakHelper());
        // Third break: LostFurLastOne is made unpullable and X-frozen so it can only move
        // vertically, then after 5 s it sinks 30 units over 4 s. On completion it becomes pullable
        // again with Y frozen instead, so it can then move only sideways.
        if (_lostFurBrokenCount == 3)
        {
            GameplayManager.Instance.HideHintText();
            LostFurLastOne.CannotBePulled = true;
            LostFurLastOne.RigidBody2D.constraints =
                RigidbodyConstraints2D.FreezePositionX | RigidbodyConstraints2D.FreezeRotation;
            LostFurLastOne.ChildrenNodes.ForEach(c =>
            {
                c.Rigidbody2D.constraints =
                    RigidbodyConstraints2D.FreezePositionX | RigidbodyConstraints2D.FreezeRotation;
            });
            LostFurLastOne.RigidBody2D
                .DOMove(LostFurLastOne.RigidBody2D.transform.position + new Vector3(0f, -30f, 0f), 4f).SetEase(
                    Ease.InSine).SetDelay(5f).OnComplete(() =>
                {
                    GameplayManager.Instance.CaptureSharingSreenShoot(0.1f);
                    LostFurLastOne.CannotBePulled = false;
                    LostFurLastOne.RigidBody2D.constraints =
                        RigidbodyConstraints2D.FreezePositionY | RigidbodyConstraints2D.FreezeRotation;
                    LostFurLastOne.ChildrenNodes.ForEach(c =>
                    {
                        c.Rigidbody2D.constraints =
                            RigidbodyConstraints2D.FreezePositionY | RigidbodyConstraints2D.FreezeRotation;
                    });
                });
            // Each child has its own rigidbody and gets a matching tween with the same delay and
            // duration. Only the root's OnComplete swaps the constraints for all of them.
            LostFurLastOne.ChildrenNodes.ForEach(c =>
            {
                c.Rigidbody2D.DOMove(c.Rigidbody2D.transform.position + new Vector3(0f, -30f, 0f), 4f)
                    .SetEase(Ease.InSine).SetDelay(5f);
            });
        }
    }

    private IEnumerator LostFurRootBreakHelper()
    {
        yield return new WaitForSeconds(2f);
        GameplayManager.Instance.CurrentGameLevel.ShowMenuDialogueTextOfIndex(1);
    }

    /// <summary>
    /// Twice the earlier speed; the level finishes at once, while the helper plays the firework at
    /// 1.5 s and dialogue 2 at 2.5 s.
    /// </summary>
    public void LostFurRootBreakFinal(FurRootNode rootNode)
    {
        rootNode.RigidBody2D.velocity = rootNode.GrowDirection * 200f;
        rootNode.ChildrenNodes.ForEach(c =>
        {
            c.Rigidbody2D.gravityScale = 0f;
            c.Rigidbody2D.velocity = rootNode.GrowDirection * 200f;
        });
        StartCoroutine(LostFurRootBreakFinalkHelper());
        GameplayManager.Instance.CurrentGameLevel.FinishLevel();
    }

    private IEnumerator LostFurRootBreakFinalkHelper()
    {
        yield return new WaitForSeconds(1.5f);
        AudioManager.Instance.PlaySoundEffect(LostFireworkExplode);
        yield return new WaitForSeconds(1f);
        GameplayManager.Instance.CurrentGameLevel.ShowMenuDialogueTextOfIndex(2);
    }

    #endregion

    #region Fear Level

    public void StartFear()
    {
        // Replaces any inspector value with the filter found on the main camera.
        FearTvEffect = Camera.main.gameObject.GetComponent<CameraFilterPack_Noise_TV>();
        FearTvEffect.enabled = true;
        FearWhiteNoise.Play();
        FearWhiteNoise.DOFade(1f, 1f).SetEase(Ease.InSine);
        GameplayManager.Instance.CaptureSharingSreenShoot(3f);
    }

    /// <summary>
    /// Stops the noise, shows the skin, sets the background to the Sad theme colour, hides the red
    /// lights and turns off each child FearNode's light.
    /// </summary>
    public void FearFurBrokenFromRoot(FurRootNode rootNode)
    {
        FearWhiteNoise.Stop();
        SkinMesh.enabled = true;
        SkinSprite.enabled = true;
        AudioManager.Instance.PlaySoundEffect(LightOnAudioClip);
        FearBg.color = GameConstant.GetThemeBgColor(GameLevel.GameLevelType.Sad);
        RedLights.SetActive(false);
        FearTvEffect.enabled = false;
        rootNode.ChildrenNodes.ForEach(c => { c.GetComponent<FearNode>().LightOff(); });
        StartCoroutine(FinishFear());
    }

    /// <summary>
    /// Waits 1 s, then shows dialogue 0 and finishes the level.
    /// </summary>
    private IEnumerator FinishFear()
    {
        yield return new WaitForSeconds(1f);
        GameplayManager.Instance.CurrentGameLevel.ShowMenuDialogueTextOfIndex(0);
        GameplayManager.Instance.CurrentGameLevel.FinishLevel();
    }

    #endregion

    #region Lonely Level

    public void LonelyFurBreakFromRoot(FurRootNode rootNode)
    {
        // Gravity 3 on the root and every child makes the detached fur fall.
        rootNode.RigidBody2D.gravityScale = 3f;
        rootNode.ChildrenNodes.ForEach(n => { n.Rigidbody2D.gravityScale = 3f; });
    }

    public void LonelyFurActivated(FurRootNode rootNode)
    {
        // With child colliders off, the activated fur no longer collides.
        rootNode.ChildrenNodes.ForEach(c => { c.Collider2D.enabled = false; });
        GameplayManager.Instance.CaptureSharingSreenShoot(2f);
    }

    public void WinShutDown()
    {
        WinMessageAnimator.gameObject.SetActive(false);
    }

    /// <summary>
    /// Counts as one lonely press, like IPowerOff and MusicPowerOff; the Win message is hidden
    /// separately by WinShutDown.
    /// </summary>
    public void WinPowerOff()
    {
        PressLonelyButton();
        WinFurRootNode.BreakFromRoot();
    }

    public void IPowerOff()
    {
        IMessageAnimator.gameObject.SetActive(false);
        GameplayManager.Instance.VibrateDeviceMedium();
        AudioManager.Instance.PlaySoundEffect(IPowerOffAudioClip);
        PressLonelyButton();
        IFurRootNode.BreakFromRoot();
    }

    public void MusicPowerOff()
    {
        MusicMessageAnimator.gameObject.SetActive(false);
        GameplayManager.Instance.VibrateDeviceMedium();
        AudioManager.Instance.PlaySoundEffect(MusicOffAudioClip);
        MusicFurRootNode.BreakFromRoot();
        PressLonelyButton();
    }

    /// <summary>
    /// Any three power-off calls start the dialogues; a fourth or later press does nothing because
    /// the check is ==.
    /// </summary>
    public void PressLonelyButton()
    {
        _lonelyButtonPressedCount++;
        if (_lonelyButtonPressedCount == 3)
        {
            GameplayManager.Instance.HideHintText();
            StartCoroutine(PlayLonelyDialogues());
        }
    }

    /// <summary>
    /// After 3 s it shows dialogues 0 to 4 for 4.5 s each (22.5 s), finishes the level, then clears
    /// the dialogue 2 s later.
    /// </summary>
    private IEnumerator PlayLonelyDialogues()
    {
        yield return new WaitForSeconds(3f);
        for (var i = 0; i < 5; ++i)
        {
            GameplayManager.Instance.ShowFullScreenDialogue(
                AutoLocalization.SingletonScriptableObject<AutoLocalization.LocalizationData>.Entity.GetLocalizedText(
                    $"level_dialogue_{GameplayManager.Instance.CurrentGameLevel.LevelId}_{i}"));
            yield return new WaitForSeconds(4.5f);
        }

        GameplayManager.Instance.CurrentGameLevel.FinishLevel();
        yield return new WaitForSeconds(2f);
        GameplayManager.Instance.ResetFullScreenDialogue();
    }

    #endregion
}
