/*
 * Drives the whole play session from one scene object. It runs the launch splash and restores
 * vibration, language and voiceover settings from PlayerPrefs. It then instantiates level prefabs
 * one at a time, destroying the previous one. Finishing a level goes through GoToSpecificLevel,
 * which waits, resets camera effects, may call a native ad method, captures a screenshot and opens
 * a sharing window. Closing that window resumes with the target level and mode stored in private
 * fields. Hints, full-screen dialogue, the back-to-menu panel, the share sheet and haptics are
 * public methods that levels and UI buttons call, usually through the lazily found static
 * Instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using AutoLocalization;
using DG.Tweening;
using HedgehogTeam.EasyTouch;
using MoreMountains.NiceVibrations;
using PaperPlaneTools;
using PostProcess;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;
using VoxelBusters.NativePlugins;

public class GameplayManager : MonoBehaviour {
    /// <summary>
    /// Values are stored as ints under the "VoiceOver" PlayerPrefs key (English 0, PuTongHua 1,
    /// Cantonese 2), so reordering them changes what saved settings restore to.
    /// </summary>
    public enum VoiceOverType {
        English,
        PuTongHua,
        Cantonese
    }

    public GameObject NormalCorners;

    public Sprite VibrationOnSprite;
    public Sprite VibrationOffSprite;
    public Image VibrationButtonImage;

    public Sprite ShowHintSprite;
    public Sprite NotShowHintSprite;
    public Image ShowHintSettingImage;

    public Font EnglishFont;
    public Font SimpChineseFont;
    public Font TradChineseFont;
    public Font JapaneseFont;
    public Font KoreanFont;
    public Font SpanishFont;
    public Font PortugueseFont;
    public Font GermanFont;
    public Font RussianFont;
    public Font FrenchFont;
    public Font ItalianFont;
    public Font DanishFont;
    public Font FinnishFont;
    public Font ThaiFont;
    public Font NorwegianFont;
    public Font VietnameseFont;
    public Font GreekFont;
    public Font TurkishFont;
    public Font IndonesianFont;
    public Font ArabicFont;
    public Font SwedishFont;

    /// <summary>
    /// When true, the vibration button shows the off sprite. The flag is persisted as 1/0 under
    /// "CannotVibrate" and read back in RunApplicationStart, which derives it from the device on a
    /// first launch.
    /// </summary>
    public bool CannotVibrate;
    /// <summary>
    /// Hides dialogue, title and menu controls, and keeps RunApplicationStart from forcing portrait
    /// orientation. StartLevel never shows the return-to-menu button while it is set.
    /// </summary>
    public bool TrailerMode;

    /// <summary>
    /// Built in Start, so it is null until then. Lookups use the indexer and throw
    /// KeyNotFoundException for a language with no entry. ChineseTrad and ChineseTw share
    /// TradChineseFont.
    /// </summary>
    public Dictionary<AutoLocalization.AvailableLanguage, Font> LanguageFontMap;

    /// <summary>
    /// When set, a play-test panel is shown for 2 s between the launch splash and
    /// RunApplicationStart.
    /// </summary>
    public bool IsPlayTestVersion;
    public GameObject PlayTestVersionPanel;

    public bool SocialPlatformLogged;

    public ClipControl ClipControl;

    public PostProcess.BlinkEffect CameraBlinkEffect;

    public CameraFilterPack_Noise_TV FearTvEffect;

    public CameraFilterPack_FX_Glitch1 CameraDisgustingEffect;

    public CameraFilterPack_Drawing_Paper CameraPaperEffect;

    public CameraFilterPack_Glow_Glow CameraFilterPack_Glow_GlowEffect;

    public AudioSource DialoguAudioSource;

    public LanguagePanel LanguageSettingPanel;

    public LevelItemMenu LevelMenu;

    public Text KindLevelSkipButtonText;

    public List<GameLevel> GameLevelPrefabs;

    public GameObject VoiceoverPanel;
    public GameObject BeforeLaunchPanel;
    public GameObject LaunchPanel;
    public Image LaunchPanelImage;
    public Image LaunchPanelImage2;

    public GameObject AskBackToMenuButton;
    public GameObject BackToMenuPanel;

    public Image LevelTransitionCover;
    public List<Image> SmallerGameTitleImages;

    public IAPPanel IAPPanel;
    public IAPPanel_China_Android IAPPanel_China_Android;

    public PopUpPanel PopupPanel;

    public SocialPanel SocialPanel;

    public RateGamePanel RateGamePanel;

    public CreditsPanel CreditsPanel;

    public LevelSelectionPanel LevelSelectionPanel;

    public Text GameTitleText;
    public Text FullScreenDialogueText;
    public Text GameLevelTopDialogueText;

    /// <summary>
    /// Start copies these Normal texts into FullScreenDialogueText and GameLevelTopDialogueText, so
    /// those fields point at them at run time. The NS full-screen text is hidden.
    /// </summary>
    public Text FullScreenDialogueTextNormal;
    public Text GameLevelTopDialogueTextNormal;

    public Text FullScreenDialogueTextNS;
    public Text GameLevelTopDialogueTextNS;

    public GameObject TrailerFakeSkinGameObject;
    public GameObject ScreenshootSpritePanelGameObject;
    public SpriteRenderer ScreenshootSpriteRenderer;
    public SpriteRenderer ScreenshootSpriteRenderer2;
    public SpriteRenderer ShareButtonSpriteRenderer1;
    public SpriteRenderer ShareButtonSpriteRenderer2;
    public Button ScreenshootButton;
    public QuickTap ScreenshootQuickTap;
    public QuickTouch ScreenshootQuickTouch;
    public Image ScreenshootTitleBg;
    public Text ScreenshootTitleText;
    public AudioClip PromptScreenShootAudioClip;

    public Image HintTextImage;
    public Text LevelHintText;
    public Text LevelHintTextShadow;

    public TheWeirdSharingButton TheWeirdSharingButton;

    /// <summary>
    /// Set when the share sheet opens and cleared only by HideSharingWindow, so further share taps
    /// in the same window are ignored.
    /// </summary>
    private bool _socialSharing;

    /// <summary>
    /// True only until the first StartLevel call, which passes it to the level and then clears it.
    /// </summary>
    private bool _firstTimeStartLevel = true;

    /// <summary>
    /// Cache for Instance. Unity's overloaded null check treats a destroyed manager as null, which
    /// triggers a new scene search.
    /// </summary>
    private static GameplayManager _instance;

    public GameLevel CurrentGameLevel;

    /// <summary>
    /// Kept after it runs, so each later HideVoiceoverPanel call runs the same callback again until
    /// ShowVoiceoverPanel replaces it.
    /// </summary>
    private Action OnVoiceoverPanelOnHide;

    public VoiceOverType VoiceOver;

    /// <summary>
    /// False while the sharing window fades in and after it is hidden. HideSharingWindow does
    /// nothing unless this is true, so an early or repeated hide cannot start the next level twice.
    /// </summary>
    private bool _promptedSharingWindow;
    /// <summary>
    /// Target level, source level and mode stored by GoToSpecificLevel, so HideSharingWindow
    /// continues to the right level after the sharing window closes.
    /// </summary>
    private int _toLevel;
    private int _fromLevel;
    private bool _storyMode;

    /// <summary>
    /// Re-localizes the hint, but only while level 0 is running and unfinished, so the key is
    /// always "tip_0". A hint whose text is empty was hidden by HideHintText and stays empty, so
    /// refreshing never brings it back.
    /// </summary>
    public void RefreshHintText() {
        if (Instance.CurrentGameLevel != null &&
            !Instance.CurrentGameLevel.LevelFinished &&
            Instance.CurrentGameLevel.LevelId == 0) {
            if (LevelHintText.text != string.Empty) {
                LevelHintText.text =
                    SingletonScriptableObject<LocalizationData>.Entity.GetLocalizedText("tip_" +
                        Instance.CurrentGameLevel.LevelId);
            }

            if (LevelHintTextShadow.text != string.Empty) {
                LevelHintTextShadow.text =
                    SingletonScriptableObject<LocalizationData>.Entity.GetLocalizedText("tip_" +
                        Instance.CurrentGameLevel.LevelId);
            }
        }
    }

    public void HideHintText() {
        if (CurrentGameLevel != null) {
            CurrentGameLevel.ShouldShowHint = false;
        }

        // The texts are emptied right away while the background image fades out over 1 s. The
        // empty text is what RefreshHintText treats as hidden.
        HintTextImage.DOFade(0f, 1f).SetEase(Ease.OutSine);
        LevelHintText.DOFade(0f, 1f).SetEase(Ease.OutSine);
        LevelHintText.text = string.Empty;
        LevelHintTextShadow.text = string.Empty;
    }

    /// <summary>
    /// Fonts are set for the current language first, even when no hint ends up shown. A hint shows
    /// only for an unfinished level whose id equals levelId, or for levelId 0 when the level uses
    /// the default hint. Example: with level 7 running, ShowHintText(7) shows "tip_7".
    /// ShowHintText(0) shows the short default text only if UseDefaultHint is true. ShowHintText(3)
    /// does nothing.
    /// </summary>
    public void ShowHintText(int levelId) {
        LevelHintText.font = Instance.LanguageFontMap[SingletonScriptableObject<LocalizationData>.Entity.CurrentLanguage];
        LevelHintTextShadow.font =
            Instance.LanguageFontMap[SingletonScriptableObject<LocalizationData>.Entity.CurrentLanguage];

        if (Instance.CurrentGameLevel != null && !Instance.CurrentGameLevel.LevelFinished) {
            if (Instance.CurrentGameLevel.LevelId == levelId ||
                (Instance.CurrentGameLevel.UseDefaultHint && levelId == 0)) {
                // The text is swapped only after the 0.5 s fade-out finishes. Then text, shadow
                // and background fade in over 1 s, the background stopping at 0.3 alpha so it
                // stays translucent behind the text.
                LevelHintText.DOFade(0f, 0.5f).SetEase(Ease.OutSine).OnComplete(() => {
                    // Level 0 gets a fixed longer Chinese sentence and the default hint a fixed
                    // shorter one. Neither goes through LocalizationData, so they do not follow
                    // the selected language.
                    if (Instance.CurrentGameLevel.LevelId == 0) {
                        LevelHintText.text = "两只手指夹着毛慢慢拔下来以继续游戏";
                        LevelHintTextShadow.text = "两只手指夹着毛慢慢拔下来以继续游戏";
                    } else if (levelId == 0) {
                        LevelHintText.text = "两只手指夹着毛慢慢拔下来";
                        LevelHintTextShadow.text = "两只手指夹着毛慢慢拔下来";
                    } else {
                        LevelHintText.text =
                            SingletonScriptableObject<LocalizationData>.Entity.GetLocalizedText("tip_" + levelId);

                        LevelHintTextShadow.text =
                            SingletonScriptableObject<LocalizationData>.Entity.GetLocalizedText("tip_" + levelId);
                    }

                    LevelHintText.DOFade(1f, 1f).SetEase(Ease.InSine);
                    HintTextImage.DOFade(0.3f, 1f).SetEase(Ease.InSine);
                    LevelHintTextShadow.DOFade(1f, 1f).SetEase(Ease.InSine);
                });
            }
        }
    }

    /// <summary>
    /// Opens the end-of-level window built from CurrentGameLevel.SharingTexture, which must already
    /// be set; a null texture throws at the width access. Share controls become usable only when
    /// the last 1 s fade completes, which is also when _promptedSharingWindow turns true and a hide
    /// is allowed. The paper effect's animation is paused while the window is up; HideSharingWindow
    /// sets it back to 0.5.
    /// </summary>
    public void PromptSharingWindow() {
        _promptedSharingWindow = false;
        CameraPaperEffect.Speed_Animation = 0f;
        ScreenshootTitleBg.gameObject.SetActive(true);
        ScreenshootTitleText.gameObject.SetActive(true);
        ScreenshootSpritePanelGameObject.SetActive(true);
        ScreenshootTitleText.font =
            LanguageFontMap[SingletonScriptableObject<LocalizationData>.Entity.CurrentLanguage];
        ScreenshootTitleText.text =
            SingletonScriptableObject<LocalizationData>.Entity.GetLocalizedText("share_emotion");
        // Pixels per unit is Screen.height / orthographicSize / 1.6, so a texture as tall as the
        // screen spans 1.6 × orthographicSize world units. That is 80% of the 2 × orthographicSize
        // visible height. Example: size 10 on a 1920-pixel-high screen gives 120 px per unit and a
        // 16-unit sprite against 20 visible units.
        ScreenshootSpriteRenderer.sprite = Sprite.Create(CurrentGameLevel.SharingTexture,
            new Rect(0f, 0f, CurrentGameLevel.SharingTexture.width, CurrentGameLevel.SharingTexture.height),
            new Vector2(0.5f, 0.5f), Screen.height / Camera.main.orthographicSize / 1.6f);
        ScreenshootSpriteRenderer2.sprite = ScreenshootSpriteRenderer.sprite;
        ScreenshootTitleBg.DOFade(1f, 1f).SetEase(Ease.OutCubic);
        ScreenshootTitleText.DOFade(1f, 1f).SetEase(Ease.OutCubic);
        ScreenshootSpriteRenderer.DOFade(1f, 1f).SetEase(Ease.OutCubic);
        ScreenshootSpriteRenderer2.DOFade(1f, 1f).SetEase(Ease.OutCubic);
        ShareButtonSpriteRenderer1.DOFade(1f, 1f).SetEase(Ease.OutCubic);
        
        StartCoroutine(PlaySharingAudioEffect());

        // Forced to alpha 0 before its fade so it always animates from fully transparent, whatever
        // state an earlier hide left it in.
        ShareButtonSpriteRenderer2.color = new Color(ShareButtonSpriteRenderer2.color.r,
            ShareButtonSpriteRenderer2.color.g, ShareButtonSpriteRenderer2.color.b, 0f);
        ShareButtonSpriteRenderer2.DOFade(1f, 1f).SetEase(Ease.OutCubic).OnComplete(() => {
            _promptedSharingWindow = true;
            ScreenshootButton.interactable = true;
            ScreenshootQuickTap.enabled = true;
            ScreenshootQuickTouch.enabled = true;
            TheWeirdSharingButton.gameObject.SetActive(true);
        });
    }

    /// <summary>
    /// Plays the prompt sound 0.5 s into the window's 1 s fade-in.
    /// </summary>
    private IEnumerator PlaySharingAudioEffect() {
        yield return new WaitForSeconds(0.5f);
        AudioManager.Instance.PlaySoundEffect(PromptScreenShootAudioClip, 1f);
    }

    /// <summary>
    /// Closes the sharing window after 4 s through the same guard as a manual close.
    /// </summary>
    private IEnumerator StartHideSharingWindow() {
        yield return new WaitForSeconds(4f);
        HideSharingWindow();
    }

    /// <summary>
    /// Closes the sharing window and immediately starts the stored next level. Story mode goes
    /// through the level menu; otherwise the level-selection transition runs. Only the visual
    /// cleanup waits for the 0.25 s fade. Resetting _socialSharing here allows sharing again in the
    /// next window.
    /// </summary>
    public void HideSharingWindow() {
        if (!_promptedSharingWindow) {
            return;
        }

        _promptedSharingWindow = false;
        _socialSharing = false;
        ScreenshootButton.interactable = false;
        ScreenshootQuickTap.enabled = false;
        ScreenshootQuickTouch.enabled = false;
        TheWeirdSharingButton.gameObject.SetActive(false);
        CameraPaperEffect.Speed_Animation = 0.5f;
        ScreenshootTitleBg.DOFade(0f, 0.5f).SetEase(Ease.OutCubic);
        ScreenshootTitleText.DOFade(0f, 0.5f).SetEase(Ease.OutCubic);
        ScreenshootSpriteRenderer.DOFade(0f, 0.5f).SetEase(Ease.OutCubic);
        ScreenshootSpriteRenderer2.DOFade(0f, 0.5f).SetEase(Ease.OutCubic);
        ShareButtonSpriteRenderer1.DOFade(0f, 0.25f).SetEase(Ease.OutCubic);
        // Mirrors the fade-in: the button is set fully opaque so its fade-out always starts from
        // 1.
        ShareButtonSpriteRenderer2.color = new Color(ShareButtonSpriteRenderer2.color.r,
            ShareButtonSpriteRenderer2.color.g, ShareButtonSpriteRenderer2.color.b, 1f);
        ShareButtonSpriteRenderer2.DOFade(0f, 0.25f).SetEase(Ease.OutCubic).OnComplete(() => {
            ScreenshootSpritePanelGameObject.SetActive(false);
            ScreenshootTitleText.text = string.Empty;
            ScreenshootTitleText.gameObject.SetActive(false);
            ScreenshootTitleBg.gameObject.SetActive(false);
        });
        
        if (_storyMode) {
            StartLevelStoryMode(_fromLevel, _toLevel);
        }
        else {
            StartLevelLevelSelection(_toLevel);
        }
    }

    /// <summary>
    /// Opens the native share sheet with the level screenshot and a caption joining the level's
    /// localized cover word and the game description. The game is paused with timeScale 0 until
    /// FinishedSharing restores it. Calls are ignored while a share is in progress, with no active
    /// level, or with no screenshot.
    /// </summary>
    public void SocialShareScreenShoot() {
        if (!_socialSharing && CurrentGameLevel != null && CurrentGameLevel.SharingTexture != null) {
            _socialSharing = true;
            VibrateDeviceLight();
            Time.timeScale = 0;

            AnalyticsEvent.Custom("SocialShare",
                new Dictionary<string, object> {
                    {"levelId", CurrentGameLevel.LevelId}
                });

            var shareSheet = new ShareSheet();
            // An empty exclusion array leaves every share option offered.
            shareSheet.ExcludedShareOptions = new eShareOptions[] {};
            shareSheet.AttachImage(CurrentGameLevel.SharingTexture);
            shareSheet.Text = SingletonScriptableObject<LocalizationData>.Entity.GetLocalizedText("level_cover_word_" +
                                                                                                  CurrentGameLevel.
                                                                                                      LevelId) + " - " +
                              SingletonScriptableObject<LocalizationData>.Entity.GetLocalizedText("game_full_desc");
            
            // Anchors the share sheet's popover at the last touch position before the sheet is
            // shown.
            NPBinding.UI.SetPopoverPointAtLastTouchPosition ();
            NPBinding.Sharing.ShowView(shareSheet, FinishedSharing);
        }
    }

    /// <summary>
    /// Restores normal time whatever the share result, including cancellation.
    /// </summary>
    private void FinishedSharing(eShareResult result) {
        Time.timeScale = 1;
    }

    /// <summary>
    /// Waiting for end of frame lets rendering finish so ReadPixels copies the completed image. The
    /// full screen is read into an RGB24 texture without mipmaps, and Apply uploads it. With no
    /// active level nothing is captured and SharingTexture keeps its value.
    /// </summary>
    public IEnumerator CaptureScreenShootHelper() {
        yield return new WaitForEndOfFrame();
        if (CurrentGameLevel != null) {
            var screenShoot = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
            screenShoot.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
            screenShoot.Apply();
            CurrentGameLevel.SharingTexture = screenShoot;
        }
    }

    /// <summary>
    /// Does nothing once the level has a screenshot, so only the first capture per level is kept. A
    /// delay of exactly 0 captures at once through the level; any other value waits that many
    /// seconds first.
    /// </summary>
    public void CaptureSharingSreenShoot(float delay = 0f) {
        if (CurrentGameLevel != null && CurrentGameLevel.SharingTexture == null) {
            if (delay == 0) {
                CurrentGameLevel.CaptureSharingSreenShoot();
            }
            else {
                StartCoroutine(CaptureSharingSreenShootDelay(delay));
            }
        }
    }

    /// <summary>
    /// The level is re-checked after the wait because StartLevel may have destroyed it meanwhile.
    /// </summary>
    private IEnumerator CaptureSharingSreenShootDelay(float delay) {
        yield return new WaitForSeconds(delay);
        if (CurrentGameLevel != null) {
            CurrentGameLevel.CaptureSharingSreenShoot();
        }
    }

    /// <summary>
    /// Stopping first makes a new clip cut off the current line instead of overlapping it. A null
    /// clip is ignored and whatever is playing continues.
    /// </summary>
    public void PlayDialoguAudio(AudioClip audioClip) {
        if (audioClip != null) {
            Instance.DialoguAudioSource.Stop();
            Instance.DialoguAudioSource.clip = audioClip;
            Instance.DialoguAudioSource.Play();
        }
    }

    /// <summary>
    /// Flips and persists the vibration opt-out at once and updates the button sprite to match.
    /// </summary>
    public void ToogleVibrationSetting() {
        CannotVibrate = !CannotVibrate;
        PlayerPrefs.SetInt("CannotVibrate", CannotVibrate ? 1 : 0);
        PlayerPrefs.Save();
        VibrationButtonImage.sprite = CannotVibrate ? VibrationOffSprite : VibrationOnSprite;
    }

    public void HideReturnToMenuButtons() {
        AskBackToMenuButton.SetActive(false);
        BackToMenuPanel.SetActive(false);
    }

    public void ShowReturnToMenuButtons() {
        // The sprite is refreshed each time the menu button appears, so it reflects CannotVibrate
        // as set at startup. The confirmation panel always starts closed.
        VibrationButtonImage.sprite = CannotVibrate ? VibrationOffSprite : VibrationOnSprite;
        AskBackToMenuButton.SetActive(true);
        BackToMenuPanel.SetActive(false);
    }

    /// <summary>
    /// Toggles the confirmation panel; taps are ignored once the level is finished.
    /// </summary>
    public void AskBackToMenu() {
        if (Instance.CurrentGameLevel.LevelFinished) {
            return;
        }

        BackToMenuPanel.SetActive(!BackToMenuPanel.activeSelf);
    }

    /// <summary>
    /// Leaves for level 0 in level-selection mode (storyMode false) with no delay, using the
    /// current level id as the source. When QuittedFromLevel is true, GoToSpecificLevel skips its
    /// waits and the sharing window and starts the target directly.
    /// </summary>
    public void BackToMenu() {
        if (Instance.CurrentGameLevel.LevelFinished) {
            return;
        }

        HideReturnToMenuButtons();
        Instance.CurrentGameLevel.QuitLevel();
        StartCoroutine(Instance.GoToSpecificLevel(CurrentGameLevel.LevelId, 0, 0f, false));
    }

    public void NoBackToMenu() {
        BackToMenuPanel.SetActive(false);
    }

    public void ResetFullScreenDialogue() {
        FullScreenDialogueText.text = string.Empty;
    }

    /// <summary>
    /// Each call fades the current text out over 0.5 s, swaps in the new text and fades back in
    /// over 0.5 s, so a new line is fully shown 1 s after the call.
    /// </summary>
    public void ShowFullScreenDialogue(string dialogueText) {
        FullScreenDialogueText.DOFade(0f, 0.5f).SetEase(Ease.OutSine).OnComplete(() => {
            FullScreenDialogueText.text = dialogueText;
            FullScreenDialogueText.DOFade(1f, 0.5f).SetEase(Ease.InSine);
        });
    }

    /// <summary>
    /// Lazily finds the manager in the scene on first use and caches it. Returns null if none
    /// exists.
    /// </summary>
    public static GameplayManager Instance {
        get {
            if (_instance == null) {
                _instance = FindObjectOfType<GameplayManager>();
            }

            return _instance;
        }
    }

    /// <summary>
    /// Turning the mode off re-activates every hidden element, including BackToMenuPanel, which
    /// therefore opens as well.
    /// </summary>
    public void ToogleTrailerMode() {
        TrailerMode = !TrailerMode;
        FullScreenDialogueText.gameObject.SetActive(!TrailerMode);
        GameLevelTopDialogueText.gameObject.SetActive(!TrailerMode);
        GameTitleText.gameObject.SetActive(!TrailerMode);
        AskBackToMenuButton.SetActive(!TrailerMode);
        BackToMenuPanel.SetActive(!TrailerMode);
    }

    private void Update() {
        //  监听返回键
        if (Input.GetKeyDown(KeyCode.Escape)) {
            // Escape is the Android back key. Instead of quitting, the current activity is sent to
            // the background with moveTaskToBack(true) through JNI.
            AndroidJavaObject activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer")
                .GetStatic<AndroidJavaObject>("currentActivity");
            activity.Call<bool>("moveTaskToBack", true);
        }
    }

    /// <summary>
    /// Selects the Normal dialogue texts, starts the launch sequence, keeps the screen awake,
    /// builds the language-to-font table, adjusts the camera for tall screens and initializes iOS
    /// haptics. The launch coroutine runs only to its first 0.5 s wait here, so the font table
    /// exists before later startup code reads LanguageFontMap.
    /// </summary>
    private void Start()
    {
        NormalCorners.SetActive(true);
        FullScreenDialogueTextNS.gameObject.SetActive(false);
        FullScreenDialogueText = FullScreenDialogueTextNormal;
        GameLevelTopDialogueText = GameLevelTopDialogueTextNormal;
        StartCoroutine(LaunchGameDelay());

        // Applies the trailer layout at startup, hiding the same elements ToogleTrailerMode hides.
        if (TrailerMode) {
            FullScreenDialogueText.gameObject.SetActive(!TrailerMode);
            GameLevelTopDialogueText.gameObject.SetActive(!TrailerMode);
            GameTitleText.gameObject.SetActive(!TrailerMode);
            AskBackToMenuButton.SetActive(!TrailerMode);
            BackToMenuPanel.SetActive(!TrailerMode);
        }

        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        LanguageFontMap = new Dictionary<AutoLocalization.AvailableLanguage, Font> {
            {AutoLocalization.AvailableLanguage.English, EnglishFont},
            {AutoLocalization.AvailableLanguage.ChineseSimp, SimpChineseFont},
            {AutoLocalization.AvailableLanguage.ChineseTrad, TradChineseFont},
            {AutoLocalization.AvailableLanguage.German, GermanFont},
            {AutoLocalization.AvailableLanguage.French, FrenchFont},
            {AutoLocalization.AvailableLanguage.Russian, RussianFont},
            {AutoLocalization.AvailableLanguage.Japanese, JapaneseFont},
            {AutoLocalization.AvailableLanguage.Korean, KoreanFont},
            {AutoLocalization.AvailableLanguage.Spanish, SpanishFont},
            {AutoLocalization.AvailableLanguage.Portuguese, PortugueseFont},
            {AutoLocalization.AvailableLanguage.Italian, ItalianFont},
            {AutoLocalization.AvailableLanguage.ChineseTw, TradChineseFont},
            {AutoLocalization.AvailableLanguage.Danish, DanishFont},
            {AutoLocalization.AvailableLanguage.Thai, ThaiFont},
            {AutoLocalization.AvailableLanguage.Vietnamese, VietnameseFont},
            {AutoLocalization.AvailableLanguage.Finnish, FinnishFont},
            {AutoLocalization.AvailableLanguage.Norwegian, NorwegianFont},
            {AutoLocalization.AvailableLanguage.Turkish, TurkishFont},
            {AutoLocalization.AvailableLanguage.Arabic, ArabicFont},
            {AutoLocalization.AvailableLanguage.Indonesian, IndonesianFont},
            {AutoLocalization.AvailableLanguage.Swedish, SwedishFont},
            {AutoLocalization.AvailableLanguage.Greek, GreekFont}
        };
        AdjustScreen();
        MoreMountains.NiceVibrations.MMVibrationManager.iOSInitializeHaptics();
    }

    /// <summary>
    /// Timeline from Start: after the 0.5 s wait, both splash images wait another 4 s and fade over
    /// 1 s. At about 5.5 s the paper effect is enabled, the splash removed and startup continues,
    /// through the 2 s play-test panel if IsPlayTestVersion is set. Only the first image's
    /// completion drives this; the second has the same timing.
    /// </summary>
    private IEnumerator LaunchGameDelay() {
        yield return new WaitForSeconds(0.5f);
        BeforeLaunchPanel.SetActive(false);
        LaunchPanelImage2.DOFade(0f, 1f).SetEase(Ease.InSine).SetDelay(4f);
        LaunchPanelImage.DOFade(0f, 1f).SetEase(Ease.InSine).SetDelay(4f).OnComplete(() => {
            CameraPaperEffect.enabled = true;
            LaunchPanel.SetActive(false);

            if (IsPlayTestVersion) {
                StartCoroutine(ShowPlayTestVersionPanel());
            }
            else {
                RunApplicationStart();
            }
        });
    }

    /// <summary>
    /// Only portrait screens taller than 16:9 change. orthographicSize is scaled by
    /// (height/width)/(16/9), keeping the visible world width equal to a 16:9 screen's. Example:
    /// 1080×2340 gives ratio 2.167 and a factor of about 1.22, so size 10 becomes about 12.2. Wider
    /// screens keep the size as set.
    /// </summary>
    private void AdjustScreen() {
        var ratio = Screen.height / (float) Screen.width;
        if (ratio > 16f / 9f) {
            Camera.main.orthographicSize = Camera.main.orthographicSize * (Screen.height / (float) Screen.width / (16f/9));
        }
    }

    private IEnumerator ShowPlayTestVersionPanel() {
        PlayTestVersionPanel.SetActive(true);
        yield return new WaitForSeconds(2f);
        PlayTestVersionPanel.SetActive(false);
        RunApplicationStart();
    }

    /// <summary>
    /// The callback runs when the panel is hidden, including after either voiceover choice.
    /// </summary>
    public void ShowVoiceoverPanel(Action onHide) {
        OnVoiceoverPanelOnHide = onHide;
        VoiceoverPanel.SetActive(true);
    }

    /// <summary>
    /// Cantonese voiceover pairs with the ChineseTrad language and PuTongHua below with ChineseTw.
    /// Both save the choice, switch language, then hide the panel and run its callback.
    /// </summary>
    public void SelectCantoneseVoiceover() {
        VoiceOver = VoiceOverType.Cantonese;
        PlayerPrefs.SetInt("VoiceOver", (int) VoiceOver);
        PlayerPrefs.Save();
        Instance.SetGameLanguage((int) AvailableLanguage.ChineseTrad);
        HideVoiceoverPanel();
    }

    public void SelectPuTongHuaVoiceover() {
        VoiceOver = VoiceOverType.PuTongHua;
        PlayerPrefs.SetInt("VoiceOver", (int) VoiceOver);
        PlayerPrefs.Save();
        Instance.SetGameLanguage((int) AvailableLanguage.ChineseTw);
        HideVoiceoverPanel();
    }

    public void HideVoiceoverPanel() {
        VoiceoverPanel.SetActive(false);

        if (OnVoiceoverPanelOnHide != null) {
            OnVoiceoverPanelOnHide();
        }
    }

    public bool IsMainLandChinaRegion() {
        return true;
    }

    /// <summary>
    /// Runs once after the splash: locks portrait unless in trailer mode, initializes the rating
    /// prompt, restores settings, then starts level 0 in story mode.
    /// </summary>
    private void RunApplicationStart() {
        if (!TrailerMode) {
            Screen.orientation = ScreenOrientation.Portrait;
        }
        InitRateBox();

        // The stored flag is restored here. On a first launch nothing is stored, so the device
        // decides: Android with SDK version under 3 disables vibration, and on later Android a
        // system haptic_feedback_enabled value of 0 does too. Elsewhere the flag stays false and
        // nothing is saved.
        CannotVibrate = PlayerPrefs.GetInt(GameConstant.PlayerPref.CannotVibrate, -1) == 1;
        if (PlayerPrefs.GetInt("CannotVibrate", -1) == -1) {
            if (MMVibrationManager.Android() && MMVibrationManager.AndroidSDKVersion() < 3) {
                CannotVibrate = true;
                PlayerPrefs.SetInt("CannotVibrate", 1);
            }
            else if (MMVibrationManager.Android() && MMVibrationManager.AndroidSDKVersion() >= 3) {
                using (var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
                    AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
                    AndroidJavaClass settingSystem = new AndroidJavaClass("android.provider.Settings$System");
                    if (activity != null && settingSystem != null) {
                        int value = settingSystem.CallStatic<int>("getInt",
                            activity.Call<AndroidJavaObject>("getContentResolver"),
                            "haptic_feedback_enabled");
                        if (value == 0) {
                            CannotVibrate = true;
                            PlayerPrefs.SetInt("CannotVibrate", 1);
                        }
                    }
                }
            }
        }

        // A saved language and voiceover are restored; a first launch gets the default ones.
        int savedLanguage = PlayerPrefs.GetInt(GameConstant.PlayerPref.CurrentLanguageSetting, -1);
        if (savedLanguage == -1) {
            SetDefaultLanguage();
        }
        else {
            // Falls back to PuTongHua when no voiceover was saved.
            VoiceOver = (VoiceOverType) PlayerPrefs.GetInt(GameConstant.PlayerPref.VoiceOver, (int) VoiceOverType.PuTongHua);
            SetGameLanguage(savedLanguage);
        }
        // Flushes the values written above, including the first-launch vibration flag.
        PlayerPrefs.Save();
        StartGame();
    }

    /// <summary>
    /// SetGameLanguage saves the language under "CurrentLanguageSetting", so the next launch takes
    /// the restore branch in RunApplicationStart instead of this one.
    /// </summary>
    private void SetDefaultLanguage() {
        VoiceOver = VoiceOverType.PuTongHua;
        SetGameLanguage((int) AvailableLanguage.ChineseSimp);
        PlayerPrefs.SetInt("VoiceOver", (int) VoiceOver);
    }

    private void ContinueFromSocialPlatformLogin() {
        StartGame();
    }

    /// <summary>
    /// The game starts whether or not login succeeded; success only sets SocialPlatformLogged.
    /// </summary>
    private void ProcessAuthentication(bool success) {
        if (success) {
            SocialPlatformLogged = true;
        }

        ContinueFromSocialPlatformLogin();
    }

    /// <summary>
    /// Re-initializes the rating prompt whenever the app regains focus or resumes from pause, as
    /// well as at startup.
    /// </summary>
    private void OnApplicationFocus(bool hasFocus) {
        if (hasFocus) {
            InitRateBox();
        }
    }

    private void OnApplicationPause(bool pauseStatus) {
        if (!pauseStatus) {
            InitRateBox();
        }
    }

    /// <summary>
    /// Every gating threshold is set to 0 and no internet connection is required. The native iOS
    /// review prompt is used only on iPhone builds.
    /// </summary>
    private void InitRateBox() {
        var appstoreUrl = RateBox.GetStoreUrl("YOUR_IOS_APP_ID", "YOUR_ANDROID_PACKAGE_NAME");
        RateBox.Instance.DebugMode = false;
        RateBox.Instance.Init(appstoreUrl, new RateBoxConditions() {
            MinSessionCount = 0,
            MinCustomEventsCount = 0,
            DelayAfterInstallInSeconds = 0,
            DelayAfterLaunchInSeconds = 0,
            PostponeCooldownInSeconds = 0,
            RequireInternetConnection = false
        });
        RateBox.Instance.AlertAdapter = null;
        RateBox.Instance.Settings.UseIOSReview = Application.platform == RuntimePlatform.IPhonePlayer;
    }

    /// <summary>
    /// The language is passed as the enum's int value, stored under "CurrentLanguageSetting" and
    /// applied to LocalizationData. The saved int therefore depends on the order of
    /// AvailableLanguage.
    /// </summary>
    public void SetGameLanguage(int language) {
        LanguageSettingPanel.HidePanel();
        PlayerPrefs.SetInt("CurrentLanguageSetting", language);
        PlayerPrefs.Save();
        SingletonScriptableObject<LocalizationData>.Entity.SetLanguage((AvailableLanguage) language);
    }

    public void StartGame() {
        StartLevel(0, true);
    }

    /// <summary>
    /// Shows the level menu for the transition and starts the target level in story mode from its
    /// callback.
    /// </summary>
    public void StartLevelStoryMode(int fromLevel, int toLevel) {
        LevelMenu.ShowMenu(fromLevel, toLevel, () => StartLevel(toLevel, true));
    }

    /// <summary>
    /// Timeline: title images and cover fade in over 1.5 s. At 2 s the helper swaps the level under
    /// the full cover and re-enables input. At 3 s both fade out over 1 s, revealing the new level.
    /// </summary>
    public void StartLevelLevelSelection(int levelId) {
        foreach (var image in SmallerGameTitleImages) {
            image.DOFade(1f, 1.5f).SetEase(Ease.InSine);
        }

        LevelTransitionCover.DOFade(1f, 1.5f).SetEase(Ease.InSine);

        foreach (var image in SmallerGameTitleImages) {
            image.DOFade(0f, 1f).SetEase(Ease.OutSine).SetDelay(3f);
        }

        LevelTransitionCover.DOFade(0f, 1f).SetEase(Ease.OutSine).SetDelay(3f);
        StartCoroutine(StartLevelLevelSelectionHelper(levelId));
    }

    private IEnumerator StartLevelLevelSelectionHelper(int levelId) {
        yield return new WaitForSeconds(2f);
        Instance.ClipControl.EnableControl = true;
        StartLevel(levelId, false);
    }

    /// <summary>
    /// Replaces the running level with a fresh instance of the prefab whose LevelId matches, placed
    /// at (0, 8, 0) after the camera is reset. First throws InvalidOperationException if no non-NS
    /// prefab has that id.
    /// </summary>
    public void StartLevel(int levelId, bool storyMode) {
        FullScreenDialogueText.font = Instance.LanguageFontMap[SingletonScriptableObject<LocalizationData>.Entity.CurrentLanguage];
        
        if (CurrentGameLevel != null) {
            Destroy(CurrentGameLevel.gameObject);
        }
        Camera.main.transform.position = GameConstant.CameraOriginalPosition;

        // Overwrites the list itself, so NS-version prefabs are gone for all later calls.
        GameLevelPrefabs = GameLevelPrefabs.Where(level => !level.IsNSVersion).ToList();

        CurrentGameLevel = Instantiate(GameLevelPrefabs.First(p => p.LevelId == levelId),
            new Vector3(0f, 8f, 0f), Quaternion.identity);
        CurrentGameLevel.InStoryMode = storyMode;
        ResetFullScreenDialogue();
        Instance.HideReturnToMenuButtons();
        // Buttons were hidden just above; they come back only outside trailer mode and for ids not
        // in this list, which get no way back to the menu.
        if (!TrailerMode &&
            CurrentGameLevel.LevelId != 0 &&
            CurrentGameLevel.LevelId != 1000 &&
            CurrentGameLevel.LevelId != 105 &&
            CurrentGameLevel.LevelId != 405 &&
            CurrentGameLevel.LevelId != 504 &&
            CurrentGameLevel.LevelId != 502 &&
            CurrentGameLevel.LevelId != 106) {
            Instance.ShowReturnToMenuButtons();
        }

        // True only for the first level started in the session.
        CurrentGameLevel.StartLevel(_firstTimeStartLevel);
        _firstTimeStartLevel = false;
    }

    /// <summary>
    /// Coroutine run after a level ends: it blocks input and stores the target for
    /// HideSharingWindow. A finished, unquitted level other than 0 plays on for delayTime + 1.5 s,
    /// then up to about 2 s more while waiting for its own screenshot. After camera effects are
    /// reset, level 0, level 1000 and quitted levels go straight to the target. Other levels may
    /// trigger an ad, get a screenshot if still missing, and open the sharing window.
    /// </summary>
    public IEnumerator GoToSpecificLevel(int fromLevel, int tolevel, float delayTime, bool storyMode = true) {
        ClipControl.EnableControl = false;

        _toLevel = tolevel;
        _fromLevel = fromLevel;
        _storyMode = storyMode;

        if (Instance.CurrentGameLevel.LevelId != 0 && !CurrentGameLevel.QuittedFromLevel) {
            yield return new WaitForSeconds(delayTime + 1.5f);
        }

        // Disabled again after the wait, so input re-enabled during it does not carry into the
        // transition.
        ClipControl.EnableControl = false;
        
        // Polls each frame for at most 2 s of summed deltaTime. It ends early when the level is
        // gone, is level 0 or 1000, has a screenshot, or was quitted.
        float timer = 0f;
        while (timer < 2f &&
               CurrentGameLevel != null &&
               CurrentGameLevel.LevelId != 1000 &&
               CurrentGameLevel.LevelId != 0 &&
               CurrentGameLevel.SharingTexture == null &&
               !CurrentGameLevel.QuittedFromLevel) {
            yield return new WaitForSeconds(Time.deltaTime);
            timer += Time.deltaTime;
        }

        HideReturnToMenuButtons();

        if (CurrentGameLevel != null) {
            CurrentGameLevel.CleanLevelDialogueText();
        }

        // A contrast filter on the main camera is disabled and removed. The other effects stay as
        // components and are only disabled. The blink time is reset so the next use starts from 0.
        if (Camera.main.gameObject.GetComponent<CameraFilterPack_Color_Contrast>() != null) {
            Camera.main.gameObject.GetComponent<CameraFilterPack_Color_Contrast>().enabled = false;
            Destroy(Camera.main.gameObject.GetComponent<CameraFilterPack_Color_Contrast>());
        }

        CameraFilterPack_Glow_GlowEffect.enabled = false;
        FearTvEffect.enabled = false;
        CameraDisgustingEffect.enabled = false;
        CameraBlinkEffect.enabled = false;
        CameraBlinkEffect.time = 0f;

        if (CurrentGameLevel.LevelId != 0 && CurrentGameLevel.LevelId != 1000 && !CurrentGameLevel.QuittedFromLevel) {
            // Random.value lies in [0, 1], so this runs about 45% of the time and never for level
            // 1. It calls a native Android ad method and waits 2 s.
            if (CurrentGameLevel.LevelId != 1 && UnityEngine.Random.value > 0.55f) {
                using (AndroidJavaClass activityClass =
                    new AndroidJavaClass("hair.valvarel.com.pluckitplugin.CallToShowAd"))
                using (AndroidJavaObject ads = activityClass.CallStatic<AndroidJavaObject>("getInstance")) {
                    ads.Call("ShowInterstialAd");
                }
                yield return new WaitForSeconds(2f);
            }

            // A level that has not captured its screenshot by now shares the screen as it is.
            if (CurrentGameLevel.SharingTexture == null) {
                yield return CaptureScreenShootHelper();
            }

            // The next level starts only when this window is hidden.
            PromptSharingWindow();
        }
        else {
            if (storyMode) {
                StartLevelStoryMode(fromLevel, tolevel);
            }
            else {
                StartLevelLevelSelection(tolevel);
            }
        }
    }

    /// <summary>
    /// Takes the entry after the current id in GameConstant.LevelIdMap, wrapping to the first after
    /// the last. Example: in a 10-entry map, index 9 leads to (9 + 1) % 10 = 0. An id missing from
    /// the map gives IndexOf -1 and also lands on index 0.
    /// </summary>
    public void GoToNextLevel(int currentLevelId, float delayTime, bool storyMode = true) {
        int nextLevelId = GameConstant.LevelIdMap[
            (GameConstant.LevelIdMap.IndexOf(currentLevelId) + 1) % GameConstant.LevelIdMap.Count];
        StartCoroutine(GoToSpecificLevel(currentLevelId, nextLevelId, delayTime, storyMode));
    }

    /// <summary>
    /// Handheld.Vibrate uses the platform's default vibration; the methods below request named
    /// haptic types through NiceVibrations.
    /// </summary>
    public void VibrateSuper() {
        Handheld.Vibrate();
    }

    public void VibrateBreakHairRoot() {
        MoreMountains.NiceVibrations.MMVibrationManager.Haptic(HapticTypes.Warning);
    }

    public void VibrateNSLeftJoyconLight() {
    }

    public void VibrateNSRightJoyconLight() {
    }

    // 一般小震动
    public void VibrateDeviceLight() {
        MoreMountains.NiceVibrations.MMVibrationManager.Haptic(HapticTypes.LightImpact);
    }

    public void VibrateDeviceMedium() {
        MoreMountains.NiceVibrations.MMVibrationManager.Haptic(HapticTypes.MediumImpact);
    }

    public void VibrateDeviceHeavy() {
        MoreMountains.NiceVibrations.MMVibrationManager.Haptic(HapticTypes.HeavyImpact);
    }
}
