/*
 * Holds the game's shared lookup data and small helpers: level-id ranges mapped to a level type,
 * per-type background and text colors, localization and audio keys built from level ids,
 * PlayerPrefs key names, analytics event names, special level ids and the ordered story level
 * list. A level id goes through GetLevelNameById to a GameLevelType, which then indexes
 * ThemeBgColorDict or ThemeTextColorDict through GetThemeBgColor and GetThemeTextColor. The
 * screen-inch properties ask Android for the per-axis physical dpi and fall back to Screen.dpi.
 * The dictionaries, colors and camera position are mutable static fields shared by every caller.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameConstant
{
    #region Screen DPI

    /// <summary>
    /// Physical screen width in inches: the pixel width divided by Android's DisplayMetrics.xdpi,
    /// which is filled in through the current activity's default display. For example, 1080 pixels
    /// at an xdpi of 420 gives about 2.57 inches. Each read creates new Java objects, so a caller
    /// reading it often pays that cost every time.
    /// </summary>
    public static float CurrentScreenWidthInch
    {
        get
        {
            AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            if (unityPlayer != null)
            {
                AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
                AndroidJavaObject metricsObj = new AndroidJavaObject("android.util.DisplayMetrics");
                if ((unityPlayer != null) && (metricsObj != null))
                {
                    currentActivity.Call<AndroidJavaObject>("getWindowManager").
                                    Call<AndroidJavaObject>("getDefaultDisplay").
                                    Call("getMetrics", metricsObj);
                    return (float)Screen.width / metricsObj.Get<float>("xdpi");
                }

                // Fallback uses Unity's single Screen.dpi for both axes instead of the per-axis
                // value.
                return (float)Screen.width / Screen.dpi;
            }

            return (float)Screen.width / Screen.dpi;

        }
    }

    /// <summary>
    /// Same steps as the width property, but divides Screen.height by ydpi, because Android reports
    /// horizontal and vertical density separately. Keep the two properties in step when changing
    /// either.
    /// </summary>
    public static float CurrentScreenHeightInch
    {
        get
        {
            AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            if (unityPlayer != null)
            {
                AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
                AndroidJavaObject metricsObj = new AndroidJavaObject("android.util.DisplayMetrics");
                if ((unityPlayer != null) && (metricsObj != null))
                {
                    currentActivity.Call<AndroidJavaObject>("getWindowManager").
                                    Call<AndroidJavaObject>("getDefaultDisplay").
                                    Call("getMetrics", metricsObj);
                    return (float)Screen.height / metricsObj.Get<float>("ydpi");
                }

                return (float)Screen.height / Screen.dpi;
            }

            return (float)Screen.height / Screen.dpi;
        }
    }
    #endregion

    /// <summary>
    /// Maps a level id to its theme by hundreds band: 0 is Intro, 1–100 Passion, 101–200 Joyful,
    /// 201–300 Laziness, up to 600 the later bands, and exactly 1000 Grateful. Anything else, such
    /// as 700, gives None. Negative ids fail the first test, pass the ≤100 test and come back as
    /// Passion.
    /// </summary>
    public static GameLevel.GameLevelType GetLevelNameById(int levelId)
    {
        if (levelId == 0)
        {
            return GameLevel.GameLevelType.Intro;
        }
        else if (levelId <= 100)
        {
            return GameLevel.GameLevelType.Passion;
        }
        else if (levelId <= 200)
        {
            return GameLevel.GameLevelType.Joyful;
        }
        else if (levelId <= 300 || levelId == Procrastination3LevelId)
        {
            return GameLevel.GameLevelType.Laziness;
        }
        else if (levelId <= 400)
        {
            return GameLevel.GameLevelType.Anger;
        }
        else if (levelId <= 500)
        {
            return GameLevel.GameLevelType.Sad;
        }
        else if (levelId <= 600)
        {
            return GameLevel.GameLevelType.Nothing;
        }
        else if (levelId == 1000)
        {
            return GameLevel.GameLevelType.Grateful;
        }

        return GameLevel.GameLevelType.None;
    }

    /// <summary>
    /// The dictionary indexer throws KeyNotFoundException for a missing type. Every GameLevelType
    /// value currently has an entry, so any result of GetLevelNameById resolves.
    /// </summary>
    public static Color GetThemeBgColor(GameLevel.GameLevelType levelType)
    {
        return ThemeBgColorDict[levelType];
    }

    /// <summary>
    /// Same lookup against ThemeTextColorDict, which also covers every enum value.
    /// </summary>
    public static Color GetThemeTextColor(GameLevel.GameLevelType levelType)
    {
        return ThemeTextColorDict[levelType];
    }

    /// <summary>
    /// Builds the localization key from the id; for example, level 103 looks up
    /// "level_cover_word_103".
    /// </summary>
    public static string GetLevelCoverWord(int levelId)
    {
        return AutoLocalization.LocalizationData.Entity.GetLocalizedText("level_cover_word_" + levelId);
    }

    /// <summary>
    /// The key joins level id and line index; for example, (103, 1) gives "level_dialogue_103_1".
    /// GameLevel treats a returned "ERROR" as the end of a level's dialogue.
    /// </summary>
    public static string GetLevelDialogue(int levelId, int index)
    {
        return AutoLocalization.LocalizationData.Entity.GetLocalizedText("level_dialogue_" + levelId + "_" + index);
    }

    /// <summary>
    /// Uses the same key as GetLevelDialogue, so text and voice line stay paired. GameLevel treats
    /// a null clip as having no audio and shows the text for one second.
    /// </summary>
    public static AudioClip GetLevelDialogueAudioClip(int levelId, int index)
    {
        return AudioManager.Instance.GetLocalizedAudioClip("level_dialogue_" + levelId + "_" + index);
    }

    /// <summary>
    /// Static and mutable, so a write here changes the value every later reader sees.
    /// </summary>
    public static Vector3 CameraOriginalPosition = new Vector3(0, 1, -30);

    #region Misc

    public const string AppStoreAppId = "YOUR_APP_STORE_APP_ID";
    public const string PlayMarketAppBundleId = "YOUR_PLAY_MARKET_BUNDLE_ID";

    /// <summary>
    /// Key names for PlayerPrefs. The string value, not the constant's name, is what gets stored,
    /// so AlreadyPlayedIntro reads and writes "PlayedIntro". Changing any string loses access to
    /// previously saved values.
    /// </summary>
    public class PlayerPref
    {
        public const string DoNotShowHint = "DoNotShowHint";
        public const string NewestLevelPlayed = "NewestLevelPlayed";
        public const string CurrentLanguageSetting = "CurrentLanguageSetting";
        public const string AlreadyPlayedIntro = "PlayedIntro";
        public const string LevelBeated = "LevelBeated";
        public const string PlayedAchievementLevel = "PlayedAchievementLevel";
        public const string GameRated = "GameRated";
        public const string PurchasedIAP = "PurchasedIAP";
        public const string VoiceOver = "VoiceOver";
        public const string CannotVibrate = "CannotVibrate";
    }

    #endregion

    #region GameCenter Achievement Unique Ids

    public const string AchievementAchievementId = "achievement";
    public const string CuriousAchievementId = "curious";

    #endregion

    #region Procrastination 2 magic number

    /// <summary>
    /// Special level ids named after their role. GetLevelNameById relies on
    /// Procrastination3LevelId, so changing it moves which level gets the Laziness theme.
    /// </summary>
    public const int Procrastination1LevelId = 201;
    public const int Procrastination2LevelId = 205;
    public const int Procrastination3LevelId = 305;
    public const int SurpriseLevelId = 102;
    public const int LoveLevelId = 105;
    public const int FearLevelId = 405;
    public const int CuriousLevelId = 501;
    public const int PeacefulLevelId = 504;
    public const int TrailerLevelId = 106;
    public const int ListenLevelId = 502;
    public const int BoringLevelId = 202;
    #endregion

    /// <summary>
    /// Event names passed to AnalyticsEvent.Custom. The string is what gets recorded, so
    /// OpenIAPPanel arrives as "OpenIAP".
    /// </summary>
    public class AnalyticEventNames
    {
        public const string FirstTimeFinishLevel = "FirstTimeFinishLevel";
        public const string FinishLevel = "FinishLevel";
        public const string OpenIAPPanel = "OpenIAP";
        public const string OpenSocialPanel = "OpenSocial";
        public const string OpenLanguagePanel = "OpenLanguage";
        public const string OpenLevelSelectionPanel = "OpenLevelSelection";
        public const string SocialShare = "SocialShare";
    }

    /// <summary>
    /// Color32 values convert to Color by dividing each byte by 255. Color is a struct, and the
    /// dictionaries below copy these fields at type initialization, so later writes to them do not
    /// reach GetThemeBgColor.
    /// </summary>
    public class ThemeBgColor
    {
        public static Color Intro = new Color32(0x82, 0x82, 0x82, 0xFF);
        public static Color Passion = new Color32(0x62, 0xe4, 0xFF, 0xFF);
        public static Color Lazy = new Color32(0xa0, 0x98, 0xcc, 0xFF);
        public static Color Joyful = new Color32(0xFF, 0xbc, 0x80, 0xFF);
        public static Color Anger = new Color32(0xff, 0x5a, 0x5a, 0xff);
        public static Color Sad = new Color32(0x54, 0x7e, 0xc5, 0xff);
        public static Color Nothing = new Color32(0xe6, 0xe6, 0xe6, 0xff);
        public static Color Grateful = new Color32(0xff, 0xa0, 0xa0, 0xff);
    }
    /// <summary>
    /// Every text color is currently the same opaque black. Each theme keeps its own field, and
    /// these fields feed ThemeTextColorDict.
    /// </summary>
    public class ThemeTextColor
    {
        public static Color Intro = new Color32(0x00, 0x00, 0x00, 0xFF);
        public static Color Passion = new Color32(0x00, 0x00, 0x00, 0xFF);
        public static Color Lazy = new Color32(0x00, 0x00, 0x00, 0xFF);
        public static Color Joyful = new Color32(0x00, 0x00, 0x00, 0xFF);
        public static Color Anger = new Color32(0x00, 0x00, 0x00, 0xFF);
        public static Color Sad = new Color32(0x00, 0x00, 0x00, 0xFF);
        public static Color Nothing = new Color32(0x00, 0x00, 0x00, 0xFF);
        public static Color Grateful = new Color32(0x00, 0x00, 0x00, 0xFF);
    }

    /// <summary>
    /// World-space limits. They are symmetric horizontally, with Left to Right spanning 56.75
    /// units, and reach further down than up, with Top 22 and Bottom -49 spanning 71 units.
    /// </summary>
    public class BoundryCoordinates
    {
        public const float Left = -28.375f;
        public const float Right = 28.375f;
        public const float Top = 22f;
        public const float Bottom = -49f;
    }

    /// <summary>
    /// Reference screen size in inches: a 2 by 3.68 portrait shape whose height-to-width ratio is
    /// 1.84. These sit alongside the measured CurrentScreenWidthInch and CurrentScreenHeightInch.
    /// </summary>
    public const float StandardScreenWidthInch = 2f;
    public const float StandardScreenHeightInch = 3.68f;

    /// <summary>
    /// Ordered story sequence. GameLevel.FinishLevel picks the next level as the entry after an
    /// id's index, and it stores NewestLevelPlayed only for ids listed here. 1000 is the last
    /// entry, so it has no successor.
    /// </summary>
    public static List<int> LevelIdMap = new List<int>() { 0, 1, 2, 3, 4, 5, 101, 102, 103, 104, 105, 201, 202, 203, 204, 205, 301, 302, 303, 304, 305, 401, 402, 403, 404, 405, 501, 502, 503, 504, 505, 1000 };

    /// <summary>
    /// Built once at type initialization from the ThemeBgColor fields; None shares the Nothing
    /// color.
    /// </summary>
    public static Dictionary<GameLevel.GameLevelType, Color> ThemeBgColorDict = new Dictionary<GameLevel.GameLevelType, Color>()
    {
        {GameLevel.GameLevelType.Intro, GameConstant.ThemeBgColor.Intro},
        {GameLevel.GameLevelType.None, GameConstant.ThemeBgColor.Nothing},
        {GameLevel.GameLevelType.Passion, ThemeBgColor.Passion},
        {GameLevel.GameLevelType.Laziness, ThemeBgColor.Lazy},
        {GameLevel.GameLevelType.Joyful, ThemeBgColor.Joyful},
        {GameLevel.GameLevelType.Anger, ThemeBgColor.Anger},
        {GameLevel.GameLevelType.Sad, ThemeBgColor.Sad},
        {GameLevel.GameLevelType.Nothing, ThemeBgColor.Nothing},
        {GameLevel.GameLevelType.Grateful, ThemeBgColor.Grateful},
    };

    public static Dictionary<GameLevel.GameLevelType, Color> ThemeTextColorDict = new Dictionary<GameLevel.GameLevelType, Color>()
    {
        {GameLevel.GameLevelType.Intro, GameConstant.ThemeTextColor.Intro},
        {GameLevel.GameLevelType.None, GameConstant.ThemeTextColor.Nothing},
        {GameLevel.GameLevelType.Passion, ThemeTextColor.Passion},
        {GameLevel.GameLevelType.Laziness, ThemeTextColor.Lazy},
        {GameLevel.GameLevelType.Joyful, ThemeTextColor.Joyful},
        {GameLevel.GameLevelType.Anger, ThemeTextColor.Anger},
        {GameLevel.GameLevelType.Sad, ThemeTextColor.Sad},
        {GameLevel.GameLevelType.Nothing, ThemeTextColor.Nothing},
        {GameLevel.GameLevelType.Grateful, ThemeTextColor.Grateful},
    };

    /// <summary>
    /// Random.value lies in [0, 1], so values above 0.5 give 1 and values up to and including 0.5
    /// give -1, which is roughly even odds.
    /// </summary>
    public static float RandomNegativeOrPositiveOne()
    {
        return (Random.value > 0.5f) ? 1 : -1;
    }
}
