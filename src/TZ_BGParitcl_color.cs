/*
 * Tints a background particle system from colour pairs loaded by key from a JSON file. ChangeColor
 * looks up the pair for an index and tweens the colour of live particles to the first colour over
 * one second. It also rebuilds a two-key gradient from the pair. A repeating call every 0.02
 * seconds sets the start colour of new particles to a random point on that gradient. The C and B
 * keys trigger a preset index and a fixed colour.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;


public class TZ_BGParitcl_color : MonoBehaviour
{
    public ParticleSystem my_particle;
    ParticleSystem.Particle[] particles;

    Gradient pGradient;
    private ParticleSystem.MainModule _mainModule;
    string _data;

    public string Data {
        get {
            // Read from disk on first access, then cached for every later ChangeColor.
            if (_data == null)
            {
                _data = TZ_Tools.ReadFile("show_colorchange.json");
                return _data;
            }
            return _data;
        }
    }

    float _r = 1.0f;
    float _g = 1.0f;
    float _b = 1.0f;
    float _a = 1.0f;

    /// <summary>
    /// Starts at -1 so the first ChangeColor(0) is never skipped.
    /// </summary>
    int page = -1; // 防止重复换色

    readonly string[] _colorKeys = { "grass", "keyboard", "converse", "girl", "playground", "blackcat", "ding","li","wen","X2R","zaodao","bob" };

    void Start()
    {
        if (pGradient == null)
        {
            pGradient = new Gradient();
        }
        // The buffer is sized once, for the most particles the system can hold.
        particles = new ParticleSystem.Particle[my_particle.main.maxParticles];
        // MainModule is a handle onto the system, so assigning through this cached copy still
        // changes the particle system.
        this._mainModule = this.my_particle.main;
        // Start colours are resampled every 0.02 s, so new particles spread across the whole
        // gradient.
        InvokeRepeating("UpdateStartColor", 0, 0.02f);
        ChangeColor(0);
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.C))
        {
            ChangeColor(7);
        }
        if (Input.GetKeyDown(KeyCode.B))
        {
            UpdateParticleColor(0.1f, 0.2f, 0.9f, 1);
        }
    }

    public void ChangeColor(int p)
    {
        if (page == p)
        {
            return;
        }
        page = p;

        JSONObject jsonObj = new JSONObject(Data);
        // p indexes _colorKeys, so it must be 0 to 11, and each key's list needs at least two hex
        // strings.
        string key = _colorKeys[p];
        Color c1 = TZ_Tools.HexColorToColor(jsonObj[key].list[0].str);
        Color c2 = TZ_Tools.HexColorToColor(jsonObj[key].list[1].str);
        UpdateParticleColor(c1.r, c1.g, c1.b, c1.a);
        GradientColor(c1, c2);

    }

    private void UpdateStartColor()
    {
        _mainModule.startColor = pGradient.Evaluate(UnityEngine.Random.Range(0f, 1f));
    }

    /// <summary>
    /// 渐变色控制粒子颜色
    /// </summary>
    void GradientColor(Color c1, Color c2)
    {
        GradientAlphaKey alpha1 = new GradientAlphaKey(c1.a, 0.0f);
        GradientAlphaKey alpha2 = new GradientAlphaKey(c2.a, 1.0f);

        GradientColorKey colorKey0 = new GradientColorKey(c1, 0.0f);
        GradientColorKey colorKey1 = new GradientColorKey(c2, 1.0f);

        GradientColorKey[] colorKey = new GradientColorKey[2] { colorKey0, colorKey1 };
        GradientAlphaKey[] alphaKey = new GradientAlphaKey[2] { alpha1, alpha2 };
        pGradient.SetKeys(colorKey, alphaKey);
    }

    /// <summary>
    /// 修改粒子颜色
    /// </summary>
    void UpdateParticleColor(float r, float g, float b, float a, float time = 1.0f)
    {
        DOTween.To((() => _a), x => _a = x , a, time).SetId("p_color");
        DOTween.To((() => _r), x => _r = x, r, time).SetId("p_color");
        DOTween.To((() => _g), x => _g = x, g, time).SetId("p_color");
        // Only the blue tween's OnUpdate writes colours; all four tweens share one duration, so
        // all channels are applied together each frame of this tween.
        DOTween.To((() => _b), x => _b = x, b, time).SetId("p_color").OnUpdate(delegate ()
        {
            // GetParticles fills the preallocated buffer and returns the alive count; only that
            // many particles are written back.
            int aliveParticles = this.my_particle.GetParticles(this.particles);
            for (int i = 0; i < aliveParticles; i++)
            {
                particles[i].startColor = new Color(_r, _g, _b, _a);
            }
            this.my_particle.SetParticles(particles, aliveParticles);
        });
    }
}
