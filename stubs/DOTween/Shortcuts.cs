// Stand-in for the DOTween tween library (DG.Tweening): the ease curves, the settings chained on a tween
// (SetId, SetEase, OnComplete, ...), the sequence builders and the shortcuts (DOMove, DOFade, ...) that the
// scripts call.
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening.Core;

namespace DG.Tweening
{
    internal static class Easing
    {
        const float Back = 1.70158f;
        internal static float Evaluate(Ease e, float t)
        {
            if (t <= 0) return 0;
            if (t >= 1) return 1;
            switch (e)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1 - Mathf.Cos(t * Mathf.PI / 2);
                case Ease.OutSine: return Mathf.Sin(t * Mathf.PI / 2);
                case Ease.InOutSine: return -(Mathf.Cos(Mathf.PI * t) - 1) / 2;
                case Ease.InQuad: return t * t;
                case Ease.Unset:
                case Ease.OutQuad: return 1 - (1 - t) * (1 - t);
                case Ease.InOutQuad: return t < 0.5f ? 2 * t * t : 1 - Mathf.Pow(-2 * t + 2, 2) / 2;
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: return 1 - Mathf.Pow(1 - t, 3);
                case Ease.InOutCubic: return t < 0.5f ? 4 * t * t * t : 1 - Mathf.Pow(-2 * t + 2, 3) / 2;
                case Ease.InQuart: return t * t * t * t;
                case Ease.OutQuart: return 1 - Mathf.Pow(1 - t, 4);
                case Ease.InOutQuart: return t < 0.5f ? 8 * t * t * t * t : 1 - Mathf.Pow(-2 * t + 2, 4) / 2;
                case Ease.InQuint: return t * t * t * t * t;
                case Ease.OutQuint: return 1 - Mathf.Pow(1 - t, 5);
                case Ease.InOutQuint: return t < 0.5f ? 16 * Mathf.Pow(t, 5) : 1 - Mathf.Pow(-2 * t + 2, 5) / 2;
                case Ease.InExpo: return Mathf.Pow(2, 10 * t - 10);
                case Ease.OutExpo: return 1 - Mathf.Pow(2, -10 * t);
                case Ease.InOutExpo: return t < 0.5f ? Mathf.Pow(2, 20 * t - 10) / 2 : (2 - Mathf.Pow(2, -20 * t + 10)) / 2;
                case Ease.InCirc: return 1 - Mathf.Sqrt(1 - t * t);
                case Ease.OutCirc: return Mathf.Sqrt(1 - (t - 1) * (t - 1));
                case Ease.InOutCirc: return t < 0.5f ? (1 - Mathf.Sqrt(1 - 4 * t * t)) / 2 : (Mathf.Sqrt(1 - Mathf.Pow(-2 * t + 2, 2)) + 1) / 2;
                case Ease.InBack: return (Back + 1) * t * t * t - Back * t * t;
                case Ease.OutBack: return 1 + (Back + 1) * Mathf.Pow(t - 1, 3) + Back * Mathf.Pow(t - 1, 2);
                case Ease.InOutBack:
                    {
                        float c2 = Back * 1.525f;
                        return t < 0.5f ? Mathf.Pow(2 * t, 2) * ((c2 + 1) * 2 * t - c2) / 2 : (Mathf.Pow(2 * t - 2, 2) * ((c2 + 1) * (t * 2 - 2) + c2) + 2) / 2;
                    }
                case Ease.InElastic: return -Mathf.Pow(2, 10 * t - 10) * Mathf.Sin((t * 10 - 10.75f) * (2 * Mathf.PI / 3));
                case Ease.OutElastic: return Mathf.Pow(2, -10 * t) * Mathf.Sin((t * 10 - 0.75f) * (2 * Mathf.PI / 3)) + 1;
                case Ease.InOutElastic:
                    {
                        float c5 = 2 * Mathf.PI / 4.5f;
                        return t < 0.5f ? -(Mathf.Pow(2, 20 * t - 10) * Mathf.Sin((20 * t - 11.125f) * c5)) / 2 : Mathf.Pow(2, -20 * t + 10) * Mathf.Sin((20 * t - 11.125f) * c5) / 2 + 1;
                    }
                case Ease.InBounce: return 1 - Bounce(1 - t);
                case Ease.OutBounce: return Bounce(t);
                case Ease.InOutBounce: return t < 0.5f ? (1 - Bounce(1 - 2 * t)) / 2 : (1 + Bounce(2 * t - 1)) / 2;
                default: return t;
            }
        }
        static float Bounce(float t)
        {
            const float n = 7.5625f, d = 2.75f;
            if (t < 1 / d) return n * t * t;
            if (t < 2 / d) { t -= 1.5f / d; return n * t * t + 0.75f; }
            if (t < 2.5f / d) { t -= 2.25f / d; return n * t * t + 0.9375f; }
            t -= 2.625f / d; return n * t * t + 0.984375f;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetId<T>(this T t, object id) where T : Tween { t.id = id; return t; }
        public static T SetEase<T>(this T t, Ease e) where T : Tween { t.ease = e; return t; }
        public static T SetDelay<T>(this T t, float d) where T : Tween { t.delay = d; t.delayLeft = d; return t; }
        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops == 0 ? 1 : loops; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType type) where T : Tween { t.loops = loops == 0 ? 1 : loops; t.loopType = type; return t; }
        public static T SetRelative<T>(this T t, bool rel) where T : Tween { t.relative = rel; return t; }
        public static T SetSpeedBased<T>(this T t) where T : Tween { t.speedBased = true; return t; }
        public static T OnStart<T>(this T t, TweenCallback cb) where T : Tween { t.onStart = cb; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback cb) where T : Tween { t.onUpdate = cb; return t; }
        public static T OnComplete<T>(this T t, TweenCallback cb) where T : Tween { t.onComplete = cb; return t; }

