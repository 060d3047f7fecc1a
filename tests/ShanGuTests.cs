/*
 * Builds Unity scenes in code for the rib and bamboo pages and drives them with simulated touches,
 * time and gravity through Host, then asserts on camera position, event order and object poses.
 * PagedScenes creates the PageScrollCamera with its caption strip and records its events.
 * ShanGuScene lays out the 22-page scene and subscribes each page's handlers to the camera's move,
 * will-come and come events. The tests open either a bare three-page camera or the full scene,
 * flick to a page, act and check. Both builders call Host.Build and then Host.Step, so components
 * have run one frame before any input.
 */
using System.Collections.Generic;
using System.Linq;
using SJScroll;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The paged camera of the rib, bamboo and face pages, as those scenes hold it.</summary>
public static class PagedScenes
{
    /// <summary>The main camera at the first page with PageScrollCamera over pages, and the canvas text strip it
    /// moves (one screen width per page). Call inside Host.Build.</summary>
    public static PageScrollCamera Camera(float[] pages, bool enabled = true)
    {
        // The MainCamera tag is what lets Camera.main, and so CamX in the tests, find this camera.
        var cam = new GameObject("Main Camera") { tag = "MainCamera" };
        cam.AddComponent<Camera>();
        // The camera starts on the first page at z -10; only x follows the pages.
        cam.transform.position = new Vector3(pages[0], 0, -10);
        var canvas = new GameObject("Canvas");
        canvas.AddComponent<Canvas>();
        var text = new GameObject("textMove");
        // The strip needs a RectTransform because the tests read its anchoredPosition.
        text.AddComponent<RectTransform>();
        // worldPositionStays is false, so the strip keeps its default local layout under the
        // canvas.
        text.transform.SetParent(canvas.transform, false);
        text.AddComponent<CanvasGroup>();
        var psc = cam.AddComponent<PageScrollCamera>();
        psc.cameraPosArr = pages;
        // The scroll range ends at the last page's x, for example 20 for ThreePages at its default
        // step of 10.
        psc.scrollDistance = pages[pages.Length - 1];
        // One page moves the caption strip by one screen width; the tests expect -1080 at page 1.
        psc.TextPageInterval = Screen.width;
        // Worked: pages 0 and 10 give 1242 / 10 = 124.2, and the face pages' step of 8 gives
        // 155.25. Pages needs at least two entries.
        psc.textMoveRatio = 1242f / (pages[1] - pages[0]);
        psc.textMove = text;
        psc.enabled = enabled;
        return psc;
    }

    /// <summary>Records the camera's events in order as "move x", "willGone i", "willCome i", "gone i", "come i".</summary>
    public static List<string> Record(PageScrollCamera psc)
    {
        // One log is shared by all five listeners, so entries keep their relative order and tests
        // can check sequences such as willCome before come.
        var log = new List<string>();
        psc.onCamMove.AddListener(x => log.Add("move " + x));
        psc.onCamWillGone.AddListener(i => log.Add("willGone " + i));
        psc.onCamWillCome.AddListener(i => log.Add("willCome " + i));
        psc.onCamGone.AddListener(i => log.Add("gone " + i));
        psc.onCamCome.AddListener(i => log.Add("come " + i));
        return log;
    }
}

/// <summary>The shanGu scene's objects: rib groups, tubes and page scenery, wired to the paged camera as the scene
/// file wires them.</summary>
public class ShanGuScene
{
    /// <summary>
    /// The camera x of every page; Open(n) flicks n times, so it ends at index n: Open(13) stops at
    /// 132, the tube's page.
    /// </summary>
    public static readonly float[] Pages = { 0, 10, 22, 30, 40, 48, 58, 68, 76, 88, 100, 112, 120, 132, 140, 148, 160, 172, 182, 194, 204, 214 };
    public PageScrollCamera cam;
    public TextEffectManage text;
    public GameObject backToMenu, backButton, blur, birds, zhuSun, kanZhu, zongZhuForest, page3, rib;
    public GameObject[] forest;
    public TapShanGu maoZhu, luoHan;
    public ZhuTongEvent tube, meiLu, fengYan;

    /// <summary>
    /// Creates an object at a local position under parent, or at the root when parent is null.
    /// </summary>
    static GameObject Obj(string name, Transform parent, Vector3 pos)
    {
        var g = new GameObject(name);
        if (parent != null) g.transform.SetParent(parent, false);
        g.transform.localPosition = pos;
        return g;
    }
    static AudioClip Clip(string n) => new AudioClip { name = n };

