/*
 * Builds the craft scene from code and drives it with simulated touches, checking the first steps
 * and the services they rely on. Craft.Build runs Make, attaches the Later and Face parts and then
 * the caller's extra setup, all inside Host.Build, so every field is set before a test acts. Make
 * wires three tagged stalks in a grove, a knife and two tube steps under the camera rig, a menu
 * with one button per GY_MENU.Level_B name and a text panel, then hands them to GY_LevelManage.
 * The tests follow level.status from 0 at the grove to 3 after the split.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>The craft scene ("gongyi") as its scene file would hold it: services, menu, text panel, camera rig and the
/// steps. Later steps add their objects through <c>more</c>, inside the same build.</summary>
public partial class Craft
{
    public GY_LevelManage level; public GY_MENU menu; public GY_TextManage text; public GY_Background back;
    public GY_BambooGrove grove; public GY_KaiTong kaiTong; public GY_KaiPian kaiPian; public GY_KnifeLight knife;
    public Transform rig; public Camera cam; public TZ_ProgressBar progress; public GY_PointView points;
    /// <summary>
    /// stalks are in x order -2, 0, 2, so stalks[2] is the one under Right; all three share
    /// stalkMat, which the grove test checks after the grove hides.
    /// </summary>
    public Button next, share; public Transform canvas; public GameObject[] stalks; public Material stalkMat;
    public Later later; // steps 7-13 (CraftLaterTests.cs)
    public Face face; // steps 14-19 (CraftFaceTests.cs)

    /// <summary>Screen points of the stalks (x -2, 0, 2 at z 10), of the background beside them, and of the
    /// tube and the split collider in front of the camera.</summary>
    public static readonly Vector2 Left = new Vector2(208, 960), Middle = new Vector2(540, 960), Right = new Vector2(872, 960),
        Beside = new Vector2(380, 960);

    /// <summary>
    /// Parents with worldPositionStays false and sets localPosition afterwards, so the position is
    /// relative to the parent; with a null parent it is a world position, as for the grove at z 10.
    /// Returns the added component, and callers reach the object through its gameObject.
    /// </summary>
    static T Add<T>(string name, Transform parent, Vector3 local = default) where T : Component
    {
        var g = new GameObject(name);
        if (parent != null) g.transform.SetParent(parent, false);
        g.transform.localPosition = local;
        return g.AddComponent<T>();
    }
    static BoxCollider Box(GameObject g, Vector3 size, string tag) { g.tag = tag; var b = g.AddComponent<BoxCollider>(); b.size = size; return b; }
    /// <summary>
    /// Turns raycastTarget off so these images don't count as UI under a finger; the release test
    /// adds a panel Image that keeps it on, to get that case.
    /// </summary>
    static Image Img(string name, Transform parent) { var i = Add<RectTransform>(name, parent).gameObject.AddComponent<Image>(); i.raycastTarget = false; return i; }

    public static Craft Build(Action<Craft> more = null)
    {
        var c = new Craft();
        // Order matters: Make fills the fields, Later.Add and Face.Add receive the built Craft,
        // and more runs last so it can use or replace anything already made.
        Host.Build(() => { c.Make(); c.later = Later.Add(c); c.face = Face.Add(c); more?.Invoke(c); });
        return c;
    }

    void Make()
    {
        Scenes.Sound();
        new GameObject("EventSystem").AddComponent<EventSystem>();
        var sound = new GameObject("GY_Sound").AddComponent<GY_Sound>();
        // Gives each AudioClip field of GY_Sound a clip named after the field with leading
        // underscores trimmed, so a played clip can be told apart by its name.
        foreach (var f in typeof(GY_Sound).GetFields().Where(f => f.FieldType == typeof(AudioClip)))
            f.SetValue(sound, new AudioClip { name = f.Name.TrimStart('_') });

        // The knife and both tube steps are parented to this rig along with the camera, so turning
        // the rig toward a chosen stalk carries them; the grove test reads the rig's yaw.
        rig = new GameObject("CameraRig").transform;
        cam = Add<Camera>("Main Camera", rig);
        cam.gameObject.tag = "MainCamera";
        cam.gameObject.AddComponent<GY_CameraManage>().mainCamera = cam;
        cam.gameObject.AddComponent<MouseForce>();

        canvas = new GameObject("Canvas").AddComponent<Canvas>().transform;
        back = Add<GY_Background>("Background", canvas);
        back.bg = Img("basic", back.transform).gameObject;
        back.super_bottom = Img("super_bottom", back.transform).gameObject;
        back.super_top = Img("super_top", back.transform).gameObject;
        back.bottom_mask = Img("mask", back.transform);
        points = Add<GY_PointView>("points", canvas);
        points.gameObject.AddComponent<RectTransform>();
        progress = Add<TZ_ProgressBar>("progress", canvas);
        progress.gameObject.AddComponent<RectTransform>();
        progress.gameObject.AddComponent<CanvasGroup>();
        progress.pImage = Img("ring", progress.transform);
        // The ring shows choice progress: the grove test expects 0.02 after a tap, about 0.5 after
        // a 2.2 s hold, 1 once chosen and 0 again after an early release.
        progress.pImage.fillAmount = 0;

        menu = Add<GY_MENU>("GY_MENU", canvas);
        menu.selectMenu = Add<CanvasGroup>("selectMenu", menu.transform);
        menu.selectMenu.alpha = 0;
        // Buttons are made in Enum.GetNames order, which is by value, so items[(int)step] is that
        // step's button as long as the values run 0, 1, 2 and on.
        menu.items = Enum.GetNames(typeof(GY_MENU.Level_B)).Select(n => Add<Button>(n, menu.selectMenu.transform)).ToArray();
        // index copies i so each listener keeps its own position; capturing the loop variable
        // would hand every button the final count.
        for (int i = 0; i < menu.items.Length; i++) { int index = i; menu.items[i].onClick.AddListener(() => menu.selectLevel(index)); }
        menu.mainPageButton = Add<Button>("mainPage", menu.transform).gameObject;
        share = Add<Button>("share", menu.transform);
        share.onClick.AddListener(() => menu.share(0));
        menu.shareButton = share.gameObject;
        share.gameObject.SetActive(false);

        text = new GameObject("GY_TextManage").AddComponent<GY_TextManage>();
        text.canvas = new GameObject("TextCanvas").AddComponent<Canvas>();
        text.texts = Enumerable.Range(0, 19).Select(i => Add<Transform>("text" + i, text.canvas.transform).gameObject).ToArray();
        next = Add<Button>("next", text.canvas.transform);
        next.onClick.AddListener(text.next);
        // Starts inactive; the first test expects the stalk choice to show it with texts[0], and
        // next to hide it and bring back the main page button.
        text.canvas.gameObject.SetActive(false);

        // The grove: three stalks sharing one material, a background mesh behind them, the particles.
        grove = Add<GY_BambooGrove>("grove", null, new Vector3(0, 0, 10));
        grove.gameObject.AddComponent<DragRoation>();
        stalkMat = new Material((Shader)null) { name = "zhu" };
        // Local x -2, 0 and 2 under the grove at z 10 put the stalks under the Left, Middle and
        // Right screen points; each gets a tall thin XUAN_ZHU box and the shared material.
        stalks = new[] { -2f, 0f, 2f }.Select((x, i) =>
        {
            var s = Add<GY_BamBooAnimation>("zhu" + i, grove.transform, new Vector3(x, 0, 0)).gameObject;
            Box(s, new Vector3(0.4f, 10, 0.4f), "XUAN_ZHU");
            s.AddComponent<MeshRenderer>().sharedMaterial = stalkMat;
            return s;
        }).ToArray();
        grove.maters = new[] { stalkMat };
        // Sits behind the stalks at z 20 with a wide untagged box, so a tap at Beside hits
        // something that is not a stalk; the grove test expects the fault clip and a fading point
        // there.
        grove.bgRender = Add<MeshRenderer>("groveBg", null, new Vector3(0, 0, 20));
        Box(grove.bgRender.gameObject, new Vector3(100, 100, 0.1f), "Untagged");
        grove.particles = new[] { Add<ParticleSystemRenderer>("p0", new GameObject("particles").transform) };
        grove.progressBar = progress;
        grove.superCameraObj = rig.gameObject;
        grove.fineAudio = new AudioClip { name = "fine" };
        grove.faultAudio = new AudioClip { name = "fault" };

        // The knife light and the two tube steps ride with the camera rig.
        knife = Add<GY_KnifeLight>("knifeLight", rig, new Vector3(0, 0, 4));
        // The move object carries the one TZ_TouchSlicer that both tube steps share; the tube test
        // expects it under the finger on screen to within a pixel.
        knife.moveObj = Add<TZ_TouchSlicer>("move", knife.transform).gameObject;
        knife.knifeObj = Add<Transform>("knife", knife.moveObj.transform).gameObject;
        var slicer = knife.moveObj.GetComponent<TZ_TouchSlicer>();

        // Starts 3 units up; the tests expect it at local y 0 about 1.6 s after the tube is cut or
        // the step is picked in the menu.
        kaiPian = Add<GY_KaiPian>("kaipian", rig, new Vector3(0, 3, 5));
        kaiPian.zheng = Add<Transform>("zheng", kaiPian.transform).gameObject;
        kaiPian.sub = Add<Transform>("sub", kaiPian.transform).gameObject;
        // The tube test expects piece 0 below y -0.05 a second after the split and back at 0 once
        // the step ends.
        for (int i = 0; i < 6; i++) Add<Transform>("piece" + i, kaiPian.sub.transform, new Vector3(i * 0.1f, 0, 0));
        kaiPian.sub.SetActive(false);
        kaiPian._collider = Add<Transform>("split", kaiPian.transform).gameObject;
        Box(kaiPian._collider, new Vector3(0.5f, 3, 0.5f), "KAI_PIAN");
        kaiPian.timeTran = new GameObject("timer").transform;
        kaiPian.tzTouc = slicer;
        kaiPian.gameObject.SetActive(false);

        kaiTong = Add<GY_KaiTong>("kaitong", rig, new Vector3(0, 0, 5));
        Box(Add<Transform>("tong", kaiTong.transform).gameObject, new Vector3(0.5f, 3, 0.5f), "KAI_TONG");
        kaiTong.kaiPian = kaiPian;
        kaiTong.tzTouc = slicer;
        // Both tube steps start inactive; the grove hands on to kaiTong and kaiTong to kaiPian
        // through the links set here.
        kaiTong.gameObject.SetActive(false);
        grove.kaitong = kaiTong;

        // Tests read level.status: 0 while choosing, 1 for opening the tube, 2 for the split, 3
        // after it.
        level = new GameObject("GY_LevelManage").AddComponent<GY_LevelManage>();
        level.KnifeLight = knife;
        level.bambooGrove = grove;
        level.kaiTong = kaiTong;
        level.kaiPian = kaiPian;
        Steps345();
    }

    /// <summary>Holds a finger on a stalk until the choice is done and the camera has turned (step 0 to status 1).</summary>
    public void ChooseStalk(Vector2 at)
    {
        // The hold fills the choice ring (the grove test sees about half after 2.2 s), and the 2.1
        // s after release covers the camera turn, so callers can check status 1 right away.
        Host.TouchDown(0, at);
        Host.Seconds(4.3f);
        Host.TouchUp(0);
        Host.Seconds(2.1f);
    }

    /// <summary>Unlocks a step and picks it in the menu.</summary>
    public void Jump(GY_MENU.Level_B step) { menu.unlock(step); menu.items[(int)step].onClick.Invoke(); }

    /// <summary>A finger swipes across the middle of the screen.</summary>
    public static void SwipeAcross() => Host.Swipe(new Vector2(300, 960), new Vector2(800, 960), 0.3f);
}

/// <summary>The craft workshop core and steps 0-2 (J22, J23, J24).</summary>
public class CraftTests : GameTest
{
    /// <summary>
    /// Name of the clip on the BGMController's AudioSource, or null when it has no clip.
    /// </summary>
    static string Sound() => BGMController.instance.GetComponent<AudioSource>().clip?.name;

    /// <summary>
    /// Walks the whole flow: choice, text, next, two swipes to status 3, a locked menu item, a menu
    /// jump back to status 1 and the share log.
    /// </summary>
    [Fact]
    public void Craft_flow_unlocks_shows_text_goes_on_with_next_and_jumps_from_the_menu()
    {
        var c = Craft.Build();
        // Alpha is zeroed first so the next assertion shows the background setting it back to 1 on
        // the first frame.
        c.back.super_top.GetComponent<Image>().color = new Color(1, 1, 1, 0);
        Host.Step();
        Assert.Equal(1f, c.back.super_top.GetComponent<Image>().color.a);
        Assert.Equal(new Vector2(0, 348), c.back.bottom_mask.GetComponent<RectTransform>().anchoredPosition);

        c.ChooseStalk(Craft.Middle);
        Assert.True(c.text.canvas.gameObject.activeSelf);
        Assert.True(c.text.texts[0].activeSelf);
        Assert.False(c.menu.mainPageButton.activeSelf);
        Assert.True(c.menu.items[(int)GY_MENU.Level_B.kai_tong].interactable);
        Assert.Equal(1, c.level.status);

        c.next.onClick.Invoke();
        Assert.False(c.text.canvas.gameObject.activeSelf);
        Assert.True(c.menu.mainPageButton.activeSelf);
        Assert.True(c.kaiTong.gameObject.activeSelf); // opening the tube goes on by itself

        Craft.SwipeAcross();
        Host.Seconds(2f);
        Craft.SwipeAcross();
        Host.Seconds(2.1f);
        Assert.True(c.text.texts[1].activeSelf);
        Assert.Equal(3, c.level.status);
        Assert.True(c.menu.items[(int)GY_MENU.Level_B.zhu].interactable);

        c.menu.items[(int)GY_MENU.Level_B.shai].onClick.Invoke(); // locked: nothing
        Assert.True(c.text.canvas.gameObject.activeSelf);
        Assert.Equal(3, c.level.status);

        c.menu.switchMenu();
        Host.Seconds(0.4f);
        Assert.Equal(1f, c.menu.selectMenu.alpha);
        // Picking kai_tong from status 3 sends the level back to 1, closes the text and turns the
        // slicer's touch back on.
        c.menu.items[(int)GY_MENU.Level_B.kai_tong].onClick.Invoke();
        Host.Seconds(0.9f);
        Assert.Equal(0f, c.menu.selectMenu.alpha);
        Assert.False(c.text.canvas.gameObject.activeSelf);
        Assert.Equal(1, c.level.status);
        Assert.True(c.kaiTong.gameObject.activeSelf);
        Assert.True(c.knife.moveObj.GetComponent<TZ_TouchSlicer>().bTouch);

        c.menu.shareButtonShow(true);
        c.share.onClick.Invoke();
        Assert.True(Logged("GongYiShare"));
    }

    /// <summary>
    /// Swiping turns the grove with inertia, a tap plays a fine or fault clip, a short hold is
    /// undone on release and a full hold picks stalk 2.
    /// </summary>
    [Fact]
    public void Choosing_bamboo_turns_the_grove_flashes_warns_and_a_long_hold_picks_a_stalk()
    {
        var c = Craft.Build();
        Host.Frames(2);
        var grove = c.grove.transform;

        Host.Swipe(new Vector2(260, 400), new Vector2(480, 400), 0.2f);
        float turned = grove.eulerAngles.y;
        Assert.True(turned > 1f, "turned " + turned);
        Host.Seconds(0.5f);
        Assert.True(grove.eulerAngles.y > turned + 0.5f, turned + " " + grove.eulerAngles.y);
        Host.Seconds(0.6f);
        float rest = grove.eulerAngles.y;
        Host.Seconds(0.5f);
        Assert.Equal(rest, grove.eulerAngles.y, 3);

        grove.rotation = Quaternion.identity;
        Host.Tap(Craft.Middle);
        Host.Seconds(0.4f);
        Assert.Equal("fine", Sound());
        Assert.Equal(0.02f, c.progress.pImage.fillAmount, 3);
        Assert.InRange(c.progress.GetComponent<CanvasGroup>().alpha, 0.1f, 0.9f);

        Host.Tap(Craft.Beside);
        Host.Seconds(0.4f);
        Assert.Equal("fault", Sound());
        var point = c.points.transform.GetChild(0).GetComponent<Image>();
        Assert.InRange(point.color.a, 0.1f, 0.9f);
        Host.Seconds(1f);
        // A destroyed Unity object compares equal to null, so this shows the point was removed
        // after its fade.
        Assert.True(point == null);

        Host.TouchDown(0, Craft.Right);
        Host.Seconds(2.2f);
        Assert.InRange(c.progress.pImage.fillAmount, 0.4f, 0.6f);
        Host.TouchUp(0);
        Host.Step();
        Assert.Equal(0f, c.progress.pImage.fillAmount);
        Assert.Equal(0, c.level.status);

        Host.TouchDown(0, Craft.Right);
        Host.Seconds(4.4f);
        Assert.True(c.stalks[2].GetComponent<MeshRenderer>().material.GetColor("_RimColor").a > 0f);
        Assert.Equal(1, c.progress.pImage.fillAmount, 3);
        Host.TouchUp(0);
        Host.Seconds(2.1f);
        // The rig faces the chosen stalk at x 2, z 10: Atan2(2, 10) is about 11.3 degrees of yaw.
        Assert.Equal(Mathf.Atan2(2, 10) * Mathf.Rad2Deg, c.rig.eulerAngles.y, 1);
        Assert.True(c.menu.items[(int)GY_MENU.Level_B.kai_tong].interactable);
        Assert.True(c.text.texts[0].activeSelf);
        Assert.Equal(1, c.level.status);
        Assert.False(c.grove.gameObject.activeSelf);
        Host.Seconds(1f);
        Assert.Equal(1f, c.stalkMat.GetColor("_MainTint").a); // the grove's hide fade does not undo reset
        Assert.True(c.stalks[2].activeSelf);
    }

    /// <summary>
    /// Three swipes after one press must leave a single sway tween, and a turn released over the
    /// raycast panel must still ease out and stop.
    /// </summary>
    [Fact]
    public void Releases_restart_only_the_pressed_stalk_sway_once_and_a_turn_let_go_over_the_UI_eases_out()
    {
        var c = Craft.Build(k =>
        {
            var panel = new GameObject("panel").AddComponent<Image>(); // over x 340-740, y 1660-1860
            panel.transform.SetParent(k.canvas, false);
            panel.rectTransform.sizeDelta = new Vector2(400, 200);
            panel.rectTransform.anchoredPosition = new Vector2(0, 800);
        });
        Host.Frames(2);
        Host.TouchDown(0, Craft.Right); Host.Step();
        Host.TouchUp(0); Host.Step();
        for (int i = 0; i < 3; i++) Host.Swipe(new Vector2(260, 400), new Vector2(300, 400), 0.1f);
        // DOTween.Kill returns how many tweens it stopped, so 1 means exactly one tween with id
        // "Ani" plus the stalk's name was running.
        Assert.Equal(1, DG.Tweening.DOTween.Kill("Ani" + c.stalks[2].name));

        Host.Seconds(1.1f);
        // The finger starts left of the panel at y 1760 and moves along that row into it, so the
        // release happens over UI.
        Host.TouchDown(0, new Vector2(100, 1760)); Host.Step();
        for (int x = 200; x <= 500; x += 100) { Host.TouchMove(0, new Vector2(x, 1760)); Host.Step(); }
        Host.TouchUp(0);
        Host.Seconds(1.2f);
        float y = c.grove.transform.eulerAngles.y;
        Host.Seconds(0.5f);
        Assert.Equal(y, c.grove.transform.eulerAngles.y, 3);
    }

    [Fact]
    public void Opening_and_splitting_the_tube_hands_on_to_the_split_and_ends_at_status_three()
    {
        var c = Craft.Build();
        Host.Step();
        c.kaiTong.begin(c.stalks[1]);
        Host.Seconds(1f);
        var slicer = c.knife.moveObj.GetComponent<TZ_TouchSlicer>();
        Assert.True(slicer.bTouch);

        Host.TouchDown(0, new Vector2(300, 700));
        Host.Step();
        Assert.Equal(new Vector2(300, 700), (Vector2)c.cam.WorldToScreenPoint(c.knife.moveObj.transform.position), new Vec2Comparer());
        Host.TouchUp(0);
        Host.Step();

        Craft.SwipeAcross();
        Assert.False(c.kaiTong.gameObject.activeSelf);
        Assert.True(c.menu.items[(int)GY_MENU.Level_B.kai_pian].interactable);
        Assert.Equal("swip", Sound());
        Host.Seconds(1.6f);
        Assert.Equal(0f, c.kaiPian.transform.localPosition.y, 3);
        Assert.Equal(2, c.level.status);
        Assert.True(c.knife.knifeObj.activeSelf);

        Craft.SwipeAcross();
        Assert.False(c.kaiPian.zheng.activeSelf);
        var piece = c.kaiPian.sub.transform.GetChild(0);
        Host.Seconds(1f);
        Assert.True(piece.localPosition.y < -0.05f);
        Assert.True(c.menu.items[(int)GY_MENU.Level_B.zhu].interactable);
        Assert.Equal(2, c.level.status);

        // 2.1 s after the split the step ends: status 3, the second text, kaiPian hidden, pieces
        // reset and the slicer's touch off.
        Host.Seconds(1.1f);
        Assert.Equal(3, c.level.status);
        Assert.True(c.text.texts[1].activeSelf);
        Assert.False(c.kaiPian.gameObject.activeSelf);
        Assert.Equal(0f, piece.localPosition.y, 3);
        Assert.False(slicer.bTouch);
    }

    class Vec2Comparer : System.Collections.Generic.IEqualityComparer<Vector2>
    {
        /// <summary>
        /// A constant hash leaves every comparison to Equals, so the under-one-pixel distance
        /// decides equality.
        /// </summary>
        public bool Equals(Vector2 a, Vector2 b) => (a - b).magnitude < 1f;
        public int GetHashCode(Vector2 v) => 0;
    }
}

/// <summary>The services' rules that the later steps lean on.</summary>
public class CraftServiceTests : GameTest
{
    /// <summary>
    /// Each call is checked on its own: the mask height changes at once, while its position and the
    /// top image's alpha tween over about a second.
    /// </summary>
    [Fact]
    public void Background_and_camera_calls_with_fewer_arguments_do_what_their_neighbours_do()
    {
        var c = Craft.Build();
        Host.Step();
        var mask = c.back.bottom_mask.GetComponent<RectTransform>();
        c.back.setbgHideFroName(Global.topName);
        c.back.setMaskPos(new Vector2(0, 528));
        c.back.setMaskHeight(600);
        Assert.Equal(600f, mask.sizeDelta.y);
        Host.Seconds(0.5f);
        Assert.InRange(mask.anchoredPosition.y, 349f, 527f);
        Assert.InRange(c.back.super_top.GetComponent<Image>().color.a, 0.1f, 0.9f);
        Host.Seconds(0.6f);
        Assert.Equal(528f, mask.anchoredPosition.y, 2);
        Assert.Equal(0f, c.back.super_top.GetComponent<Image>().color.a);

        // The test expects z -12 on the camera's local position and 10 as its field of view.
        GY_CameraManage.Instance.SetCameraPositionZ(0, -12f, 10);
        Assert.Equal(new Vector3(0, 0, -12f), c.cam.transform.localPosition);
        Assert.Equal(10f, c.cam.fieldOfView);
    }

    /// <summary>
    /// Status 4 over 2 s hides kaipian, fades shai in to alpha 1 and has zhu hidden by the end;
    /// fadeToObjs2 shows objs2 at once while objs1 fades to 0 and objs2 to 1.
    /// </summary>
    [Fact]
    public void TurnColor_and_ReplaceObject_cross_fade_the_stage_models()
    {
        GY_TurnColor turn = null; GY_ReplaceObject replace = null;
        Material Mat(GameObject g) => g.GetComponent<MeshRenderer>().sharedMaterial;
        GameObject Model(string name, Transform parent) { var g = new GameObject(name); g.transform.SetParent(parent, false); g.AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null); return g; }
        Craft.Build(c =>
        {
            turn = new GameObject("piece").AddComponent<GY_TurnColor>();
            foreach (var n in new[] { "kaipian", "zhu", "shai", "kong", "tuobian" }) Model(n, turn.transform);
            replace = new GameObject("zuan").AddComponent<GY_ReplaceObject>();
            replace.objs1 = new[] { Model("a1", replace.transform), Model("a2", replace.transform) };
            replace.objs2 = new[] { Model("b1", replace.transform), Model("b2", replace.transform) };
            replace.objs3 = new GameObject[0];
        });
        Host.Step();
        var zhu = turn.transform.Find("zhu").gameObject; var shai = turn.transform.Find("shai").gameObject;
        turn.playAnimationFroStatus(4, 2f);
        Host.Seconds(1f);
        Assert.False(turn.transform.Find("kaipian").gameObject.activeSelf);
        Assert.InRange(Mat(shai).GetColor("_MainTint").a, 0.3f, 0.7f);
        Host.Seconds(1.1f);
        Assert.False(zhu.activeSelf);
        Assert.Equal(1f, Mat(shai).GetColor("_MainTint").a);

        Assert.False(replace.objs2[0].activeSelf);
        replace.fadeToObjs2(1f);
        Assert.True(replace.objs2[1].activeSelf && replace.objs1[1].activeSelf);
        Host.Seconds(1.1f);
        Assert.False(replace.objs1[0].activeSelf);
        Assert.Equal(1f, Mat(replace.objs2[0]).GetColor("_MainTint").a);
        Assert.Equal(0f, Mat(replace.objs1[0]).GetColor("_MainTint").a);
    }

    /// <summary>
    /// A menu jump is expected to close the step in progress before the picked one starts, and a
    /// delayed show brings the main page button back.
    /// </summary>
    [Fact]
    public void A_menu_jump_resets_the_step_in_progress_and_the_main_page_button_comes_back_after_its_delay()
    {
        var c = Craft.Build();
        Host.Step();
        c.menu.unlock(GY_MENU.Level_B.kai_pian);
        c.menu.items[(int)GY_MENU.Level_B.kai_pian].onClick.Invoke();
        Assert.False(c.grove.gameObject.activeSelf);
        Host.Seconds(1.6f);
        Assert.Equal(2, c.level.status);
        Assert.Equal(0f, c.kaiPian.transform.localPosition.y, 3);

        c.menu.unlock(GY_MENU.Level_B.kai_tong);
        c.menu.items[(int)GY_MENU.Level_B.kai_tong].onClick.Invoke();
        Assert.False(c.kaiPian.gameObject.activeSelf);
        Assert.True(c.kaiTong.gameObject.activeSelf);
        Assert.Equal(1, c.level.status);

        c.menu.setMainPageButtonHide();
        // Right after both calls the button is hidden; 1.1 s later it is back.
        c.menu.setMainPageButtonHide(false, 1f);
        Assert.False(c.menu.mainPageButton.activeSelf);
        Host.Seconds(1.1f);
        Assert.True(c.menu.mainPageButton.activeSelf);
    }
}
