// Stand-in for DOTween (DG.Tweening): tweens that interpolate on the engine stand-in's simulated
// clock. All live tweens sit in one static list, advanced by scaled Time.deltaTime once per frame
// from Engine.FrameUpdate. Start values are read when a tween starts, that is after its delay.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    /// <summary>
    /// In this stub only these nine eases exist and Easing.Evaluate handles only them; DOTween has
    /// many more, such as InOutSine, InBack and OutBounce.
    /// </summary>
    public enum Ease
    {
        Linear,
        InSine,
        OutSine,
        InQuad,
        OutQuad,
        InCubic,
        OutCubic,
        InOutQuart,
        OutQuint
    }

    public enum RotateMode
    {
        // Goes all the way to the given angles, so 720 on z is two full turns.
        FastBeyond360
    }

    public class Tween
    {
        internal object target;
        internal Ease ease = Ease.OutQuad;
        internal float delay;
        internal Action onComplete;
        internal bool killed;

        readonly float _duration;
        readonly Func<Action<float>> _setup;
        Action<float> _apply;
        float _elapsed;

        internal Tween(object target, float duration, Func<Action<float>> setup)
        {
            this.target = target;
            _duration = duration;
            _setup = setup;
            DOTween.Add(this);
        }

        /// <summary>
        /// In this stub Kill takes no complete argument, so a killed tween never jumps to its end
        /// value or calls OnComplete; DOTween's Kill(true) completes the tween first.
        /// </summary>
        public void Kill()
        {
            killed = true;
        }

        // True when the target is an engine object that has been destroyed.
        internal bool TargetGone()
        {
            return target is UnityEngine.Object o && o == null;
        }

        internal void Step(float dt)
        {
            if (delay > 0f) {
                delay -= dt;
                if (delay > 0f) return;
                dt = -delay;
                delay = 0f;
            }
            if (_apply == null) _apply = _setup();

            _elapsed += dt;
            float t = _duration <= 0f ? 1f : Math.Min(_elapsed / _duration, 1f);
            _apply(Easing.Evaluate(ease, t));
            if (t >= 1f) {
                killed = true;
                if (onComplete != null) onComplete();
            }
        }
    }

    public class Tweener : Tween
    {
        internal Tweener(object target, float duration, Func<Action<float>> setup)
            : base(target, duration, setup) { }
    }

    public static class DOTween
    {
        static readonly List<Tween> _tweens = new List<Tween>();

        internal static void Add(Tween tween)
        {
            // Subscribes at most once, and again after Engine.Reset has cleared the event.
            Engine.FrameUpdate -= Update;
            Engine.FrameUpdate += Update;
            _tweens.Add(tween);
        }

        // Kills every live tween on the target and returns how many there were.
        internal static int KillTarget(object target)
        {
            int count = 0;
            foreach (var t in _tweens) {
                if (!t.killed && t.target == target) {
                    t.killed = true;
                    count++;
                }
            }
            return count;
        }

        static void Update()
        {
            if (Time.timeScale == 0f) return;
            float dt = Time.deltaTime;
            // Tweens made inside callbacks start on the next frame.
            foreach (var t in _tweens.ToArray()) {
                if (t.killed) continue;
                if (t.TargetGone()) {
                    t.killed = true;
                    continue;
                }
                t.Step(dt);
            }
            _tweens.RemoveAll(t => t.killed);
        }

        public static Tweener To(Func<float> getter, Action<float> setter, float endValue, float duration)
        {
            return new Tweener(null, duration, () => {
                float from = getter();
                return t => setter(Lerp.F(from, endValue, t));
            });
        }

        public static Tweener To(Func<Color> getter, Action<Color> setter, Color endValue, float duration)
        {
            return new Tweener(null, duration, () => {
                Color from = getter();
                return t => setter(Lerp.C(from, endValue, t));
            });
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        public static T OnComplete<T>(this T t, Action action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T SetTarget<T>(this T t, object target) where T : Tween
        {
            t.target = target;
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        // Image and Text: both are UI graphics with a colour.
        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return new Tweener(target, duration, () => {
                float from = target.color.a;
                return t => target.color = WithAlpha(target.color, Lerp.F(from, endValue, t));
            });
        }

        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            return new Tweener(target, duration, () => {
                float from = target.color.a;
                return t => target.color = WithAlpha(target.color, Lerp.F(from, endValue, t));
            });
        }

        public static Tweener DOFade(this AudioSource target, float endValue, float duration)
        {
            return new Tweener(target, duration, () => {
                float from = target.volume;
                return t => target.volume = Lerp.F(from, endValue, t);
            });
        }

        public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration)
        {
            return new Tweener(target, duration, () => {
                Color from = target.color;
                return t => target.color = Lerp.C(from, endValue, t);
            });
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return new Tweener(target, duration, () => {
                Vector3 from = target.position;
                return t => target.position = Snap(Lerp.V(from, endValue, t), snapping);
            });
        }

        public static Tweener DOMove(this Rigidbody2D target, Vector2 endValue, float duration, bool snapping = false)
        {
            return new Tweener(target, duration, () => {
                Vector2 from = target.position;
                return t => {
                    Vector3 p = Snap(Lerp.V(from, endValue, t), snapping);
                    target.MovePosition(new Vector2(p.x, p.y));
                };
            });
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, duration, () => {
                Vector3 from = target.localScale;
                return t => target.localScale = Lerp.V(from, endValue, t);
            });
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode)
        {
            return new Tweener(target, duration, () => {
                Vector3 from = target.eulerAngles;
                return t => target.eulerAngles = Lerp.V(from, endValue, t);
            });
        }

        // Moves by the change since the last step, so several of these on one transform add up.
        public static Tweener DOBlendableMoveBy(this Transform target, Vector3 byValue, float duration)
        {
            return new Tweener(target, duration, () => {
                Vector3 done = new Vector3(0f, 0f, 0f);
                return t => {
                    Vector3 now = Lerp.V(new Vector3(0f, 0f, 0f), byValue, t);
                    Vector3 p = target.position;
                    target.position = new Vector3(p.x + now.x - done.x, p.y + now.y - done.y, p.z + now.z - done.z);
                    done = now;
                };
            });
        }

        // Shakes localPosition in the x/y plane around where it started: vibrato shakes per second,
        // each heading roughly opposite the last (give or take randomness degrees), shrinking to
        // nothing by the end when fadeOut is set, and back at the start position when it completes.
        public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1f,
            int vibrato = 10, float randomness = 90f, bool snapping = false, bool fadeOut = true)
        {
            var tween = new Tweener(target, duration, () => {
                Vector3 from = target.localPosition;
                int count = Math.Max(1, (int) Math.Round(vibrato * duration));
                var offsets = new Vector3[count + 1];
                float angle = UnityEngine.Random.Range(0f, 360f);
                for (int i = 0; i < count; i++) {
                    float size = fadeOut ? strength * (count - i) / count : strength;
                    float rad = angle * MathF.PI / 180f;
                    offsets[i] = i == 0
                        ? new Vector3(0f, 0f, 0f)
                        : new Vector3(MathF.Cos(rad) * size, MathF.Sin(rad) * size, 0f);
                    angle += 180f + UnityEngine.Random.Range(-randomness, randomness);
                }
                offsets[count] = new Vector3(0f, 0f, 0f);
                return t => {
                    float pos = t * count;
                    int i = Math.Min((int) pos, count - 1);
                    Vector3 o = Lerp.V(offsets[i], offsets[i + 1], pos - i);
                    target.localPosition = Snap(new Vector3(from.x + o.x, from.y + o.y, from.z + o.z), snapping);
                };
            });
            return tween.SetEase(Ease.Linear);
        }

        // Kills the tweens whose target is this component.
        public static int DOKill(this Component target)
        {
            return DOTween.KillTarget(target);
        }

        static Color WithAlpha(Color c, float a)
        {
            return new Color(c.r, c.g, c.b, a);
        }

        static Vector3 Snap(Vector3 v, bool snapping)
        {
            if (!snapping) return v;
            return new Vector3(MathF.Round(v.x), MathF.Round(v.y), MathF.Round(v.z));
        }
    }

    static class Lerp
    {
        internal static float F(float a, float b, float t)
        {
            return a + (b - a) * t;
        }

        internal static Color C(Color a, Color b, float t)
        {
            return new Color(F(a.r, b.r, t), F(a.g, b.g, t), F(a.b, b.b, t), F(a.a, b.a, t));
        }

        internal static Vector3 V(Vector3 a, Vector3 b, float t)
        {
            return new Vector3(F(a.x, b.x, t), F(a.y, b.y, t), F(a.z, b.z, t));
        }

        internal static Vector3 V(Vector2 a, Vector2 b, float t)
        {
            return new Vector3(F(a.x, b.x, t), F(a.y, b.y, t), 0f);
        }
    }

    static class Easing
    {
        // Maps linear progress t in [0, 1] through the ease curve.
        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease) {
                case Ease.InSine: return 1f - MathF.Cos(t * MathF.PI / 2f);
                case Ease.OutSine: return MathF.Sin(t * MathF.PI / 2f);
                case Ease.InQuad: return t * t;
                case Ease.OutQuad: return 1f - (1f - t) * (1f - t);
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: return 1f - MathF.Pow(1f - t, 3f);
                case Ease.InOutQuart: return t < 0.5f ? 8f * t * t * t * t : 1f - MathF.Pow(-2f * t + 2f, 4f) / 2f;
                case Ease.OutQuint: return 1f - MathF.Pow(1f - t, 5f);
                default: return t;
            }
        }
    }
}