    /// <summary>
    /// Builds a parent at (x, parentY) with a "Group" child holding nine rib objects, a collider,
    /// the tap, rotate and pinch components, and the page's own event component T.
    /// </summary>
    TapShanGu Ribs<T>(string name, float x, float parentY, float groupY, bool enabled = true) where T : Component
    {
        var parent = Obj(name, null, new Vector3(x, parentY, 10));
        var group = Obj(name + "Group", parent.transform, new Vector3(0, groupY, 0));
        // A 3 x 8 box gives the group something that raycast taps can hit.
        group.AddComponent<BoxCollider>().size = new Vector3(3, 8, 1);
        // Nine ribs; the tests read child 0 and child 8, the first and the last.
        for (int i = 0; i < 9; i++) Obj("rib" + i, group.transform, Vector3.zero);
        var tap = group.AddComponent<TapShanGu>();
        tap.openSound = Clip("open"); tap.foldSound = Clip("fold"); tap.enterSound = Clip("enter"); tap.exitSound = Clip("exit");
        tap.bambooForest = forest; tap.backToMenu = backToMenu; tap.backButton = backButton; tap.Blurgroud = blur;
        // Lifted height: MaoZhu has parentY 21.5, so -21.5 + 2 = -19.5, which J11 expects after a
        // tap. The other ribs have parentY 0, so they get groupY 0 + 2 = 2.
        tap.pageText = cam.textMove; tap.shanGuPosY = (parentY > 0 ? -parentY : groupY) + 2; tap.shanGuScale = 1.5f;
        tap.enabled = enabled;
        group.AddComponent<RotateShanGu>();
        group.AddComponent<SJ_PinchShanGu>();
        group.AddComponent<T>();
        return tap;
    }

    /// <summary>
    /// Builds a holder with a disabled gravity sensor and, under it, the tube with a collider, a
    /// renderer, a disabled pinch and a ZhuTongEvent. J12 expects a tap to enable the pinch and the
    /// sensor, and back to disable them again.
    /// </summary>
    ZhuTongEvent Tube(string name, Transform holderParent, Vector3 pos)
    {
        var holder = Obj(name + "Holder", holderParent, pos);
        holder.AddComponent<GravitySensorForZhuTong>().enabled = false;
        var t = Obj(name, holder.transform, Vector3.zero);
        t.AddComponent<BoxCollider>().size = new Vector3(1, 4, 1);
        t.AddComponent<MeshRenderer>();
        t.AddComponent<PinchZhuTong>().enabled = false;
        var e = t.AddComponent<ZhuTongEvent>();
        e.enterSound = Clip("tube_in"); e.exitSound = Clip("tube_out");
        // The tube shares the scene's blur, forest, menu button, back button and caption manager
        // with the ribs.
        e.Blurground = blur; e.bambooForest = forest; e.backToMenu = backToMenu; e.backBtn = backButton; e.textAndImage = text;
        return e;
    }

