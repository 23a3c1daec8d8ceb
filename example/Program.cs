/*
 * Drives the game from text commands. Main picks the data and prefs folders, loads the scene and
 * passes each non-blank line not starting with # to Host.Run until quit or the end of input. Each
 * command that acts on the game ends in Step, which advances the engine by one 1/60 s frame;
 * Report then prints level starts and finishes and changed UI texts, and it closes any pending
 * share sheet. Sounds are printed from the AudioSource.Played event as they play. _fingers keeps
 * the fingers held between commands, so Move and Tap can continue from them or return to them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using VoxelBusters.NativePlugins;

namespace Example
{
    /// <summary>
    /// The host: loads the main scene, runs frames on the simulated clock and delivers touches from
    /// commands read one a line from standard input. It prints what the game does as it happens.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            // Without --data, src in the current folder is used when it exists, otherwise ../src.
            var prefs = Option(args, "--prefs") ?? "prefs";
            var data = Option(args, "--data") ?? (Directory.Exists("src") ? "src" : Path.Combine("..", "src"));
            var host = new Host(Scene.Load(Path.GetFullPath(data), prefs));
            Console.WriteLine($"[start] data {Path.GetFullPath(data)}, prefs {Path.GetFullPath(prefs)}");
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                // A null separator array splits on any whitespace, and empty entries are dropped,
                // so "touch   10 20" gives three words.
                var words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                // Blank lines and lines starting with # are skipped without being echoed.
                if (words.Length == 0 || words[0].StartsWith("#")) continue;
                Console.WriteLine("> " + line.Trim());
                // quit is echoed before the loop ends.
                if (words[0] == "quit") break;
                if (!host.Run(words)) Console.WriteLine("unknown command: " + line.Trim());
            }
        }

        static string Option(string[] args, string name)
        {
            var i = Array.IndexOf(args, name);
            // The value is the argument right after the flag; a flag given last yields null, and
            // the default applies.
            return i >= 0 && i + 1 < args.Length ? args[i + 1] : null;
        }
    }

    /// <summary>Runs the commands against a loaded scene and reports what changes.</summary>
    public class Host
    {
        const float Frame = 1f / 60f;
        readonly GameplayManager _manager;
        /// <summary>
        /// The last text seen for each Text component, so Report prints only changes.
        /// </summary>
        readonly Dictionary<Text, string> _texts = new Dictionary<Text, string>();
        Vector2[] _fingers = new Vector2[0];
        GameLevel _level;
        /// <summary>
        /// Makes sure the finish line is printed only once per level.
        /// </summary>
        bool _levelFinished;

        public Host(GameplayManager manager)
        {
            _manager = manager;
            AudioSource.Played += (source, clip) => Console.WriteLine("[sound] " + clip.name);
        }

        /// <summary>Runs one command; false when it is not known.</summary>
        public bool Run(string[] w)
        {
            // Numbers are parsed with the invariant culture, so the decimal mark is always a dot;
            // a missing or unparsable argument throws, and nothing here catches it.
            float F(int i) => float.Parse(w[i], CultureInfo.InvariantCulture);
            // Five or more words give two fingers from words 1 to 4, otherwise one finger: "touch
            // 100 200 300 400" holds fingers at (100, 200) and (300, 400).
            Vector2[] Points() => w.Length >= 5 ? new[] { new Vector2(F(1), F(2)), new Vector2(F(3), F(4)) } : new[] { new Vector2(F(1), F(2)) };
            switch (w[0])
            {
                case "wait": Wait(F(1)); break;
                case "touch": _fingers = Points(); Input.SetFingers(_fingers); Step(); break;
                case "move": Move(Points()); break;
                case "release": _fingers = new Vector2[0]; Input.SetFingers(); Step(); break;
                case "tap": Tap(w[1]); break;
                case "click": Click(w[1]); break;
                // Only escape is known; any other key, or a bare key, falls to default and is
                // reported as unknown.
                case "key" when w.Length > 1 && w[1] == "escape": Input.PressKey(KeyCode.Escape); Step(); break;
                // The reachability commands do not step a frame.
                case "offline": Application.internetReachability = NetworkReachability.NotReachable; break;
                case "online": Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork; break;
                case "state": State(); break;
                default: return false;
            }
            return true;
        }

        public void Wait(float seconds)
        {
            // The half-frame margin rounds to the nearest frame count and absorbs float drift in
            // t: wait 1 steps 60 frames, wait 0.01 steps one, and wait 0 steps none.
            for (var t = 0f; t < seconds - Frame / 2; t += Frame) Step();
        }

        /// <summary>A drag from where the fingers are to the new points, spread over half a second.</summary>
        void Move(Vector2[] to)
        {
            // If the finger count changes, the drag starts at the targets, so the fingers just
            // rest there for the 30 frames.
            var from = _fingers.Length == to.Length ? _fingers : to;
            // Thirty frames of 1/60 s make the half second; since i starts at 1, the first frame
            // has already moved 1/30 of the way, and the last frame lands on the target.
            for (int i = 1; i <= 30; i++)
            {
                Input.SetFingers(from.Select((p, k) => Vector2.Lerp(p, to[k], i / 30f)).ToArray());
                Step();
            }
            _fingers = to;
        }

        void Tap(string name)
        {
            // Compares object names with any "(Clone)" removed and takes only enabled colliders.
            var collider = UnityEngine.Object.FindObjectsOfType<Collider2D>().FirstOrDefault(c => c.gameObject.name.Replace("(Clone)", "") == name && c.enabled);
            if (collider == null) { Console.WriteLine("nothing to tap: " + name); return; }
            var p = Camera.main.WorldToScreenPoint(collider.bounds.center);
            // The press lasts one frame at the screen point of the collider's centre; the fingers
            // held before are then restored for one more frame.
            Input.SetFingers(new Vector2(p.x, p.y));
            Step();
            Input.SetFingers(_fingers);
            Step();
        }

        void Click(string name)
        {
            // Calls onClick directly, with no touch, on an enabled and interactable button of that
            // name.
            var button = UnityEngine.Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.gameObject.name == name && b.enabled && b.interactable);
            if (button == null) { Console.WriteLine("no active button: " + name); return; }
            button.onClick.Invoke();
            Step();
        }

        void Step()
        {
            Engine.Step(Frame);
            Report();
        }

        void Report()
        {
            var level = _manager.CurrentGameLevel;
            // A null level leaves the last one in place, so going to the menu prints nothing, and
            // coming back to the same level prints no new start.
            if (level != _level && level != null)
            {
                _level = level;
                _levelFinished = false;
                Console.WriteLine("[level] started " + level.LevelId);
            }
            if (_level != null && _level.LevelFinished && !_levelFinished)
            {
                _levelFinished = true;
                Console.WriteLine("[level] " + (_level.QuittedFromLevel ? "quit " : "finished ") + _level.LevelId);
            }
            foreach (var text in UnityEngine.Object.FindObjectsOfType<Text>())
            {
                // A text first seen while empty is recorded but not printed.
                if (_texts.TryGetValue(text, out var old) && old == text.text) continue;
                _texts[text] = text.text;
                if (text.text != "") Console.WriteLine($"[text] {text.gameObject.name}: {text.text}");
            }
            // The device's share sheet: the player shares and it closes.
            if (NPBinding.Sharing.Pending != null)
            {
                Console.WriteLine("[share] sheet closed");
                NPBinding.Sharing.Close(eShareResult.COMPLETED);
            }
        }

        void State()
        {
            Console.WriteLine("[state] level " + (_manager.CurrentGameLevel != null ? _manager.CurrentGameLevel.LevelId.ToString() : "none") +
                              (_manager.CurrentGameLevel != null && _manager.CurrentGameLevel.LevelFinished ? " (finished)" : ""));
            // Maps panel names to their root objects; a panel counts as open when its object is
            // active in the hierarchy.
            var panels = new Dictionary<string, GameObject>
            {
                {"language", _manager.LanguageSettingPanel.Panel}, {"level selection", _manager.LevelSelectionPanel.Panel},
                {"social", _manager.SocialPanel.Panel}, {"support", _manager.IAPPanel_China_Android.Panel}, {"iap", _manager.IAPPanel.Panel},
                {"rate", _manager.RateGamePanel.Panel}, {"popup", _manager.PopupPanel.Panel}, {"credits", _manager.CreditsPanel.Panel},
                {"voice-over", _manager.VoiceoverPanel}, {"back to menu", _manager.BackToMenuPanel}, {"sharing window", _manager.ScreenshootSpritePanelGameObject}
            };
            Console.WriteLine("[state] open panels: " + string.Join(", ", panels.Where(p => p.Value.activeInHierarchy).Select(p => p.Key)));
            // Unlike Report, this prints every non-empty text and every enabled, interactable
            // button, changed or not.
            foreach (var text in UnityEngine.Object.FindObjectsOfType<Text>().Where(t => t.text != ""))
                Console.WriteLine($"[state] text {text.gameObject.name}: {text.text}");
            foreach (var button in UnityEngine.Object.FindObjectsOfType<Button>().Where(b => b.enabled && b.interactable))
                Console.WriteLine($"[state] button {button.gameObject.name}");
        }
    }
}
