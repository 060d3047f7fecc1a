using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The fan-face steps (14-19) as the craft scene holds them, part of every <see cref="Craft"/> build: the
/// tracing outline (four numbered colliders at z 10), the face with its ribs' anchors, the bug game, the folding
/// and breaking models, the rib frame and the finished fan. All start hidden; GY_LevelManage.qieMianObj is the root.</summary>
public class Face
{
    public GameObject root; public GY_QieMian qie; public GY_LMBug bugs; public GY_ZheMianAnimation zhe;
    public Transform[] marks; public SpriteRenderer[] lines; public DrawLinesMouse drawer;
    public MegaPointCache faceCache, zheCache, fanCache; public GameObject fanBone, fan;

    static GameObject Obj(string name, Transform parent, Vector3 local = default)
    {
        var g = new GameObject(name);
        if (parent != null) g.transform.SetParent(parent, false);
        g.transform.localPosition = local;
        return g;
    }
    static Material Mat(GameObject g) => g.AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null);
    static void Body(GameObject g) { g.AddComponent<BoxCollider>(); g.AddComponent<Rigidbody>().isKinematic = true; }
    /// <summary>A point cache with its clip player: each clip as (name, start, end).</summary>
    static MegaPointCache Clips(GameObject g, out MegaPointCacheAnimator a, params (string n, float s, float e)[] clips)
    {
        var pc = g.AddComponent<MegaPointCache>();
        a = g.AddComponent<MegaPointCacheAnimator>();
        foreach (var c in clips) a.AddClip(c.n, c.s, c.e, MegaRepeatMode.Clamp);
        return pc;
    }
    static (string, float, float)[] Breaks() =>
        new[] { ("plane", 0f, 0f), ("prefab", 0f, 1f), ("close", 10f, 11f) }.Concat(Enumerable.Range(1, 6).Select(k => ("break" + k, (float)k, k + 1f))).ToArray();


    public static Face Add(Craft c)
    {
        var f = new Face();
        f.drawer = c.cam.gameObject.AddComponent<DrawLinesMouse>();
        f.drawer.enabled = false;
        f.root = Obj("qiemian", null);
        var r = f.root.transform;
        var q = f.qie = f.root.AddComponent<GY_QieMian>();

        q.LineCollider = Obj("LineCollider", r);
        var corners = new[] { new Vector3(-1.5f, 1.5f, 10), new Vector3(1.5f, 1.5f, 10), new Vector3(1.5f, -1.5f, 10), new Vector3(-1.5f, -1.5f, 10) };
        f.marks = corners.Select((p, i) => { var m = Obj((i + 1).ToString(), q.LineCollider.transform, p); m.AddComponent<BoxCollider>().size = new Vector3(0.8f, 0.8f, 0.1f); return m.transform; }).ToArray();
        q.backSp = Obj("back", r).AddComponent<SpriteRenderer>();
        q.superDottedLine = Obj("dotted", r);
        q.superLine = Obj("lines", r);
        for (int i = 0; i < 4; i++) Obj("d" + i, q.superDottedLine.transform).AddComponent<SpriteRenderer>().color = new Color(0.8f, 0.8f, 0.8f, 1);
        f.lines = Enumerable.Range(0, 4).Select(i => { var s = Obj("l" + i, q.superLine.transform).AddComponent<SpriteRenderer>(); s.color = new Color(1, 1, 1, 0); return s; }).ToArray();

        q.fanFaceObj = Obj("fanFace", r, new Vector3(0, 0.09f, 9.2f));
        Mat(q.fanFaceObj); Body(q.fanFaceObj);
        f.faceCache = Clips(q.fanFaceObj, out var faceAnim, ("plane", 0f, 0f), ("bend", 0f, 1f));
        q.fanFaceObj.AddComponent<GY_FanFaceAnimation>().ma = faceAnim;
        for (int i = 0; i < 15; i++) Obj("anchor" + i, q.fanFaceObj.transform, new Vector3(-1.4f + i * 0.2f, 0, 0));
        q.fanFaceObj.SetActive(false);
        q.face_up = Obj("face_up", r); Mat(q.face_up); Body(q.face_up);
        q.face_mid = Obj("face_mid", r); Mat(q.face_mid); Body(q.face_mid);
        q.zhuGanOBjs = Enumerable.Range(0, 3).Select(i => { var g = Obj("zhugan" + i, r); Mat(g); g.SetActive(false); return g; }).ToArray();

        // The bug game: bugs come out at six places in front of the face.
        var b = f.bugs = Obj("bugs", r).AddComponent<GY_LMBug>();
        q.bugObj = b.gameObject;
        var prefabs = Obj("prefabs", null);
        var bug = Obj("bug", prefabs.transform);
        bug.tag = "Bug";
        bug.AddComponent<SphereCollider>().radius = 0.15f;
        var anim = bug.AddComponent<Animation>();
        anim.AddClip(new AnimationClip { name = "move", wrapMode = WrapMode.Loop }, "move");
        anim.AddClip(new AnimationClip { name = "die" }, "die");
        Obj("body", bug.transform).AddComponent<SkinnedMeshRenderer>();
        b.bugObj = bug;
        b.posTran = Obj("pos", b.transform).transform;
        for (int i = 0; i < 6; i++) Obj("p" + i, b.posTran, new Vector3(-0.25f + i * 0.1f, 0.2f - i * 0.05f, 9.6f));
        b.whiteMask = Obj("white", c.canvas).AddComponent<Image>();
        b.whiteMask.raycastTarget = false;
        b.whiteMask.gameObject.SetActive(false);
        b.clickBug = new AudioClip { name = "clickBug" };
        b.timeTran = Obj("bugTime", null).transform;
        b.superTimerTran = Obj("bugTimers", null).transform;
        b.gameObject.SetActive(false);

        var shanMian = Obj("ShanMian_no_ani", prefabs.transform); Mat(shanMian);
        Host.RegisterResource("GongYi/jiaotiao/ShanMian_no_ani", shanMian);
        Host.RegisterResource("GongYi/jiaotiao/jiatiao", Obj("jiatiao", prefabs.transform));
        prefabs.SetActive(false);

        // The folding models: the break pieces (child 0) and the folded face (child 1).
        q.zheMianFanTransform = Obj("zheMianFan", r, new Vector3(0, 0, 8.5f)).transform;
        var zheObj = Obj("zheMian", Obj("zheParent", r).transform);
        var z = f.zhe = zheObj.AddComponent<GY_ZheMianAnimation>();
        z.breakMp = Clips(Obj("breakModel", Obj("breakParent", zheObj.transform).transform), out z.breakMa, Breaks());
        var faceModel = Obj("faceModel", Obj("faceParent", zheObj.transform).transform);
        Mat(faceModel);
        f.zheCache = z.mp = Clips(faceModel, out z.ma, Breaks());
        zheObj.transform.GetChild(0).gameObject.SetActive(false);
        zheObj.transform.GetChild(1).gameObject.SetActive(false);
        zheObj.SetActive(false);
        q.zheMianObj = zheObj;

        f.fanBone = q.fanBone = Obj("fanBone", r, new Vector3(0, -0.851f, 7.89f));
        var open = f.fanBone.AddComponent<Animation>();
        open.AddClip(new AnimationClip { name = "Open" }, "Open");
        f.fanBone.AddComponent<GY_SM_ShanGu>().am = open;
        f.fanBone.SetActive(false);
        f.fan = q.fan = Obj("fan", r, new Vector3(0, -8, 7.89f));
        f.fanCache = Clips(f.fan, out var fanAnim, ("close", 0f, 1f), ("open", 2f, 3f));
        f.fan.AddComponent<GY_SM_FAN>().mp = fanAnim;
        f.fan.SetActive(false);

        f.root.SetActive(false);
        c.level.qieMianObj = f.root;
        return f;
    }

    /// <summary>The screen point of outline collider i.</summary>
    public Vector2 Mark(int i) => Camera.main.WorldToScreenPoint(marks[i].position);

    /// <summary>One finger goes down at the first point, moves through the others in short steps and lifts.</summary>
    public static void Stroke(params Vector2[] pts)
    {
        Host.TouchDown(0, pts[0]); Host.Step();
        for (int k = 1; k < pts.Length; k++)
            for (int i = 1; i <= 12; i++) { Host.TouchMove(0, Vector2.Lerp(pts[k - 1], pts[k], i / 12f)); Host.Step(); }
        Host.TouchUp(0); Host.Step();
    }

    /// <summary>Two fingers close from 600 to 200 px apart in five steps and lift.</summary>
    public static void PinchIn()
    {
        Vector2 mid = new Vector2(540, 960);
        for (int i = 0; i <= 5; i++)
        {
            float d = (600 - i * 80) / 2f;
            if (i == 0) { Host.TouchDown(0, mid - new Vector2(d, 0)); Host.TouchDown(1, mid + new Vector2(d, 0)); }
            else { Host.TouchMove(0, mid - new Vector2(d, 0)); Host.TouchMove(1, mid + new Vector2(d, 0)); }
            Host.Step();
        }
        Host.TouchUp(0); Host.TouchUp(1); Host.Step();
    }

    /// <summary>The live bugs (still tagged) whose centre is on screen.</summary>
    public GameObject[] Bugs() => bugs.transform.Cast<Transform>().Select(t => t.gameObject).Where(g => g.tag == "Bug").Where(g =>
    {
        var p = Camera.main.WorldToScreenPoint(g.transform.position);
        return p.z > 0 && p.x > 20 && p.x < 1060 && p.y > 20 && p.y < 1900;
    }).ToArray();
}

