/*
 * Drives one level's lifetime on its GameObject. StartLevel gathers the child FurRootNode
 * components, initializes them, starts the per-level logic component chosen by LevelId and
 * schedules a hint. CheckLevelFinished, or a direct FinishLevel call, then ends the level once.
 * FinishLevel runs per-level cleanup, sends analytics, raises the saved progress keys, deactivates
 * the fur and asks GameplayManager to move on, while QuitLevel marks the level finished without
 * saving. Dialogue lines and voice clips come from GameConstant keys through a running index, and
 * GameplayManager.Instance must exist before Awake runs.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Events;

public class GameLevel : MonoBehaviour
{
    /// <summary>
    /// Theme of a level, derived from its id by GameConstant.GetLevelNameById; None is what ids
    /// outside every band map to.
    /// </summary>
    public enum GameLevelType
    {
        None,
        Intro,
        Passion,
        Laziness,
        Joyful,
        Anger,
        Sad,
        Nothing,
        Grateful,
    }

    /// <summary>
    /// A concrete subclass of the generic UnityEvent, so Unity can serialize it and show its
    /// two-argument listeners in the Inspector. Listeners receive the break order index and the
    /// node.
    /// </summary>
    [System.Serializable]
    public class OnFurBreakFromRoot : UnityEvent<int, FurRootNode> { }

    public bool IsNSVersion;
    public List<AudioClip> PreloadAudioClips;
    // reference
    public Skin Skin;
    public GameObject FurBreakFromRootEffect;
    public bool Initialized;

    public List<FurRootNode> FurRootNodes;
    public int LevelId;
    public OnFurBreakFromRoot OnFurBreakFromRootCallback;
    public bool UseHint;
    public bool UseDefaultHint;
    public float HintCountDownTime;
    /// <summary>
    /// Count of roots broken so far. It starts at 0, so the first break is reported as index 0.
    /// </summary>
    int _currentBreakRootIndex;
    public bool InStoryMode = false;
    public Texture2D SharingTexture;
    public bool _screenShootcaptured;
    /// <summary>
    /// Runs at most once per level instance. The coroutine is started on GameplayManager, so it
    /// keeps running if this level object is disabled or destroyed.
    /// </summary>
    public void CaptureSharingSreenShoot()
    {
        if (_screenShootcaptured)
        {
            return;
        }
        _screenShootcaptured = true;
        GameplayManager.Instance.StartCoroutine(GameplayManager.Instance.CaptureScreenShootHelper());
    }

    /// <summary>
    /// Reports a root break with its order index, then counts it whether or not anyone listens, so
    /// the numbering always matches the real break order.
    /// </summary>
    public void TriggerOnFurBreakFromRoot(FurRootNode rootNode)
    {
        if (OnFurBreakFromRootCallback != null)
        {
            OnFurBreakFromRootCallback.Invoke(_currentBreakRootIndex, rootNode);
        }

        _currentBreakRootIndex++;
    }

    #region Level Dialogue
    public TextMesh LevelDialogueTextMesh;
    /// <summary>
    /// Index of the next line to show; only ShowNextMenuDialogueText moves it.
    /// </summary>
    int _currentMenuDialogueIndex;

    public float ShowNextMenuDialogueText()
    {
        var text = GameConstant.GetLevelDialogue(LevelId, _currentMenuDialogueIndex);
        if (text == "ERROR")
            return 0;
        GameplayManager.Instance.GameLevelTopDialogueText.text = text;

        AudioClip dialogAudioClip = GameConstant.GetLevelDialogueAudioClip(LevelId, _currentMenuDialogueIndex);

        _currentMenuDialogueIndex++;
        if (dialogAudioClip != null)
        {
            // Stopping first cuts off a line that is still playing, so a new line does not overlap
            // the previous one.
            GameplayManager.Instance.DialoguAudioSource.Stop();
            GameplayManager.Instance.DialoguAudioSource.clip = dialogAudioClip;
            GameplayManager.Instance.DialoguAudioSource.Play();
        }

        if (dialogAudioClip == null)
        {
            return 1f;
        }
        else
        {
            return dialogAudioClip.length;
        }
    }

    /// <summary>
    /// Shows a chosen line without moving the sequential index, so ShowNextMenuDialogueText
    /// continues where it was. It uses the same duration rule.
    /// </summary>
    public float ShowMenuDialogueTextOfIndex(int index)
    {
        GameplayManager.Instance.GameLevelTopDialogueText.text = GameConstant.GetLevelDialogue(LevelId, index);
        AudioClip dialogAudioClip = GameConstant.GetLevelDialogueAudioClip(LevelId, index);
        if (dialogAudioClip != null)
        {
            GameplayManager.Instance.DialoguAudioSource.Stop();
            GameplayManager.Instance.DialoguAudioSource.clip = dialogAudioClip;
            GameplayManager.Instance.DialoguAudioSource.Play();
        }

        if (dialogAudioClip == null)
        {
            return 1f;
        }
        else
        {
            return dialogAudioClip.length;
        }
    }

    /// <summary>
    /// Releases the audio data loaded in Awake; the clip references stay in the list.
    /// </summary>
    void OnDestroy()
    {
        PreloadAudioClips.ForEach(clip =>
        {
            clip.UnloadAudioData();
        });
    }

    /// <summary>
    /// Sets the top dialogue font for the current language before any line is shown. It then loads
    /// the preload clips' audio data and blanks both dialogue texts, so nothing from a previous
    /// level remains.
    /// </summary>
    void Awake()
    {
        GameplayManager.Instance.GameLevelTopDialogueText.font = GameplayManager.Instance.LanguageFontMap[AutoLocalization.LocalizationData.Entity.CurrentLanguage];

        PreloadAudioClips.ForEach(clip =>
        {
            clip.LoadAudioData();
        });

        GameplayManager.Instance.GameLevelTopDialogueText.text = string.Empty;
        LevelDialogueTextMesh.text = string.Empty;
    }
    #endregion

    public void CleanLevelDialogueText()
    {
        LevelDialogueTextMesh.text = string.Empty;
        GameplayManager.Instance.GameLevelTopDialogueText.text = string.Empty;
    }

    /// <summary>
    /// Time.time when StartLevel ran; FinishLevel reports elapsed time from it.
    /// </summary>
    float _levelStartTime;
    public bool ShouldShowHint = false;
    public float LevelFinishDelayTime;

    /// <summary>
    /// Order matters here. The hint state is reset first, then fur nodes are collected and
    /// initialized before the switch starts the level logic. firstTimeStartLevel reaches only
    /// IntroLogic.
    /// </summary>
    public void StartLevel(bool firstTimeStartLevel)
    {
        GameplayManager.Instance.HideHintText();
        ShouldShowHint = true;

        // gameLevel start logic
        _levelStartTime = Time.time;

        if (GameplayManager.Instance.TrailerMode)
        {
            // Shows the fake skin only in landscape, and only for levels other than the trailer
            // ids 106 to 108.
            GameplayManager.Instance.TrailerFakeSkinGameObject.SetActive(LevelId != 106 && LevelId != 107 && LevelId != 108 && (Screen.orientation == ScreenOrientation.Landscape || Screen.orientation == ScreenOrientation.LandscapeLeft || Screen.orientation == ScreenOrientation.LandscapeRight));
        }

        // Includes inactive children, so nodes that start disabled are still counted by
        // IsLevelFinished and deactivated at the end.
        FurRootNodes = GetComponentsInChildren<FurRootNode>(true).ToList();

        FurRootNodes.ForEach(n =>
        {
            // Nodes flagged ActAsPrefab are collected but not initialized here.
            if (!n.ActAsPrefab)
            {
                n.InitializeFur();
            }
        });

        switch (LevelId)
        {
            case 0:
                GetComponent<IntroLogic>().StartIntro(firstTimeStartLevel);
                break;
            case 2:
                GetComponent<PassionLogic>().PlayThinkingDialogues(1f, 1.5f);
                break;
            case 103:
                GetComponent<PassionLogic>().StartPassion();
                break;
            case 4:
                GetComponent<PassionLogic>().StartMotivated();
                break;
            case 5:
                GetComponent<PassionLogic>().StartAchievement();
                break;
            case 202:
                GetComponent<LazyLogic>().StartBoring();
                break;
            case 203:
                GetComponent<LazyLogic>().StartDistraction();
                break;
            case 204:
                GetComponent<LazyLogic>().StartTired();
                break;
            case 101:
                GetComponent<HappyLogic>().StartHappy();
                break;
            case 301:
                GetComponent<AngerLogic>().StartAnger();
                break;
            case 302:
                GetComponent<AngerLogic>().StartStressed();
                break;
            case 303:
                GetComponent<AngerLogic>().StartHurry();
                break;
            case 304:
                GetComponent<AngerLogic>().StartObsessive();
                break;
            case 305:
                GetComponent<AngerLogic>().StartDetermined();
                break;
            case 402:
                GetComponent<SadLogic>().StartDisgusting();
                break;
            case 404:
                GetComponent<SadLogic>().StartLost();
                break;
            case 405:
                GetComponent<SadLogic>().StartFear();
                break;
            case 502:
                GetComponent<NothingLogic>().StartListen();
                break;
            case 504:
                GetComponent<NothingLogic>().StartPeacefulLogic();
                break;
            case 505:
                GetComponent<NothingLogic>().StartEmotion();
                break;
            case 1000:
                GetComponent<NothingLogic>().StartGrateful();
                break;
            case 106:
            case 107:
            case 108:
                GetComponent<TrailerLogic>().StartTrailer();
                break;
            // Ids without a case, such as 1 or 3, get no extra start logic.
            default:
                break;
        }

        // Set only after the level logic has been started.
        Initialized = true;

        if (UseHint)
        {
            StartCoroutine(ShowHintDelay(HintCountDownTime));
        }
    }

    IEnumerator ShowHintDelay(float delay)
    {
        yield return new WaitForSeconds(delay);
        // FinishLevel and QuitLevel clear ShouldShowHint through HideHintText, so the hint is
        // suppressed once the level has ended.
        if (!ShouldShowHint)
        {
            yield break;
        }
        // UseDefaultHint shows hint 0 instead of this level's own hint.
        GameplayManager.Instance.ShowHintText(UseDefaultHint ? 0 : LevelId);
    }

    /// <summary>
    /// Runs action after delayTime seconds on this component, so the action is dropped if this
    /// GameObject is disabled or destroyed first.
    /// </summary>
    IEnumerator DelayedAction(System.Action action, float delayTime)
    {
        yield return new WaitForSeconds(delayTime);
        action();
    }

    /// <summary>
    /// Ends the level once IsLevelFinished reports true. FinishLevel's guard makes repeated calls
    /// do nothing.
    /// </summary>
    public void CheckLevelFinished()
    {
        if (IsLevelFinished())
        {
            FinishLevel();
        }
    }

    /// <summary>
    /// The listed ids never report finished here, so those levels end only through a direct
    /// FinishLevel call. Other levels finish when every collected root is broken. All returns true
    /// on an empty list, so a level with no roots finishes on its first check.
    /// </summary>
    bool IsLevelFinished()
    {
        switch (LevelId)
        {
            case 0:
            case 2:
            case 3:
            case 4:
            case 201:
            case 202:
            case 203:
            case 205:
            case 103:
			case 104:
			case 106:
            case 302:
            case 303:
            case 305:
            case 401:
            case 403:
            case 405:
            case 504:
            case 505:
            case 1000:
                return false;
            default:
                return FurRootNodes.All(n => n.BrokenFromRoot);
        }
    }

    bool _levelFinished;

    public bool LevelFinished
    {
        get { return _levelFinished; }
    }

    public bool QuittedFromLevel;

    /// <summary>
    /// Ends the level without saving. Setting _levelFinished makes any later FinishLevel return at
    /// once, so no analytics or progress are written. It also turns off the ClipControl shaver and
    /// toilet modes.
    /// </summary>
    public void QuitLevel()
    {
        GameplayManager.Instance.HideHintText();
        GameplayManager.Instance.ClipControl.ShaverMode = false;
        GameplayManager.Instance.ClipControl.ToiletMode = false;

        _levelFinished = true;

        QuittedFromLevel = true;

        FurRootNodes.ForEach(n =>
        {
            n.Deactivate(false);
        });
    }

    /// <summary>
    /// Runs once per level; the guard also blocks it after QuitLevel.
    /// </summary>
    public void FinishLevel()
    {
        if (_levelFinished)
            return;

        _levelFinished = true;

        GameplayManager.Instance.HideReturnToMenuButtons();
        GameplayManager.Instance.HideHintText();

        // gameLevel clear logic
        switch (LevelId)
        {
            case 103:
                StartCoroutine(DelayedAction(() =>
                {
                    ShowMenuDialogueTextOfIndex(1);
                }, 1.5f));

                GetComponent<PassionLogic>().EndPassion();
                break;
            case 204:
                GetComponent<LazyLogic>().FinishTired();
                break;
            // Stops the alarm 0.5 s before LevelFinishDelayTime, the delay also handed to the
            // level transition below. For example, a delay of 3 stops it at 2.5 s.
            case 205:

                StartCoroutine(DelayedAction(() =>
                {
                    var lazyLogic = GetComponent<LazyLogic>();
                    lazyLogic.Procrastination2AlarmAudioSource.Stop();
                    lazyLogic.Procrastination2Alarm.DOKill();
                }, LevelFinishDelayTime - 0.5f));

                break;
            // EndHappy runs 1.5 s before the transition delay ends, while SpawnHappyFaces starts
            // at once.
            case 101:
                StartCoroutine(DelayedAction(() =>
                {
                    GetComponent<HappyLogic>().EndHappy();
                },
                                             LevelFinishDelayTime - 1.5f));

                StartCoroutine(GetComponent<HappyLogic>().SpawnHappyFaces());
                break;
            case 102:
                GameplayManager.Instance.LevelMenu.UnlockSurprise();
                break;
            // Fades the chick sound to silence over 1 s, starting 1 s before the transition delay
            // ends, so the fade finishes as the delay does.
            case 104:
                StartCoroutine(DelayedAction(() =>
                {
                    GetComponent<HappyLogic>().ChickSoundAudioSource.DOFade(0f, 1.0f).SetEase(Ease.OutSine);	
                },
                LevelFinishDelayTime - 1f));
                break;
            case 402:
                GetComponent<SadLogic>().EndDisgusting();
                break;
			default:
				break;
        }

        // Only a level past the highest beaten one counts as a first-time finish, and the menu
        // (level 0) while no level is beaten. This check must come before LevelBeated is updated
        // below, or it would fail for a level just beaten.
        if (PlayerPrefs.GetInt(GameConstant.PlayerPref.LevelBeated, 0) < LevelId ||
            PlayerPrefs.GetInt(GameConstant.PlayerPref.LevelBeated, 0) == 0)
        {
            AnalyticsEvent.Custom(GameConstant.AnalyticEventNames.FirstTimeFinishLevel,
                                  new Dictionary<string, object>()
                {
                    {"levelId", LevelId},
                    {"time", Time.time - _levelStartTime},
                });
        }

        // Sent on every finish, replays included.
        AnalyticsEvent.Custom(GameConstant.AnalyticEventNames.FinishLevel,
                              new Dictionary<string, object>()
            {
                {"levelId", LevelId},
                {"time", Time.time - _levelStartTime},
            });

        // Reports the finish to the Android plugin with the level id and the elapsed seconds
        // formatted to two decimals; for example, 12.345 becomes "12.35". The using blocks dispose
        // both Java references.
        using (AndroidJavaClass adsClass = new AndroidJavaClass("hair.valvarel.com.pluckitplugin.CallToShowAd"))
        using (AndroidJavaObject ads = adsClass.CallStatic<AndroidJavaObject>("getInstance"))
        {
            ads.Call("RecordFinishGameLevel", LevelId.ToString(), 
                     (Time.time - _levelStartTime).ToString("0.00"));
        }

        // Both progress keys only ever increase, so replaying an earlier level does not lower
        // them. NewestLevelPlayed keeps only story levels, as the menu resumes after it.
        if (PlayerPrefs.GetInt(GameConstant.PlayerPref.NewestLevelPlayed, 0) < LevelId &&
            GameConstant.LevelIdMap.Contains(LevelId))
        {
            // Trailer ids 106 to 108 are not in LevelIdMap, so finishing them never changes this
            // key.
            PlayerPrefs.SetInt(GameConstant.PlayerPref.NewestLevelPlayed, LevelId);
        }

        if (PlayerPrefs.GetInt(GameConstant.PlayerPref.LevelBeated, 0) < LevelId)
        {
            // There is no LevelIdMap check here, so any finished id above the stored one, trailer
            // ids included, raises LevelBeated.
            PlayerPrefs.SetInt(GameConstant.PlayerPref.LevelBeated, LevelId);
        }

        // Writes the keys to disk now, before the level transition starts.
        PlayerPrefs.Save();

        FurRootNodes.ForEach(n =>
        {
            n.Deactivate(false);
        });

        // This case is checked first because 1000 is the last LevelIdMap entry. The resume branch
        // below would index past the end of the list for it, so this branch sends the menu to
        // level 1 instead.
        if (LevelId == 0 && PlayerPrefs.GetInt(GameConstant.PlayerPref.NewestLevelPlayed, 0) == 1000)
        {
            // trailer exception
            StartCoroutine(GameplayManager.Instance.GoToSpecificLevel(LevelId, 1, LevelFinishDelayTime, true));
        }
        else if ((LevelId != 0 && !InStoryMode) || LevelId == 1000)
        {
            // Levels finished outside story mode, and level 1000, return to level 0.
            StartCoroutine(GameplayManager.Instance.GoToSpecificLevel(LevelId, 0, LevelFinishDelayTime, false));
        }
        else if (LevelId == 0)
        {
            // Resumes after the newest played level. For example, a NewestLevelPlayed of 105 gives
            // index 10, so the next level is LevelIdMap[11] = 201.
            StartCoroutine(GameplayManager.Instance.GoToSpecificLevel(0, 
                                                                      GameConstant.LevelIdMap[GameConstant.LevelIdMap.IndexOf(PlayerPrefs.GetInt(GameConstant.PlayerPref.NewestLevelPlayed, 0)) + 1],
                                                                      LevelFinishDelayTime, true));
        }
        else
        {
            // Story-mode levels other than 0 and 1000 advance through GoToNextLevel, which is
            // called directly rather than started as a coroutine.
            GameplayManager.Instance.GoToNextLevel(LevelId, LevelFinishDelayTime, true);
        }
    }

    /// <summary>
    /// Colors only the last child of a root, the one at index FurLength - 1. For example, with
    /// FurLength 10 only index 9 gets ColorParam1.
    /// </summary>
    public void OnChildNodeSpawnedSetLastNodeColor(FurRootNode rootNode, FurChildNode childNode, int index)
    {
        if (index == rootNode.FurLength - 1)
        {
            childNode.SpriteRenderers.ForEach(r =>
                {
                    r.color = rootNode.ColorParam1;
                });
        }
    }

    /// <summary>
    /// Grows each spawned child by a factor of 1 plus 0.7 times an ease-in-expo value of (FurLength
    /// - index) / FurLength. Index 0 gives the ratio 1, the largest input, and the ratio falls
    /// toward the tip.
    /// </summary>
    public void OnChildNodeSpawnedScaleUp(FurRootNode rootNode, FurChildNode childNode, int index)
    {
        childNode.transform.localScale *= 1 + 0.7f * EasingFunction.EaseInExpo(0, 1, ((rootNode.FurLength - index) / rootNode.FurLength));
    }

    /// <summary>
    /// Blocks pulling while each child's sprites grow from zero back to their old x scale over 0.15
    /// s, staggered by 0.01 s per child. The original CannotBePulled value returns only when the
    /// last child's tween completes. For example, with 20 children that tween starts at 0.19 s and
    /// ends at 0.34 s.
    /// </summary>
    public void FurActivateScaleUp(FurRootNode rootNode)
    {
        bool originalCannotBePulledValue = rootNode.CannotBePulled;
        rootNode.CannotBePulled = true;
        for (int i = 0; i < rootNode.ChildrenNodes.Count; i++)
        {
            rootNode.ChildrenNodes[i].SpriteRenderers.ForEach(r =>
                {
                    float originalScaleX = r.transform.localScale.x;
                    // DOScale with a single float sets all three axes, so the restored scale is
                    // uniform at the old x value.
                    r.gameObject.transform.localScale = Vector3.zero;

                    if (i == rootNode.ChildrenNodes.Count - 1)
                        r.gameObject.transform.DOScale(originalScaleX, 0.15f).SetEase(Ease.InCubic).SetDelay(i * 0.01f).OnComplete(() =>
                        {
                            rootNode.CannotBePulled = originalCannotBePulledValue;
                        });
                    else
                        r.gameObject.transform.DOScale(originalScaleX, 0.15f).SetEase(Ease.InCubic).SetDelay(i * 0.01f);
                });
        }
    }

    /// <summary>
    /// Ignores both arguments and triggers a light device vibration. This method and the three
    /// below forward to GameplayManager.
    /// </summary>
    public void VibrateJoyconOrDeviceOnFurEnterHair(FurRootNode rootNode, GameObject clipHead)
    {
        GameplayManager.Instance.VibrateDeviceLight();

    }

    public void VibrateDeviceLight()
    {
        GameplayManager.Instance.VibrateDeviceLight();
    }

    public void VibrateDeviceMedium()
    {
        GameplayManager.Instance.VibrateDeviceMedium();
    }

    public void VibrateDeviceHeavy()
    {
        GameplayManager.Instance.VibrateDeviceHeavy();
    }

    /// <summary>
    /// Ignores rootNode and advances the dialogue of GameplayManager's current level, which need
    /// not be this component. The returned duration is discarded.
    /// </summary>
    public void FurBreakFromRootPlayNextDialogue(FurRootNode rootNode)
    {
        GameplayManager.Instance.CurrentGameLevel.ShowNextMenuDialogueText();
    }
}
