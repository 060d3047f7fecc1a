// Stand-in for the engine's built-in components and assets (UnityEngine): renderers, materials, meshes,
// sprites, textures, audio, animation, particles, lights and line renderers. No rendering or sound output:
// plain state that scripts and tests read back; animations and particles advance with the host's clock.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Engine assets and components kept as plain state: materials hold property dictionaries, and
    /// a renderer copies its shared material the first time material is read. Animation and
    /// Animator register with Host, which calls their Tick with each frame's time.
    /// </summary>
    public class Shader : Object
    {
        /// <summary>
        /// Find always returns a new shader with the given name, where Unity returns null for a
        /// shader it cannot find.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Texture : Object
    {
        public virtual int width { get; set; } = 2;
        public virtual int height { get; set; } = 2;
    }
    public class Texture2D : Texture
    {
        public Texture2D(int w, int h) { width = w; height = h; }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; internal set; }
        public Rect rect { get; internal set; }
        /// <summary>A blank sprite standing in for missing art.</summary>
        internal static Sprite Placeholder(string path)
        {
            var n = path.Substring(path.LastIndexOf('/') + 1);
            return new Sprite { name = n, texture = new Texture2D(100, 100) { name = n }, rect = new Rect(0, 0, 100, 100) };
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
        public Shader shader { get; set; }
        public int renderQueue { get; set; } = 2000;
        public Material(Shader s) { shader = s; name = s?.name ?? ""; }
        public Material(Material m)
        {
            shader = m.shader; name = m.name; renderQueue = m.renderQueue;
            floats = new Dictionary<string, float>(m.floats); colors = new Dictionary<string, Color>(m.colors);
            textures = new Dictionary<string, Texture>(m.textures); offsets = new Dictionary<string, Vector2>(m.offsets);
        }
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public void SetFloat(string n, float v) => floats[n] = v;
        public float GetFloat(string n) => floats.TryGetValue(n, out var v) ? v : 0f;
        /// <summary>Colours are white until set, as a default tint is.</summary>
        public void SetColor(string n, Color c) => colors[n] = c;
        public Color GetColor(string n) => colors.TryGetValue(n, out var c) ? c : Color.white;
    }

    public class Mesh : Object
    {
        public Bounds bounds { get; set; } = new Bounds(Vector3.zero, Vector3.one);
    }

    public class Renderer : Component, IClonedComponent
    {
        Material shared;
        bool own;
        public Material sharedMaterial { get => shared ??= new Material((Shader)null) { name = "Default-Material" }; set { shared = value; own = false; } }
        /// <summary>The renderer's own copy of its shared material, made on first use as in the engine.</summary>
        public Material material
        {
            // The copy keeps the shared material's name unchanged, while Unity appends "
            // (Instance)" to it.
            get { if (!own) { shared = new Material(sharedMaterial); own = true; } return shared; }
            set { shared = value; own = true; }
        }
        void IClonedComponent.OnCloned() { if (own) shared = new Material(shared); }
    }
    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer
    {
    }
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }
    public class ParticleSystemRenderer : Renderer { }
    public class LineRenderer : Renderer
    {
        Vector3[] points = new Vector3[2];
        public int positionCount { get => points.Length; set => Array.Resize(ref points, value); }
        public void SetPosition(int i, Vector3 p) => points[i] = p;
        public Vector3 GetPosition(int i) => points[i];
        public float startWidth { get; set; } = 1;
        public float endWidth { get; set; } = 1;
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;
    }

    public class Light : Behaviour
    {
        public float intensity { get; set; } = 1;
    }

    public class AudioClip : Object
    {
        public float length { get; set; }
    }
    /// <summary>No sound output: play state, clip, volume and loop as set. A clip with a length stops by itself when
    /// that time has passed, unless it loops.</summary>
    public class AudioSource : Behaviour
    {
        float startedAt = -1;
        bool playing;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1;
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public bool isPlaying => playing && (loop || clip == null || clip.length <= 0 || Time.time - startedAt < clip.length);
        /// <summary>How many times Play or PlayOneShot was called (the host reads it).</summary>
        public int playCount { get; private set; }
        public AudioClip lastOneShot { get; private set; }
        public void Play() { playing = true; startedAt = Time.time; playCount++; }
        public void Stop() { playing = false; }
        public void PlayOneShot(AudioClip c) { lastOneShot = c; playCount++; }
        /// <summary>
        /// The volume scale is ignored here; Unity plays the one-shot at that scale.
        /// </summary>
        public void PlayOneShot(AudioClip c, float v) => PlayOneShot(c);
    }

    public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8 }
    public class AnimationClip : Object
    {
        public float length { get; set; } = 1;
        public WrapMode wrapMode { get; set; }
        /// <summary>Records the sampled time on the object's Animation (no curves here).</summary>
        public void SampleAnimation(GameObject go, float time)
        {
            var a = go.GetComponent<Animation>();
            if (a != null) a.sampled = (this, time);
        }
    }
    public class AnimationState
    {
        public string name { get; internal set; }
        public AnimationClip clip { get; internal set; }
        public float time { get; set; }
        public float speed { get; set; } = 1;
        public bool enabled { get; set; }
        public WrapMode wrapMode { get; set; }
        public float length => clip.length;
    }
    /// <summary>Keeps named states and advances the playing ones on the host's clock; a state that is not looping
    /// stops at its end. Animation events are the host's to call.</summary>
    public class Animation : Behaviour, IEnumerable, IClonedComponent
    {
        List<AnimationState> states = new List<AnimationState>();
        AnimationClip defaultClip;
        internal (AnimationClip clip, float time) sampled;
        public WrapMode wrapMode { get; set; }
        public Animation() { Host.Animations.Add(this); }
        public AnimationClip clip { get => defaultClip; set { defaultClip = value; if (value != null && this[value.name] == null) AddClip(value, value.name); } }
        public AnimationState this[string n] => states.FirstOrDefault(s => s.name == n);
        public void AddClip(AnimationClip c, string n) { states.RemoveAll(s => s.name == n); states.Add(new AnimationState { name = n, clip = c, wrapMode = c.wrapMode }); if (defaultClip == null) defaultClip = c; }
        public bool isPlaying => states.Any(s => s.enabled);
        public bool Play() => defaultClip != null && Play(defaultClip.name);
        public bool Play(string n)
        {
            var s = this[n];
            if (s == null) { Debug.LogWarning("The animation state " + n + " could not be played because it couldn't be found!"); return false; }
            foreach (var o in states) if (o != s) o.enabled = false;
            if (!s.enabled && (s.time >= s.length || s.time < 0)) s.time = 0;
            s.enabled = true;
            return true;
        }
        public void Stop() { foreach (var s in states) { s.enabled = false; s.time = 0; } }
        public void Rewind() { foreach (var s in states) s.time = 0; }
        public IEnumerator GetEnumerator() => states.ToList().GetEnumerator();
        void IClonedComponent.OnCloned()
        {
            states = states.Select(s => new AnimationState { name = s.name, clip = s.clip, time = s.time, speed = s.speed, enabled = s.enabled, wrapMode = s.wrapMode }).ToList();
            Host.Animations.Add(this);
        }
        internal void Tick(float dt)
        {
            if (!enabled || !gameObject.activeInHierarchy) return;
            foreach (var s in states.Where(s => s.enabled))
            {
                s.time += dt * s.speed;
                var wm = s.wrapMode != WrapMode.Default ? s.wrapMode : wrapMode;
                // PingPong wraps like Loop here, jumping back to zero instead of playing backwards
                // as Unity does.
                if (wm == WrapMode.Loop || wm == WrapMode.PingPong) { if (s.length > 0) s.time %= s.length; }
                else if (wm == WrapMode.ClampForever) s.time = Math.Min(s.time, s.length);
                else if (s.time >= s.length || s.time < 0) { s.enabled = false; s.time = 0; }
            }
        }
    }

    public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }
    public class AnimatorControllerParameter
    {
        public string name { get; set; }
        public AnimatorControllerParameterType type { get; set; }
        public int nameHash => Animator.StringToHash(name);
    }
    public class RuntimeAnimatorController : Object { public AnimationClip[] animationClips { get; set; } = new AnimationClip[0]; }
    /// <summary>Keeps the parameters (given by whoever builds the scene, as the controller would), their values,
    /// the state played and its time, which advances with the host's clock.</summary>
    public class Animator : Behaviour, IClonedComponent
    {
        Dictionary<int, object> values = new Dictionary<int, object>();
        public Animator() { Host.Animators.Add(this); }
        public AnimatorControllerParameter[] parameters { get; set; } = new AnimatorControllerParameter[0];
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public float speed { get; set; } = 1;
        public int stateHash { get; private set; }
        public float stateTime { get; private set; }
        public string stateName { get; private set; }
        /// <summary>
        /// A multiply-and-add hash over the characters, so its values differ from Unity's and match
        /// only other calls within these stubs.
        /// </summary>
        public static int StringToHash(string n) { unchecked { int h = 23; foreach (var ch in n) h = h * 31 + ch; return h; } }
        public AnimatorControllerParameter GetParameter(int i) => parameters[i];
        /// <summary>
        /// Any id is stored without checking parameters, where Unity warns about a parameter that
        /// does not exist.
        /// </summary>
        public void SetFloat(int id, float v) => values[id] = v;
        public float GetFloat(string n) => GetFloat(StringToHash(n));
        public float GetFloat(int id) => values.TryGetValue(id, out var v) && v is float f ? f : 0;
        public void Play(string n, int layer = -1, float normalizedTime = 0) { stateName = n; Play(StringToHash(n), layer, normalizedTime); stateName = n; }
        /// <summary>
        /// normalizedTime defaults to 0, so every Play restarts the state; Unity's default of
        /// negative infinity leaves an already playing state where it is.
        /// </summary>
        public void Play(int hash, int layer = -1, float normalizedTime = 0) { stateHash = hash; stateName = null; stateTime = normalizedTime * StateLength(); }
        float StateLength() => runtimeAnimatorController?.animationClips.FirstOrDefault(c => StringToHash(c.name) == stateHash)?.length ?? 1f;
        void IClonedComponent.OnCloned() { values = new Dictionary<int, object>(values); Host.Animators.Add(this); }
        internal void Tick(float dt) { if (enabled && gameObject.activeInHierarchy) stateTime += dt * speed; }
    }
}