    /// <summary>Builds the scene (call inside Host.Build); the intro overlay's click then calls
    /// MaoZhuEvent.ShanGuStartAnimation.</summary>
    public ShanGuScene()
    {
        Scenes.Sound();
        // The camera starts disabled; the tests expect it to be enabled once the intro has run.
        cam = PagedScenes.Camera(Pages, enabled: false);
        var canvas = cam.textMove.transform.parent;
        // The caption strip starts fully transparent; J11 expects alpha 1 after the intro.
        cam.textMove.GetComponent<CanvasGroup>().alpha = 0;
        // Fourteen caption children under the strip; the scenery test reads children 12 and 13.
        for (int i = 0; i < 14; i++) Obj("text" + i, cam.textMove.transform, Vector3.zero).AddComponent<CanvasGroup>();
        text = canvas.gameObject.AddComponent<TextEffectManage>();
        backToMenu = Obj("backToMenu", canvas, Vector3.zero);
        backButton = Obj("back", canvas, Vector3.zero);
        backButton.AddComponent<CanvasGroup>().alpha = 0;
        backButton.AddComponent<Button>();
        // The back button starts hidden and transparent. Opening a rib or tube shows it, and its
        // onClick is what the tests invoke to restore.
        backButton.SetActive(false);
        blur = Obj("blur", null, new Vector3(0, 0, 5));
        // The blur sprite starts at alpha 0; tests expect 1 while something is open and 0 after
        // back.
        blur.AddComponent<SpriteRenderer>().material.color = new Color(1, 1, 1, 0);
        forest = new[] { Obj("forest0", null, new Vector3(0, 0, 20)), Obj("forest1", null, new Vector3(5, 0, 20)) };
        foreach (var f in forest) f.AddComponent<SpriteRenderer>();
        // The waggle lives on forest0 but sways both forest sprites, with one speed per entry.
        var waggle = forest[0].AddComponent<MaoZhuForestWaggle>();
        waggle.bambooForest = forest; waggle.speeds = new[] { 2f, 3f };

        // MaoZhu sits at page 0 with its parent 21.5 high and its group 10 high, and its tap stays
        // disabled until the intro.
        maoZhu = Ribs<MaoZhuEvent>("MaoZhu", 0, 21.5f, 10, enabled: false);
        maoZhu.GetComponent<MaoZhuEvent>().textEffect = text;
        // Each rib's x is the x of its page: 48, 76, 120, 148 and 182 are indices 5, 8, 12, 15 and
        // 18.
        luoHan = Ribs<LuoHanZhuEvent>("LuoHan", 48, 0, 0);
        var zong = Ribs<ZongZhuEvent>("ZongZhu", 76, 0, 0);
        var xiang = Ribs<XiangFeiZhuEvent>("XiangFei", 120, 0, 0);
        var mei = Ribs<MeiLuZhuEvent>("MeiLu", 148, 0, 0);
        var feng = Ribs<FengYanZhuEvent>("FengYan", 182, 0, 0);

        // The plain tube at x 132 is on page 13, where J12 opens.
        tube = Tube("ZhuTong", null, new Vector3(132, 0, 10));
        // Nesting is MLStand, then MLGroup, then the tube holder, then the tube. The tests'
        // meiLu.transform.parent.parent is therefore MLGroup, the object that MeiLuZhuTongEvent
        // moves.
        var mlGroup = Obj("MLGroup", Obj("MLStand", null, new Vector3(160, 0, 10)).transform, Vector3.zero);
        var mlMove = mlGroup.AddComponent<MeiLuZhuTongEvent>();
        meiLu = Tube("MLZhuTong", mlGroup.transform, Vector3.zero);
        fengYan = Tube("FYZhuTong", null, new Vector3(174.5f, 0, 10));
        // Both the MeiLu and FengYan tubes hold references to both tube objects, so either can act
        // on its partner.
        meiLu.meilu = fengYan.meilu = meiLu.gameObject; meiLu.fengyan = fengYan.fengyan = fengYan.gameObject;

        zhuSun = Obj("ZhuSun", null, new Vector3(14, 0, 0));
        Obj("sun1", zhuSun.transform, Vector3.zero); Obj("sun2", zhuSun.transform, Vector3.zero);
        var sun = zhuSun.AddComponent<ZhuSunEvent>();
        // KanZhu is offset 4.3 inside its parent; the scenery test reads both the child's and the
        // parent's local x.
        kanZhu = Obj("KanZhu", Obj("KanZhuParent", null, Vector3.zero).transform, new Vector3(4.3f, 0, 0));
        Obj("stem0", kanZhu.transform, Vector3.zero); Obj("stem1", kanZhu.transform, Vector3.zero);
        var kan = kanZhu.AddComponent<KanZhuAnimation>();
        kan.ratio = 1;
        zongZhuForest = Obj("ZongZhuForest", null, new Vector3(88, 0, 0));
        var zongForest = zongZhuForest.AddComponent<ZongZhuForestEvent>();
        var tree = Obj("bamboo", null, new Vector3(100, 0, 20));
        Obj("limb", tree.transform, Vector3.zero);
        var bw = tree.AddComponent<BambooWaggle>();
        // The single bamboo has one limb child; the scenery test checks that "limb" ends up
        // rotated.
        bw.speed = 2; bw.trunkAngle = 3; bw.limbAngle = 5; bw.delayTime = 0.5f;
        page3 = Obj("page3", null, new Vector3(30, 0, 5));
        page3.AddComponent<Page3ImageAnimation>();
        var page12 = Obj("page12", null, new Vector3(120, 0, 5));
        Obj("a", page12.transform, Vector3.zero); Obj("b", page12.transform, Vector3.zero);
        page12.AddComponent<Page12ImageAnimation>();
        birds = Obj("birds", null, new Vector3(214, 0, 10));
        var pb = Obj("birdsSound", null, Vector3.zero).AddComponent<Particle_birds>();
        pb.birdsParticle = birds; pb.fly_sound = Clip("birds"); pb.delayTime = 1;
        rib = Obj("verticalRib", null, new Vector3(194, 0, 10));
        rib.AddComponent<BoxCollider>().size = new Vector3(1, 6, 1);
        // The vertical rib at x 194 is on page 19, with its effect starting from camera x 190.
        rib.AddComponent<ShanGuVerticalRotate>().effectBegainPoint = 190;

        var m = maoZhu.GetComponent<MaoZhuEvent>(); var l = luoHan.GetComponent<LuoHanZhuEvent>();
        var z = zong.GetComponent<ZongZhuEvent>(); var x = xiang.GetComponent<XiangFeiZhuEvent>();
        var me = mei.GetComponent<MeiLuZhuEvent>(); var fy = feng.GetComponent<FengYanZhuEvent>();
        // Each of the six rib pages gets the camera's move events, to turn with the scroll, and
        // its come events.
        cam.onCamMove.AddListener(m.ShanGuRotateWithScroll); cam.onCamCome.AddListener(m.OnCameraCome);
        cam.onCamMove.AddListener(l.ShanGuRotateWithScroll); cam.onCamCome.AddListener(l.OnCameraCome);
        cam.onCamMove.AddListener(z.ShanGuRotateWithScroll); cam.onCamCome.AddListener(z.OnCameraCome);
        cam.onCamMove.AddListener(x.ShanGuRotateWithScroll); cam.onCamCome.AddListener(x.OnCameraCome);
        cam.onCamMove.AddListener(me.ShanGuRotateWithScroll); cam.onCamCome.AddListener(me.OnCameraCome);
        cam.onCamMove.AddListener(fy.ShanGuRotateWithScroll); cam.onCamCome.AddListener(fy.OnCameraCome);
        // All three tubes subscribe to move and come in the same way.
        foreach (var t in new[] { tube, meiLu, fengYan }) { cam.onCamMove.AddListener(t.OnCameraMove); cam.onCamCome.AddListener(t.OnCameraCome); }
        cam.onCamMove.AddListener(sun.OnCamMove);
        cam.onCamMove.AddListener(kan.OnCamMove); cam.onCamCome.AddListener(kan.OnCamCome);
        cam.onCamMove.AddListener(zongForest.ZongZhuVerticalMove);
        cam.onCamMove.AddListener(mlMove.ZhuTongPosWithScroll);
        cam.onCamCome.AddListener(text.OnCamCome);
        // The birds react only to will-come. They are shown on arrival, and their sound comes
        // after a delay of 1.
        cam.onCamWillCome.AddListener(pb.OnCamWillCome);
    }

