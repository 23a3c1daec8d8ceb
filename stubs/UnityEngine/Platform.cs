// Stand-in for the engine's platform layer: Input (touches and keys that the host sets), Screen, Camera,
// Application (settings the host points), PlayerPrefs (saved to a file), Resources (files under
// dataPath/Resources), Debug (prints), and the device and service calls this machine lacks
// (Handheld, SystemInfo, Social, the Android bridge), which do nothing.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public Vector2 deltaPosition;
        public TouchPhase phase;
        public int tapCount;
    }

    public enum KeyCode { None, Escape }

    public static class Input
    {
        static List<Touch> _touches = new List<Touch>();
        static Vector2?[] _fingers = new Vector2?[0];
        static readonly HashSet<KeyCode> _pressed = new HashSet<KeyCode>(), _down = new HashSet<KeyCode>();

        /// <summary>Host: the screen positions of the fingers now on the screen (index = finger id);
        /// phases are worked out at the next frame.</summary>
        public static void SetFingers(params Vector2[] positions) => _fingers = positions.Select(p => (Vector2?)p).ToArray();

        /// <summary>Host: the key counts as pressed down during the next frame.</summary>
        public static void PressKey(KeyCode key) => _pressed.Add(key);

        /// <summary>Host: what Input.acceleration reports.</summary>
        public static Vector3 acceleration { get; set; } = new Vector3(0f, -1f, 0f);

        internal static void Reset()
        {
            _touches.Clear(); _fingers = new Vector2?[0]; _pressed.Clear(); _down.Clear();
            acceleration = new Vector3(0f, -1f, 0f);
        }

        internal static void BeginFrame()
        {
            _down.Clear();
            _down.UnionWith(_pressed);
            _pressed.Clear();
            var next = new List<Touch>();
            var before = _touches.Where(t => t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled).ToDictionary(t => t.fingerId);
            for (int id = 0; id < _fingers.Length; id++)
            {
                if (_fingers[id] == null) continue;
                var p = _fingers[id].Value;
                if (before.TryGetValue(id, out var old))
                    next.Add(new Touch { fingerId = id, position = p, deltaPosition = p - old.position, tapCount = 1,
                        phase = p == old.position ? TouchPhase.Stationary : TouchPhase.Moved });
                else
                    next.Add(new Touch { fingerId = id, position = p, tapCount = 1, phase = TouchPhase.Began });
            }
            foreach (var old in before.Values)
                if (old.fingerId >= _fingers.Length || _fingers[old.fingerId] == null)
                    next.Add(new Touch { fingerId = old.fingerId, position = old.position, tapCount = 1, phase = TouchPhase.Ended });
            _touches = next.OrderBy(t => t.fingerId).ToList();
        }

        public static int touchCount => _touches.Count;
        public static Touch GetTouch(int index) => _touches[index];
        public static bool GetKeyDown(KeyCode key) => _down.Contains(key);
    }

    public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation, Landscape = LandscapeLeft }

    public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

    public static class Screen
    {
        public static int width = 1080;
        public static int height = 1920;
        public static float dpi = 420f;
        public static ScreenOrientation orientation = ScreenOrientation.Portrait;
        public static int sleepTimeout = SleepTimeout.SystemSetting;
    }

    public class Camera : Behaviour
    {
        internal static Camera _main;
        public float orthographicSize = 5f;

        /// <summary>The camera tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                if (_main == null)
                    _main = Engine.SceneObjects().Where(g => g.tag == "MainCamera" && g.activeInHierarchy)
                        .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null);
                return _main;
            }
        }

        float UnitsPerPixel => orthographicSize * 2f / Screen.height;

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * UnitsPerPixel, c.y + (p.y - Screen.height / 2f) * UnitsPerPixel, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3((p.x - c.x) / UnitsPerPixel + Screen.width / 2f, (p.y - c.y) / UnitsPerPixel + Screen.height / 2f, p.z - c.z);
        }
    }

    public enum RuntimePlatform { LinuxPlayer, Android, IPhonePlayer, WindowsPlayer, OSXPlayer }

    public enum SystemLanguage
    {
        Arabic, Chinese, ChineseSimplified, ChineseTraditional, Danish, English, Finnish, French, German, Greek,
        Indonesian, Italian, Japanese, Korean, Norwegian, Portuguese, Russian, Spanish, Swedish, Thai, Turkish,
        Vietnamese, Unknown
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        /// <summary>Setting: the game's data folder (the host points it at src/).</summary>
        public static string dataPath = ".";
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
        public static SystemLanguage systemLanguage = SystemLanguage.English;
        /// <summary>Setting: the host can take the game offline.</summary>
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static readonly List<string> OpenedUrls = new List<string>();

        public static void OpenURL(string url)
        {
            OpenedUrls.Add(url);
            Debug.Log("[url] " + url);
        }
    }

    public static class Debug
    {
        /// <summary>Setting: where the game's log lines go (standard output by default).</summary>
        public static TextWriter Output;
        static TextWriter Writer => Output ?? Console.Out;
        public static void Log(object message) => Writer.WriteLine(message);
    }

    /// <summary>Key-value settings kept in a file in a folder that is a setting.</summary>
    public static class PlayerPrefs
    {
        /// <summary>Setting: the folder of the prefs file.</summary>
        public static string Folder = "prefs";
        static Dictionary<string, string> _values;
        static string FilePath => Path.Combine(Folder, "playerprefs.txt");

        static Dictionary<string, string> Values
        {
            get
            {
                if (_values == null)
                {
                    _values = new Dictionary<string, string>();
                    if (File.Exists(FilePath))
                        foreach (var line in File.ReadAllLines(FilePath))
                        {
                            var i = line.IndexOf('=');
                            if (i > 0) _values[Uri.UnescapeDataString(line.Substring(0, i))] = Uri.UnescapeDataString(line.Substring(i + 1));
                        }
                }
                return _values;
            }
        }

        /// <summary>Host: forget the values read, so the next read loads the file again.</summary>
        public static void Reload() => _values = null;

        public static void SetInt(string key, int value) => Values[key] = value.ToString(CultureInfo.InvariantCulture);
        public static int GetInt(string key, int defaultValue = 0) =>
            Values.TryGetValue(key, out var v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out var i) ? i : defaultValue;

        public static void Save()
        {
            Directory.CreateDirectory(Folder);
            File.WriteAllLines(FilePath, Values.OrderBy(p => p.Key, StringComparer.Ordinal)
                .Select(p => Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value)));
            Debug.Log("[prefs] saved " + string.Join(", ", Values.OrderBy(p => p.Key, StringComparer.Ordinal).Select(p => p.Key + "=" + p.Value)));
        }
    }

    /// <summary>Loads files from dataPath/Resources: a .wav becomes an AudioClip of its real length, a .png a
    /// Sprite of its real size. As in the engine, an untyped load of an image gives its texture, not its sprite.</summary>
    public static class Resources
    {
        static readonly Dictionary<string, Object> _loaded = new Dictionary<string, Object>();

        public static Object Load(string path) => Find(path) is Sprite sprite ? sprite.texture : Find(path);

        static Object Find(string path)
        {
            var full = Path.Combine(Application.dataPath, "Resources", path);
            if (_loaded.TryGetValue(full, out var o)) return o;
            if (File.Exists(full + ".wav")) o = AudioClip.FromWav(full + ".wav");
            else if (File.Exists(full + ".png")) o = Sprite.FromPng(full + ".png");
            if (o != null) o.name = Path.GetFileName(path);
            _loaded[full] = o;
            return o;
        }

        public static T Load<T>(string path) where T : Object => Find(path) as T;
    }

    public static class Handheld
    {
        public static void Vibrate() => Debug.Log("[device] vibrate");
    }

    public static class SystemInfo
    {
        public static bool supportsAccelerometer = false;
    }

    /// <summary>The sign-in service is not here: progress reports answer false.</summary>
    public static class Social
    {
        public static void ReportProgress(string achievementId, double progress, Action<bool> callback) => callback?.Invoke(false);
    }

    /// <summary>The Android bridge is not here: calls do nothing and return default values (an object
    /// that does nothing where an object is asked for).</summary>
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args) { }
        static T Default<T>() => typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject("") : default(T);
        public T Call<T>(string method, params object[] args) => Default<T>();
        public void Call(string method, params object[] args) { }
        public T CallStatic<T>(string method, params object[] args) => Default<T>();
        public void CallStatic(string method, params object[] args) { }
        public T Get<T>(string field) => Default<T>();
        public T GetStatic<T>(string field) => Default<T>();
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