        /// <summary>The tween runs from the given value to the target's current value, and the target jumps to the
        /// given value now.</summary>
        public static TweenerCore<TV> From<TV>(this TweenerCore<TV> t) { t.MakeFrom(t.relative); return t; }
        public static Tweener From(this Tweener t) { if (t is IFrom f) f.MakeFrom(t.relative); return t; }

        public static Sequence Append(this Sequence s, Tween t) { s.Add(s.duration, t); return s; }
        public static Sequence Join(this Sequence s, Tween t) { s.Add(s.LastInsert, t); return s; }
        public static Sequence AppendInterval(this Sequence s, float d) { s.AddInterval(d); return s; }
        public static Sequence AppendCallback(this Sequence s, TweenCallback cb) { s.AddCallback(s.duration, cb); return s; }
    }

    internal interface IFrom { void MakeFrom(bool relative); }

    /// <summary>A rotation tween: its value is a rotation, reached the way the RotateMode says.</summary>
    internal sealed class RotationTweener : Tweener, IFrom
    {
        readonly Func<Quaternion> get;
        readonly Action<Quaternion> set;
        readonly RotateMode mode;
        Vector3 givenEuler, startEuler, endEuler;
        Quaternion startQ;
        bool from;
        internal RotationTweener(Func<Quaternion> get, Action<Quaternion> set, Vector3 end, float dur, RotateMode mode)
        { this.get = get; this.set = set; givenEuler = end; duration = dur; this.mode = mode; }

        internal override void Startup()
        {
            if (!TargetAlive()) { Kill(); return; }
            startQ = get();
            if (!from)
            {
                startEuler = startQ.eulerAngles;
                if (mode == RotateMode.WorldAxisAdd || mode == RotateMode.LocalAxisAdd) endEuler = givenEuler;
                else if (relative) endEuler = startEuler + givenEuler;
                else if (mode == RotateMode.FastBeyond360) endEuler = givenEuler;
                else endEuler = startEuler + new Vector3(Mathf.DeltaAngle(startEuler.x, givenEuler.x), Mathf.DeltaAngle(startEuler.y, givenEuler.y), Mathf.DeltaAngle(startEuler.z, givenEuler.z));
            }
            // With From(), MakeFrom set the start and end; a speed-based tween takes its duration from them either way.
            if (speedBased) duration = duration > 0 ? (mode >= RotateMode.WorldAxisAdd ? endEuler.magnitude : (endEuler - startEuler).magnitude) / duration : 0;
        }
        internal override void Apply(float e, int loop)
        {
            if (mode == RotateMode.LocalAxisAdd) set(startQ * Quaternion.Euler(endEuler * e));
            else if (mode == RotateMode.WorldAxisAdd) set(Quaternion.Euler(endEuler * e) * startQ);
            else set(Quaternion.Euler(Vector3.LerpUnclamped(startEuler, endEuler, e)));
        }
        public void MakeFrom(bool rel)
        {
            from = true;
            var cur = get().eulerAngles;
            var f = rel ? cur + givenEuler : givenEuler;
            set(Quaternion.Euler(f));
            startEuler = f; endEuler = f + new Vector3(Mathf.DeltaAngle(f.x, cur.x), Mathf.DeltaAngle(f.y, cur.y), Mathf.DeltaAngle(f.z, cur.z));
        }
    }

    public static class ShortcutExtensions
    {
        static TweenerCore<T> Make<T>(TweenerCore<T> t, object target) { t.target = target; return TweenManager.Add(t); }
        static Tweener Rot(Transform tr, Func<Quaternion> g, Action<Quaternion> s, Vector3 end, float d, RotateMode m) => TweenManager.Add(new RotationTweener(g, s, end, d, m) { target = tr });

        // Transform
        public static TweenerCore<Vector3> DOMove(this Transform t, Vector3 end, float d, bool snapping = false) => Make(Lerps.V3(() => t.position, v => t.position = v, end, d), t);
        /// <summary>
        /// snapping is ignored here and in every other shortcut that takes it; DOTween rounds the
        /// tweened values to whole numbers when it is true.
        /// </summary>
        public static TweenerCore<float> DOMoveX(this Transform t, float end, float d, bool snapping = false) => Make(Lerps.Float(() => t.position.x, x => { var p = t.position; p.x = x; t.position = p; }, end, d), t);
        public static TweenerCore<float> DOMoveY(this Transform t, float end, float d, bool snapping = false) => Make(Lerps.Float(() => t.position.y, y => { var p = t.position; p.y = y; t.position = p; }, end, d), t);
        public static TweenerCore<float> DOMoveZ(this Transform t, float end, float d, bool snapping = false) => Make(Lerps.Float(() => t.position.z, z => { var p = t.position; p.z = z; t.position = p; }, end, d), t);
        public static TweenerCore<Vector3> DOLocalMove(this Transform t, Vector3 end, float d, bool snapping = false) => Make(Lerps.V3(() => t.localPosition, v => t.localPosition = v, end, d), t);
        public static TweenerCore<float> DOLocalMoveX(this Transform t, float end, float d, bool snapping = false) => Make(Lerps.Float(() => t.localPosition.x, x => { var p = t.localPosition; p.x = x; t.localPosition = p; }, end, d), t);
        public static TweenerCore<float> DOLocalMoveY(this Transform t, float end, float d, bool snapping = false) => Make(Lerps.Float(() => t.localPosition.y, y => { var p = t.localPosition; p.y = y; t.localPosition = p; }, end, d), t);
        public static TweenerCore<float> DOLocalMoveZ(this Transform t, float end, float d, bool snapping = false) => Make(Lerps.Float(() => t.localPosition.z, z => { var p = t.localPosition; p.z = z; t.localPosition = p; }, end, d), t);
        public static Tweener DORotate(this Transform t, Vector3 end, float d, RotateMode m = RotateMode.Fast) => Rot(t, () => t.rotation, q => t.rotation = q, end, d, m);
        public static Tweener DOLocalRotate(this Transform t, Vector3 end, float d, RotateMode m = RotateMode.Fast) => Rot(t, () => t.localRotation, q => t.localRotation = q, end, d, m);
        public static TweenerCore<Vector3> DOScale(this Transform t, Vector3 end, float d) => Make(Lerps.V3(() => t.localScale, v => t.localScale = v, end, d), t);
        public static TweenerCore<Vector3> DOScale(this Transform t, float end, float d) => t.DOScale(new Vector3(end, end, end), d);
        /// <summary>Turns the transform to look at a point, keeping the axes that the constraint leaves out.</summary>
        public static Tweener DOLookAt(this Transform t, Vector3 towards, float d, AxisConstraint axis = AxisConstraint.None, Vector3? up = null)
        {
            var dir = towards - t.position;
            var look = Quaternion.LookRotation(dir, up ?? Vector3.up).eulerAngles;
            var cur = t.eulerAngles;
            if (axis == AxisConstraint.X) look = new Vector3(look.x, cur.y, cur.z);
            else if (axis == AxisConstraint.Y) look = new Vector3(cur.x, look.y, cur.z);
            else if (axis == AxisConstraint.Z) look = new Vector3(cur.x, cur.y, look.z);
            return t.DORotate(look, d);
        }

        // RectTransform
        public static TweenerCore<Vector2> DOAnchorPos(this RectTransform t, Vector2 end, float d, bool snapping = false) => Make(Lerps.V2(() => t.anchoredPosition, v => t.anchoredPosition = v, end, d), t);
        public static TweenerCore<Vector2> DOSizeDelta(this RectTransform t, Vector2 end, float d, bool snapping = false) => Make(Lerps.V2(() => t.sizeDelta, v => t.sizeDelta = v, end, d), t);

        // UI and sprites
        public static TweenerCore<float> DOFade(this CanvasGroup g, float end, float d) => Make(Lerps.Float(() => g.alpha, a => g.alpha = a, end, d), g);
        public static TweenerCore<Color> DOFade(this Graphic g, float end, float d) => Make(Lerps.Col(() => g.color, c => g.color = c, Alpha(g.color, end), d), g).AlphaOnly(() => g.color, end);
        public static TweenerCore<Color> DOColor(this Graphic g, Color end, float d) => Make(Lerps.Col(() => g.color, c => g.color = c, end, d), g);
        public static TweenerCore<Color> DOFade(this SpriteRenderer r, float end, float d) => Make(Lerps.Col(() => r.color, c => r.color = c, Alpha(r.color, end), d), r).AlphaOnly(() => r.color, end);

        // Materials
        public static TweenerCore<Color> DOColor(this Material m, Color end, string property, float d) => Make(Lerps.Col(() => m.GetColor(property), c => m.SetColor(property, c), end, d), m);
        public static TweenerCore<Color> DOFade(this Material m, float end, float d) => m.DOFade(end, "_Color", d);
        public static TweenerCore<Color> DOFade(this Material m, float end, string property, float d) => Make(Lerps.Col(() => m.GetColor(property), c => m.SetColor(property, c), Alpha(m.GetColor(property), end), d), m).AlphaOnly(() => m.GetColor(property), end);
        public static TweenerCore<float> DOFloat(this Material m, float end, string property, float d) => Make(Lerps.Float(() => m.GetFloat(property), v => m.SetFloat(property, v), end, d), m);

        // Lights, cameras, audio
        public static TweenerCore<float> DOIntensity(this Light l, float end, float d) => Make(Lerps.Float(() => l.intensity, v => l.intensity = v, end, d), l);

        static Color Alpha(Color c, float a) { c.a = a; return c; }
        /// <summary>A fade moves only the alpha: the other channels keep what they are when the fade starts.</summary>
        static TweenerCore<Color> AlphaOnly(this TweenerCore<Color> t, Func<Color> get, float end)
        {
            t.onStartup = tw => tw.endValue = Alpha(tw.startValue, tw.isFrom ? tw.endValue.a : end);
            return t;
        }
    }
}