    /// <summary>Builds the scene, runs its first frame and the intro (the overlay's click), and flicks to page.</summary>
    public static ShanGuScene Open(int page = 0)
    {
        ShanGuScene s = null;
        // The constructor must run inside Host.Build; the Step after it runs the scene's first
        // frame.
        Host.Build(() => s = new ShanGuScene());
        Host.Step();
        // Invokes the intro directly, as the overlay's click would, then waits 2.2 s for it to end
        // and re-enable the camera.
        s.maoZhu.GetComponent<MaoZhuEvent>().ShanGuStartAnimation();
        Host.Seconds(2.2f);
        for (int i = 0; i < page; i++) Flick(-1);
        return s;
    }

    /// <summary>A quick horizontal flick: -1 to the next page, 1 to the previous; waits for the snap.</summary>
    public static void Flick(int dir)
    {
        // Worked: dir -1 drags from x 640 to 440, leftward, to the next page; dir 1 drags from 440
        // to 640. Each drag lasts 0.1 s at y 900.
        Host.Swipe(new Vector2(540 - 100 * dir, 900), new Vector2(540 + 100 * dir, 900), 0.1f);
        // A half-second wait lets the snap finish before the next flick or assertion.
        Host.Seconds(0.5f);
    }
}

/// <summary>Rib and bamboo pages (J10, J11, J12).</summary>
public class ShanGuTests : GameTest
{
    static float CamX => Camera.main.transform.position.x;
    static RectTransform Strip(PageScrollCamera psc) => psc.textMove.GetComponent<RectTransform>();

    PageScrollCamera ThreePages(float step = 10)
    {
        PageScrollCamera psc = null;
        // Three pages at 0, step and 2 × step, without the full scene.
        Host.Build(() => { Scenes.Sound(); psc = PagedScenes.Camera(new float[] { 0, step, 2 * step }); });
        Host.Step();
        return psc;
    }

    [Fact]
    public void J10_paged_camera_snaps_to_the_next_page_on_a_wide_drag_and_back_on_a_flick()
    {
        var psc = ThreePages();
        var log = PagedScenes.Record(psc);

        // Ten moves of 60 px drag 600 px left, one frame each, and end at camera x 4.8.
        Host.TouchDown(0, new Vector2(900, 900)); Host.Step();
        for (int i = 1; i <= 10; i++) { Host.TouchMove(0, new Vector2(900 - 60 * i, 900)); Host.Step(); }
        Assert.Equal(4.8f, CamX, 3);
        // Worked strip position: -4.8 × 124.2 × 1080 / 1242 = -4.8 × 108 = -518.4, the camera's
        // offset scaled by textMoveRatio and brought to a 1080-pixel width.
        Assert.Equal(-4.8f * 1242f / 10 * 1080 / 1242, Strip(psc).anchoredPosition.x, 1);
        // The finger holds still for a second before lifting, so only the drag distance can carry
        // the page on.
        Host.Seconds(1f);
        Host.TouchUp(0); Host.Seconds(0.6f);

        Assert.Equal(10f, CamX, 3);
        Assert.Equal(-1080f, Strip(psc).anchoredPosition.x, 1);
        Assert.Equal(0.2f, BGMController.instance.GetComponent<AudioSource>().volume);
        // Move events are dropped to check the page events alone: leaving 0 and arriving at 1,
        // each as a pair of will and done.
        var events = log.Where(e => !e.StartsWith("move")).ToList();
        Assert.Equal(new[] { "willGone 0", "willCome 1", "gone 0", "come 1" }, events);
        Assert.StartsWith("move", log[0]);
        // Move events also come straight after willCome and just before gone, so listeners see
        // positions during the snap.
        Assert.StartsWith("move", log[log.IndexOf("willCome 1") + 1]);
        Assert.StartsWith("move", log[log.IndexOf("gone 0") - 1]);

        log.Clear();
        // A quick 150 px rightward swipe with a small vertical drift flicks back to page 0.
        Host.Swipe(new Vector2(300, 900), new Vector2(450, 920), 0.1f);
        Host.Seconds(0.6f);
        Assert.Equal(0f, CamX, 3);
        Assert.Equal(0f, Strip(psc).anchoredPosition.x, 1);
        Assert.Equal("come 0", log.Last());
    }

