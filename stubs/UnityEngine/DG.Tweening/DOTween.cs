// Stand-in for the DOTween plug-in: tweens run on the engine's frame loop, move their value over their duration and end with OnComplete.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);

    public delegate float EaseFunction(float time, float duration, float overshootOrAmplitude, float period);

    public enum Ease
    {
        Unset,
        Linear,
        InQuad,
        OutQuad,
        InOutQuad,
        InCubic,
        InBack,
        OutBounce
    }

    public enum PathType
    {
        Linear,
        CatmullRom
    }

    public enum PathMode
    {
        Ignore,
        Full3D,
        TopDown2D,
        Sidescroller2D
    }

    public enum RotateMode
    {
        Fast,
        FastBeyond360
    }

    /// <summary>
    /// Waits its delay, then each frame sets its value at the eased share of its duration; at the
    /// end it calls OnComplete and, unless told otherwise, is killed.
    /// </summary>
    public abstract class Tween
    {
        internal object target;
        internal float duration;
        internal float delay;
        internal float elapsed;
        internal Ease ease = Ease.OutQuad;
        internal EaseFunction easeFunction;
        internal TweenCallback onComplete;
        internal TweenCallback onUpdate;
        internal TweenCallback onStart;
        internal bool active = true;
        internal bool autoKill = true;
        private bool _started;
        private readonly Action _begin;
        private readonly Action<float> _apply;

        internal Tween(object target, float duration, Action begin, Action<float> apply)
        {
            this.target = target;
            this.duration = duration;
            _begin = begin;
            _apply = apply;
            DOTween.Add(this);
        }

        internal void Update(float deltaTime)
        {
            if (delay > 0)
            {
                delay -= deltaTime;
                return;
            }
            if (!_started)
            {
                _started = true;
                _begin();
                onStart?.Invoke();
            }
            elapsed += deltaTime;
            var position = duration <= 0 ? 1 : Math.Min(elapsed / duration, 1);
            _apply(Eased(position));
            onUpdate?.Invoke();
            if (position >= 1)
                Finish();
        }

        internal void Finish()
        {
            if (!_started)
            {
                _started = true;
                _begin();
            }
            _apply(1);
            onComplete?.Invoke();
            if (autoKill)
                active = false;
        }

        private float Eased(float t)
        {
            if (easeFunction != null)
                return easeFunction(t * duration, duration, 1.70158f, 0);
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.InQuad:
                    return t * t;
                case Ease.InOutQuad:
                    return t < 0.5f ? 2 * t * t : 1 - 2 * (1 - t) * (1 - t);
                case Ease.InCubic:
                    return t * t * t;
                case Ease.InBack:
                    return t * t * (2.70158f * t - 1.70158f);
                case Ease.OutBounce:
                    return Bounce(t);
                default:
                    return 1 - (1 - t) * (1 - t);
            }
        }

        private static float Bounce(float t)
        {
            if (t < 1 / 2.75f)
                return 7.5625f * t * t;
            if (t < 2 / 2.75f)
                return 7.5625f * (t -= 1.5f / 2.75f) * t + 0.75f;
            if (t < 2.5f / 2.75f)
                return 7.5625f * (t -= 2.25f / 2.75f) * t + 0.9375f;
            return 7.5625f * (t -= 2.625f / 2.75f) * t + 0.984375f;
        }
    }

    public class Tweener : Tween
    {
        internal Tweener(object target, float duration, Action begin, Action<float> apply) : base(target, duration, begin, apply)
        {
        }
    }

    /// <summary>
    /// Here a Sequence is a single tween with its own value function, as DOLocalJump makes one; it
    /// cannot hold, append or join other tweens as DOTween's Sequence does.
    /// </summary>
    public sealed class Sequence : Tween
    {
        internal Sequence(object target, float duration, Action begin, Action<float> apply) : base(target, duration, begin, apply)
        {
        }
    }

    public static class DOTween
    {
        private static readonly List<Tween> Tweens = new List<Tween>();

        internal static void Add(Tween tween)
        {
            if (!Engine.Updaters.Contains(Update))
                Engine.Updaters.Add(Update);
            Tweens.Add(tween);
        }

        private static void Update()
        {
            Tweens.RemoveAll(x => !x.active);
            foreach (var tween in Tweens.ToList())
            {
                if (tween.target is UnityEngine.Object target && target == null)
                    tween.active = false;
                if (!tween.active)
                    continue;
                try
                {
                    tween.Update(Time.deltaTime);
                }
                catch (Exception e)
                {
                    // As the plug-in's safe mode does, a tween that throws is logged and killed.
                    Debug.LogException(e);
                    tween.active = false;
                }
            }
        }

        internal static int Kill(object target, bool complete)
        {
            var killed = Tweens.Where(x => x.active && Equals(x.target, target)).ToList();
            foreach (var tween in killed)
                tween.Kill(complete);
            return killed.Count;
        }

        internal static Tweener To<T>(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, object target, Func<T, T, float, T> lerp)
        {
            var start = default(T);
            return new Tweener(target, duration, () => start = getter(), t => setter(lerp(start, endValue, t)));
        }

        private static float Lerp(float a, float b, float t) => a + (b - a) * t;

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            // The target is setter.Target, the object the setter's method runs on, so DOKill on
            // that object and the destroyed-object check reach this tween; DOTween's generic To
            // sets no target unless SetTarget is called.
            return To(getter, setter, endValue, duration, setter.Target, Lerp);
        }

        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        {
            return To(getter, setter, endValue, duration, setter.Target, (a, b, t) => (int) Math.Round(Lerp(a, b, t)));
        }

        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            return To(getter, setter, endValue, duration, setter.Target,
                (a, b, t) => new Color(Lerp(a.r, b.r, t), Lerp(a.g, b.g, t), Lerp(a.b, b.b, t), Lerp(a.a, b.a, t)));
        }

        internal static Tweener To(Component target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return To(getter, setter, endValue, duration, target, (a, b, t) => a + (b - a) * t);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            t.easeFunction = null;
            return t;
        }

        public static T SetEase<T>(this T t, EaseFunction customEase) where T : Tween
        {
            t.easeFunction = customEase;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        public static T SetAutoKill<T>(this T t) where T : Tween
        {
            t.autoKill = true;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onUpdate = action;
            return t;
        }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onStart = action;
            return t;
        }
    }

    public static class TweenExtensions
    {
        /// <summary>
        /// With complete, the tween jumps to its end and calls OnComplete first.
        /// </summary>
        public static void Kill(this Tween t, bool complete = false)
        {
            if (!t.active)
                return;
            if (complete)
                t.Finish();
            t.active = false;
        }

        public static bool IsActive(this Tween t)
        {
            return t != null && t.active;
        }

        public static void Complete(this Tween t)
        {
            if (t.active)
                t.Finish();
        }
    }

    public static class ShortcutExtensions
    {
        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.To(target, () => target.localScale, x => target.localScale = x, endValue, duration);
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return DOTween.To(target, () => target.position, x => target.position = x, endValue, duration);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return DOTween.To(target, () => target.localPosition, x => target.localPosition = x, endValue, duration);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return DOTween.To(() => target.localPosition.y, y => target.localPosition = new Vector3(target.localPosition.x, y, target.localPosition.z), endValue, duration, target, (a, b, t) => a + (b - a) * t);
        }

        /// <summary>
        /// The mode is ignored and each Euler angle is lerped on its own from rotation.eulerAngles,
        /// so going from 350 to 10 degrees turns back through 340 degrees, where DOTween's Fast
        /// mode takes the 20-degree short way; snapping is ignored here, as in every shortcut with
        /// that argument, where DOTween rounds to whole values.
        /// </summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return DOTween.To(target, () => target.rotation.eulerAngles, x => target.rotation = Quaternion.Euler(x.x, x.y, x.z), endValue, duration);
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return DOTween.To(target, () => target.localEulerAngles, x => target.localEulerAngles = x, endValue, duration);
        }

        /// <summary>
        /// From where the target stands through each point in turn, at an even speed along the
        /// straight segments.
        /// </summary>
        private static Tweener Path(Transform target, Vector3[] path, float duration, DOGetter<Vector3> getter, DOSetter<Vector3> setter)
        {
            var points = new List<Vector3>();
            return new Tweener(target, duration, () => points = new[] { getter() }.Concat(path).ToList(), t =>
            {
                var lengths = points.Zip(points.Skip(1), Vector3.Distance).ToList();
                var left = lengths.Sum() * t;
                for (var i = 0; i < lengths.Count; i++)
                {
                    if (left <= lengths[i] || i == lengths.Count - 1)
                    {
                        setter(lengths[i] <= 0 ? points[i + 1] : Vector3.Lerp(points[i], points[i + 1], left / lengths[i]));
                        return;
                    }
                    left -= lengths[i];
                }
            });
        }

        /// <summary>
        /// pathType, pathMode, resolution and gizmoColor are ignored: even a CatmullRom path runs
        /// along straight segments, where DOTween would curve through the points.
        /// </summary>
        public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
        {
            return Path(target, path, duration, () => target.position, x => target.position = x);
        }

        public static Tweener DOLocalPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
        {
            return Path(target, path, duration, () => target.localPosition, x => target.localPosition = x);
        }

        /// <summary>
        /// Moves to the end while bouncing up by jumpPower numJumps times.
        /// </summary>
        public static Sequence DOLocalJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
        {
            var start = Vector3.zero;
            return new Sequence(target, duration, () => start = target.localPosition, t =>
                target.localPosition = start + (endValue - start) * t + new Vector3(0, jumpPower * Math.Abs((float) Math.Sin(Math.PI * numJumps * t)), 0));
        }

        public static Tweener DOFade(this Material target, float endValue, float duration)
        {
            return DOTween.To(() => target.alpha, x => target.alpha = x, endValue, duration, target, (a, b, t) => a + (b - a) * t);
        }

        public static Tweener DOOffset(this Material target, Vector2 endValue, float duration)
        {
            return DOTween.To(() => target.mainTextureOffset, x => target.mainTextureOffset = x, endValue, duration, target, (a, b, t) => a + (b - a) * t);
        }
    }

    public static class DOTweenModuleUI
    {
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return DOTween.To(() => target.alpha, x => target.alpha = x, endValue, duration, target, (a, b, t) => a + (b - a) * t);
        }

        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            return DOTween.To(() => target.fillAmount, x => target.fillAmount = x, endValue, duration, target, (a, b, t) => a + (b - a) * t);
        }

        public static Tweener DOHorizontalNormalizedPos(this ScrollRect target, float endValue, float duration, bool snapping = false)
        {
            return DOTween.To(() => target.horizontalNormalizedPosition, x => target.horizontalNormalizedPosition = x, endValue, duration, target, (a, b, t) => a + (b - a) * t);
        }
    }

    public static class DOTweenModuleSprite
    {
        public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration)
        {
            return DOTween.To(() => target.color, x => target.color = x, endValue, duration, target,
                (a, b, t) => new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t));
        }
    }
}
