// Stand-in for Nice Vibrations (MoreMountains.NiceVibrations): a pretend device that logs each haptic
// instead of vibrating.
using UnityEngine;

namespace MoreMountains.NiceVibrations
{
    public static class MMVibrationManager
    {
        // The SDK level reported when the platform is Android; a host may change it.
        public static int AndroidSDK = 30;

        // HapticTypes is declared in src/ (the game assembly), which this assembly cannot see, so
        // the value comes in as its base type.
        public static void Haptic(System.Enum type)
        {
            Debug.Log("Haptic: " + type);
        }

        // The pretend device has no haptic engine to prepare.
        public static void iOSInitializeHaptics()
        {
        }

        public static bool Android()
        {
            return Application.platform == RuntimePlatform.Android;
        }

        public static int AndroidSDKVersion()
        {
            return Android() ? AndroidSDK : 0;
        }
    }
}