    [Fact]
    public void Paged_camera_rubber_bands_at_the_ends_ignores_input_while_snapping_and_keeps_the_page_on_slow_or_vertical_moves()
    {
        var psc = ThreePages();
        var log = PagedScenes.Record(psc);

        // A slow drag to the right from page 0 pulls the camera only partly past the start, to
        // between -4.8 and -0.5, before it springs back.
        Host.Swipe(new Vector2(200, 900), new Vector2(800, 900), 1f);
        Assert.InRange(CamX, -4.8f, -0.5f);
        Host.Seconds(0.6f);
        Assert.Equal(0f, CamX, 3);
        Assert.Equal("come 0", log.Last());

        // A slow 200 px leftward drag and then a quick, mostly vertical swipe must both leave the
        // page at 0.
        Host.Swipe(new Vector2(500, 900), new Vector2(300, 900), 1f);
        Host.Swipe(new Vector2(500, 600), new Vector2(520, 1000), 0.1f);
        Host.Seconds(0.5f);
        Assert.Equal(0f, CamX, 3);

        // Two quick flicks back to back: the second lands while the first is still snapping and
        // must be ignored, so the camera stops at 10 and page 2 is never announced.
        Host.Swipe(new Vector2(600, 900), new Vector2(400, 900), 0.1f);
        Host.Swipe(new Vector2(600, 900), new Vector2(400, 900), 0.1f);
        Host.Seconds(0.6f);
        Assert.Equal(10f, CamX, 3);
        Assert.Single(log, "willCome 1");
        Assert.DoesNotContain("willCome 2", log);
    }

    [Fact]
    public void Paged_camera_dragged_from_the_second_page_past_the_first_pages_on_from_the_first()
    {
        // A step of 8 puts the pages at 0, 8 and 16.
        ThreePages(8);
        ShanGuScene.Flick(-1);
        // Dragging 1040 px right over a second from page 1 goes past page 0. The camera must
        // settle at 0, and the next flick must go to 8.
        Host.Swipe(new Vector2(20, 900), new Vector2(1060, 900), 1f);
        Host.Seconds(0.6f);
        Assert.Equal(0f, CamX, 3);
        ShanGuScene.Flick(-1);
        Assert.Equal(8f, CamX, 3);
    }

    static readonly Vector2 Centre = new Vector2(540, 960);
    static float Alpha(GameObject g) => g.GetComponent<SpriteRenderer>().material.color.a;
    static float Fade(GameObject g) => g.GetComponent<CanvasGroup>().alpha;

    /// <summary>Two fingers go down at the given distance either side of the centre, spread to the other, lift.</summary>
    static void Pinch(float from, float to)
    {
        Host.TouchDown(0, Centre - new Vector2(from / 2, 0)); Host.TouchDown(1, Centre + new Vector2(from / 2, 0)); Host.Step();
        for (int i = 1; i <= 10; i++)
        {
            float d = Mathf.Lerp(from, to, i / 10f) / 2;
            Host.TouchMove(0, Centre - new Vector2(d, 0)); Host.TouchMove(1, Centre + new Vector2(d, 0)); Host.Step();
        }
        Host.TouchUp(0); Host.TouchUp(1); Host.Step();
    }

