/*
 * Drives the intro level's menu. It chooses among the full first-time narrated intro, a short
 * "best with audio" splash, or going straight to the menu, then shows the menu fur nodes and a
 * delayed hint on the play node. Panel requests from IntroFunctionalTap are refused once the level
 * is finishing or while any panel is open. Update recomputes PanelShowing every frame from the
 * panels' active state and locks the play node while one is open. StartFromLastLevelMenu finishes
 * the level once, and EndTutorial records the played intro and reopens the menu.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using AutoLocalization;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;

public class IntroLogic : MonoBehaviour
{
    public MeshRenderer SkinMeshRenderer;
    public SpriteRenderer SkinSpriteRenderer;

    public FirstTimeIntroAnimation FirstTimeIntroAnimation;
    public GameObject PlayButtonTutorialAnimation;
    public GameObject FunctionalFurTouchEffect;

    public GameObject DialoguePanel;

    public GameObject BestWithAudioPanel;
    public List<Image> BestWithAudioPanelSprites;
    public List<Text> BestWithAudioPanelTexts;
    public Text BestWithAudioText;

    public Image DialogBg;
    public Text IntroText;
    /// <summary>
    /// Number of localized lines keyed PreIntro_0, PreIntro_1 and so on that StartFirstTimeIntro
    /// plays before the animation starts.
    /// </summary>
    public int FirstTimeIntroPart1DialogueCount;
    /// <summary>
    /// Number of lines keyed Intro_0, Intro_1 and so on played over the first-time animation; also
    /// used to size that animation.
    /// </summary>
    public int FirstTimeIntroPart2DialogueCount;
    /// <summary>
    /// Set by EndTutorial; makes ShowMenu use the 5 s hint delay even after a level has been
    /// beaten.
    /// </summary>
    private bool _tutorialEnded;
    /// <summary>
    /// Set once by StartFromLastLevelMenu; after that, pending play hints and every panel request
    /// are ignored.
    /// </summary>
    private bool _levelFinished;

    public FurRootNode MenuPlayNode;
    public FurRootNode IapRootNode;
    public FurRootNode LanguageSettingRootNode;
    public FurRootNode SocialRootNode;
    public FurRootNode LevelSelectionRootNode;
    public Animator TutorialAnimatorHandOnly;
    public AudioClip FunctionButtonClickAudioClip;
    /// <summary>
    /// Overwritten by Update every frame, so a value set from elsewhere lasts at most until the
    /// next Update.
    /// </summary>
    public bool PanelShowing;

    void Awake()
    {
        // Everything hidden here is enabled only by later steps: the hint coroutine, panel taps or
        // the intro animation.
        IntroText.text = string.Empty;
        FunctionalFurTouchEffect.SetActive(false);
        TutorialAnimatorHandOnly.gameObject.SetActive(false);
        PlayButtonTutorialAnimation.SetActive(false);
    }

    /// <summary>
    /// Three paths: a non-first start goes straight to the menu; a first start with no saved
    /// "PlayedIntro" and trailer mode off runs the narrated intro; any other first start shows the
    /// splash, which then opens the menu.
    /// </summary>
    public void StartIntro(bool firstTimeStartLevel)
    {
        BestWithAudioText.text = LocalizationData.Entity.GetLocalizedText("best_with_audio");
        GameplayManager.Instance.GameTitleText.text = LocalizationData.Entity.GetLocalizedText("game_title");
        if (!firstTimeStartLevel)
        {
            DialoguePanel.SetActive(false);
            BestWithAudioPanel.SetActive(false);
            FirstTimeIntroAnimation.RunNormalFlow();
            ShowMenu();
        }
        else if (PlayerPrefs.GetInt("PlayedIntro", 0) == 0 && !GameplayManager.Instance.TrailerMode)
        {
            // The paper-effect fade is set to 0 for the narrated intro and to 0.5 for the splash
            // path.
            GameplayManager.Instance.CameraPaperEffect.Fade_With_Original = 0f;
            BestWithAudioPanel.SetActive(false);
            StartCoroutine(StartFirstTimeIntro());
        }
        else
        {
            GameplayManager.Instance.CameraPaperEffect.Fade_With_Original = 0.5f;
            DialoguePanel.SetActive(false);
            StartCoroutine(StartBestWithAudioPanel());
        }
    }

    public void ShowMenu()
    {
        SkinSpriteRenderer.enabled = true;
        SkinMeshRenderer.enabled = true;
        DialoguePanel.SetActive(false);
        MenuPlayNode.Activate();

        // Social and level-selection nodes appear only after a level is beaten or in trailer mode;
        // the shop and language nodes are not activated here.
        if (PlayerPrefs.GetInt("LevelBeated", 0) >= 1 ||
            GameplayManager.Instance.TrailerMode)
        {
            SocialRootNode.Activate();
            LevelSelectionRootNode.Activate();
        }

        // Example: a first run with LevelBeated 0 waits 5 s; a player who has beaten a level waits
        // 10 s unless EndTutorial ran this session. Each call starts another hint coroutine, and
        // earlier ones keep running.
        if (_tutorialEnded ||
            PlayerPrefs.GetInt("LevelBeated", 0) == 0)
        {
            StartCoroutine(ShowPlayNodeTutorial(5f));
        }
        else
        {
            StartCoroutine(ShowPlayNodeTutorial(10f));
        }
    }

    IEnumerator ShowPlayNodeTutorial(float delayTime)
    {
        yield return new WaitForSeconds(delayTime);
        // Checked after the wait, so a level finished during the delay shows no hint.
        if (!_levelFinished)
        {
            PlayButtonTutorialAnimation.SetActive(true);
            GameplayManager.Instance.ShowHintText(0);
        }
    }

    IEnumerator StartBestWithAudioPanel()
    {
        BestWithAudioPanel.SetActive(true);
        // Alpha is zeroed first so the 1 s fade-in starts from transparent, whatever colors the
        // scene set.
        BestWithAudioPanelSprites.ForEach(image =>
        {
            image.color = new Color(image.color.r, image.color.g, image.color.b, 0);
        });
        BestWithAudioPanelTexts.ForEach(text =>
        {
            text.color = new Color(text.color.r, text.color.g, text.color.b, 0);
        });

        BestWithAudioPanelSprites.ForEach(image =>
        {
            image.DOFade(1f, 1f).SetEase(Ease.InSine);
        });
        BestWithAudioPanelTexts.ForEach(text =>
        {
            text.DOFade(1f, 1f).SetEase(Ease.InSine);
        });

        // The menu appears 2 s in while the splash fades out over it.
        yield return new WaitForSeconds(2f);
     
        FirstTimeIntroAnimation.RunNormalFlow();
        ShowMenu();

        BestWithAudioPanelSprites.ForEach(image =>
        {
            image.DOFade(0f, 1f).SetEase(Ease.OutSine);
        });
        BestWithAudioPanelTexts.ForEach(text =>
        {
            // The panel is disabled from each text's fade completion, so it stays active until the
            // texts finish; with an empty text list this never disables it.
            text.DOFade(0f, 1f).SetEase(Ease.OutSine).OnComplete(() =>
            {
                BestWithAudioPanel.SetActive(false);
            });
        });

        GameplayManager.Instance.LevelMenu.InitMenu(); 
    }

    public void OnPlayFurActivated(FurRootNode rootNode)
    {
        // Freezing Y and rotation on the root and every child leaves the play fur free to move
        // only horizontally.
        rootNode.RigidBody2D.constraints = RigidbodyConstraints2D.FreezePositionY | RigidbodyConstraints2D.FreezeRotation;
        rootNode.ChildrenNodes.ForEach(c =>
        {
            c.Rigidbody2D.constraints = RigidbodyConstraints2D.FreezePositionY | RigidbodyConstraints2D.FreezeRotation;
        });

        // The intro hand is re-parented to the last child so it follows the fur's tip;
        // ChildrenNodes must not be empty or Last throws.
        FirstTimeIntroAnimation.HandContainerTransform.parent = rootNode.ChildrenNodes.Last().transform;
    }

    /// <summary>
    /// Plays the pre-intro lines, then sizes and starts animation part 1, narrates the intro lines
    /// over it, and finally starts part 2 and hides both panels.
    /// </summary>
    IEnumerator StartFirstTimeIntro()
    {
        yield return new WaitForSeconds(1f);
        for (var i = 0; i < FirstTimeIntroPart1DialogueCount; i++)
        {
            IntroText.text = LocalizationData.Entity.GetLocalizedText("PreIntro_" + i);
            var clip = AudioManager.Instance.GetLocalizedAudioClip("PreIntro_" + i);
            AudioManager.Instance.PlayDialogue(clip);
            // A missing clip skips only the clip-length wait; the 0.5 s gap still runs.
            if (clip != null)
            {
                yield return new WaitForSeconds(clip.length);
            }
            yield return new WaitForSeconds(0.5f);
        }

        IntroText.text = string.Empty;
        GameplayManager.Instance.LevelMenu.InitMenu();

        var introAudioClips = new List<AudioClip>();
        var animationTime = 0f;
        // The total duration is computed before playback so the animation can be sized: clips of 3
        // s and 4 s give (3+1)+(4+1)=9, and 17 is passed after adding 8.
        for (int i = 0; i < FirstTimeIntroPart2DialogueCount; i++)
        {
            var clip = AudioManager.Instance.GetLocalizedAudioClip("Intro_" + i);
            animationTime += clip.length + 1f;
            introAudioClips.Add(clip);
        }
        FirstTimeIntroAnimation.StartFirstTimeIntroPart1(animationTime + 8f);

        yield return new WaitForSeconds(2f);

        for (int i = 0; i < FirstTimeIntroPart2DialogueCount; i++)
        {
            // The callback reads the shared loop variable i; it still holds this line's index
            // because at least 1 s passes before i advances, longer than the 0.5 s fade.
            IntroText.DOFade(0, 0.5f).SetEase(Ease.OutSine).OnComplete(() =>
            {
                IntroText.text = LocalizationData.Entity.GetLocalizedText("Intro_" + i);
                IntroText.DOFade(1, 0.5f).SetEase(Ease.InSine);
            });
            var clip = introAudioClips[i];
            AudioManager.Instance.PlayDialogue(clip);
            if (clip != null)
            {
                yield return new WaitForSeconds(clip.length);
            }
            yield return new WaitForSeconds(1f);
            // After the first line only, the text also fades out and an extra 1 s pause follows.
            if (i == 0)
            {
                IntroText.DOFade(0, 0.5f);
                yield return new WaitForSeconds(1f);
            }
        }
            
        IntroText.DOFade(0, 0.5f).SetEase(Ease.OutSine);

        yield return new WaitForSeconds(2f);
        FirstTimeIntroAnimation.PlayRainbowAppearSound();

        yield return new WaitForSeconds(3f);
        FirstTimeIntroAnimation.StartFirstTimeIntroPart2();
        DialoguePanel.SetActive(false);
        BestWithAudioPanel.SetActive(false);
    }

    public void StartFromLastLevelMenu(FurRootNode rootNode)
    {
        // Only the first call finishes the level; later calls return here.
        if (_levelFinished)
        {
            return;
        }
        _levelFinished = true;
        GameplayManager.Instance.GameTitleText.text = string.Empty;
        GameplayManager.Instance.CurrentGameLevel.InStoryMode = true;
        GameplayManager.Instance.CurrentGameLevel.FinishLevel();
    }

    public void EndTutorial()
    {
        _tutorialEnded = true;
        // Saving immediately means later first starts take the splash path instead of replaying
        // the narrated intro.
        PlayerPrefs.SetInt("PlayedIntro", 1);
        PlayerPrefs.Save();
        ShowMenu();
    }

    public void OnIntroFunctionalFurActivated(FurRootNode rootNode)
    {
        // Every child becomes kinematic with its joints and collider off. Then only the last
        // child's collider is re-enabled, so the tip is the fur's only collider.
        rootNode.ChildrenNodes.ForEach( c => {
            c.Collider2D.enabled = false;
            c.DistanceJoint2D.enabled = false;
            c.FixedJoint2D.enabled = false;
            c.Rigidbody2D.isKinematic = true;
        });
        rootNode.ChildrenNodes.Last().Collider2D.enabled = true;
    }

    /// <summary>
    /// Each Show*Panel method runs the same order: three refusal checks, an analytics event, a
    /// click sound, a restart of the touch effect at the node's last segment, a light vibration,
    /// then the panel.
    /// </summary>
    public void ShowLevelSelectionPanel()
    {
        if (GameplayManager.Instance.CurrentGameLevel.LevelFinished)
        {
            return;
        }
        if (_levelFinished)
        {
            return;
        }
        if (PanelShowing)
        {
            return;
        }
        
        AnalyticsEvent.Custom("OpenLevelSelection", new Dictionary<string, object>
        {
            { "time", Time.time}
        });
        AudioManager.Instance.PlaySoundEffect(FunctionButtonClickAudioClip, 0.5f);

        FunctionalFurTouchEffect.transform.position = LevelSelectionRootNode.LastNode.transform.position;
        // Deactivating before activating restarts the effect even when it is still active from an
        // earlier tap.
        FunctionalFurTouchEffect.SetActive(false);
        FunctionalFurTouchEffect.SetActive(true);

        GameplayManager.Instance.VibrateDeviceLight();
        GameplayManager.Instance.LevelSelectionPanel.ShowPanel();
    }

    public void ShowIAPPanel()
    {
        if (GameplayManager.Instance.CurrentGameLevel.LevelFinished)
        {
            return;
        }
        if (_levelFinished)
        {
            return;
        }
        if (PanelShowing)
        {
            return;
        }
        
        AnalyticsEvent.Custom("OpenIAP", new Dictionary<string, object>
        {
            { "time", Time.time}
        });
        AudioManager.Instance.PlaySoundEffect(FunctionButtonClickAudioClip, 0.5f);

        FunctionalFurTouchEffect.transform.position = IapRootNode.LastNode.transform.position;
        FunctionalFurTouchEffect.SetActive(false);
        FunctionalFurTouchEffect.SetActive(true);

        GameplayManager.Instance.VibrateDeviceLight();
        // The region picks between the two shop panels; Update watches both for PanelShowing.
        if (GameplayManager.Instance.IsMainLandChinaRegion())
        {
            GameplayManager.Instance.IAPPanel_China_Android.ShowPanel();
        }
        else
        {
            GameplayManager.Instance.IAPPanel.ShowPanel();
        }
    }


    public void ShowSocialPanel()
    {
        if (GameplayManager.Instance.CurrentGameLevel.LevelFinished)
        {
            return;
        }
        if (_levelFinished)
        {
            return;
        }
        if (PanelShowing)
        {
            return;
        }
        
        AnalyticsEvent.Custom("OpenSocial", new Dictionary<string, object>
        {
            { "time", Time.time}
        });
        AudioManager.Instance.PlaySoundEffect(FunctionButtonClickAudioClip, 0.5f);

        FunctionalFurTouchEffect.transform.position = SocialRootNode.LastNode.transform.position;
        FunctionalFurTouchEffect.SetActive(false);
        FunctionalFurTouchEffect.SetActive(true);

        GameplayManager.Instance.VibrateDeviceLight();
        GameplayManager.Instance.SocialPanel.ShowPanel();
    }

    public void ShowLanguagePanel()
    {
        if (GameplayManager.Instance.CurrentGameLevel.LevelFinished)
        {
            return;
        }
        if (_levelFinished)
        {
            return;
        }
        if (PanelShowing)
        {
            return;
        }
        AudioManager.Instance.PlaySoundEffect(FunctionButtonClickAudioClip, 0.5f);
        AnalyticsEvent.Custom("OpenLanguage", new Dictionary<string, object>
        {
            { "time", Time.time}
        });

        FunctionalFurTouchEffect.transform.position = LanguageSettingRootNode.LastNode.transform.position;
        FunctionalFurTouchEffect.SetActive(false);
        FunctionalFurTouchEffect.SetActive(true);

        GameplayManager.Instance.VibrateDeviceLight();
        GameplayManager.Instance.LanguageSettingPanel.ShowPanel();
    }

    void Update()
    {
        // Any of these seven active sets the flag, so a panel opened by a Show*Panel call blocks
        // further requests from the next Update on.
        PanelShowing = GameplayManager.Instance.SocialPanel.Panel.activeSelf ||
                       GameplayManager.Instance.CreditsPanel.Panel.activeSelf ||
                       GameplayManager.Instance.IAPPanel.Panel.activeSelf ||
                       GameplayManager.Instance.IAPPanel_China_Android.Panel.activeSelf ||
                       GameplayManager.Instance.LevelSelectionPanel.Panel.activeSelf ||
                       GameplayManager.Instance.LanguageSettingPanel.Panel.activeSelf ||
                       GameplayManager.Instance.VoiceoverPanel.activeSelf;
        // Stops the play node from being pulled while any panel is open.
        MenuPlayNode.CannotBePulled = PanelShowing;
    }
}