/// <summary>Craft steps 14-19 (J30).</summary>
public class CraftFaceTests : GameTest
{
    [Fact]
    public void J30_trace_the_face_kill_bugs_paste_fold_break_mount_and_open_the_fan()
    {
        var c = Craft.Build();
        var f = c.face;
        c.grove.gameObject.SetActive(false); // grove and background are gone once a stalk is chosen
        c.grove.bgRender.gameObject.SetActive(false);
        Host.Step();
        // The nail (from the menu): drag the tool onto the ribs and hold it 2 s; then next at status 14.
        c.menu.unlock(GY_MENU.Level_B.tang_ding);
        c.menu.items[(int)GY_MENU.Level_B.tang_ding].onClick.Invoke();
        Host.Seconds(1.1f);
        var p = c.later.At(c.later.xiaoGu.tangObj);
        Host.TouchDown(0, p); Host.Step();
        for (int i = 0; i < 6; i++) { p.x -= 60; Host.TouchMove(0, p); Host.Step(); }
        Host.Seconds(2.1f);
        Host.TouchUp(0);
        Host.Seconds(2.1f);
        Assert.Equal(14, c.level.status);
        c.next.onClick.Invoke();
        Host.Seconds(2.1f);
        Assert.False(c.later.xiaoGu.gameObject.activeSelf);
        Assert.True(f.drawer.enabled);

        // Tracing: a stroke over 1, 2, 3 lights segments 1-2 and 2-3; one over 3, 4, 1 closes the outline.
        Face.Stroke(f.Mark(0), f.Mark(1), f.Mark(2));
        Host.Seconds(0.6f);
        Assert.Equal(new[] { 1f, 1f, 0f, 0f }, f.lines.Select(l => l.color.a));
        Assert.Empty(f.drawer.Points);
        Face.Stroke(f.Mark(2), f.Mark(3), f.Mark(0));
        Assert.True(f.qie.fanFaceObj.activeSelf);
        Assert.True(c.menu.items[(int)GY_MENU.Level_B.liang_mian].interactable);
        Host.Seconds(2.1f);
        Assert.Equal(1f, f.qie.fanFaceObj.GetComponent<MeshRenderer>().sharedMaterial.GetColor("_MainTint").a);
        Assert.Equal(0f, f.lines[3].color.a);
        Assert.False(f.drawer.enabled);
        Assert.True(c.text.texts[14].activeSelf);
        Assert.Equal(15, c.level.status);

        // Next flies the face in and bends it; the bug game starts at 4 s.
        c.next.onClick.Invoke();
        float t0 = Time.time;
        Host.Seconds(6f);
        Assert.Equal(new Vector3(0, -0.333f, 10.41f), f.qie.fanFaceObj.transform.localPosition);
        Assert.Equal(1f, f.faceCache.time, 3);
        Assert.True(f.qie.face_up.activeSelf && f.bugs.gameObject.activeSelf);
        for (int i = 0; i < 600 && f.Bugs().Length == 0; i++) Host.Step(); // a bug crawls into view
        var bug = f.Bugs().First();
        Host.Tap(Camera.main.WorldToScreenPoint(bug.transform.position));
        Assert.Equal("Untagged", bug.tag);
        Host.Seconds(0.3f);
        Assert.True(bug.transform.localPosition.y > 0.3f);
        Host.Seconds(2f);
        Assert.True(bug == null);
        Host.Seconds(t0 + 14f - Time.time);
        Assert.True(f.bugs.transform.Cast<Transform>().Count(t => t.name.StartsWith("bug")) > 6); // the second wave
        Assert.Equal(15, c.level.status);
        Host.Seconds(t0 + 24.5f - Time.time); // 20 s after the start the rest fly off
        Assert.Empty(f.bugs.transform.Cast<Transform>().Where(t => t.tag == "Bug" && t.GetComponent<Rigidbody>().isKinematic));
        Host.Seconds(2f);
        Assert.Equal(0, f.bugs.transform.Cast<Transform>().Count(t => t.name.StartsWith("bug")));
        Assert.True(c.menu.items[(int)GY_MENU.Level_B.hu_mian].interactable);
        Assert.True(c.text.texts[15].activeSelf);
        Assert.Equal(16, c.level.status);

        // Next pastes the sheets and ribs on the flattened face; a pinch folds it.
        c.next.onClick.Invoke();
        Host.Seconds(1.1f);
        Assert.Equal(0f, f.faceCache.time);
        Assert.Equal(17, f.root.transform.Cast<Transform>().Concat(f.qie.fanFaceObj.transform.Cast<Transform>()).Count(t => t.name.EndsWith("(Clone)")));
        Face.PinchIn();
        Host.Seconds(4.1f);
        Assert.False(f.qie.fanFaceObj.activeSelf);
        Assert.Equal(0, f.qie.fanFaceObj.transform.Cast<Transform>().Count(t => t.name.EndsWith("(Clone)")));
        Assert.True(f.zhe.gameObject.activeSelf);
        Assert.Equal(17, c.level.status);

        // Six pinches break it step by step.
        Host.Seconds(4f);
        for (int k = 1; k <= 6; k++)
        {
            Face.PinchIn();
            Host.Seconds(0.2f);
            Assert.InRange(f.zheCache.time, k, k + 1f);
            Host.Seconds(1f);
        }
        Assert.True(c.menu.items[(int)GY_MENU.Level_B.shang_mian].interactable);
        Assert.True(c.text.texts[16].activeSelf);
        Assert.Equal(18, c.level.status);

        // Next brings the closed face and the ribs; a pinch mounts them.
        c.next.onClick.Invoke();
        Host.Seconds(4.1f);
        Assert.True(f.fanBone.activeSelf);
        Assert.Equal(-0.5f, f.fanBone.transform.localPosition.y, 3);
        Assert.InRange(f.zheCache.time, 10f, 11f);
        Face.PinchIn();
        Host.Seconds(3.1f);
        Assert.Equal(-0.033f, f.fanBone.transform.localPosition.y, 3);
        Assert.True(c.text.texts[18].activeSelf);
        Assert.Equal(19, c.level.status);

        // Next opens the fan and shows the share button.
        c.next.onClick.Invoke();
        Assert.True(f.fan.activeSelf && !f.fanBone.activeSelf);
        Assert.False(c.share.gameObject.activeSelf);
        Host.Seconds(1.1f);
        Assert.InRange(f.fanCache.time, 2.66f, 3f);
        Assert.True(c.share.gameObject.activeSelf);
    }
}

