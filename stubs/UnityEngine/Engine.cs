// Stand-in for the engine's player loop and clock (UnityEngine.Time, coroutines, yield instructions).
// Nothing runs by itself: a host (the example program, the tests) loads a scene with Engine.LoadScene
// and advances the simulated clock frame by frame with Engine.Step; nothing sleeps in real time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Engine
    {
        static readonly List<GameObject> _objects = new List<GameObject>();
        static readonly List<Object> _pendingDestroy = new List<Object>();
        static bool _loading;
        static float _fixedAccumulator;

        /// <summary>Raised once a frame after Update and the coroutines, before LateUpdate (the tweens run here).</summary>
        public static event Action FrameUpdate;

        /// <summary>An error in a script stops the host, so that no fault passes unseen.</summary>
        internal static void Report(Exception e) => System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e).Throw();

        /// <summary>Forgets every object, event and setting of the previous run.</summary>
        public static void Reset()
        {
            foreach (var go in _objects.ToList())
            {
                go.destroyed = true;
                go.components.ForEach(c => c.destroyed = true);
            }
            _objects.Clear();
            _pendingDestroy.Clear();
            FrameUpdate = null;
            _fixedAccumulator = 0f;
            Time.Reset();
            Input.Reset();
            Physics2D.Reset();
            Camera._main = null;
        }

        /// <summary>Builds a scene: objects made inside build are awakened only after it returns, with their
        /// fields set, as when the engine loads a scene file. Templates are marked with MakePrefab.</summary>
        public static void LoadScene(Action build)
        {
            _loading = true;
            try { build(); }
            finally { _loading = false; }
            foreach (var go in _objects.ToList())
                if (go.inScene && go.activeInHierarchy)
                    foreach (var c in go.components.ToList()) Awaken(c);
        }

        /// <summary>Marks a hierarchy as a template (prefab): it is not in the scene and runs no scripts.</summary>
        public static GameObject MakePrefab(GameObject go)
        {
            go.asset = true;
            return go;
        }

        internal static void Register(GameObject go) => _objects.Add(go);

        internal static IEnumerable<GameObject> SceneObjects() => _objects.Where(g => !g.destroyed && g.inScene).ToList();

        internal static void Awaken(Component c)
        {
            if (!(c is Behaviour b) || b.awakened || b.destroyed) return;
            if (_loading) return;
            b.awakened = true;
            Messages.Send(b, "Awake");
            if (b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) Messages.Send(b, "OnEnable");
        }

        internal static void ActivationChanged(GameObject go, bool active)
        {
            if (_loading) return;
            var all = go.GetComponentsInChildren<Behaviour>(true);
            foreach (var b in all)
            {
                if (b.destroyed || b.gameObject.activeInHierarchy != active) continue;
                if (active)
                {
                    if (!b.awakened) Awaken(b);
                    else if (b.enabled) Messages.Send(b, "OnEnable");
                }
                else
                {
                    if (b.awakened && b.enabled) Messages.Send(b, "OnDisable");
                    if (b is MonoBehaviour mb) mb.StopAllCoroutines();
                }
            }
        }

        internal static void ScheduleDestroy(Object obj, float t)
        {
            var at = Time.time + t;
            if (obj.destroyAt >= 0f && obj.destroyAt <= at) return;
            obj.destroyAt = at;
            if (!_pendingDestroy.Contains(obj)) _pendingDestroy.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (var child in go.transform.children.ToList()) DestroyNow(child.gameObject);
                foreach (var c in go.components.ToList()) DestroyComponent(c);
                go.destroyed = true;
                go.transform.parent?.children.Remove(go.transform);
                _objects.Remove(go);
            }
            else if (obj is Component c)
            {
                DestroyComponent(c);
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            if (c is Behaviour b && b.awakened && c.gameObject.inScene)
            {
                if (b.enabled && c.gameObject.activeInHierarchy) Messages.Send(b, "OnDisable");
                if (b is MonoBehaviour mb) mb.StopAllCoroutines();
                Messages.Send(b, "OnDestroy");
            }
            c.OnEngineDestroy();
            c.destroyed = true;
        }

        static List<Behaviour> Running() =>
            _objects.Where(g => !g.destroyed && g.inScene && g.activeInHierarchy)
                .SelectMany(g => g.components).OfType<Behaviour>()
                .Where(b => b.awakened && b.enabled && !b.destroyed).ToList();

        static void Each(string message, bool startedOnly = true)
        {
            foreach (var b in Running())
            {
                if (b.destroyed || !b.isActiveAndEnabled || (startedOnly && !b.started)) continue;
                if (Messages.Find(b.GetType(), message) != null) Messages.Send(b, message);
            }
        }

        static void RunCoroutines(Coroutine.Phase phase)
        {
            foreach (var mb in _objects.Where(g => !g.destroyed && g.inScene).SelectMany(g => g.components).OfType<MonoBehaviour>().ToList())
                foreach (var c in mb.coroutines.ToList())
                {
                    if (c.done) { mb.coroutines.Remove(c); continue; }
                    c.Step(phase);
                    if (c.done) mb.coroutines.Remove(c);
                }
        }

        /// <summary>Runs one frame of dt seconds (unscaled).</summary>
        public static void Step(float dt = 1f / 60f)
        {
            Time.Advance(dt);
            Input.BeginFrame();

            foreach (var b in Running())
            {
                if (b.started || b.destroyed || !b.isActiveAndEnabled) continue;
                b.started = true;
                Messages.Send(b, "Start");
            }

            _fixedAccumulator += Time.deltaTime;
            // Unity clamps a frame's delta to Time.maximumDeltaTime (a third of a second by
            // default); this stub has no such cap, so one long Step runs every fixed step it
            // covers.
            while (_fixedAccumulator >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0f)
            {
                _fixedAccumulator -= Time.fixedDeltaTime;
                Time.inFixedStep = true;
                Each("FixedUpdate");
                Physics2D.Simulate(Time.fixedDeltaTime);
                Time.inFixedStep = false;
            }

            Each("Update");
            RunCoroutines(Coroutine.Phase.Update);
            FrameUpdate?.Invoke();
            Each("LateUpdate");
            RunCoroutines(Coroutine.Phase.EndOfFrame);

            foreach (var obj in _pendingDestroy.ToList())
            {
                if (obj.destroyAt > Time.time + 1e-6f) continue;
                _pendingDestroy.Remove(obj);
                DestroyNow(obj);
            }
        }

        /// <summary>Runs frames until the given time in seconds has passed on the unscaled clock.</summary>
        public static void Run(float seconds, float dt = 1f / 60f)
        {
            var end = Time.unscaledTime + seconds - dt * 0.5f;
            while (Time.unscaledTime < end) Step(dt);
        }
    }

    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime => inFixedStep ? fixedDeltaTime : _deltaTime;
        public static float unscaledTime { get; private set; }
        public static float fixedDeltaTime = 0.02f;
        public static float timeScale = 1f;
        /// <summary>
        /// Unity counts this from the last scene load; here it equals time, LoadScene does not
        /// reset it, and only Engine.Reset sets it back to 0.
        /// </summary>
        public static float timeSinceLevelLoad => time;
        public static int frameCount { get; private set; }
        static float _deltaTime;
        internal static bool inFixedStep;

        internal static void Advance(float dt)
        {
            unscaledTime += dt;
            _deltaTime = dt * timeScale;
            time += _deltaTime;
            frameCount++;
        }

        internal static void Reset()
        {
            time = unscaledTime = _deltaTime = 0f;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
            frameCount = 0;
        }
    }

    public class YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForEndOfFrame : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Phase { Start, Update, EndOfFrame }

        readonly MonoBehaviour _owner;
        readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        object _waitingFor;
        float _resumeAt;
        int _startedFrame;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            _owner = owner;
            _stack.Push(routine);
            _startedFrame = Time.frameCount;
        }

        bool Ready(Phase phase)
        {
            switch (_waitingFor)
            {
                case null: return phase == Phase.Update && Time.frameCount > _startedFrame;
                case WaitForSeconds _: return phase == Phase.Update && Time.frameCount > _startedFrame && Time.time >= _resumeAt - 1e-5f;
                case WaitForEndOfFrame _: return phase == Phase.EndOfFrame;
                case Coroutine c: return c.done && phase == Phase.Update;
                // Any other yielded value, such as 0, waits only for the next Update pass with no
                // frame check, so one yielded before that pass resumes in the same frame; Unity
                // waits a frame for such values, as for null.
                default: return phase == Phase.Update;
            }
        }

        internal void Step(Phase phase)
        {
            if (done) return;
            if (_owner.destroyed || !_owner.gameObject.activeInHierarchy) { done = true; return; }
            if (phase != Phase.Start && !Ready(phase)) return;
            while (_stack.Count > 0)
            {
                var top = _stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { done = true; Engine.Report(e); return; }
                if (!moved) { _stack.Pop(); continue; }
                var y = top.Current;
                if (y is IEnumerator nested) { _stack.Push(nested); continue; }
                _waitingFor = y;
                _startedFrame = Time.frameCount;
                if (y is WaitForSeconds w) _resumeAt = Time.time + w.seconds;
                return;
            }
            done = true;
        }
    }
}
