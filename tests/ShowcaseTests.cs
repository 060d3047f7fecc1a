using UnityEngine;
using Xunit;

/// <summary>The showcase of twelve fans (J18): layout, open and close, the two drag modes, pinch, swipe, press
/// and the particle palette.</summary>
public class ShowcaseTests : GameTest
{
    ShowInteraction si;
    GameObject cam;
    ParticleSystem ps;

    /// <summary>The showcase scene: the camera with its four scripts, TimerObj, the shadow and twelve fans, each a
    /// root (tag fan, BoxCollider, resting at Y 270) holding the turning part with its model and the press collider.</summary>
    void Build()
    {
        Application.platform = RuntimePlatform.IPhonePlayer;
        Host.Build(() =>
        {
            Scenes.Sound();
            new GameObject("TimerObj");
            var fans = new GameObject("fans");
            for (int i = 0; i < 12; i++)
            {
                var fan = Obj("fan" + i, fans.transform);
                fan.tag = "fan";
                fan.transform.localRotation = Quaternion.Euler(0, 270, 0);
                fan.AddComponent<BoxCollider>().size = new Vector3(2, 8, 6);
                var part = Obj("part", fan.transform);
                Obj("model", part.transform).AddComponent<MegaPointCache>();
                var press = Obj("press", fan.transform);
                press.transform.localScale = new Vector3(2, 8, 6);
                press.AddComponent<MeshCollider>();
            }
            ps = Obj("particles").AddComponent<ParticleSystem>();
            var main = ps.main;
            main.startLifetime = 1000;
            ps.Emit(20);
            cam = new GameObject("Main Camera");
            cam.tag = "MainCamera";
            cam.transform.position = new Vector3(0, 0, -36);
            cam.AddComponent<Camera>();
            cam.AddComponent<TZ_BGParitcl_color>().my_particle = ps;
            cam.AddComponent<DragCamera>().distance = Global.maxDistance;
            cam.AddComponent<DragCameraFree>();
            si = cam.AddComponent<ShowInteraction>();
            si.fanClassObjet = fans;
            si.shadowTran = Obj("shadow").transform;
            si.openAud = new AudioClip { name = "open" };
            si.closeAud = new AudioClip { name = "close" };
            cam.AddComponent<STouchEvent>();
        });
    }

    Transform Fan(int i) => si.fanClassObjet.transform.GetChild(i);
    Transform Part(int i) => Fan(i).GetChild(0);
    float CamX => cam.transform.position.x;
    float CamZ => cam.transform.position.z;
    static Vector2 Screen(Transform t) => Camera.main.WorldToScreenPoint(t.position);
    static readonly Vector2 Mid = new Vector2(540, 960);

    static void DoubleTap(Vector2 p) { Host.Tap(p); Host.Tap(p); }

    /// <summary>Two fingers on a horizontal line, their span going from one width to another.</summary>
    static void Pinch(float from, float to, float seconds)
    {
        Host.TouchDown(0, Mid - new Vector2(from / 2, 0)); Host.TouchDown(1, Mid + new Vector2(from / 2, 0)); Host.Step();
        int n = (int)(seconds * 60);
        for (int i = 1; i <= n; i++)
        {
            float d = Mathf.Lerp(from, to, (float)i / n);
            Host.TouchMove(0, Mid - new Vector2(d / 2, 0)); Host.TouchMove(1, Mid + new Vector2(d / 2, 0)); Host.Step();
        }
        Host.TouchUp(0); Host.TouchUp(1); Host.Step();
    }

    Color32 ParticleColor()
    {
        var buf = new ParticleSystem.Particle[1];
        ps.GetParticles(buf);
        return buf[0].startColor;
    }

    static void AssertColor(string hex, Color32 c) =>
        Assert.Equal(hex, c.r.ToString("X2") + c.g.ToString("X2") + c.b.ToString("X2"));

    /// <summary>Builds the scene and lets fan 0 open by itself.</summary>
    void Opened()
    {
        Build();
        Host.Seconds(1.5f);
    }

    /// <summary>Closes the open fan with a double tap and waits until the row can be dragged.</summary>
    void Closed()
    {
        Opened();
        DoubleTap(Mid);
        Host.Seconds(1.5f);
    }

    [Fact]
    public void J18_fan_0_opens_by_itself_closes_the_row_snaps_and_another_fan_opens_with_its_palette()
    {
        Build();
        Host.Step();
        for (int i = 0; i < 12; i++) Assert.Equal(i * 7f, Fan(i).position.x, 3);

        Host.Seconds(1.5f);
        Assert.Equal(270f, Part(0).localEulerAngles.y, 1);
        Assert.Equal(0f, Part(0).GetChild(0).GetComponent<MegaPointCache>().time, 3);
        Assert.Equal(-56f, CamZ, 2);
        for (int i = 0; i < 12; i++) Assert.Equal(i * 28f, Fan(i).position.x, 3);
        Assert.True(cam.GetComponent<DragCamera>().enabled);
        Assert.False(cam.GetComponent<DragCameraFree>().enabled);
        Assert.True(Logged("sound effect open"));
        AssertColor("7FB069", ParticleColor());

        DoubleTap(Mid);
        Host.Seconds(1.5f);
        Assert.Equal(20f, Part(0).localEulerAngles.y, 1);
        Assert.Equal(-36f, CamZ, 2);
        Assert.Equal(7f, Fan(1).position.x, 3);
        Assert.True(cam.GetComponent<DragCameraFree>().enabled);

        Host.Swipe(new Vector2(700, 900), new Vector2(400, 900), 1f);
        Host.Seconds(1.2f);
        Assert.Equal(7f, CamX, 2);

        DoubleTap(Screen(Fan(1)));
        Host.Seconds(1.5f);
        Assert.Equal(270f, Part(1).localEulerAngles.y, 1);
        Assert.Equal(28f, CamX, 2);
        Assert.Equal(-56f, CamZ, 2);
        Assert.Equal(1, si.currentIndex);
        AssertColor("3C4A5E", ParticleColor());
    }
}