/// <summary>The rules the face steps rest on: which strokes light a segment, which pinches count, and the menu
/// jumps into the middle of the steps.</summary>
public class CraftFaceRuleTests : GameTest
{
    Craft c; Face f;

    void Build()
    {
        c = Craft.Build();
        f = c.face;
        c.grove.gameObject.SetActive(false);
        c.grove.bgRender.gameObject.SetActive(false);
        Host.Step();
    }

    void Jump(GY_MENU.Level_B level)
    {
        c.menu.unlock(level);
        c.menu.items[(int)level].onClick.Invoke();
    }

    [Fact]
    public void A_stroke_lights_only_neighbours_keeps_an_unlinked_trail_and_the_first_mark_waits_for_the_closing_segment()
    {
        Build();
        Jump(GY_MENU.Level_B.qie_mian);
        Host.Frames(2);
        Face.Stroke(f.Mark(0), f.Mark(2)); // across the middle: 1 and 3 are not neighbours
        Host.Seconds(0.6f);
        Assert.All(f.lines, l => Assert.Equal(0f, l.color.a));
        Assert.NotEmpty(f.drawer.Points);

        Face.Stroke(f.Mark(3), f.Mark(3) + new Vector2(20, 0)); // 4 alone closes on the 1 kept from before
        Host.Seconds(0.6f);
        Assert.Equal(new[] { 0f, 0f, 0f, 1f }, f.lines.Select(l => l.color.a));
        Assert.Empty(f.drawer.Points);
        Assert.False(f.qie.fanFaceObj.activeSelf);
        Assert.Equal(14, c.level.status);
    }

