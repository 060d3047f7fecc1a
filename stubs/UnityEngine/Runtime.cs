// Stand-in for the engine's runtime services (UnityEngine): Time, Screen, Application, Debug, PlayerPrefs,
// Resources, Input with touches, keys, acceleration and gyro, and SceneManager (UnityEngine.SceneManagement).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        static float now, unscaled, dt, udt;
        internal static float fixedAccumulator;
        internal static bool inFixed;
        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;
        public static float time => now;
        public static float deltaTime => inFixed ? fixedDeltaTime : dt;
        public static float realtimeSinceStartup => unscaled;
        internal static void Advance(float frame) { udt = frame; dt = frame * timeScale; unscaled += frame; now += dt; }
        internal static void Reset() { now = unscaled = dt = udt = fixedAccumulator = 0; timeScale = 1; fixedDeltaTime = 0.02f; inFixed = false; }
    }

    public static class Screen
    {
        /// <summary>
        /// Width and height are plain writable fields here, fixed at 1080 by 1920 unless something
        /// sets them, whereas Unity reports the actual display size through read-only properties.
        /// </summary>
        public static int width = 1080;
        public static int height = 1920;
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17 }

    public static class Application
    {
        /// <summary>The platform the scripts see; an editor platform unless the host sets another.</summary>
        public static RuntimePlatform platform = RuntimePlatform.LinuxEditor;
        public static int targetFrameRate = -1;
        /// <summary>How many times Quit was called (the host reads it).</summary>
        public static int quitCount;
        /// <summary>
        /// Quit only counts the call and logs a line, and the program keeps running, unlike a built
        /// Unity player, which closes.
        /// </summary>
        public static void Quit() { quitCount++; Debug.Log("[Application.Quit]"); }
        static string streaming;
        /// <summary>The repository's StreamingAssets/ folder: beside the built program, or found above it.</summary>
        public static string streamingAssetsPath
        {
            get
            {
                if (streaming != null) return streaming;
                for (var d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
                {
                    var p = Path.Combine(d.FullName, "StreamingAssets");
                    if (Directory.Exists(p)) return streaming = p;
                }
                return streaming = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
            }
        }
        internal static void Reset() { platform = RuntimePlatform.LinuxEditor; targetFrameRate = -1; quitCount = 0; }
    }

    public static class Debug
    {
        static void Add(string line, bool error)
        {
            Host.Log.Add(line);
            if (error) Host.Errors.Add(line);
            if (Host.Echo) Console.WriteLine(line);
        }
        public static void Log(object m) => Add(m?.ToString() ?? "Null", false);
        public static void LogWarning(object m) => Add("Warning: " + m, false);
        public static void LogError(object m) => Add("Error: " + m, true);
        public static void LogException(Exception e) => Add("Exception: " + e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace, true);
    }

    /// <summary>Kept in memory for the run.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public static int GetInt(string k, int d = 0) => values.TryGetValue(k, out var v) && v is int i ? i : d;
        public static void SetInt(string k, int v) => values[k] = v;
        public static void DeleteKey(string k) => values.Remove(k);
        public static void DeleteAll() => values.Clear();
    }

    /// <summary>Assets registered by the host under their path; a sprite nobody registered is a blank placeholder.</summary>
    public static class Resources
    {
        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object Load(string path, Type t)
        {
            if (Host.resources.TryGetValue(path, out var o) && t.IsInstanceOfType(o)) return o;
            if (t == typeof(Sprite)) return Sprite.Placeholder(path);
            // A texture that is not registered still gives a new 2 by 2 texture named after the
            // path, and an unregistered sprite gives a placeholder, where Unity's Resources.Load
            // returns null for a missing asset.
            if (t == typeof(Texture2D) || t == typeof(Texture)) return new Texture2D(2, 2) { name = path };
            return null;
        }
        /// <summary>The assets registered under this folder, in name order.</summary>
        public static T[] LoadAll<T>(string path) where T : Object
        {
            string prefix = path.TrimEnd('/') + "/";
            return Host.resources.Where(kv => kv.Key.StartsWith(prefix) && kv.Value is T)
                .OrderBy(kv => kv.Key, StringComparer.Ordinal).Select(kv => (T)kv.Value).ToArray();
        }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        Mouse0 = 323, Mouse1, Mouse2
    }

    public class Gyroscope
    {
        internal Vector3 gravityValue = new Vector3(0, -1, 0);
        public bool enabled { get; set; }
        public Vector3 gravity => gravityValue;
    }

    /// <summary>Touches, keys, acceleration and gyro as the host feeds them. Each host touch becomes an engine
    /// touch that begins on the next frame, moves or rests on the following ones, and ends one frame after it
    /// lifts. The mouse follows touch 0.</summary>
    public static class Input
    {
        class Finger { public int id; public Vector2 pos, last; public bool reported, up, gone; public float began; }
        static readonly List<Finger> fingers = new List<Finger>();
        static Touch[] current = new Touch[0];
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> pendingDown = new HashSet<KeyCode>(), pendingUp = new HashSet<KeyCode>();
        internal static Vector3 accelerationValue = new Vector3(0, -1, 0);
        static Vector3 mouse;
        static bool mouseDown, mouseUp, mouseHeld;
        public static readonly Gyroscope gyro = new Gyroscope();

        public static int touchCount => current.Length;
        public static Touch[] touches => (Touch[])current.Clone();
        public static Touch GetTouch(int i)
        {
            if (i < 0 || i >= current.Length) throw new ArgumentException("Index out of bounds.");
            return current[i];
        }
        public static Vector3 acceleration => accelerationValue;
        public static Vector3 mousePosition => mouse;
        /// <summary>
        /// Only button 0 is ever reported, because the mouse here follows touch 0, while Unity also
        /// reports the right and middle buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int b) => b == 0 && mouseDown;
        public static bool GetMouseButtonUp(int b) => b == 0 && mouseUp;
        public static bool GetMouseButton(int b) => b == 0 && mouseHeld;
        public static bool GetKeyDown(KeyCode k) => down.Contains(k);

        internal static void HostDown(int id, Vector2 pos)
        {
            fingers.RemoveAll(f => f.id == id && f.up);
            if (fingers.Any(f => f.id == id)) return;
            fingers.Add(new Finger { id = id, pos = pos, last = pos });
        }
        internal static void HostMove(int id, Vector2 pos) { var f = fingers.FirstOrDefault(x => x.id == id && !x.up); if (f != null) f.pos = pos; }
        internal static void HostUp(int id) { var f = fingers.FirstOrDefault(x => x.id == id && !x.up); if (f != null) f.up = true; }
        internal static void HostKey(KeyCode k, bool isDown) { if (isDown) pendingDown.Add(k); else pendingUp.Add(k); }

        internal static void NextFrame()
        {
            fingers.RemoveAll(f => f.gone);
            var list = new List<Touch>();
            foreach (var f in fingers.OrderBy(f => f.id))
            {
                // tapCount is always 1 here, whereas Unity counts quick successive taps at the
                // same spot.
                var t = new Touch { fingerId = f.id, position = f.pos, deltaTime = Time.deltaTime, tapCount = 1 };
                if (!f.reported) { f.reported = true; f.began = Time.time; t.phase = TouchPhase.Began; t.deltaPosition = Vector2.zero; f.last = f.pos; }
                else if (f.up) { t.phase = TouchPhase.Ended; t.deltaPosition = f.pos - f.last; f.gone = true; }
                else { t.deltaPosition = f.pos - f.last; t.phase = t.deltaPosition.sqrMagnitude > 0 ? TouchPhase.Moved : TouchPhase.Stationary; }
                f.last = f.pos;
                list.Add(t);
            }
            current = list.ToArray();

            down.Clear(); up.Clear();
            foreach (var k in pendingDown) { down.Add(k); held.Add(k); }
            foreach (var k in pendingUp) { up.Add(k); held.Remove(k); }
            pendingDown.Clear(); pendingUp.Clear();

            mouseDown = mouseUp = false;
            if (current.Length > 0)
            {
                var t0 = current[0];
                mouse = new Vector3(t0.position.x, t0.position.y, 0);
                if (t0.phase == TouchPhase.Began) { mouseDown = true; mouseHeld = true; }
                if (t0.phase == TouchPhase.Ended) { mouseUp = true; mouseHeld = false; }
            }
            else mouseHeld = false;
        }

        internal static void Reset()
        {
            fingers.Clear(); current = new Touch[0]; held.Clear(); down.Clear(); up.Clear(); pendingDown.Clear(); pendingUp.Clear();
            accelerationValue = new Vector3(0, -1, 0); gyro.gravityValue = new Vector3(0, -1, 0); gyro.enabled = false;
            mouse = Vector3.zero; mouseDown = mouseUp = mouseHeld = false;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        internal static string activeName = "";
        public static Scene GetActiveScene() => new Scene { name = activeName };
        /// <summary>The load takes effect at the end of the current frame, as in the engine.</summary>
        public static void LoadScene(string name)
        {
            if (!Host.SceneExists(name)) { Host.LoadScene(name); return; }
            Host.QueueScene(name);
        }
        /// <summary>The scene loads at the end of the next frame; the operation's progress is then 1.</summary>
        public static AsyncOperation LoadSceneAsync(string name)
        {
            var op = new AsyncOperationLoad(name);
            if (!Host.SceneExists(name)) { Host.LoadScene(name); return op; }
            Host.asyncLoads.Add(op);
            return op;
        }
    }

    internal sealed class AsyncOperationLoad : AsyncOperation
    {
        internal readonly string sceneName;
        internal AsyncOperationLoad(string n) { sceneName = n; }
        internal void Finish() { progressValue = 1f; done = true; }
    }
}

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal float progressValue;
        internal bool done;
        public float progress => progressValue;
        public bool isDone => done;
    }
}

namespace UnityEngine
{
    /// <summary>A Java object on Android. There is no Java VM here: making one throws.</summary>
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args) { throw new Exception("AndroidJavaObject " + className + ": no Java VM here"); }
        public void Call(string method, params object[] args) { }
        public T Call<T>(string method, params object[] args) => default;
        public void Dispose() { }
    }
}
