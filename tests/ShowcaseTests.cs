/*
 * Builds the twelve-fan showcase inside the GameTest host and drives it with simulated touches,
 * then checks camera position, fan angles, which drag component is enabled and the colour of the
 * first particle. Build sets the platform to iPhone and wires a camera holding the palette, both
 * drag scripts, ShowInteraction and STouchEvent over a fans root. Pinch, Drag and DoubleTap feed
 * the host one step at a time at 60 steps per second. Most tests start from Opened or Closed so
 * that the row is in a known state; the palette test builds its own small scene.
 */
using UnityEngine;
using Xunit;

/// <summary>The showcase of twelve fans (J18): layout, open and close, the two drag modes, pinch, swipe, press
/// and the particle palette.</summary>
public class ShowcaseTests : GameTest
{
    /// <summary>
    /// Set by Build inside the host callback; helpers read them afterwards, so a test must build
    /// before using them.
    /// </summary>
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
                // Every fan root rests turned 270 about Y; the first test expects the turning part
                // at local Y 270 when open and 20 when closed.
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
            // A lifetime of 1000 keeps the emitted particles alive far longer than any test runs,
            // so ParticleColor has a particle 0 to read.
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

    /// <summary>
    /// Fan i is child i of the fans root, and Part is that fan's child 0, in the order Build
    /// creates them.
    /// </summary>
    Transform Fan(int i) => si.fanClassObjet.transform.GetChild(i);
    Transform Part(int i) => Fan(i).GetChild(0);
    float CamX => cam.transform.position.x;
    float CamZ => cam.transform.position.z;
    static Vector2 Screen(Transform t) => Camera.main.WorldToScreenPoint(t.position);
    static readonly Vector2 Mid = new Vector2(540, 960);

    static void DoubleTap(Vector2 p) { Host.Tap(p); Host.Tap(p); }

    /// <summary>Two fingers on a vertical line, their span going from one length to another; they stay down.</summary>
    static void Pinch(float from, float to, float seconds)
    {
        Host.TouchDown(0, Mid - new Vector2(0, from / 2)); Host.TouchDown(1, Mid + new Vector2(0, from / 2)); Host.Step();
        // Steps are seconds * 60, truncated: 6 s gives 360 moves and 0.1 s gives 6; under 1/60 s
        // it gives 0, and the loop does not run.
        int n = (int)(seconds * 60);
        for (int i = 1; i <= n; i++)
        {
            // Each step moves the span linearly toward its target, and the last step lands exactly
            // on to.
            float d = Mathf.Lerp(from, to, (float)i / n);
            Host.TouchMove(0, Mid - new Vector2(0, d / 2)); Host.TouchMove(1, Mid + new Vector2(0, d / 2)); Host.Step();
        }
    }
    static void Lift() { Host.TouchUp(0); Host.TouchUp(1); Host.Step(); }

    /// <summary>One finger down at from, moved to to in steps over the given seconds; it stays down.</summary>
    static Vector2 Drag(Vector2 from, Vector2 to, float seconds, bool down = true)
    {
        // With down false the move continues a finger already down, as the hold-then-flick test
        // does.
        if (down) { Host.TouchDown(0, from); Host.Step(); }
        int n = (int)(seconds * 60);
        for (int i = 1; i <= n; i++) { Host.TouchMove(0, Vector2.Lerp(from, to, (float)i / n)); Host.Step(); }
        return to;
    }

    /// <summary>
    /// Only the first particle's start colour is read; every palette assert compares that one
    /// value.
    /// </summary>
    Color32 ParticleColor()
    {
        var buf = new ParticleSystem.Particle[1];
        ps.GetParticles(buf);
        return buf[0].startColor;
    }

    /// <summary>
    /// Compares RGB as six upper-case hex digits and ignores alpha; r 255, g 0, b 16, for example,
    /// gives FF0010.
    /// </summary>
    static void AssertColor(string hex, Color32 c) =>
        Assert.Equal(hex, c.r.ToString("X2") + c.g.ToString("X2") + c.b.ToString("X2"));

