/*
 * Runs the scripted sequences of several levels, with its public methods as entry points for level
 * starts, fur root breaks and clip touches. Each one answers by changing Rigidbody2D gravity,
 * running DOTween fades and moves, playing audio and showing localized full-screen dialogue. The
 * emotion steps share _currentEmotionDialogueIndex. StartEmotion resets it and EmotionFurBreak
 * advances it, and that index chooses both the next dialogue key and the next node to activate.
 * The longer timed steps run as coroutines that end by calling FinishLevel on the current level.
 * The grateful sequence ends instead on the rate panel, and both continue hooks lead into the
 * credits coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class NothingLogic : MonoBehaviour
{
    public GameObject EggDropEffect;
    public AudioSource EggPop;
    public List<AudioClip> ListenTouchSound;
    public GameObject ListenTouchEffect;

    public AudioSource PeacefulAudioSource;
    public List<SpriteRenderer> PeacefulTreeSpriteRenderers;
    public List<SpriteRenderer> PeacefulSpriteRenderers;
    public List<SpriteRenderer> CloudSpriteRenderers;
    public SpriteRenderer PeacefulCentralTreeSpriteRenderer;

    public List<AudioClip> EmotionNodesAudioClips;

    public List<FurRootNode> EmotionNodes;
    public SpriteRenderer EmotionBg;
    int _currentEmotionDialogueIndex;
    public AudioClip EmotionHitGroundEffect;

    public void StartListen()
    {
        GameplayManager.Instance.CaptureSharingSreenShoot(1.5f);
    }

    public void CuriousRootNodeBreak(FurRootNode rootNode)
    {
        // Reports the "curious" achievement as fully complete; the callback ignores the result.
        Social.ReportProgress("curious", 100, result => { });
        GameplayManager.Instance.CaptureSharingSreenShoot(2.5f);
        EggPop.Play();
        // The fade-out waits for the level's finish delay, then takes 2 seconds.
        EggPop.DOFade(0f, 2f).SetEase(Ease.OutSine).SetDelay(GameplayManager.Instance.CurrentGameLevel.LevelFinishDelayTime);
        // Gravity 10 on the root and on every child makes the whole broken strand drop quickly.
        rootNode.RigidBody2D.gravityScale = 10;
        rootNode.ChildrenNodes.ForEach(n => { n.Rigidbody2D.gravityScale = 10;});
        EggDropEffect.SetActive(true);
    }

    public void ClipEnterListenFur(FurRootNode rootNode, GameObject clipObject)
    {
        AudioManager.Instance.PlaySoundEffect(ListenTouchSound[Random.Range(0, ListenTouchSound.Count)]);

        Instantiate(ListenTouchEffect, clipObject.transform.position, Quaternion.identity);
    }

    public void WeirdFurBreakFromRoot(FurRootNode rootNode)
    {
        GameplayManager.Instance.CaptureSharingSreenShoot(0.8f);

        // Negative gravity on the root and on every child makes the broken fur float upward.
        rootNode.RigidBody2D.gravityScale = -4;
        rootNode.ChildrenNodes.ForEach(c => { c.Rigidbody2D.gravityScale = -4; });
    }

    public void StartPeacefulLogic()
    {
        PeacefulAudioSource.Play();
        PeacefulAudioSource.DOFade(1f, 3f).SetEase(Ease.InSine);

        // Tints every listed sprite toward the theme's background colour over 50 seconds.
        PeacefulSpriteRenderers.ForEach(r => { r.DOColor(GameConstant.ThemeBgColor.Nothing, 50).SetEase(Ease.OutCubic); });

        // The fade starts after 35 seconds and lasts 15, so FinishPeaceFulLogic runs about 50
        // seconds after the start, when the colour tween above also ends.
        PeacefulCentralTreeSpriteRenderer.DOFade(1, 15).SetDelay(35f).SetEase(Ease.InCubic).OnComplete(() =>
        {
            FinishPeaceFulLogic();
        });

        CloudSpriteRenderers.ForEach(s =>
        {
            // Alpha is set to 0 first so each cloud fades in from transparent. The integer
            // Random.Range gives 20 to 29 seconds for the fade and a rightward drift of 15 to 29
            // units over 100 seconds.
            s.color = new Color(s.color.r, s.color.g, s.color.b, 0);
            s.DOFade(1, Random.Range(20, 30)).SetEase(Ease.InSine);
            s.transform.DOBlendableMoveBy(new Vector3(Random.Range(15, 30), 0, 0), 100f).SetEase(Ease.Linear);
        });
    }

    public void FinishPeaceFulLogic()
    {
        PeacefulTreeSpriteRenderers.ForEach(r => { r.DOFade(1, 8f).SetEase(Ease.InSine); });

        GameplayManager.Instance.CurrentGameLevel.ShowMenuDialogueTextOfIndex(0);
        GameplayManager.Instance.CaptureSharingSreenShoot(8f);
        PeacefulAudioSource.DOFade(0f, 2f).SetEase(Ease.OutCubic).SetDelay(8);

        // FinishLevel is called at once, while the 8-second tree fades and the delayed audio fade
        // go on as independent tweens.
        GameplayManager.Instance.CurrentGameLevel.FinishLevel();
    }

    public void StartEmotion()
    {
        _currentEmotionDialogueIndex = 0;

        // The key is built as "level_dialogue_<LevelId>_<index>", so level 3 at index 0 reads
        // "level_dialogue_3_0".
        GameplayManager.Instance.ShowFullScreenDialogue(AutoLocalization.LocalizationData.Entity.GetLocalizedText("level_dialogue_" + GameplayManager.Instance.CurrentGameLevel.LevelId + "_" + _currentEmotionDialogueIndex));

        StartCoroutine(PlayFurAudioDelay());
    }

    IEnumerator PlayFurAudioDelay()
    {
        // The clip index is read after the half-second wait. EmotionNodesAudioClips therefore
        // needs an entry for every index that EmotionFurBreak reaches without falling down.
        yield return new WaitForSeconds(0.5f);
        AudioManager.Instance.PlaySoundEffect(EmotionNodesAudioClips[_currentEmotionDialogueIndex]);
    }

    public void EmotionFurActivated(FurRootNode rootNode)
    {
        // The root's position in EmotionNodes becomes the sprite index; List.IndexOf returns -1
        // for a root that isn't listed.
        rootNode.LastNode.GetComponent<EmotionNode>().ChangeSprite(EmotionNodes.IndexOf(rootNode));
    }

    public void EmotionFurBreak(FurRootNode rootNode)
    {
        rootNode.RigidBody2D.gravityScale = 5;
        rootNode.ChildrenNodes.ForEach(c => { c.Rigidbody2D.gravityScale = 5;});

        // The index advances before the check, so it now names the next node and dialogue line.
        _currentEmotionDialogueIndex++;

        StartCoroutine(EmotionDeativateFurDelay(rootNode));

        // With three nodes, the third break sets the index to 3, and 3 <= 3 starts the fall.
        // Earlier breaks show the next line and activate the next node instead.
        if (EmotionNodes.Count <= _currentEmotionDialogueIndex)
        {
            StartCoroutine(EmotionStartFallDown());
        }
        else
        {
            GameplayManager.Instance.ShowFullScreenDialogue(AutoLocalization.LocalizationData.Entity.GetLocalizedText("level_dialogue_" + GameplayManager.Instance.CurrentGameLevel.LevelId + "_" + _currentEmotionDialogueIndex));
            EmotionNodes[_currentEmotionDialogueIndex].Activate();

            StartCoroutine(PlayFurAudioDelay());
        }
    }

    IEnumerator EmotionDeativateFurDelay(FurRootNode rootNode)
    {
        // Waits 3 seconds so the falling fur stays visible before Deactivate(true).
        yield return new WaitForSeconds(3f);

        rootNode.Deactivate(true);
    }

    IEnumerator EmotionStartFallDown()
    {
        yield return new WaitForSeconds(3f);

        GameplayManager.Instance.ShowFullScreenDialogue(AutoLocalization.LocalizationData.Entity.GetLocalizedText("level_dialogue_" + GameplayManager.Instance.CurrentGameLevel.LevelId + "_" + 13));


        // Moves this object up 1000 units over 5 seconds. When that ends it plays the impact sound
        // and shakes for 2 seconds (strength 5, vibrato 10, randomness 90, fading out).
        transform.DOBlendableMoveBy(new Vector3(0, 1000, 0), 5f).SetEase(Ease.InCubic).OnComplete(() =>
        {
            AudioManager.Instance.PlaySoundEffect(EmotionHitGroundEffect);
            transform.DOShakePosition(2f, 5f, 10, 90, false, true);

            StartCoroutine(EmotionStartFallDownPart2());
        });
    }

    IEnumerator EmotionStartFallDownPart2()
    {
        yield return new WaitForSeconds(0.5f);

        for (int i = 14; i < 18; i++)
        {
            if (i == 14)
            {
                GameplayManager.Instance.CaptureSharingSreenShoot(1.1f);
            }
            GameplayManager.Instance.ShowFullScreenDialogue(AutoLocalization.LocalizationData.Entity.GetLocalizedText("level_dialogue_" + GameplayManager.Instance.CurrentGameLevel.LevelId + "_" + i));

            yield return new WaitForSeconds(3.5f);
        }

        yield return new WaitForSeconds(2);

        GameplayManager.Instance.ResetFullScreenDialogue();

        GameplayManager.Instance.CurrentGameLevel.FinishLevel();
    }

    public void StartGrateful()
    {
        StartCoroutine(StartGratefulHelper());
    }

    IEnumerator StartGratefulHelper()
    {
        yield return new WaitForSeconds(1);
        for (int i = 0; i < 5; i++)
        {
            GameplayManager.Instance.ShowFullScreenDialogue(AutoLocalization.LocalizationData.Entity.GetLocalizedText("level_dialogue_" + GameplayManager.Instance.CurrentGameLevel.LevelId + "_" + i));
            var clip = GameConstant.GetLevelDialogueAudioClip(GameplayManager.Instance.CurrentGameLevel.LevelId, i);
            AudioManager.Instance.PlayDialogue(clip);
            
            yield return new WaitForSeconds(clip.length + 2.5f);
        }

        yield return new WaitForSeconds(1);
        GameplayManager.Instance.ShowFullScreenDialogue(AutoLocalization.LocalizationData.Entity.GetLocalizedText("level_dialogue_" + GameplayManager.Instance.CurrentGameLevel.LevelId + "_" + 5));
        var clip5 = GameConstant.GetLevelDialogueAudioClip(GameplayManager.Instance.CurrentGameLevel.LevelId, 5);
        AudioManager.Instance.PlayDialogue(clip5);

        yield return new WaitForSeconds(4f);

        GameplayManager.Instance.ResetFullScreenDialogue();
        GameplayManager.Instance.RateGamePanel.ShowPanel();
    }

    public void ContinueFromIAPPanel()
    {
        ShowCredits();
    }

    /// <summary>
    /// Both continue hooks share one path into the credits.
    /// </summary>
    public void ContinueFromRateGamePanel()
    {
        ShowCredits();
    }
    public void ShowCredits()
    {
        StartCoroutine(ShowCreditsHelper());
    }

    IEnumerator ShowCreditsHelper()
    {

        // The credits show for 20 seconds, then hide, and after 1 more second the dialogue is
        // cleared and the level finished.
        GameplayManager.Instance.CreditsPanel.ShowPanel(false);

        yield return new WaitForSeconds(20f);

        GameplayManager.Instance.CreditsPanel.HidePanel();

        yield return new WaitForSeconds(1f);

        GameplayManager.Instance.ResetFullScreenDialogue();


        GameplayManager.Instance.CurrentGameLevel.FinishLevel();
    }
}
