// Stand-in for the engine's particle system, gradients, curves and WWW (UnityEngine). Particles are plain
// records: a playing system emits at its rate up to its maximum, each particle with the start colour of the
// moment and a lifetime; nothing is drawn. WWW reads a local file at once.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public struct GradientColorKey
    {
        public Color color; public float time;
        public GradientColorKey(Color c, float t) { color = c; time = t; }
    }
    public struct GradientAlphaKey
    {
        public float alpha; public float time;
        public GradientAlphaKey(float a, float t) { alpha = a; time = t; }
    }
    public class Gradient
    {
        public GradientColorKey[] colorKeys { get; set; } = { new GradientColorKey(Color.white, 0), new GradientColorKey(Color.white, 1) };
        public GradientAlphaKey[] alphaKeys { get; set; } = { new GradientAlphaKey(1, 0), new GradientAlphaKey(1, 1) };
        public void SetKeys(GradientColorKey[] c, GradientAlphaKey[] a) { colorKeys = c.OrderBy(k => k.time).ToArray(); alphaKeys = a.OrderBy(k => k.time).ToArray(); }
        /// <summary>Linear between the keys, clamped at the ends.</summary>
        public Color Evaluate(float t)
        {
            Color c = Interp(colorKeys.Select(k => (k.time, k.color)).ToArray(), t);
            float a = Interp(alphaKeys.Select(k => (k.time, new Color(k.alpha, 0, 0, 0))).ToArray(), t).r;
            return new Color(c.r, c.g, c.b, a);
        }
        static Color Interp((float t, Color c)[] keys, float t)
        {
            if (keys.Length == 0) return Color.white;
            if (t <= keys[0].t) return keys[0].c;
            for (int i = 1; i < keys.Length; i++)
                if (t <= keys[i].t) return Color.Lerp(keys[i - 1].c, keys[i].c, (t - keys[i - 1].t) / Mathf.Max(1e-6f, keys[i].t - keys[i - 1].t));
            return keys[keys.Length - 1].c;
        }
    }

    public enum ParticleSystemStopBehavior { StopEmittingAndClear, StopEmitting }
    public enum ParticleSystemGradientMode { Color, Gradient, TwoColors, TwoGradients, RandomColor }

    public class ParticleSystem : Component
    {
        public struct MinMaxGradient
        {
            public ParticleSystemGradientMode mode;
            public Color color, colorMin, colorMax;
            public Gradient gradient;
            public MinMaxGradient(Color c) { mode = ParticleSystemGradientMode.Color; color = colorMin = colorMax = c; gradient = null; }
            public MinMaxGradient(Gradient g) { mode = ParticleSystemGradientMode.Gradient; color = colorMin = colorMax = Color.white; gradient = g; }
            public static implicit operator MinMaxGradient(Color c) => new MinMaxGradient(c);
            public static implicit operator MinMaxGradient(Gradient g) => new MinMaxGradient(g);
            /// <summary>
            /// TwoColors, TwoGradients and RandomColor modes all give color here, whereas Unity
            /// picks a random colour for each particle in those modes.
            /// </summary>
            internal Color Sample() => mode == ParticleSystemGradientMode.Gradient && gradient != null ? gradient.Evaluate(Random.value) : color;
        }
        public struct MinMaxCurve
        {
            public float constant;
            public MinMaxCurve(float c) { constant = c; }
            public static implicit operator MinMaxCurve(float c) => new MinMaxCurve(c);
        }
        public struct Particle
        {
            public Vector3 position { get; set; }
            public Vector3 velocity { get; set; }
            public Color32 startColor { get; set; }
            public float startSize { get; set; }
            public float remainingLifetime { get; set; }
            public float startLifetime { get; set; }
        }
        /// <summary>A view on the system's main settings, as the engine's module struct is.</summary>
        public struct MainModule
        {
            internal ParticleSystem ps;
            public MinMaxGradient startColor { get => ps.startColorValue; set => ps.startColorValue = value; }
            public MinMaxCurve startLifetime { get => ps.lifetime; set => ps.lifetime = value.constant; }
            public bool playOnAwake { get => ps.playOnAwake; set => ps.playOnAwake = value; }
            /// <summary>
            /// This is read-only in this stub, whereas Unity's maxParticles can also be set.
            /// </summary>
            public int maxParticles => ps.maxCount;
        }
        public struct EmissionModule
        {
            internal ParticleSystem ps;
            public bool enabled { get => ps.emitting; set => ps.emitting = value; }
        }

        internal MinMaxGradient startColorValue = Color.white;
        internal float lifetime = 5, size = 1, speed = 5, duration = 5, simSpeed = 1, rate = 10, emitAcc, playedFor;
        internal bool looping = true, emitting = true, playing, playOnAwake = true, started;
        internal int maxCount = 1000;
        readonly List<Particle> alive = new List<Particle>();

        public ParticleSystem() { Host.ParticleSystems.Add(this); }
        public MainModule main => new MainModule { ps = this };
        public EmissionModule emission => new EmissionModule { ps = this };
        public bool isPlaying => playing;
        public bool isPaused { get; private set; }
        public int particleCount => alive.Count;

        public void Play() => Play(true);
        public void Play(bool withChildren) { playing = true; isPaused = false; started = true; playedFor = 0; if (withChildren) foreach (var c in Children()) c.Play(false); }
        public void Stop() => Stop(true);
        public void Stop(bool withChildren, ParticleSystemStopBehavior b = ParticleSystemStopBehavior.StopEmitting)
        {
            playing = false; if (b == ParticleSystemStopBehavior.StopEmittingAndClear) alive.Clear();
            if (withChildren) foreach (var c in Children()) c.Stop(false, b);
        }
        public void Clear(bool withChildren = true) { alive.Clear(); if (withChildren) foreach (var c in Children()) c.Clear(false); }
        public void Emit(int count) { for (int i = 0; i < count && alive.Count < maxCount; i++) alive.Add(NewParticle()); }
        public int GetParticles(Particle[] buffer)
        {
            int n = Math.Min(buffer.Length, alive.Count);
            for (int i = 0; i < n; i++) buffer[i] = alive[i];
            return n;
        }
        public void SetParticles(Particle[] buffer, int size)
        {
            alive.Clear();
            for (int i = 0; i < size && i < buffer.Length; i++) alive.Add(buffer[i]);
        }
        IEnumerable<ParticleSystem> Children() => GetComponentsInChildren<ParticleSystem>(true).Where(p => p != this);
        Particle NewParticle() => new Particle { position = transform.position, startColor = startColorValue.Sample(), startSize = size, startLifetime = lifetime, remainingLifetime = lifetime, velocity = transform.forward * speed };

        internal void Tick(float dt, bool force = false)
        {
            if (!force && (!gameObject.activeInHierarchy || isPaused)) return;
            if (!started && playOnAwake && gameObject.activeInHierarchy) { started = true; playing = true; }
            dt *= simSpeed;
            for (int i = alive.Count - 1; i >= 0; i--)
            {
                var p = alive[i];
                p.remainingLifetime -= dt; p.position += p.velocity * dt;
                if (p.remainingLifetime <= 0) alive.RemoveAt(i); else alive[i] = p;
            }
            if (!playing) return;
            playedFor += dt;
            if (!looping && playedFor >= duration) { playing = false; return; }
            if (!emitting) return;
            emitAcc += rate * dt;
            while (emitAcc >= 1 && alive.Count < maxCount) { emitAcc -= 1; alive.Add(NewParticle()); }
            if (alive.Count >= maxCount) emitAcc = 0;
        }
    }

    /// <summary>Reads a local file (a path or a file:// address) at once.</summary>
    public class WWW : IDisposable
    {
        public string url { get; }
        public byte[] bytes { get; }
        public string error { get; }
        public WWW(string url)
        {
            this.url = url;
            // An http or https address is passed to File.ReadAllBytes as a path, so it ends in
            // error with empty bytes. Unity's WWW downloads it.
            string path = url.StartsWith("file://") ? url.Substring(7) : url;
            try { bytes = File.ReadAllBytes(path); }
            catch (Exception e) { error = e.Message; bytes = new byte[0]; }
        }
        /// <summary>
        /// This is always true, because the constructor has already read the file, whereas Unity's
        /// isDone stays false until the download ends.
        /// </summary>
        public bool isDone => true;
        public string text => System.Text.Encoding.UTF8.GetString(bytes);
        public void Dispose() { }
    }
}
