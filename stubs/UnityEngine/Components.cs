// Stand-in for the engine's built-in components and assets (UnityEngine): renderers, materials, meshes,
// sprites, textures, audio, animation, particles, lights and line renderers. No rendering or sound output:
// plain state that scripts and tests read back; animations and particles advance with the host's clock.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Shader : Object
    {
        public static Shader Find(string name) => new Shader { name = name };
        public static int PropertyToID(string name) => name.GetHashCode();
    }

    public class Texture : Object
    {
        public virtual int width { get; set; } = 2;
        public virtual int height { get; set; } = 2;
        public TextureWrapMode wrapMode { get; set; }
        public FilterMode filterMode { get; set; }
    }
    public enum TextureWrapMode { Repeat, Clamp }
    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureFormat { RGBA32 = 4, RGB24 = 3, ARGB32 = 5 }
    public class Texture2D : Texture
    {
        public Texture2D(int w, int h) { width = w; height = h; }
        public Texture2D(int w, int h, TextureFormat f, bool mip) : this(w, h) { }
        public bool LoadImage(byte[] data) => data != null && data.Length > 0;
        public void Apply() { }
    }
    public class RenderTexture : Texture { }

    public class Sprite : Object
    {
        public Texture2D texture { get; internal set; }
        public Rect rect { get; internal set; }
        public float pixelsPerUnit { get; internal set; } = 100;
        public Vector2 pivot { get; internal set; }
        public Bounds bounds => new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0));
        public static Sprite Create(Texture2D t, Rect r, Vector2 pivot, float ppu = 100) => new Sprite { texture = t, rect = r, pivot = pivot, pixelsPerUnit = ppu, name = t?.name ?? "" };
        public static Sprite Create(Texture2D t, Rect r, Vector2 pivot) => Create(t, r, pivot, 100);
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
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        public Vector2 mainTextureOffset { get => GetTextureOffset("_MainTex"); set => SetTextureOffset("_MainTex", value); }
        public Vector2 mainTextureScale { get; set; } = Vector2.one;
        public void SetFloat(string n, float v) => floats[n] = v;
        public float GetFloat(string n) => floats.TryGetValue(n, out var v) ? v : 0f;
        public void SetInt(string n, int v) => floats[n] = v;
        public int GetInt(string n) => (int)GetFloat(n);
        /// <summary>Colours are white until set, as a default tint is.</summary>
        public void SetColor(string n, Color c) => colors[n] = c;
        public Color GetColor(string n) => colors.TryGetValue(n, out var c) ? c : Color.white;
        public void SetTexture(string n, Texture t) => textures[n] = t;
        public Texture GetTexture(string n) => textures.TryGetValue(n, out var t) ? t : null;
        public void SetTextureOffset(string n, Vector2 v) => offsets[n] = v;
        public Vector2 GetTextureOffset(string n) => offsets.TryGetValue(n, out var v) ? v : Vector2.zero;
        public void SetVector(string n, Vector4 v) => colors[n] = new Color(v.x, v.y, v.z, v.w);
        public bool HasProperty(string n) => true;
        public void EnableKeyword(string k) { }
        public void DisableKeyword(string k) { }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public int[] triangles { get; set; } = new int[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Bounds bounds { get; set; } = new Bounds(Vector3.zero, Vector3.one);
        public int vertexCount => vertices.Length;
        public void RecalculateNormals() { }
        public void RecalculateBounds() { }
    }
    public class MeshFilter : Component
    {
        public Mesh mesh { get => sharedMesh ??= new Mesh(); set => sharedMesh = value; }
        public Mesh sharedMesh { get; set; }
    }

    public class Renderer : Component, IClonedComponent
    {
        Material shared;
        bool own;
        public bool enabled { get; set; } = true;
        public Material sharedMaterial { get => shared ??= new Material((Shader)null) { name = "Default-Material" }; set { shared = value; own = false; } }
        /// <summary>The renderer's own copy of its shared material, made on first use as in the engine.</summary>
        public Material material
        {
            get { if (!own) { shared = new Material(sharedMaterial); own = true; } return shared; }
            set { shared = value; own = true; }
        }
        public Material[] materials { get => new[] { material }; set { if (value.Length > 0) material = value[0]; } }
        public Material[] sharedMaterials { get => new[] { sharedMaterial }; set { if (value.Length > 0) sharedMaterial = value[0]; } }
        public bool isVisible => enabled && gameObject.activeInHierarchy;
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public bool receiveShadows { get; set; }
        public Rendering.ShadowCastingMode shadowCastingMode { get; set; }
        public Bounds bounds => new Bounds(transform.position, transform.lossyScale);
        void IClonedComponent.OnCloned() { if (own) shared = new Material(shared); }
    }
    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer
    {
        readonly Dictionary<int, float> weights = new Dictionary<int, float>();
        public Mesh sharedMesh { get; set; }
        public void SetBlendShapeWeight(int i, float w) => weights[i] = w;
        public float GetBlendShapeWeight(int i) => weights.TryGetValue(i, out var w) ? w : 0;
    }
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public bool flipY { get; set; }
    }
    public class ParticleSystemRenderer : Renderer { }
    public class TrailRenderer : Renderer { public float time { get; set; } = 5; public void Clear() { } }
    public class LineRenderer : Renderer
    {
        Vector3[] points = new Vector3[2];
        public int positionCount { get => points.Length; set => Array.Resize(ref points, value); }
        public int numPositions { get => positionCount; set => positionCount = value; }
        public void SetVertexCount(int n) => positionCount = n;
        public void SetPosition(int i, Vector3 p) => points[i] = p;
        public Vector3 GetPosition(int i) => points[i];
        public void SetPositions(Vector3[] p) { points = (Vector3[])p.Clone(); }
        public int GetPositions(Vector3[] p) { Array.Copy(points, p, Math.Min(p.Length, points.Length)); return points.Length; }
        public float startWidth { get; set; } = 1;
        public float endWidth { get; set; } = 1;
        public float widthMultiplier { get; set; } = 1;
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;
        public bool useWorldSpace { get; set; } = true;
        public void SetWidth(float s, float e) { startWidth = s; endWidth = e; }
        public void SetColors(Color s, Color e) { startColor = s; endColor = e; }
    }

    public enum LightType { Spot, Directional, Point, Area }
    public enum LightShadows { None, Hard, Soft }
    public class Light : Behaviour
    {
        public float intensity { get; set; } = 1;
        public Color color { get; set; } = Color.white;
        public float range { get; set; } = 10;
        public float spotAngle { get; set; } = 30;
        public LightType type { get; set; } = LightType.Point;
        public LightShadows shadows { get; set; }
    }

    public class AudioClip : Object
    {
        public float length { get; set; }
        public int samples => 0;
        public static AudioClip Create(string name, float length) => new AudioClip { name = name, length = length };
    }
    /// <summary>No sound output: play state, clip, volume and loop as set. A clip with a length stops by itself when
    /// that time has passed, unless it loops.</summary>
    public class AudioSource : Behaviour
    {
        float startedAt = -1;
        bool playing;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1;
        public float pitch { get; set; } = 1;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float time { get => playing ? Time.time - startedAt : 0; set { } }
        public bool isPlaying => playing && (loop || clip == null || clip.length <= 0 || Time.time - startedAt < clip.length);
        /// <summary>How many times Play or PlayOneShot was called (the host reads it).</summary>
        public int playCount { get; private set; }
        public AudioClip lastOneShot { get; private set; }
        public void Play() { playing = true; startedAt = Time.time; playCount++; }
        public void Play(ulong delay) => Play();
        public void PlayDelayed(float d) => Play();
        public void Stop() { playing = false; }
        public void Pause() { playing = false; }
        public void UnPause() { playing = true; }
        public void PlayOneShot(AudioClip c) { lastOneShot = c; playCount++; }
        public void PlayOneShot(AudioClip c, float v) => PlayOneShot(c);
        public static void PlayClipAtPoint(AudioClip c, Vector3 p) { }
    }
    public class AudioListener : Behaviour { public static float volume { get; set; } = 1; }

    public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8 }
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
    public class AnimationClip : Object
    {
        public float length { get; set; } = 1;
        public float frameRate { get; set; } = 30;
        public WrapMode wrapMode { get; set; }
        public bool legacy { get; set; } = true;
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
        public float weight { get; set; } = 1;
        public bool enabled { get; set; }
        public WrapMode wrapMode { get; set; }
        public float length => clip.length;
        public float normalizedTime { get => length > 0 ? time / length : 0; set => time = value * length; }
    }
    /// <summary>Keeps named states and advances the playing ones on the host's clock; a state that is not looping
    /// stops at its end. Animation events are the host's to call.</summary>
    public class Animation : Behaviour, IEnumerable, IClonedComponent
    {
        List<AnimationState> states = new List<AnimationState>();
        AnimationClip defaultClip;
        internal (AnimationClip clip, float time) sampled;
        public bool playAutomatically { get; set; } = true;
        public WrapMode wrapMode { get; set; }
        public Animation() { Host.Animations.Add(this); }
        public AnimationClip clip { get => defaultClip; set { defaultClip = value; if (value != null && this[value.name] == null) AddClip(value, value.name); } }
        public AnimationState this[string n] => states.FirstOrDefault(s => s.name == n);
        public void AddClip(AnimationClip c, string n) { states.RemoveAll(s => s.name == n); states.Add(new AnimationState { name = n, clip = c, wrapMode = c.wrapMode }); if (defaultClip == null) defaultClip = c; }
        public AnimationClip GetClip(string n) => this[n]?.clip;
        public int GetClipCount() => states.Count;
        public bool isPlaying => states.Any(s => s.enabled);
        public bool IsPlaying(string n) => this[n]?.enabled ?? false;
        public bool Play() => defaultClip != null && Play(defaultClip.name);
        public bool Play(PlayMode m) => Play();
        public bool Play(string n, PlayMode m) => Play(n);
        public bool Play(string n)
        {
            var s = this[n];
            if (s == null) { Debug.LogWarning("The animation state " + n + " could not be played because it couldn't be found!"); return false; }
            foreach (var o in states) if (o != s) o.enabled = false;
            if (!s.enabled && (s.time >= s.length || s.time < 0)) s.time = 0;
            s.enabled = true;
            return true;
        }
        public void CrossFade(string n, float f = 0.3f) => Play(n);
        public void Stop() { foreach (var s in states) { s.enabled = false; s.time = 0; } }
        public void Stop(string n) { var s = this[n]; if (s != null) { s.enabled = false; s.time = 0; } }
        public void Rewind() { foreach (var s in states) s.time = 0; }
        public void Rewind(string n) { var s = this[n]; if (s != null) s.time = 0; }
        public void Sample() { }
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
    public struct AnimatorStateInfo
    {
        internal int hash; internal float time, len;
        public float normalizedTime => len > 0 ? time / len : 0;
        public float length => len;
        public int shortNameHash => hash;
        public int fullPathHash => hash;
        public bool IsName(string n) => Animator.StringToHash(n) == hash;
    }
    public class RuntimeAnimatorController : Object { public AnimationClip[] animationClips { get; set; } = new AnimationClip[0]; }
    /// <summary>Keeps the parameters (given by whoever builds the scene, as the controller would), their values,
    /// the state played and its time, which advances with the host's clock.</summary>
    public class Animator : Behaviour, IClonedComponent
    {
        Dictionary<int, object> values = new Dictionary<int, object>();
        public Animator() { Host.Animators.Add(this); }
        public AnimatorControllerParameter[] parameters { get; set; } = new AnimatorControllerParameter[0];
        public int parameterCount => parameters.Length;
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public float speed { get; set; } = 1;
        public bool applyRootMotion { get; set; }
        public int stateHash { get; private set; }
        public float stateTime { get; private set; }
        public string stateName { get; private set; }
        public static int StringToHash(string n) { unchecked { int h = 23; foreach (var ch in n) h = h * 31 + ch; return h; } }
        public AnimatorControllerParameter GetParameter(int i) => parameters[i];
        public void SetFloat(string n, float v) => values[StringToHash(n)] = v;
        public void SetFloat(int id, float v) => values[id] = v;
        public float GetFloat(string n) => GetFloat(StringToHash(n));
        public float GetFloat(int id) => values.TryGetValue(id, out var v) && v is float f ? f : 0;
        public void SetBool(string n, bool v) => values[StringToHash(n)] = v;
        public void SetBool(int id, bool v) => values[id] = v;
        public bool GetBool(string n) => GetBool(StringToHash(n));
        public bool GetBool(int id) => values.TryGetValue(id, out var v) && v is bool b && b;
        public void SetInteger(string n, int v) => values[StringToHash(n)] = v;
        public int GetInteger(string n) => values.TryGetValue(StringToHash(n), out var v) && v is int i ? i : 0;
        public void SetTrigger(string n) => values[StringToHash(n)] = true;
        public void ResetTrigger(string n) => values.Remove(StringToHash(n));
        public void Play(string n, int layer = -1, float normalizedTime = 0) { stateName = n; Play(StringToHash(n), layer, normalizedTime); stateName = n; }
        public void Play(int hash, int layer = -1, float normalizedTime = 0) { stateHash = hash; stateName = null; stateTime = normalizedTime * StateLength(); }
        public void CrossFade(string n, float d) => Play(n);
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) => new AnimatorStateInfo { hash = stateHash, time = stateTime, len = StateLength() };
        float StateLength() => runtimeAnimatorController?.animationClips.FirstOrDefault(c => StringToHash(c.name) == stateHash)?.length ?? 1f;
        void IClonedComponent.OnCloned() { values = new Dictionary<int, object>(values); Host.Animators.Add(this); }
        internal void Tick(float dt) { if (enabled && gameObject.activeInHierarchy) stateTime += dt * speed; }
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
}