    [Fact]
    public void Only_a_pinch_in_of_more_than_30_px_after_the_step_moves_counts_and_an_idle_step_shows_the_hint()
    {
        Build();
        Jump(GY_MENU.Level_B.hu_mian);
        Host.Seconds(2.1f);
        Assert.Equal(16, c.level.status);

        Host.TouchDown(0, new Vector2(440, 960)); Host.TouchDown(1, new Vector2(640, 960)); Host.Step();
        for (int i = 1; i <= 5; i++) { Host.TouchMove(0, new Vector2(440 - 60 * i, 960)); Host.TouchMove(1, new Vector2(640 + 60 * i, 960)); Host.Step(); }
        Host.TouchUp(0); Host.TouchUp(1); Host.Step(); // pinch out
        Host.TouchDown(0, new Vector2(340, 960)); Host.TouchDown(1, new Vector2(740, 960)); Host.Step();
        for (int i = 1; i <= 10; i++) { Host.TouchMove(0, new Vector2(340 + 10 * i, 960)); Host.TouchMove(1, new Vector2(740 - 10 * i, 960)); Host.Step(); }
        Host.TouchUp(0); Host.TouchUp(1); Host.Step(); // a slow pinch in: 20 px a frame
        Assert.False(f.zhe.gameObject.activeSelf);
        Host.Seconds(8f);
        Assert.Equal(2, c.points.transform.childCount); // ten idle seconds: the swipe hint

        Face.PinchIn();
        Assert.True(f.zhe.gameObject.activeSelf);
        Host.Seconds(4.1f);
        Assert.Equal(17, c.level.status);
        Face.PinchIn(); // the folded face still comes in
        Host.Seconds(0.2f);
        Assert.InRange(f.zheCache.time, 0f, 1f);
        Host.Seconds(4f);
        Face.PinchIn();
        Host.Seconds(0.2f);
        Assert.InRange(f.zheCache.time, 1f, 2f);
        Face.PinchIn(); // within the break's second
        Host.Seconds(0.2f);
        Assert.InRange(f.zheCache.time, 1f, 2f);
    }