    /// <summary>Builds the scene and lets fan 0 open by itself.</summary>
    void Opened()
    {
        Build();
        // 1.5 s lets fan 0 open without input.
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
        // Before the open, fans sit 7 apart at X 7i, so fan 11 is at 77; once open they sit 28
        // apart.
        for (int i = 0; i < 12; i++) Assert.Equal(i * 7f, Fan(i).position.x, 3);

        Host.Seconds(1.5f);
        Assert.Equal(270f, Part(0).localEulerAngles.y, 1);
        Assert.Equal(0f, Part(0).GetChild(0).GetComponent<MegaPointCache>().time, 3);
        // The camera is expected at Z -56 while a fan is open and at -36 after closing.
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

        // A slow 300-pixel drag on the closed row moves one fan, to X 7.
        Host.Swipe(new Vector2(700, 900), new Vector2(400, 900), 1f);
        Host.Seconds(1.2f);
        Assert.Equal(7f, CamX, 2);

        DoubleTap(Screen(Fan(1)));
        Host.Seconds(1.5f);
        Assert.Equal(270f, Part(1).localEulerAngles.y, 1);
        // Opening fan 1 spaces the row at 28 again, so the camera follows to X 28.
        Assert.Equal(28f, CamX, 2);
        Assert.Equal(-56f, CamZ, 2);
        Assert.Equal(1, si.currentIndex);
        AssertColor("3C4A5E", ParticleColor());
    }

    [Fact]
    public void Closed_row_a_slow_drag_under_20_percent_returns_to_the_fan()
    {
        Closed();
        // A 100-pixel drag over 1 s is expected to fall short and return to X 0.
        Host.Swipe(new Vector2(700, 900), new Vector2(600, 900), 1f);
        Host.Seconds(1.2f);
        Assert.Equal(0f, CamX, 2);
        AssertColor("7FB069", ParticleColor());
    }

    [Fact]
    public void Closed_row_a_quick_fling_glides_and_lands_on_a_fan()
    {
        Closed();
        // A 200-pixel fling in 0.1 s glides to X 28, fan 4 at a spacing of 7.
        Host.Swipe(new Vector2(700, 900), new Vector2(500, 900), 0.1f);
        Host.Seconds(2.2f);
        Assert.Equal(28f, CamX, 1);
        Assert.Equal(-36f, CamZ, 2);
        AssertColor("F4A259", ParticleColor());
    }

    [Fact]
    public void Closed_row_a_fling_past_the_last_fan_springs_back_to_it()
    {
        Closed();
        // A 900-pixel fling runs past the last fan at X 77: at 0.75 s the camera is expected
        // between 77.5 and 78.41, and a second later at 77.
        Host.Swipe(new Vector2(1000, 900), new Vector2(100, 900), 0.1f);
        Host.Seconds(0.75f);
        Assert.InRange(CamX, 77.5f, 78.41f);
        Host.Seconds(1f);
        Assert.Equal(77f, CamX, 2);
        AssertColor("E3C341", ParticleColor());
    }

    [Fact]
    public void Closed_row_a_short_fling_after_a_hold_snaps_and_the_palette_follows()
    {
        Closed();
        // A 280-pixel drag over 0.6 s, a 0.2 s hold, then a 30-pixel flick in 0.1 s with the same
        // finger, so down is false for it.
        var p = Drag(new Vector2(800, 900), new Vector2(520, 900), 0.6f);
        Host.Seconds(0.2f);
        Drag(p, p - new Vector2(30, 0), 0.1f, false);
        Host.TouchUp(0); Host.Step();
        Host.Seconds(1.2f);
        Assert.Equal(7f, CamX, 2);
        AssertColor("3C4A5E", ParticleColor());
    }

    [Fact]
    public void Closed_row_a_slight_drag_back_returns_to_its_fan_and_a_second_finger_stops_the_drag()
    {
        Closed();
        Host.Swipe(new Vector2(700, 900), new Vector2(400, 900), 1f);
        Host.Seconds(1.2f);
        // Dragging back 60 pixels from fan 1 keeps the camera at X 7.
        Host.Swipe(new Vector2(400, 900), new Vector2(460, 900), 1f);
        Host.Seconds(1.2f);
        Assert.Equal(7f, CamX, 2);

        Drag(new Vector2(700, 900), new Vector2(650, 900), 0.2f);
        // Once a second finger is down, the camera is expected to stay where it is for a full
        // second.
        Host.TouchDown(1, new Vector2(300, 900)); Host.Step();
        float x = CamX;
        Host.Seconds(1f);
        Assert.Equal(x, CamX, 3);
        Lift();
    }

    [Fact]
    public void Open_row_snaps_page_by_page_on_a_slow_drag_past_20_percent_or_a_quick_flick()
    {
        Opened();
        // With the row open at a spacing of 28, a slow 400-pixel drag moves one page to X 28, and
        // a quick 200-pixel flick moves one more to 56.
        Host.Swipe(new Vector2(700, 900), new Vector2(300, 900), 1f);
        Host.Seconds(0.6f);
        Assert.Equal(28f, CamX, 2);
        Assert.Equal(1, si.currentIndex);

        Host.Swipe(new Vector2(700, 900), new Vector2(500, 900), 0.1f);
        Host.Seconds(1f);
        Assert.Equal(56f, CamX, 2);
        Assert.Equal(2, si.currentIndex);
        AssertColor("C0392B", ParticleColor());
    }

