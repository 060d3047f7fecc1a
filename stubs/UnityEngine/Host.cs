// The engine stand-in's host API (not part of the engine): whoever runs the scripts (the start example, a
// test) uses it to register scenes and resources, set the screen and platform, feed input, step frames and
// read the log. It also holds the world and runs the frame loop as the engine does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        // ---- world ----
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(MonoBehaviour mb, string method, float at, float repeat)> invokes = new List<(MonoBehaviour, string, float, float)>();
        static readonly List<(Object obj, float at)> destroys = new List<(Object, float)>();
        static readonly HashSet<MonoBehaviour> live = new HashSet<MonoBehaviour>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>(StringComparer.OrdinalIgnoreCase);
        internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        static int deferDepth;
        static string pendingScene;
        internal static readonly List<SceneManagement.AsyncOperationLoad> asyncLoads = new List<SceneManagement.AsyncOperationLoad>();

        /// <summary>Everything logged (Debug.Log, print, warnings, errors and exceptions), one entry a line.</summary>
        public static readonly List<string> Log = new List<string>();
        /// <summary>The errors and exceptions logged.</summary>
        public static readonly List<string> Errors = new List<string>();
        /// <summary>Copies each log line to the console as it is logged.</summary>
        public static bool Echo;
        /// <summary>The time a frame takes, in seconds.</summary>
        public static float FrameTime = 1f / 60f;
        /// <summary>Hooks that run in each frame after the input update and before FixedUpdate (the gesture
        /// stand-in registers here).</summary>
        public static event Action InputUpdate;
        /// <summary>Hooks that run once per frame after coroutines (the tween stand-in registers here).</summary>
        public static event Action TweenUpdate;
        internal static readonly List<Animation> Animations = new List<Animation>();
        internal static readonly List<Animator> Animators = new List<Animator>();
        internal static readonly List<ParticleSystem> ParticleSystems = new List<ParticleSystem>();
        /// <summary>Hooks run by Reset, so each stand-in clears its own state.</summary>
        public static event Action Resetting;
        public static int Frame { get; private set; }

        /// <summary>Clears the world, the log, input, time, PlayerPrefs and registered scenes and resources.</summary>
        public static void Reset()
        {
            Resetting?.Invoke();
            foreach (var g in objects.ToList()) { g.destroyed = true; foreach (var c in g.components) c.destroyed = true; }
            objects.Clear(); Animations.Clear(); Animators.Clear(); ParticleSystems.Clear(); coroutines.Clear(); invokes.Clear(); destroys.Clear(); live.Clear();
            scenes.Clear(); resources.Clear(); asyncLoads.Clear(); pendingScene = null; deferDepth = 0;
            Log.Clear(); Errors.Clear();
            Time.Reset(); Input.Reset(); PlayerPrefs.DeleteAll(); Physics.Reset();
            Screen.width = 1080; Screen.height = 1920;
            Application.Reset();
            SceneManagement.SceneManager.activeName = "";
            Random.InitState(1);
            Frame = 0;
        }

        // ---- scenes and resources ----
        /// <summary>Registers the code that builds a scene's objects; LoadScene runs it.</summary>
        public static void RegisterScene(string name, Action build) => scenes[name] = build;
        /// <summary>Registers an asset for Resources.Load at this path.</summary>
        public static void RegisterResource(string path, Object asset) => resources[path] = asset;

        /// <summary>Builds objects as a scene load does: fields are set inside build, and Awake/OnEnable run after it.</summary>
        public static void Build(Action build)
        {
            BeginDefer();
            try { build(); } finally { EndDefer(); }
        }

        /// <summary>Loads a scene now (its name without regard to case): destroys the scene's objects but those kept by
        /// DontDestroyOnLoad, then runs its builder.</summary>
        public static void LoadScene(string name)
        {
            if (!scenes.TryGetValue(name, out var build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return;
            }
            foreach (var g in objects.Where(g => g.transform.parent == null && !g.dontDestroy).ToList()) DestroyNow(g);
            name = scenes.Keys.First(k => string.Equals(k, name, StringComparison.OrdinalIgnoreCase));
            SceneManagement.SceneManager.activeName = name;
            Log.Add("[scene] " + name);
            if (Echo) Console.WriteLine("[scene] " + name);
            Build(build);
        }
        internal static bool SceneExists(string name) => scenes.ContainsKey(name);
        internal static void QueueScene(string name) => pendingScene = name;

        // ---- input ----
        public static void TouchDown(int finger, Vector2 pos) => Input.HostDown(finger, pos);
        public static void TouchMove(int finger, Vector2 pos) => Input.HostMove(finger, pos);
        public static void TouchUp(int finger) => Input.HostUp(finger);
        public static void KeyDown(KeyCode k) => Input.HostKey(k, true);
        public static void KeyUp(KeyCode k) => Input.HostKey(k, false);
        public static void SetAcceleration(Vector3 a) => Input.accelerationValue = a;
        public static void SetGravity(Vector3 g) => Input.gyro.gravityValue = g;

        /// <summary>A finger goes down at from, moves to to in steps over the given seconds, and lifts.</summary>
        public static void Swipe(Vector2 from, Vector2 to, float seconds, int finger = 0)
        {
            TouchDown(finger, from); Step();
            int n = Math.Max(1, (int)Math.Round(seconds / FrameTime));
            for (int i = 1; i <= n; i++) { TouchMove(finger, Vector2.Lerp(from, to, (float)i / n)); Step(); }
            TouchUp(finger); Step();
        }
        /// <summary>A finger goes down and lifts at pos, held for the given seconds.</summary>
        public static void Tap(Vector2 pos, float hold = 0.05f, int finger = 0)
        {
            TouchDown(finger, pos); Step();
            Seconds(hold);
            TouchUp(finger); Step();
        }

        // ---- frames ----
        /// <summary>Runs frames for this many seconds of the host's clock.</summary>
        public static void Seconds(float s)
        {
            int n = (int)Math.Ceiling(s / FrameTime - 1e-4);
            for (int i = 0; i < n; i++) Step();
        }
        public static void Frames(int n) { for (int i = 0; i < n; i++) Step(); }

        /// <summary>One frame: input, gestures, fixed steps, Start, Update, coroutines, Invoke, tweens, LateUpdate,
        /// end-of-frame coroutines, destroys and scene loads.</summary>
        public static void Step()
        {
            Frame++;
            Time.Advance(FrameTime);
            Input.NextFrame();
            Guard(() => InputUpdate?.Invoke(), null);

            foreach (var mb in Live()) if (!mb.started) Begin(mb);
            Time.fixedAccumulator += Time.deltaTime;
            while (Time.fixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
            {
                Time.fixedAccumulator -= Time.fixedDeltaTime;
                Time.inFixed = true;
                foreach (var mb in Live()) Call(mb, "FixedUpdate");
                Guard(Physics.Step, null);
                Time.inFixed = false;
            }

            foreach (var mb in Live()) if (!mb.started) Begin(mb);
            foreach (var mb in Live()) if (mb.started) Call(mb, "Update");
            RunCoroutines(false);
            RunInvokes();
            Tick(Animations, a => a.Tick(Time.deltaTime));
            Tick(Animators, a => a.Tick(Time.deltaTime));
            Tick(ParticleSystems, p => p.Tick(Time.deltaTime));
            Guard(() => TweenUpdate?.Invoke(), null);
            foreach (var mb in Live()) if (mb.started) Call(mb, "LateUpdate");
            RunCoroutines(true);

            foreach (var d in destroys.Where(d => d.at <= Time.time + 1e-6f).ToList()) { destroys.Remove(d); DestroyNow(d.obj); }
            foreach (var op in asyncLoads.ToList()) { asyncLoads.Remove(op); LoadScene(op.sceneName); op.Finish(); }
            if (pendingScene != null) { var s = pendingScene; pendingScene = null; LoadScene(s); }
        }

        static void Tick<T>(List<T> list, Action<T> tick) where T : Component
        {
            list.RemoveAll(c => c.destroyed);
            foreach (var c in list.ToList()) if (c.gameObject != null) Guard(() => tick(c), c);
        }

        static void Begin(MonoBehaviour mb)
        {
            mb.started = true;
            Call(mb, "Start");
        }

        static List<MonoBehaviour> Live() => live.Where(m => !m.destroyed).OrderBy(m => m.order).ToList();

        internal static void Call(MonoBehaviour mb, string message)
        {
            if (mb.destroyed) return;
            if (message != "Awake" && message != "OnDisable" && message != "OnDestroy" && !live.Contains(mb)) return;
            var m = Messages.Find(mb.GetType(), message, 0);
            if (m == null) return;
            Guard(() =>
            {
                var r = m.Invoke(mb, null);
                if (r is IEnumerator e) mb.StartCoroutine(e);
            }, mb);
        }

        /// <summary>Runs a script callback; an exception is logged as an error and the frame goes on.</summary>
        internal static void Guard(Action a, object ctx)
        {
            try { a(); }
            catch (Exception e)
            {
                while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                Debug.LogException(e);
            }
        }

        // ---- lifecycle ----
        static int nextOrder;
        internal static void Register(GameObject g) { objects.Add(g); }
        internal static IEnumerable<GameObject> AllObjects() => objects.Where(g => !g.destroyed).ToList();
        internal static IEnumerable<GameObject> Roots() => AllObjects().Where(g => g.transform.parent == null);
        internal static IEnumerable<Component> AllComponents(bool inactive) =>
            AllObjects().Where(g => inactive || g.activeInHierarchy).SelectMany(g => g.components.Where(c => !c.destroyed)).ToList();

        internal static void BeginDefer() => deferDepth++;
        internal static void EndDefer()
        {
            if (--deferDepth > 0) return;
            foreach (var g in objects.ToList()) if (g.transform.parent == null) Sync(g);
        }

        internal static void ComponentAdded(Component c)
        {
            if (c is MonoBehaviour mb) mb.order = nextOrder++;
            if (deferDepth == 0 && c is MonoBehaviour m2) SyncOne(m2);
        }
        internal static void HierarchyActiveChanged(GameObject g, bool nowActive)
        {
            if (!nowActive) foreach (var t in g.transform.SelfAndDescendants()) StopCoroutinesOn(t.gameObject);
            if (deferDepth == 0) Sync(g);
        }
        internal static void EnabledChanged(Behaviour b, bool value)
        {
            if (b is MonoBehaviour mb) { if (deferDepth == 0) SyncOne(mb); }
            else if (b is IEnabledListener l) l.OnEnabledChanged(value);
        }

        /// <summary>Brings each script under g to its due state: Awake once its object is active, OnEnable or
        /// OnDisable as it becomes live or stops being live.</summary>
        static void Sync(GameObject g)
        {
            var list = g.transform.SelfAndDescendants().ToList();
            foreach (var t in list)
                foreach (var c in t.gameObject.components.ToList())
                    if (c is MonoBehaviour mb) SyncOne(mb);
        }
        static void SyncOne(MonoBehaviour mb)
        {
            if (mb.destroyed) return;
            bool active = mb.gameObject.activeInHierarchy;
            if (active && !mb.awoken) { mb.awoken = true; Call(mb, "Awake"); if (mb.destroyed || !mb.gameObject.activeInHierarchy) return; }
            bool shouldLive = mb.gameObject.activeInHierarchy && mb.enabledValue && mb.awoken;
            if (shouldLive && !live.Contains(mb)) { live.Add(mb); Call(mb, "OnEnable"); }
            else if (!shouldLive && live.Contains(mb)) { Call(mb, "OnDisable"); live.Remove(mb); }
        }

        internal static void DeferDestroy(Object o, float t) => destroys.Add((o, Time.time + t));

        internal static void DestroyNow(Object o)
        {
            if (o is null || o.destroyed) return;
            if (o is GameObject g)
            {
                foreach (var t in g.transform.SelfAndDescendants().Reverse().ToList())
                {
                    foreach (var c in t.gameObject.components.ToList()) if (c is MonoBehaviour mb) DestroyBehaviour(mb);
                    foreach (var c in t.gameObject.components) c.destroyed = true;
                    t.gameObject.destroyed = true;
                }
                g.transform.DetachFromParent();
                objects.RemoveAll(x => x.destroyed);
            }
            else if (o is Transform) Debug.LogError("Destroying the transform component is not allowed.");
            else if (o is Component c)
            {
                if (c is MonoBehaviour mb) DestroyBehaviour(mb);
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else o.destroyed = true;
        }
        static void DestroyBehaviour(MonoBehaviour mb)
        {
            if (mb.destroyed) return;
            if (live.Contains(mb)) { Call(mb, "OnDisable"); live.Remove(mb); }
            if (mb.awoken) Call(mb, "OnDestroy");
            mb.destroyed = true;
            StopCoroutines(mb, c => true);
            invokes.RemoveAll(i => i.mb == mb);
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
        {
            if (!mb.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(mb, routine);
            coroutines.Add(c);
            Advance(c);
            return c;
        }
        internal static void StopCoroutines(MonoBehaviour mb, Func<Coroutine, bool> which)
        {
            foreach (var c in coroutines.Where(c => c.owner == mb && which(c))) c.done = true;
        }
        static void StopCoroutinesOn(GameObject g) { foreach (var c in coroutines.Where(c => c.owner.gameObject == g)) c.done = true; }

        static void Advance(Coroutine c)
        {
            if (c.done) return;
            bool ok = false;
            Guard(() =>
            {
                if (!c.routine.MoveNext()) c.done = true;
                else
                {
                    var y = c.routine.Current;
                    if (y is WaitForSeconds w) w.until = Time.time + w.seconds;
                    else if (y is IEnumerator nested && !(y is Coroutine)) y = c.owner.StartCoroutine(nested);
                    c.waiting = y;
                }
                ok = true;
            }, c.owner);
            if (!ok) c.done = true;
        }

        static bool Ready(Coroutine c, bool endOfFrame)
        {
            var y = c.waiting;
            if (y is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            switch (y)
            {
                case null: return true;
                case WaitForSeconds w: return Time.time >= w.until - 1e-5f;
                case Coroutine n: return n.done;
                case AsyncOperation op: return op.isDone;
                default: return true;
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var c in coroutines.ToList())
            {
                if (c.done || c.owner.destroyed) { c.done = true; continue; }
                if (Ready(c, endOfFrame)) Advance(c);
            }
            coroutines.RemoveAll(c => c.done);
        }

        // ---- Invoke ----
        internal static void AddInvoke(MonoBehaviour mb, string method, float time, float repeat) => invokes.Add((mb, method, Time.time + time, repeat));
        static void RunInvokes()
        {
            foreach (var i in invokes.ToList())
            {
                if (!invokes.Contains(i) || i.at > Time.time + 1e-5f) continue;
                invokes.Remove(i);
                if (i.mb.destroyed) continue;
                if (i.repeat >= 0) invokes.Add((i.mb, i.method, i.at + Math.Max(i.repeat, 1e-3f), i.repeat));
                if (i.mb.gameObject.activeInHierarchy) Messages.Call(i.mb, i.method, null, false);
            }
        }
    }

    /// <summary>A built-in component that reacts when its enabled flag changes.</summary>
    internal interface IEnabledListener { void OnEnabledChanged(bool value); }
}