    [Fact]
    public void J11_ribs_come_in_then_a_tap_lifts_them_double_taps_unfold_and_fold_drag_turns_pinch_zooms_and_back_restores()
    {
        // Open with no flicks leaves the camera on page 0 and MaoZhu at its resting height of
        // -21.5.
        var s = ShanGuScene.Open();
        var group = s.maoZhu.transform;
        var parent = group.parent;
        Assert.Equal(new Vector3(0, -21.5f, 0), group.localPosition);
        Assert.Equal(20f, group.localEulerAngles.y, 2);
        Assert.True(s.cam.enabled && s.maoZhu.enabled);
        Assert.Equal(1f, Fade(s.cam.textMove), 3);

        // One tap lifts the group to shanGuPosY (-19.5), scales it by shanGuScale (1.5), shows the
        // blur and the back button, hides the captions, the forest and the menu button, and stops
        // the camera.
        Host.Tap(Centre); Host.Seconds(0.8f);
        Assert.Equal(new Vector3(0, -19.5f, 0), group.localPosition);
        Assert.Equal(1.5f, group.localScale.x, 3);
        Assert.Equal(1f, Alpha(s.blur), 3);
        Assert.True(s.backButton.activeSelf);
        Assert.Equal(1f, Fade(s.backButton), 3);
        Assert.Equal(0f, Fade(s.cam.textMove), 3);
        Assert.Equal(0f, s.forest[0].GetComponent<SpriteRenderer>().color.a);
        Assert.False(s.cam.enabled || s.backToMenu.activeSelf);
        Assert.True(s.maoZhu.isChange);

        // Two quick taps unfold: the first rib turns 19° and moves 3.8 toward the camera, while
        // the last stays flat. Two more taps fold them back.
        Host.Tap(Centre); Host.Tap(Centre); Host.Seconds(1.2f);
        Assert.True(s.maoZhu.isUnfold);
        Assert.Equal(19f, group.GetChild(0).localEulerAngles.z, 2);
        Assert.Equal(3f, group.GetChild(8).localEulerAngles.z, 2);
        Assert.Equal(-3.8f, group.GetChild(0).localPosition.z, 3);
        Assert.Equal(0f, group.GetChild(8).localPosition.z, 3);
        Host.Tap(Centre); Host.Tap(Centre); Host.Seconds(1.2f);
        Assert.False(s.maoZhu.isUnfold);
        Assert.Equal(0f, group.GetChild(0).localEulerAngles.z, 2);
        Assert.Equal(0f, group.GetChild(0).localPosition.z, 3);

        var before = parent.eulerAngles.y;
        // A 400 px drag over 0.3 s turns the rib parent by more than 5°, and it keeps turning for
        // at least a further degree after release.
        Host.Swipe(new Vector2(300, 900), new Vector2(700, 900), 0.3f);
        var released = parent.eulerAngles.y;
        Assert.True(Mathf.Abs(Mathf.DeltaAngle(before, released)) > 5);
        Host.Seconds(0.2f);
        Assert.True(Mathf.Abs(Mathf.DeltaAngle(released, parent.eulerAngles.y)) > 1);

        var camZ = Camera.main.transform.position.z;
        // Two fingers spread from 200 to 800 px apart. The camera must come forward by more than 1
        // while they are held and return to its z within 0.6 s of release.
        Host.TouchDown(0, Centre - new Vector2(100, 0)); Host.TouchDown(1, Centre + new Vector2(100, 0)); Host.Step();
        for (int i = 1; i <= 10; i++) { Host.TouchMove(0, Centre - new Vector2(100 + 30 * i, 0)); Host.TouchMove(1, Centre + new Vector2(100 + 30 * i, 0)); Host.Step(); }
        Assert.True(Camera.main.transform.position.z > camZ + 1);
        Host.TouchUp(0); Host.TouchUp(1); Host.Seconds(0.6f);
        Assert.Equal(camZ, Camera.main.transform.position.z, 3);

        // Back undoes everything the tap did, and the camera pages again.
        s.backButton.GetComponent<Button>().onClick.Invoke();
        Host.Seconds(1.3f);
        Assert.Equal(new Vector3(0, -21.5f, 0), group.localPosition);
        Assert.Equal(1f, group.localScale.x, 3);
        Assert.Equal(0f, Alpha(s.blur), 3);
        Assert.Equal(0f, parent.eulerAngles.y, 2);
        Assert.False(s.backButton.activeSelf);
        Assert.True(s.cam.enabled && s.backToMenu.activeSelf);
        Assert.Equal(1f, s.forest[0].GetComponent<SpriteRenderer>().color.a);
        Assert.Equal(1f, Fade(s.cam.textMove), 3);
        Assert.False(s.maoZhu.isChange);
        ShanGuScene.Flick(-1);
        Assert.Equal(10f, CamX, 3);
    }

