/*
 * Builds the objects of craft steps 7-13 under the scene camera and hands each step script to the
 * level, then plays those steps with touches that Host feeds one frame at a time. Add runs Make on
 * a new Later tied to the given Craft. Make wires each step's tool, models, particles and the
 * shared progress bar, then deactivates all five step objects. The tests drive input through Rub,
 * Pinch and NextAtDrillEnd, and check the results through tool positions, bar fill, menu unlocks
 * (Unlocked), level status and the active text.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Steps 7-13 (plane, rasp, bend, grind, ribs and nail) as the craft scene holds them: each step rides with
/// the camera, its tool carries the collider its script looks for.</summary>
public class Later
{
    /// <summary>
    /// The craft scene and the five step scripts Make creates; tests reach each step through these
    /// fields instead of searching the hierarchy.
    /// </summary>
    public Craft c; public GY_Pang pang; public GY_Cuo cuo; public GY_Kao kao; public GY_DaMo daMo; public GY_XiaoGu xiaoGu;

    /// <summary>
    /// SetParent with false keeps the local values, so local is an offset in the parent's frame. A
    /// null parent leaves the object at the scene root, as Make does with the rib prefab.
    /// </summary>
    static GameObject Child(string name, Transform parent, Vector3 local = default)
    {
        var g = new GameObject(name);
        g.transform.SetParent(parent, false);
        g.transform.localPosition = local;
        return g;
    }
    static GameObject Tool(string name, Transform parent, Vector3 local, string tag, Vector3 size)
    {
        // Builds on Child and adds a tag and a box collider sized in the tool's own local units;
        // the nail tool's 0.05 x 0.1 x 2 box, for example, runs long in z.
        var g = Child(name, parent, local);
        g.tag = tag;
        g.AddComponent<BoxCollider>().size = size;
        return g;
    }
    static ParticleSystem Particles(Transform parent) => Child("particles", parent).AddComponent<ParticleSystem>();
    static GameObject Model(string name, Transform parent, Material m)
    {
        var g = Child(name, parent);
        // The material is assigned by reference, so every model given the same m1, m2 or boneMat
        // shares that one material.
        g.AddComponent<MeshRenderer>().sharedMaterial = m;
        return g;
    }

    /// <summary>Adds the steps to the craft scene being built (Craft.Build does it for every craft scene).</summary>
    public static Later Add(Craft c)
    {
        var l = new Later { c = c };
        l.Make();
        return l;
    }
    public static Later Build() => Craft.Build().later;

    void Make()
    {
        var cam = c.cam.transform;
        // Every step hangs off the camera transform, so all the offsets below are in camera space;
        // the planing step sits 5.7 ahead, slightly right and below.
        pang = Child("pang", cam, new Vector3(0.13f, -0.41f, 5.7f)).AddComponent<GY_Pang>();
        pang.pangObj = Tool("plane", pang.transform, new Vector3(-0.04f, 0.051f, -0.086f), "Pang", new Vector3(0.3f, 0.1f, 0.3f));
        pang.shanGuObj = Child("pangShanGu", pang.transform, new Vector3(-0.21f, 0.4f, -0.08f));
        // The plane's travel bounds: the planing test expects the plane's local y to reach exactly
        // -0.1 and 0.1 and go no further.
        pang.maxVal = 0.1f; pang.minVal = -0.1f;
        pang.progressBar = c.progress;
        pang.pariticles = new[] { Particles(pang.transform), Particles(pang.transform) };

        cuo = Child("cuo", cam, new Vector3(0, 0, 5)).AddComponent<GY_Cuo>();
        // The rasp is nested in a rotated holder, so its local x, the axis the rasping tests read,
        // is turned relative to the camera.
        cuo.superCuoObj = Child("superCuo", cuo.transform, new Vector3(0.055f, -0.135f, -1.242f));
        cuo.superCuoObj.transform.localRotation = Quaternion.Euler(0, 104.2f, -90);
        cuo.cuoObj = Tool("rasp", cuo.superCuoObj.transform, new Vector3(0, -0.033f, 0.079f), "Cuo", new Vector3(0.3f, 0.3f, 0.3f));
        cuo.shanGu = Child("cuoShanGu", cuo.transform);
        // Two rough models and two smooth ones, each set sharing a material, with an empty third
        // set; the replacer's object starts inactive.
        var replace = cuo.shanGu.AddComponent<GY_ReplaceObject>();
        Material m1 = new Material((Shader)null), m2 = new Material((Shader)null);
        replace.objs1 = new[] { Model("rough0", cuo.shanGu.transform, m1), Model("rough1", cuo.shanGu.transform, m1) };
        replace.objs2 = new[] { Model("smooth0", cuo.shanGu.transform, m2), Model("smooth1", cuo.shanGu.transform, m2) };
        replace.objs3 = new GameObject[0];
        cuo.shanGu.SetActive(false);
        // The rasping rules test drags down until the rasp's local x sits at 0.1, this maximum.
        cuo.maxVal = 0.1f; cuo.minVal = -0.1f;
        cuo.progressBar = c.progress;
        cuo.pariticle = Particles(cuo.transform);

        kao = Child("kao", cam, new Vector3(0, 0, 5)).AddComponent<GY_Kao>();
        // A looping source; the bending tests check that it plays only while a valid press heats
        // the ribs.
        kao.gameObject.AddComponent<AudioSource>().loop = true;
        var kaoRibs = Child("kaoRibs", kao.transform);
        kao.fanBones = new[] { Child("rib0", kaoRibs.transform, new Vector3(0.14f, 0, 0)), Child("rib1", kaoRibs.transform, new Vector3(-0.14f, 0, 0.1f)) };
        // One MegaBend per rib, in rib order, so bends[i] bends fanBones[i]; the tests expect both
        // angles to match.
        kao.bends = kao.fanBones.Select(b => b.AddComponent<MegaBend>()).ToArray();
        kao.progressBar = c.progress;
        kao.pariticle = Particles(kao.transform);

        daMo = Child("damo", cam).AddComponent<GY_DaMo>();
        daMo.mzcObj = Tool("muzeicao", daMo.transform, new Vector3(0, 0.5f, 5.233f), "MuZeiCao", new Vector3(0.4f, 0.4f, 0.4f));
        daMo.mzcObj.transform.localRotation = Quaternion.Euler(0, -90, 0);
        daMo.shanGu = Child("damoShanGu", daMo.transform, new Vector3(0, 0, 5.5f));
        // Starts dark; the grinding test reads about 0.68 when the bar is half full and 1 at the
        // end.
        daMo.highlight = Child("highlight", daMo.transform).AddComponent<Light>();
        daMo.highlight.intensity = 0;
        daMo.maxVal = 0.5f; daMo.minVal = -0.5f;
        daMo.progressBar = c.progress;

        // The press tool's collider reaches out in front of the ribs, whose boxes surround it.
        xiaoGu = Child("xiaogu", cam, new Vector3(0, 0, 6)).AddComponent<GY_XiaoGu>();
        // GetComponent returns null if the camera has no MouseForce.
        xiaoGu.mf = c.cam.GetComponent<MouseForce>();
        // The rib prefab has no parent and sits 100 units below the origin; once the step starts,
        // the tests find 16 ribs under an SGu child of the step.
        xiaoGu.sGu = Child("sGuPrefab", null, new Vector3(0, -100, 0));
        xiaoGu.shanDingObj = Child("shanDing", xiaoGu.transform, new Vector3(-0.49f, -0.282f, -1.6f));
        // Starts at x 0.681. Two pinches bring it to 0.503 and then, going by the menu-jump test,
        // to 0.189; dragging it left stops it at 0.13.
        xiaoGu.tangObj = Tool("tang", xiaoGu.transform, new Vector3(0.681f, -0.282f, -1.6f), "Tang", new Vector3(0.05f, 0.1f, 2f));
        var boneMat = new Material((Shader)null);
        xiaoGu.maxBones = new[] { Model("max0", xiaoGu.transform, boneMat), Model("max1", xiaoGu.transform, boneMat) };
        xiaoGu.maxBones[0].transform.localPosition = new Vector3(0.8f, 0, 0);
        xiaoGu.maxBones[1].transform.localPosition = new Vector3(-0.8f, 0, 0);
        xiaoGu.fanDoneObj = Child("fanDone", xiaoGu.transform, new Vector3(-0.13f, 0, -1.6f));
        var bone = Child("bone", xiaoGu.fanDoneObj.transform);
        // Sixteen children b0-b15 under bone; after a completed nail hold the test reads b0 tilted
        // to -45 degrees about x.
        for (int i = 0; i < 16; i++) Child("b" + i, bone.transform);
        xiaoGu.fanDoneObj.SetActive(false);
        xiaoGu.pariticle = Particles(xiaoGu.transform);

        // No step runs until the level activates it.
        foreach (var s in new MonoBehaviour[] { pang, cuo, kao, daMo, xiaoGu }) s.gameObject.SetActive(false);
        c.level.pangStep = pang; c.level.cuoStep = cuo; c.level.kaoStep = kao; c.level.daMoStep = daMo; c.level.xiaoGuStep = xiaoGu;
    }

    /// <summary>
    /// The world position projected to screen pixels, which is where tests put a finger to hit the
    /// object; the conversion to Vector2 drops the depth.
    /// </summary>
    public Vector2 At(GameObject g) => c.cam.WorldToScreenPoint(g.transform.position);

    /// <summary>A finger goes down at p and rubs up and down (200 px a frame, 1000 px each way) until done or
    /// frames have passed; returns the lowest and highest value read meanwhile.</summary>
    public static Vector2 Rub(Vector2 p, Func<bool> done, Func<float> read, int frames = 1200)
    {
        // The first reading is taken after the down frame has run, so lo and hi start from
        // wherever the touch left the value.
        Host.TouchDown(0, p); Host.Step();
        float lo = read(), hi = lo;
        // done is checked before each move, so if it is already true the finger only goes down and
        // up.
        for (int i = 0; i < frames && !done(); i++)
        {
            // (i + 5) / 10 is 0 for i 0-4, 1 for i 5-14 and 2 for i 15-24. The finger therefore
            // rises 1000 px, falls 2000, rises 2000, and keeps swinging between +1000 and -1000
            // around p.
            p.y += (i + 5) / 10 % 2 == 0 ? 200 : -200;
            Host.TouchMove(0, p); Host.Step();
            // read is called twice per frame, both times after the step, so a value is counted
            // only once the frame has applied the move.
            lo = Mathf.Min(lo, read()); hi = Mathf.Max(hi, read());
        }
        Host.TouchUp(0); Host.Step();
        return new Vector2(lo, hi);
    }

    /// <summary>Two fingers go down 480 px apart, left one at a, and close in by twice step a frame, then lift.</summary>
    public static void Pinch(float step = 20, Vector2 a = default)
    {
        // Vector2 default is (0,0), which stands for "no start given", so a pinch cannot begin
        // exactly at the origin.
        if (a == default) a = new Vector2(300, 960);
        var b = a + new Vector2(480, 0);
        Host.TouchDown(0, a); Host.TouchDown(1, b); Host.Step();
        // Four frames of moves. With step 20 the gap shrinks from 480 to 320 px; a negative step
        // widens it (a pinch out), and step 10 only brings it to 400 px.
        for (int i = 0; i < 4; i++) { a.x += step; b.x -= step; Host.TouchMove(0, a); Host.TouchMove(1, b); Host.Step(); }
        Host.TouchUp(0); Host.TouchUp(1); Host.Step();
    }

    /// <summary>
    /// Unlocked means the menu item for that enum value, used as an index into items, is
    /// interactable.
    /// </summary>
    public bool Unlocked(GY_MENU.Level_B b) => c.menu.items[(int)b].interactable;

    /// <summary>The end of drilling as the user leaves it (the grove long gone, the drill in place, status 7, text 5),
    /// then next.</summary>
    public void NextAtDrillEnd()
    {
        c.grove.gameObject.SetActive(false);
        Host.Step();
        // Starts drilling directly, lets 8.3 s run, then sets status 7 and text 5 by hand instead
        // of drilling, so the next click starts planing; the first test expects status 8 right
        // away.
        c.level.zuan();
        Host.Seconds(8.3f);
        c.level.status = 7;
        c.text.showNextText(5);
        c.next.onClick.Invoke();
    }
}

/// <summary>Steps 7-13 (J28, J29).</summary>
public class CraftLaterTests : GameTest
{
    [Fact]
    public void Planing_rasping_bending_and_grinding_each_finish_and_next_goes_on()
    {
        var l = Later.Build(); var c = l.c;
        l.NextAtDrillEnd();
        Assert.Equal(8, c.level.status);
        // The rub begins only after 6.1 s of scene time. done stops it as soon as the rasp's menu
        // item unlocks, so the range covers planing alone.
        Host.Seconds(6.1f);
        var plane = l.pang.pangObj.transform;
        var range = Later.Rub(l.At(plane.gameObject), () => l.Unlocked(GY_MENU.Level_B.cuo), () => plane.localPosition.y);
        Assert.True(l.Unlocked(GY_MENU.Level_B.cuo));
        // Exact bounds show the plane's local y is held to the minVal and maxVal set in Make.
        Assert.Equal(new Vector2(-0.1f, 0.1f), range);
        Host.Seconds(2.1f);
        Assert.True(c.text.texts[8].activeSelf);
        Assert.Equal(9, c.level.status);

        c.next.onClick.Invoke();
        Host.Seconds(6.1f);
        // 6.1 s after next the planing object is already inactive, so the rasp step has taken
        // over.
        Assert.False(l.pang.gameObject.activeSelf);
        var rasp = l.cuo.cuoObj.transform;
        // Here the range goes unread; only the unlock of the bending step matters.
        Later.Rub(l.At(rasp.gameObject), () => l.Unlocked(GY_MENU.Level_B.kao), () => rasp.localPosition.x);
        Assert.True(l.Unlocked(GY_MENU.Level_B.kao));
        Host.Seconds(2.6f);
        Assert.True(c.text.texts[9].activeSelf);
        Assert.Equal(10, c.level.status);

        c.next.onClick.Invoke();
        Host.Seconds(2.1f);
        Assert.True(l.kao.gameObject.activeSelf);
        Host.TouchDown(0, Craft.Middle);
        Host.Seconds(5f);
        // A 5 s hold gives 5 degrees, so bending runs at about 1 degree per second; the second rib
        // tracks the first.
        Assert.Equal(5f, l.kao.bends[0].angle, 0);
        Assert.Equal(l.kao.bends[0].angle, l.kao.bends[1].angle);
        Assert.True(l.kao.GetComponent<AudioSource>().isPlaying);
        Assert.True(l.kao.pariticle.emission.enabled);
        Host.TouchUp(0);
        Host.Seconds(1f);
        // One second after release the angle has fallen back to between 3 and 4.5.
        Assert.InRange(l.kao.bends[1].angle, 3f, 4.5f);
        Assert.False(l.kao.GetComponent<AudioSource>().isPlaying);
        Assert.False(l.kao.pariticle.emission.enabled);
        Host.TouchDown(0, Craft.Middle);
        // From 3-4.5 degrees at 1 degree per second, reaching 10 takes under 7 s; 10.1 s ensures
        // the cap is reached, and the angle then stays at 10 after release.
        Host.Seconds(10.1f);
        Assert.Equal(10f, l.kao.bends[1].angle);
        Host.TouchUp(0);
        Host.Seconds(2.1f);
        Assert.Equal(10f, l.kao.bends[1].angle);
        Assert.True(l.Unlocked(GY_MENU.Level_B.damo));
        Assert.True(c.text.texts[10].activeSelf);
        Assert.Equal(11, c.level.status);

        c.next.onClick.Invoke();
        Host.Seconds(2.1f);
        Assert.False(l.kao.gameObject.activeSelf);
        Assert.True(l.daMo.gameObject.activeSelf);
        Host.Seconds(4.8f);
        var mzc = l.daMo.mzcObj;
        float half = 0;
        // half is captured once, on the first frame the bar reaches 0.5. read returns 0 because
        // only done matters here.
        Later.Rub(l.At(mzc), () => { if (half == 0 && c.progress.pImage.fillAmount >= 0.5f) half = l.daMo.highlight.intensity; return l.Unlocked(GY_MENU.Level_B.xiao_shan_gu); }, () => 0);
        Assert.InRange(half, 0.66f, 0.7f);
        Assert.Equal(1f, l.daMo.highlight.intensity);
        Host.Seconds(2.1f);
        Assert.True(c.text.texts[11].activeSelf);
        Assert.Equal(12, c.level.status);

        c.next.onClick.Invoke();
        Host.Step();
        Assert.True(l.xiaoGu.gameObject.activeSelf);
        // Next builds the SGu rib group at once, with one rib per fanned bone.
        Assert.Equal(16, l.xiaoGu.transform.Find("SGu").childCount);
    }

    [Fact]
    public void Two_pinches_line_up_and_pack_the_ribs_and_holding_the_nail_tool_fans_them_out()
    {
        var l = Later.Build(); var c = l.c;
        c.grove.gameObject.SetActive(false);
        Host.Step();
        // Status 12 and text 11 by hand, so that next starts the nail step directly.
        c.level.status = 12;
        c.text.showNextText(11);
        c.next.onClick.Invoke();
        Host.Seconds(1.6f);
        var ribs = l.xiaoGu.transform.Find("SGu");
        // Before any pinch the ribs still carry rigidbodies.
        Assert.True(ribs.GetChild(3).GetComponent<Rigidbody>() != null);

        Later.Pinch();
        Host.Seconds(0.8f);
        // The first pinch moves the nail tool from 0.681 to 0.503, lines rib 3 up at x -0.09 with
        // no rotation, and removes its rigidbody.
        Assert.Equal(0.503f, l.xiaoGu.tangObj.transform.localPosition.x, 3);
        Assert.InRange(ribs.GetChild(3).localPosition.x, -0.0901f, -0.0899f);
        Assert.True(Quaternion.Angle(Quaternion.identity, ribs.GetChild(3).localRotation) < 0.1f);
        Assert.True(ribs.GetChild(3).GetComponent<Rigidbody>() == null);

        Later.Pinch();
        Host.Seconds(0.8f);
        // The second pinch packs rib 3 further in, to -0.1425, and unlocks the nail step.
        Assert.InRange(ribs.GetChild(3).localPosition.x, -0.1426f, -0.1424f);
        Assert.True(l.Unlocked(GY_MENU.Level_B.tang_ding));
        Host.Seconds(1f);
        Assert.True(c.text.texts[12].activeSelf);
        Assert.Equal(13, c.level.status);

        var tang = l.xiaoGu.tangObj;
        var p = l.At(tang);
        Host.TouchDown(0, p); Host.Step();
        // 360 px to the left would overshoot, so the tool stops at x 0.13.
        for (int i = 0; i < 6; i++) { p.x -= 60; Host.TouchMove(0, p); Host.Step(); }
        Assert.Equal(0.13f, tang.transform.localPosition.x);
        Host.Seconds(1f);
        // Half full after 1 s means a full hold takes about 2 s; the release after 2.1 s comes
        // once fanning has completed.
        Assert.InRange(c.progress.pImage.fillAmount, 0.45f, 0.55f);
        Host.Seconds(1.1f);
        Host.TouchUp(0);
        Assert.True(l.Unlocked(GY_MENU.Level_B.qie_mian));
        Assert.True(l.xiaoGu.fanDoneObj.activeSelf);
        Host.Seconds(2.1f);
        // Unity's == treats a destroyed object as null, so this checks the rib group was
        // destroyed.
        Assert.True(ribs == null);
        Assert.False(tang.activeSelf);
        // localEulerAngles reports angles in 0-360, so a -45 degree tilt reads as 315.
        Assert.Equal(-45f + 360f, l.xiaoGu.fanDoneObj.transform.Find("bone/b0").localEulerAngles.x, 1);
        Assert.True(c.text.texts[13].activeSelf);
        Assert.Equal(14, c.level.status);
    }
}

/// <summary>The rules steps 7-13 rest on: menu jumps into them, the touches they refuse, an early release.</summary>
public class CraftLaterRuleTests : GameTest
{
    static Later Scene()
    {
        var l = Later.Build();
        // The grove is turned off and a frame stepped before any test touches the later steps.
        l.c.grove.gameObject.SetActive(false);
        Host.Step();
        return l;
    }

    /// <summary>A raycast-target button at the top of the screen, over x 340-740, y 1660-1860.</summary>
    static void Button(Craft c)
    {
        var rt = Obj("uiButton", c.canvas).AddComponent<RectTransform>();
        rt.sizeDelta = new Vector2(400, 200);
        rt.anchoredPosition = new Vector2(0, 800);
        rt.gameObject.AddComponent<UnityEngine.UI.Image>();
    }

    [Fact]
    public void Menu_jumps_start_planing_and_the_nail_stage_at_once_and_reset_the_step_left()
    {
        var l = Scene(); var c = l.c;
        // The three items are unlocked first; each click then jumps straight to its step.
        foreach (var b in new[] { GY_MENU.Level_B.zao_xing, GY_MENU.Level_B.tang_ding, GY_MENU.Level_B.kao }) c.menu.unlock(b);
        c.menu.items[(int)GY_MENU.Level_B.zao_xing].onClick.Invoke();
        Assert.Equal(8, c.level.status);
        // The plane step starts in place at once, at the offset Make gave it, with its piece
        // shown.
        Assert.Equal(0.13f, l.pang.transform.localPosition.x);
        Assert.True(l.pang.shanGuObj.activeSelf);

        c.menu.items[(int)GY_MENU.Level_B.tang_ding].onClick.Invoke();
        Assert.False(l.pang.gameObject.activeSelf);
        // The jump to the nail stage reaches status 13 within 1.1 s, with the tool at 0.189 and a
        // drag component added to it.
        Host.Seconds(1.1f);
        Assert.Equal(13, c.level.status);
        Assert.Equal(0.189f, l.xiaoGu.tangObj.transform.localPosition.x, 3);
        Assert.NotNull(l.xiaoGu.tangObj.GetComponent<GY_DragMove>());

        c.menu.items[(int)GY_MENU.Level_B.kao].onClick.Invoke();
        Host.Step();
        Assert.False(l.xiaoGu.gameObject.activeSelf);
        // Jumping back to bending removes the rib group and turns the nail step off.
        Assert.Null(l.xiaoGu.transform.Find("SGu"));
        Assert.True(l.kao.gameObject.activeSelf);
        Assert.Equal(10, c.level.status);
    }

    [Fact]
    public void A_pinch_out_a_slow_pinch_or_one_begun_on_UI_leaves_the_ribs_and_an_early_release_drains_the_nail()
    {
        var l = Scene(); var c = l.c;
        Button(c);
        // Starts the rib step directly, skipping the earlier steps.
        c.level.sGu();
        Host.Seconds(1.6f);
        // A pinch out, a pinch at half speed and one whose left finger starts on the button at
        // (360, 1760). None of them may move the nail tool or free the ribs.
        Later.Pinch(-20);
        Later.Pinch(10);
        Later.Pinch(20, new Vector2(360, 1760));
        Host.Seconds(0.8f);
        Assert.Equal(0.681f, l.xiaoGu.tangObj.transform.localPosition.x);
        Assert.NotNull(l.xiaoGu.transform.Find("SGu").GetChild(0).GetComponent<Rigidbody>());

        Later.Pinch(); Host.Seconds(0.8f);
        // The second valid pinch is followed by 1.8 s, so the stage has reached status 13 before
        // the drag.
        Later.Pinch(); Host.Seconds(1.8f);
        Assert.Equal(13, c.level.status);
        var tang = l.xiaoGu.tangObj;
        var p = l.At(tang);
        Host.TouchDown(0, p); Host.Step();
        for (int i = 0; i < 6; i++) { p.x -= 60; Host.TouchMove(0, p); Host.Step(); }
        Host.Seconds(1f);
        Assert.InRange(c.progress.pImage.fillAmount, 0.45f, 0.55f);
        Host.TouchUp(0);
        // Released at about half full: 0.6 s later the bar is empty, the tool is back at 0.189,
        // the fan stays hidden and the next step stays locked.
        Host.Seconds(0.6f);
        Assert.Equal(0f, c.progress.pImage.fillAmount);
        Assert.Equal(0.189f, tang.transform.localPosition.x, 3);
        Assert.False(l.xiaoGu.fanDoneObj.activeSelf);
        Assert.False(c.menu.items[(int)GY_MENU.Level_B.qie_mian].interactable);
    }

    [Fact]
    public void Rasping_counts_the_way_the_rasp_travels_not_where_it_sits()
    {
        var l = Scene(); var c = l.c;
        c.Jump(GY_MENU.Level_B.cuo);
        Host.Seconds(4.2f);
        var p = l.At(l.cuo.cuoObj);
        Host.TouchDown(0, p); Host.Step();
        // 800 px down brings the rasp to its 0.1 limit.
        for (int i = 0; i < 4; i++) { p.y -= 200; Host.TouchMove(0, p); Host.Step(); }
        Assert.Equal(0.1f, l.cuo.cuoObj.transform.localPosition.x, 3);
        // Sixty 3 px jiggles keep the rasp at its limit; they must add little or no progress.
        for (int i = 0; i < 60; i++) { p.y += i % 2 == 0 ? 3 : -3; Host.TouchMove(0, p); Host.Step(); } // small moves at the end
        Assert.False(l.Unlocked(GY_MENU.Level_B.kao));
        Assert.InRange(c.progress.pImage.fillAmount, 0f, 0.1f);
    }

    [Fact]
    public void A_drag_beside_the_plane_moves_nothing_and_a_press_on_UI_does_not_heat()
    {
        var l = Scene(); var c = l.c;
        Button(c);
        c.level.zaoXing();
        Host.Seconds(6.1f);
        float y = l.pang.pangObj.transform.localPosition.y;
        // The rub runs 300 px above the plane for 60 frames; done never stops it early, and the
        // reading is ignored.
        Later.Rub(l.At(l.pang.pangObj) + new Vector2(0, 300), () => false, () => 0, 60);
        Assert.Equal(y, l.pang.pangObj.transform.localPosition.y);
        Assert.Equal(0f, c.progress.pImage.fillAmount);

        c.level.kao();
        // (540, 1760) lies inside the button, so this press must neither bend the ribs nor start
        // the sound.
        Host.TouchDown(0, new Vector2(540, 1760));
        Host.Seconds(1f);
        Assert.Equal(0f, l.kao.bends[0].angle);
        Assert.False(l.kao.GetComponent<AudioSource>().isPlaying);
        Host.TouchUp(0); Host.Step();
        Host.TouchDown(0, Craft.Middle);
        Host.Seconds(1f);
        // The same hold on the middle of the screen bends 1 degree in 1 s.
        Assert.Equal(1f, l.kao.bends[0].angle, 1);
    }
}