    [Fact]
    public void A_jump_from_the_bug_game_to_mounting_clears_the_game_and_a_jump_back_restarts_the_tracing()
    {
        Build();
        Jump(GY_MENU.Level_B.liang_mian);
        Host.Seconds(7f);
        Assert.NotEmpty(f.bugs.transform.Cast<Transform>().Where(t => t.name.StartsWith("bug(")));

        Jump(GY_MENU.Level_B.shang_mian);
        Host.Seconds(1.1f);
        Assert.False(f.bugs.gameObject.activeSelf);
        Assert.Empty(f.bugs.transform.Cast<Transform>().Where(t => t.name.StartsWith("bug(")));
        Assert.Equal(18, c.level.status);
        Assert.InRange(f.zheCache.time, 10f, 11f); // the closed face
        Face.PinchIn();
        Host.Seconds(3.1f);
        Assert.Equal(19, c.level.status);
        Host.Seconds(20f); // the bug game's timers are gone with it
        Assert.Equal(19, c.level.status);
        Assert.True(c.text.texts[18].activeSelf);

        Jump(GY_MENU.Level_B.qie_mian);
        Host.Frames(2);
        Assert.True(f.drawer.enabled);
        Assert.False(f.fanBone.activeSelf);
        Face.Stroke(f.Mark(0), f.Mark(1));
        Host.Seconds(0.6f);
        Assert.Equal(new[] { 1f, 0f, 0f, 0f }, f.lines.Select(l => l.color.a));
        Assert.Equal(14, c.level.status);
    }
}