    [Fact]
    public void J12_a_touch_on_the_tube_shows_it_drag_turns_pinch_scales_and_springs_back_gravity_tilts_and_back_restores()
    {
        // Thirteen flicks reach x 132, the plain tube's page.
        var s = ShanGuScene.Open(13);
        Assert.Equal(132f, CamX, 3);
        var tube = s.tube.transform;
        var holder = tube.parent;
        // A tap held for 0.1 s on the tube shows it the way a rib is shown, and enables its pinch
        // and gravity sensor.
        Host.Tap(Centre, 0.1f); Host.Seconds(0.6f);
        Assert.True(s.backButton.activeSelf);
        Assert.Equal(1f, Fade(s.backButton), 3);
        Assert.Equal(1f, Alpha(s.blur), 3);
        Assert.Equal(0f, Alpha(s.forest[1]), 3);
        Assert.False(s.cam.enabled || s.backToMenu.activeSelf);
        Assert.True(tube.GetComponent<PinchZhuTong>().enabled && holder.GetComponent<GravitySensorForZhuTong>().enabled);

        var rot = tube.rotation;
        // A drag turns the tube by more than 10°, and it keeps turning by more than 5° after
        // release.
        Host.Swipe(new Vector2(400, 700), new Vector2(700, 700), 0.2f);
        var released = tube.rotation;
        Assert.True(Quaternion.Angle(rot, released) > 10);
        Host.Seconds(0.5f);
        Assert.True(Quaternion.Angle(released, tube.rotation) > 5);

        // Spreading past the limit scales beyond 2.2, which springs back to 2.2. Pinching in
        // shrinks below 1, which springs back to 1.
        Pinch(200, 900);
        Assert.True(tube.localScale.x > 2.2f);
        Host.Seconds(0.6f);
        Assert.Equal(2.2f, tube.localScale.x, 3);
        Pinch(800, 100);
        Assert.True(tube.localScale.x < 1f);
        Host.Seconds(0.6f);
        Assert.Equal(1f, tube.localScale.x, 3);

        // The first gravity reading sets a reference, and the second tilts the holder by more than
        // 10° from it.
        Host.SetGravity(new Vector3(0.1f, -0.9f, -0.3f)); Host.Seconds(0.1f);
        var tilt = holder.rotation;
        Host.SetGravity(new Vector3(0.5f, -0.7f, -0.3f)); Host.Seconds(0.5f);
        Assert.True(Quaternion.Angle(tilt, holder.rotation) > 10);

        // After three seconds back restores the scale and rotation and turns the pinch and the
        // sensor off. Blur and forest alpha must add up to 1.
        Host.Seconds(3f);
        s.backButton.GetComponent<Button>().onClick.Invoke();
        Host.Seconds(1.1f);
        Assert.Equal(1f, tube.localScale.x, 3);
        Assert.True(Quaternion.Angle(Quaternion.identity, tube.rotation) < 0.1f);
        Assert.False(s.backButton.activeSelf || tube.GetComponent<PinchZhuTong>().enabled || holder.GetComponent<GravitySensorForZhuTong>().enabled);
        Assert.True(s.cam.enabled && s.backToMenu.activeSelf);
        Assert.Equal(1f, Alpha(s.blur) + Alpha(s.forest[1]), 3);
    }

    [Fact]
    public void J12_page_scenery_follows_the_camera_and_the_sway_loops()
    {
        // Page 2 is camera x 22, where the bamboo shoot must follow the camera with its first
        // child lowered to -5.5.
        var s = ShanGuScene.Open(2);
        Assert.Equal(22f, s.zhuSun.transform.position.x, 3);
        Assert.Equal(-5.5f, s.zhuSun.transform.GetChild(0).localPosition.y, 3);
        // Two more flicks reach page 4 at x 40, where KanZhu has moved out to 6.3. Its parent then
        // drifts to about -1 over three seconds and resets to 0 on the next page.
        ShanGuScene.Flick(-1); ShanGuScene.Flick(-1);
        Assert.Equal(6.3f, s.kanZhu.transform.localPosition.x, 3);
        Host.Seconds(3f);
        Assert.InRange(s.kanZhu.transform.parent.localPosition.x, -1.2f, -0.8f);
        ShanGuScene.Flick(-1);
        Assert.Equal(0f, s.kanZhu.transform.parent.localPosition.x, 3);
        // Five flicks reach page 10 at x 100, where the ZongZhu forest sits at (100, -11.5, 0).
        for (int i = 0; i < 5; i++) ShanGuScene.Flick(-1);
        Assert.Equal(new Vector3(100, -11.5f, 0), s.zongZhuForest.transform.position);
        // Seven more flicks reach page 17 at x 172, where the MeiLu group rests at (9.5, 2, 2)
        // scaled 0.9, and captions 12 and 13 fade in.
        for (int i = 0; i < 7; i++) ShanGuScene.Flick(-1);
        var ml = s.meiLu.transform.parent.parent;
        Assert.Equal(new Vector3(9.5f, 2, 2), ml.localPosition);
        Assert.Equal(0.9f, ml.localScale.x, 3);
        var captions = s.cam.textMove.transform;
        Host.Seconds(0.5f);
        Assert.Equal(1f, Fade(captions.GetChild(12).gameObject), 3);
        Assert.Equal(1f, Fade(captions.GetChild(13).gameObject), 3);
        // Page 18 hides caption 12 again; the birds stay hidden until their page.
        ShanGuScene.Flick(-1);
        Assert.Equal(0f, Fade(captions.GetChild(12).gameObject));
        Assert.False(s.birds.activeSelf);
        // Three flicks reach page 21 at x 214, which shows the birds at once. The sound waits for
        // the delay of 1: the flick's 0.5 s plus 0.6 s makes 1.1 s, which plays it exactly once.
        for (int i = 0; i < 3; i++) ShanGuScene.Flick(-1);
        Assert.Equal(214f, CamX, 3);
        Assert.True(s.birds.activeSelf);
        Assert.False(Logged("sound effect birds"));
        Host.Seconds(0.6f);
        Assert.Equal(1, LoggedCount("sound effect birds"));

        // The sway loops must have left the page 3 image, the second forest sprite and the bamboo
        // limb away from rest.
        Assert.NotEqual(0f, s.page3.transform.localEulerAngles.z);
        Assert.NotEqual(Quaternion.identity, s.forest[1].transform.rotation);
        Assert.NotEqual(Quaternion.identity, GameObject.Find("limb").transform.rotation);
    }

