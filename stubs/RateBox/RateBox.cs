// Stand-in for RateBox (PaperPlaneTools): the rating dialog. Show prints the box and keeps it in
// Shown; nothing answers it.
using UnityEngine;

namespace PaperPlaneTools
{
    // What the dialog shows.
    public class Alert
    {
        public string Title;
        public string Message;
        public string RateButton;
        public string PostponeButton;
        public string RejectButton;
    }

    // When the box may be shown; all are set at Init.
    public class RateBoxConditions
    {
        public int MinSessionCount;
        public int MinCustomEventsCount;
        public int DelayAfterInstallInSeconds;
        public int DelayAfterLaunchInSeconds;
        public int PostponeCooldownInSeconds;
        public bool RequireInternetConnection;
    }

    public class RateBoxSettings
    {
        public bool UseIOSReview;
    }

    public class RateBox
    {
        static RateBox _instance;

        public static RateBox Instance
        {
            get
            {
                if (_instance == null) _instance = new RateBox();
                return _instance;
            }
        }

        public bool DebugMode;
        // IAlertPlatformAdapter is declared in src/ (the game assembly), which this assembly cannot
        // see, so it is held as object and the box is always printed by Show itself.
        public object AlertAdapter;
        public RateBoxSettings Settings = new RateBoxSettings();
        public string StoreUrl;
        public RateBoxConditions Conditions;
        // The box on screen, or null.
        public Alert Shown;

        public static string GetStoreUrl(string iosAppId, string androidPackageName)
        {
            if (Application.platform == RuntimePlatform.Android) {
                return "market://details?id=" + androidPackageName;
            }
            return "itms-apps://itunes.apple.com/app/id" + iosAppId;
        }

        public void Init(string storeUrl, RateBoxConditions conditions)
        {
            StoreUrl = storeUrl;
            Conditions = conditions;
        }

        public void Show(string title, string message, string rateButton, string postponeButton, string rejectButton)
        {
            Shown = new Alert {
                Title = title,
                Message = message,
                RateButton = rateButton,
                PostponeButton = postponeButton,
                RejectButton = rejectButton
            };
            Debug.Log("RateBox: " + title + " - " + message + " [" + rateButton + "] [" + postponeButton + "]" +
                      (rejectButton != null ? " [" + rejectButton + "]" : ""));
        }
    }
}