    [Fact]
    public void Palette_reads_its_file_off_iOS_and_recolours_particles_born_after_start()
    {
        // Only the particles and the palette script are built; the five particles emitted after
        // the first step are the ones expected to change colour after the C key.
        Host.Build(() =>
        {
            ps = Obj("particles").AddComponent<ParticleSystem>();
            var main = ps.main;
            main.startLifetime = 1000;
            Obj("Main Camera").AddComponent<TZ_BGParitcl_color>().my_particle = ps;
        });
        Host.Step();
        ps.Emit(5);
        Host.KeyDown(KeyCode.C); Host.Step(); Host.KeyUp(KeyCode.C);
        Host.Seconds(1.1f);
        AssertColor("5B8C85", ParticleColor());
    }

    [Fact]
    public void Pinch_moves_the_camera_within_its_range_and_settles_at_the_near_or_default_depth()
    {
        Opened();
        // Spreading the fingers from 200 to 1800 pixels over 6 s brings the camera near, between Z
        // -26 and -23.5; on release it settles at -25.5.
        Pinch(200, 1800, 6f);
        Assert.InRange(CamZ, -26f, -23.5f);
        Lift();
        Host.Seconds(0.6f);
        Assert.Equal(-25.5f, CamZ, 2);
        Assert.Equal(2.4f, cam.transform.position.y, 2);
        Assert.True(Fan(0).GetComponent<SFanRotate>().enabled);
        Assert.False(cam.GetComponent<DragCamera>().enabled);

        // Pinching in from 1800 to 100 pushes the camera back past -60, and it settles at the
        // default -56 with DragCamera on again.
        Pinch(1800, 100, 6f);
        Assert.InRange(CamZ, -66f, -60f);
        Lift();
        Host.Seconds(0.6f);
        Assert.Equal(-56f, CamZ, 2);
        Assert.True(cam.GetComponent<DragCamera>().enabled);
    }

    [Fact]
    public void Swipe_turns_the_near_open_fan_up_to_its_limit_and_it_springs_back_inside()
    {
        Opened();
        Pinch(200, 1800, 6f);
        Lift();
        Host.Seconds(0.6f);

        // A 900-pixel drag over 0.75 s turns fan 0 about X to between 30 and 63.4; a second drag,
        // still held, goes past that to between 64.4 and 74, and after release the fan springs
        // back to 62.4.
        Drag(new Vector2(1000, 900), new Vector2(100, 900), 0.75f);
        Host.TouchUp(0); Host.Step();
        Assert.InRange(Fan(0).eulerAngles.x, 30f, 63.4f);
        Drag(new Vector2(1000, 900), new Vector2(100, 900), 0.75f);
        Assert.InRange(Fan(0).eulerAngles.x, 64.4f, 74f);
        Host.TouchUp(0); Host.Step();
        Host.Seconds(3f);
        Assert.Equal(62.4f, Fan(0).eulerAngles.x, 1);
        Assert.Equal(-25.5f, CamZ, 2);
    }

    [Fact]
    public void Press_tilts_the_open_fan_toward_the_finger_and_release_returns_it()
    {
        Opened();
        Vector2 p = Camera.main.WorldToScreenPoint(Fan(0).position + new Vector3(1.5f, 0, 0));
        // angle is the slope, in degrees, of the line from screen point (540, 640) to the finger;
        // the part is expected at Y 270 minus half of it and at X 340.
        float angle = Mathf.Atan((p.x - 540) / (p.y - 640)) * Mathf.Rad2Deg;
        Host.TouchDown(0, p); Host.Step();
        Host.Seconds(1f);
        Assert.Equal(340f, Part(0).localEulerAngles.x, 0);
        Assert.Equal(270f - angle / 2, Part(0).localEulerAngles.y, 0);
        Host.TouchUp(0); Host.Step();
        Host.Seconds(0.5f);
        Assert.Equal(0f, Part(0).localEulerAngles.x, 1);
        Assert.Equal(270f, Part(0).localEulerAngles.y, 1);

        // A second finger that lands while the first one moves starts a pinch and turns the press off.
        Host.TouchDown(0, p); Host.Seconds(1f);
        // The first finger moves and a second lands in the same step, then moves; once both lift,
        // the part is back at rest.
        Host.TouchMove(0, p + new Vector2(0, 20)); Host.TouchDown(1, Mid); Host.Step();
        Host.TouchMove(1, Mid + new Vector2(0, 50)); Host.Step();
        Lift();
        Assert.Equal(0f, Part(0).localEulerAngles.x, 1);
        Assert.Equal(270f, Part(0).localEulerAngles.y, 1);
    }
}