    [Fact]
    public void Ribs_take_a_tap_only_once_the_camera_rests_and_back_while_unfolded_folds_first()
    {
        // Four flicks reach x 40; the next flick brings LuoHan's page at 48.
        var s = ShanGuScene.Open(4);
        Host.Swipe(new Vector2(640, 900), new Vector2(440, 900), 0.1f);
        // 0.1 s into the snap, taps are still off and the rib is part way through its turn. By 0.5
        // s taps are on and the turn is back to 0°.
        Host.Seconds(0.1f);
        Assert.False(s.luoHan.tapShanGuEnable);
        Assert.InRange(s.luoHan.transform.parent.localEulerAngles.y, 280.5f, 359.5f);
        Host.Seconds(0.4f);
        Assert.True(s.luoHan.tapShanGuEnable);
        Assert.Equal(0f, Mathf.DeltaAngle(0, s.luoHan.transform.parent.localEulerAngles.y), 2);

        Host.Tap(Centre); Host.Seconds(0.8f);
        Assert.True(s.luoHan.isChange);
        // Unfolds first, so that back has to fold the ribs and then lower them. The 1.6 s wait
        // covers both steps.
        Host.Tap(Centre); Host.Tap(Centre); Host.Seconds(1.2f);
        Assert.True(s.luoHan.isUnfold);
        s.backButton.GetComponent<Button>().onClick.Invoke();
        Host.Seconds(1.6f);
        Assert.False(s.luoHan.isUnfold || s.luoHan.isChange);
        Assert.Equal(0f, s.luoHan.transform.GetChild(0).localEulerAngles.z, 2);
        Assert.Equal(Vector3.zero, s.luoHan.transform.localPosition);
        Assert.Equal(0f, Mathf.DeltaAngle(0, s.luoHan.transform.parent.eulerAngles.y), 2);
        Assert.True(s.cam.enabled);
    }

    [Fact]
    public void A_touched_rib_spins_with_a_vertical_drag_past_its_page_and_eases_out()
    {
        // Nineteen flicks reach x 194, the vertical rib's page.
        var s = ShanGuScene.Open(19);
        // A vertical 300 px drag over 0.2 s spins the rib, which eases for a while and is still
        // after 2.5 s. Being vertical, the drag must leave the camera on its page.
        Host.Swipe(new Vector2(540, 800), new Vector2(540, 1100), 0.2f);
        var released = s.rib.transform.localEulerAngles.y;
        Assert.NotEqual(0f, released);
        Host.Seconds(0.5f);
        var easing = s.rib.transform.localEulerAngles.y;
        Assert.NotEqual(released, easing);
        Host.Seconds(2f);
        var still = s.rib.transform.localEulerAngles.y;
        Host.Seconds(0.5f);
        Assert.Equal(still, s.rib.transform.localEulerAngles.y);
        Assert.Equal(194f, CamX, 3);

        // Grabbed again while it eases out, it stops and turns by the drag alone.
        Host.Swipe(new Vector2(540, 800), new Vector2(540, 1100), 0.2f);
        Host.Seconds(0.3f);
        Host.TouchDown(0, new Vector2(540, 900)); Host.Step();
        var held = s.rib.transform.localEulerAngles.y;
        // Three 10 px steps turn the rib by exactly 30°, with none of the earlier spin added.
        for (int i = 1; i <= 3; i++) { Host.TouchMove(0, new Vector2(540, 900 + 10 * i)); Host.Step(); }
        Assert.Equal(30f, Mathf.DeltaAngle(held, s.rib.transform.localEulerAngles.y), 1);
    }

    [Fact]
    public void The_MeiLu_tube_away_from_its_rest_slides_in_and_fades_its_partner_and_back_brings_it_back()
    {
        // Seventeen flicks reach x 172, where the MeiLu tube rests away from its centre.
        var s = ShanGuScene.Open(17);
        var ml = s.meiLu.transform.parent.parent;
        // The tap aims at the tube's screen position, because at this page it does not sit in the
        // middle of the screen.
        Host.Tap(Camera.main.WorldToScreenPoint(s.meiLu.transform.position), 0.1f); Host.Seconds(0.6f);
        // Opening slides the group to (12, 0, 0), hides the FengYan tube and records camera x 172
        // for the pinch.
        Assert.Equal(new Vector3(12, 0, 0), ml.localPosition);
        Assert.False(s.fengYan.gameObject.activeSelf);
        Assert.Equal(172f, s.meiLu.GetComponent<PinchZhuTong>().camX);
        s.backButton.GetComponent<Button>().onClick.Invoke();
        Host.Seconds(1.1f);
        // Back returns the group to its rest, shows the partner again and sets its _MainTint to
        // 0.6 grey.
        Assert.Equal(new Vector3(9.5f, 2, 2), ml.localPosition);
        Assert.True(s.fengYan.gameObject.activeSelf);
        Assert.Equal(new Color(0.6f, 0.6f, 0.6f, 1), s.fengYan.GetComponent<MeshRenderer>().material.GetColor("_MainTint"));
        Assert.True(s.cam.enabled);
    }
}
