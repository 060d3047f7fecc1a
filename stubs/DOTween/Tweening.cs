// Stand-in for the DOTween tween library (DG.Tweening): a small working tween engine, written from the
// scripts' calls. Tweens and sequences interpolate their target on the engine stand-in's clock with the
// requested ease; delays, loops (Restart, Yoyo, -1 = forever), relative, From and speed-based tweens;
// OnStart, OnUpdate, OnComplete and sequence callbacks run when the playhead reaches them. A tween starts
// on the next update and takes its start value then, after its delay.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DG.Tweening.Core;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// DOTween's Ease also has Flash, InFlash, OutFlash and InOutFlash and two internal values;
    /// this stub has none of them.
    /// </summary>
    public enum Ease
    {
        Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
        InQuart, OutQuart, InOutQuart, InQuint, OutQuint, InOutQuint, InExpo, OutExpo, InOutExpo, InCirc, OutCirc,
        InOutCirc, InElastic, OutElastic, InOutElastic, InBack, OutBack, InOutBack, InBounce, OutBounce, InOutBounce
    }
    public enum LoopType { Restart, Yoyo, Incremental }
    public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd }
    [Flags] public enum AxisConstraint { None = 0, X = 2, Y = 4, Z = 8, W = 16 }

    public abstract class Tween
    {
        /// <summary>The tween's id, of any type (SetId sets it too).</summary>
        public object id;
        public object target;
        public float timeScale = 1;
        /// <summary>
        /// Nothing in this stub calls onRewind, since it has no rewind; in DOTween, onRewind runs
        /// when a tween is rewound.
        /// </summary>
        public TweenCallback onPlay, onPause, onRewind, onUpdate, onStepComplete, onComplete, onKill;
        internal TweenCallback onStart;
        internal float delay, duration, position, delayLeft;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal Ease ease = Ease.OutQuad;
        internal bool relative, speedBased, autoKill = true;
        internal bool active = true, playing = true, started, completed, everUpdated;
        internal Sequence parent;
        int lastLoop;

        internal float FullDuration => loops < 0 ? float.PositiveInfinity : duration * loops;

        internal abstract void Startup();
        /// <summary>Shows the tween at this eased fraction of the given loop.</summary>
        internal abstract void Apply(float eased, int loop);

        /// <summary>Moves the playhead to a time on the tween's own timeline (delay left out) and runs the callbacks
        /// that it reaches.</summary>
        internal virtual void Goto(float pos)
        {
            if (!started) { started = true; Startup(); if (!active) return; Call(onStart); if (!active) return; }
            position = Math.Max(0, Math.Min(pos, FullDuration));
            bool end = position >= FullDuration;
            int loop; float local;
            if (duration <= 0) { loop = Math.Max(0, loops - 1); local = 1; }
            else
            {
                loop = (int)(position / duration);
                local = position - loop * duration;
                if (end && loops > 0) { loop = loops - 1; local = duration; }
                local /= duration;
            }
            if (loop > lastLoop && !end) { for (int i = lastLoop; i < loop; i++) Call(onStepComplete); }
            lastLoop = loop;
            if (loopType == LoopType.Yoyo && loop % 2 == 1) local = 1 - local;
            if (!TargetAlive()) { Kill(); return; }
            Apply(Easing.Evaluate(ease, local), loop);
            if (!active) return;
            Call(onUpdate);
            if (!active) return;
            if (end && !completed)
            {
                completed = true;
                Call(onStepComplete);
                Call(onComplete);
                if (parent == null && autoKill) Kill();
            }
            else if (!end) completed = false;
        }

        internal bool TargetAlive() => !(target is UnityEngine.Object o) || o;
        internal void Call(TweenCallback cb) { if (cb != null) Host.Guard(() => cb(), null); }

        /// <summary>One update of a tween that is not inside a sequence.</summary>
        internal void Update(float dt)
        {
            if (!active || !playing) return;
            if (!everUpdated) { everUpdated = true; delayLeft = delay; }
            if (delayLeft > 0) { delayLeft -= dt; if (delayLeft > 0) return; dt = -delayLeft; delayLeft = 0; }
            Goto(position + dt * timeScale);
        }

        public void Kill(bool complete = false)
        {
            if (!active) return;
            if (complete && !completed) { bool ak = autoKill; autoKill = false; if (loops < 0) loops = 1; Goto(FullDuration); autoKill = ak; }
            active = false;
            Call(onKill);
            TweenManager.Remove(this);
        }
        public Tween Pause() { if (playing) { playing = false; Call(onPause); } return this; }
        /// <summary>
        /// Here onPlay runs only when a paused tween resumes, because Goto calls onStart but never
        /// onPlay. DOTween also calls onPlay when the tween first enters its playing state after
        /// any delay.
        /// </summary>
        public Tween Play() { if (!playing) { playing = true; Call(onPlay); } return this; }
    }

    public abstract class Tweener : Tween { }

    /// <summary>A tween of one value reached through a getter and a setter.</summary>
    public class TweenerCore<T> : Tweener, IFrom
    {
        readonly DOGetter<T> getter;
        readonly DOSetter<T> setter;
        readonly Func<T, T, float, T> lerp;
        readonly Func<T, T, T> add;
        readonly Func<T, T, float> distance;
        internal T startValue, endValue, givenEnd;
        internal bool isFrom;
        internal Action<TweenerCore<T>> onStartup;

        internal TweenerCore(DOGetter<T> g, DOSetter<T> s, T end, float dur, Func<T, T, float, T> lerp, Func<T, T, T> add, Func<T, T, float> distance)
        {
            getter = g; setter = s; endValue = givenEnd = end; duration = dur; this.lerp = lerp; this.add = add; this.distance = distance;
        }

        internal override void Startup()
        {
            if (!TargetAlive()) { Kill(); return; }
            startValue = getter();
            if (relative && !isFrom) endValue = add(startValue, givenEnd);
            onStartup?.Invoke(this);
            if (speedBased) duration = duration > 0 ? distance(startValue, endValue) / duration : 0;
        }
        /// <summary>Incremental loops go on from where the last loop ended.</summary>
        internal override void Apply(float eased, int loop) => setter(lerp(startValue, endValue, eased + (loopType == LoopType.Incremental ? loop : 0)));

        void IFrom.MakeFrom(bool rel) => MakeFrom(rel);
        internal void MakeFrom(bool rel)
        {
            isFrom = true;
            T cur = getter();
            T from = rel ? add(cur, givenEnd) : givenEnd;
            endValue = cur;
            setter(from);
        }
    }

    /// <summary>A timeline of tweens, intervals and callbacks.</summary>
    public sealed class Sequence : Tween
    {
        internal readonly List<(float pos, Tween tween, TweenCallback cb)> items = new List<(float, Tween, TweenCallback)>();
        float lastInsert;
        float lastLocal = -1;
        int lastRenderedLoop = -1;
        internal Sequence() { ease = Ease.Linear; }

        internal void Add(float pos, Tween t)
        {
            TweenManager.Remove(t);
            t.parent = this;
            lastInsert = pos;
            pos += t.delay; t.delay = 0;
            items.Add((pos, t, null));
            duration = Math.Max(duration, pos + (t.loops < 0 ? 0 : t.FullDuration));
        }
        internal void AddCallback(float pos, TweenCallback cb) { lastInsert = pos; items.Add((pos, null, cb)); duration = Math.Max(duration, pos); }
        internal float LastInsert => lastInsert;
        internal void AddInterval(float d) { lastInsert = duration; duration += d; }

        internal override void Startup() { }
        /// <summary>A new loop (not a yoyo) first finishes the loop that was left, then rewinds the children.</summary>
        internal override void Apply(float eased, int loop)
        {
            if (lastRenderedLoop >= 0 && loop != lastRenderedLoop && loopType != LoopType.Yoyo)
            {
                Render(duration);
                for (int i = items.Count - 1; i >= 0; i--) { var t = items[i].tween; if (t != null && t.started) t.Goto(0); }
                lastLocal = -1;
            }
            lastRenderedLoop = loop;
            Render(eased * duration);
        }
        void Render(float local)
        {
            if (local >= lastLocal)
            {
                foreach (var it in items.ToList())
                {
                    if (!active) return;
                    if (it.cb != null) { if (it.pos > lastLocal && it.pos <= local) Call(it.cb); }
                    else if (local >= it.pos && it.tween.active && (!it.tween.completed || local - it.pos < it.tween.FullDuration))
                        it.tween.Goto(local - it.pos);
                }
            }
            else
            {
                for (int i = items.Count - 1; i >= 0; i--)
                {
                    var it = items[i];
                    if (it.tween != null && it.tween.started) it.tween.Goto(Math.Max(0, local - it.pos));
                }
            }
            lastLocal = local;
        }
        internal void KillChildren() { foreach (var it in items) if (it.tween != null) it.tween.active = false; }
    }

    /// <summary>Keeps the running tweens and updates them once per frame on the engine stand-in's clock.</summary>
    internal static class TweenManager
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static TweenManager()
        {
            Host.TweenUpdate += Update;
            Host.Resetting += () => { foreach (var t in tweens) t.active = false; tweens.Clear(); };
        }
        internal static T Add<T>(T t) where T : Tween { tweens.Add(t); return t; }
        internal static void Remove(Tween t)
        {
            tweens.Remove(t);
            if (t is Sequence s && !t.active) s.KillChildren();
        }
        internal static IEnumerable<Tween> Active => tweens.Where(t => t.active).ToList();
        static void Update()
        {
            float dt = Time.deltaTime;
            foreach (var t in tweens.ToList()) if (t.active) t.Update(dt);
        }
        internal static bool Matches(Tween t, object idOrTarget) => Equals(t.id, idOrTarget) || (t.target != null && ReferenceEquals(t.target, idOrTarget));
    }

    public static class DOTween
    {
        public static Sequence Sequence() => TweenManager.Add(new Sequence());

        public static TweenerCore<float> To(DOGetter<float> g, DOSetter<float> s, float end, float dur) => TweenManager.Add(Lerps.Float(g, s, end, dur));

        static int Each(object idOrTarget, Action<Tween> a)
        {
            int n = 0;
            foreach (var t in TweenManager.Active) if (TweenManager.Matches(t, idOrTarget)) { a(t); n++; }
            return n;
        }
        public static int Kill(object idOrTarget, bool complete = false) => Each(idOrTarget, t => t.Kill(complete));
        public static int Pause(object idOrTarget) => Each(idOrTarget, t => t.Pause());
        public static int Play(object idOrTarget) => Each(idOrTarget, t => t.Play());
        /// <summary>True while a tween with this id or target is alive (not complete, not killed); with
        /// alsoCheckIfIsPlaying, only while it also plays.</summary>
        public static bool IsTweening(object idOrTarget, bool alsoCheckIfIsPlaying = false) =>
            TweenManager.Active.Any(t => TweenManager.Matches(t, idOrTarget) && !t.completed && (!alsoCheckIfIsPlaying || t.playing));
    }

    internal static class Lerps
    {
        internal static TweenerCore<float> Float(DOGetter<float> g, DOSetter<float> s, float end, float dur) =>
            new TweenerCore<float>(g, s, end, dur, (a, b, t) => a + (b - a) * t, (a, b) => a + b, (a, b) => Math.Abs(b - a));
        internal static TweenerCore<Vector2> V2(DOGetter<Vector2> g, DOSetter<Vector2> s, Vector2 end, float dur) =>
            new TweenerCore<Vector2>(g, s, end, dur, (a, b, t) => a + (b - a) * t, (a, b) => a + b, (a, b) => (b - a).magnitude);
        internal static TweenerCore<Vector3> V3(DOGetter<Vector3> g, DOSetter<Vector3> s, Vector3 end, float dur) =>
            new TweenerCore<Vector3>(g, s, end, dur, (a, b, t) => a + (b - a) * t, (a, b) => a + b, (a, b) => (b - a).magnitude);
        internal static TweenerCore<Color> Col(DOGetter<Color> g, DOSetter<Color> s, Color end, float dur) =>
            new TweenerCore<Color>(g, s, end, dur, (a, b, t) => a + (b - a) * t, (a, b) => a + b, (a, b) => Mathf.Abs(b.a - a.a) + Mathf.Abs(b.r - a.r) + Mathf.Abs(b.g - a.g) + Mathf.Abs(b.b - a.b));
    }
}
