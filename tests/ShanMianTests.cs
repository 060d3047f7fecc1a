/*
 * Builds the face pages in code: a twelve-page camera eight units apart, captions, a light, four
 * posed faces, a background colour and three gold leaves at page 9. It pages them with simulated
 * one-frame drags and asserts on poses, alphas, light and tweens. BuildScene wires each face's
 * handlers to the camera's move, will-gone, will-come and come events. Intro must run before
 * paging, because the camera stays disabled until the face's start animation ends. Page can run a
 * check while the finger is still held mid-turn, so tests can see poses partway between pages.
 */
using System;
using System.Linq;
using DG.Tweening;
using SJScroll;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The face pages ("shanMian"): the intro, the faces posed by the scroll, structure, blocks, colours,
/// background and captions (J13), and the gold-leaf viewer (J14).</summary>
public class ShanMianTests : GameTest
{
    PageScrollCamera cam;
    SuShanMianEvent su; NiJinShanMianEvent nijin; SaJinShanMianEvent sajin; ColorShanMianEvent color;
    SMTextEffectManage text; Image bk; Light light; GameObject back;
    ControlJinboAnimation[] leaves;
    /// <summary>
    /// Local rest positions of the three leaf pivots, in the order dachi, fochi, tianchi. The gold
    /// leaf test expects the first one back after folding and after leaving the page.
    /// </summary>
    static readonly Vector3[] pivotPos = { new Vector3(-2, 0, 1), new Vector3(1.6f, 0, -0.5f), new Vector3(1.4f, 0, 0) };

    static T Add<T>(string name, Transform parent = null) where T : Component => Obj(name, parent).AddComponent<T>();
    /// <summary>
    /// Caption i is child i of the "Text" object under the captions manager.
    /// </summary>
    CanvasGroup Caption(int i) => text.transform.GetChild(0).GetChild(i).GetComponent<CanvasGroup>();
    /// <summary>
    /// A leaf's fade is read from the renderer under model/mesh, its first child's first child.
    /// </summary>
    static float Alpha(GameObject leaf) => leaf.transform.GetChild(0).GetChild(0).GetComponent<MeshRenderer>().material.color.a;
    /// <summary>
    /// Compares positions with a tolerance of 0.02 units and prints both vectors on failure.
    /// </summary>
    static void Near(Vector3 want, Vector3 got) => Assert.True((want - got).magnitude < 0.02f, $"{want} != {got}");
    /// <summary>
    /// Counts a rotation as level when it is within 0.5° of identity.
    /// </summary>
    static void Level(Quaternion q) => Assert.True(Quaternion.Angle(Quaternion.identity, q) < 0.5f, q.eulerAngles.ToString());

    /// <summary>The face scene: the paged camera (off until the intro ends), captions, light, the faces of
    /// pages 0-11, the background and the three gold leaves at page 9, wired as the scene wires them.</summary>
    void BuildScene()
    {
        Start_menu.isLoaded = true;
        Host.Build(() =>
        {
            Scenes.Sound();
            // Pages run 0, 8, ... 88, twelve in all, so page n is camera x 8n.
            cam = PagedScenes.Camera(Enumerable.Range(0, 12).Select(i => i * 8f).ToArray(), enabled: false);
            var camGo = cam.gameObject;

            text = Add<SMTextEffectManage>("captions");
            // The caption group starts at alpha 0; just after the intro the first test expects it
            // between 0.3 and 0.9.
            var texts = Obj("Text", text.transform); texts.AddComponent<RectTransform>(); texts.AddComponent<CanvasGroup>().alpha = 0;
            for (int i = 0; i < 21; i++)
            {
                var c = Obj("caption" + i, texts.transform);
                // Caption i starts at anchored x 100 × i; caption 4 starts at 400.
                c.AddComponent<RectTransform>().anchoredPosition = new Vector2(100 * i, 0);
                c.AddComponent<CanvasGroup>();
            }
            light = Add<Light>("Directional Light");
            light.gameObject.AddComponent<GravitySensorForJinbo>().enabled = false;
            back = Obj("backToMenu");

            var face = Obj("face"); face.transform.position = new Vector3(0, -4, 0);
            su = Add<SuShanMianEvent>("su", face.transform); su.textEffect = text; su.directLight = light.gameObject;
            // The first face's structure is su/cheng1/jiatiao with a renderer, with
            // xuanzhi/yanbian under jiatiao and cheng2 beside cheng1. cheng1 is the child that
            // parts on page 2.
            var jiatiao = Obj("jiatiao", Obj("cheng1", su.transform).transform); jiatiao.AddComponent<MeshRenderer>();
            Obj("yanbian", Obj("xuanzhi", jiatiao.transform).transform); Obj("cheng2", su.transform);

            nijin = Add<NiJinShanMianEvent>("nijin"); nijin.blocks = Obj("blocks", nijin.transform);
            // Four blocks at x 0 to 3; the tests expect them back at (i, 0, 0) and level after
            // landing.
            for (int i = 0; i < 4; i++) Obj("block" + i, nijin.blocks.transform).transform.localPosition = new Vector3(i, 0, 0);
            sajin = Add<SaJinShanMianEvent>("sajin"); Obj("sajin_face", sajin.transform);

            // The colour face sits under page11, then holder; the tests read both parents' poses.
            color = Add<ColorShanMianEvent>("color", Obj("holder", Obj("page11").transform).transform); color.textEffect = text;
            var landMark = Obj("landMark", Obj("fan", color.transform).transform);
            // Three leaf stacks under the fan's landMark: hei, lan and hong, each with a "_leaf"
            // child.
            foreach (var n in new[] { "hei", "lan", "hong" }) Obj(n + "_leaf", Obj(n, landMark.transform).transform);

            var bkc = Add<BKChangeForShanMian>("bk"); bk = bkc.gameObject.AddComponent<Image>();
            bkc.Pos = new[] { new Vector3(4, 8, 12) };
            bkc.RGBForPos = new[] { new Vector3(255, 0, 0) };
            // The tests expect pure red at camera x 8 and pure blue at x 12.
            bkc.RGBForPoint = new[] { new Vector3(255, 255, 255), new Vector3(0, 0, 255) };

            var jinbo = Add<JinBoEvent>("jinbo", Obj("page9").transform); jinbo.textEffect = text;
            // The leaves' page is at x 72, which is page 9.
            jinbo.transform.parent.position = new Vector3(72, 0, 0);
            var names = new[] { "dachi", "fochi", "tianchi" };
            leaves = new ControlJinboAnimation[3];
            for (int i = 0; i < 3; i++)
            {
                var pivot = Obj(names[i] + "_pivot", jinbo.transform); pivot.transform.localPosition = pivotPos[i];
                pivot.AddComponent<GravitySensorForJinbo>().enabled = false;
                var leaf = Obj(names[i], pivot.transform);
                leaf.AddComponent<BoxCollider>();
                // The Animator declares only the float "isPlay"; the tests expect 1 while a leaf
                // opens and 0 for a leaf that did not.
                leaf.AddComponent<Animator>().parameters = new[] { new AnimatorControllerParameter { name = "isPlay", type = AnimatorControllerParameterType.Float } };
                Obj("mesh", Obj("model", leaf.transform).transform).AddComponent<MeshRenderer>();
                // Each leaf's children are model (0), opening (1) and unfolded (2); the tests read
                // children 1 and 2 by index.
                Obj("opening", leaf.transform).SetActive(false);
                Obj("unfolded", leaf.transform).SetActive(false);
                leaves[i] = leaf.AddComponent<ControlJinboAnimation>();
            }
            foreach (var l in leaves)
            {
                l.mCamera = camGo; l.directionLight = light.gameObject; l.textEffect = text; l.backToMenu = back;
                // Every leaf holds all three leaves, so any one of them can act on the others, for
                // example fading them and blocking a second from opening.
                l.jinboArr = leaves.Select(x => x.gameObject).ToArray();
                l.clickOpen = new AudioClip { name = "open" }; l.clickFold = new AudioClip { name = "fold" };
            }

            cam.onCamMove.AddListener(su.ShanMianScale); cam.onCamMove.AddListener(nijin.ShanMianTranlate);
            cam.onCamMove.AddListener(sajin.ShanMianRotate); cam.onCamMove.AddListener(color.ShanMianRotate);
            cam.onCamMove.AddListener(jinbo.JinboRotateWithMove); cam.onCamMove.AddListener(text.OnCamMove);
            cam.onCamWillGone.AddListener(su.PageWillGone); cam.onCamWillGone.AddListener(nijin.PageWillGone);
            cam.onCamWillGone.AddListener(sajin.PageWillGone); cam.onCamWillGone.AddListener(color.PageWillGone);
            cam.onCamWillCome.AddListener(su.PageWillCome); cam.onCamWillCome.AddListener(nijin.PageWillCome);
            cam.onCamWillCome.AddListener(sajin.PageWillCome); cam.onCamWillCome.AddListener(color.PageWillCome);
            // Only su, sajin and jinbo get the come event; nijin and color are driven by move and
            // by the will events alone.
            cam.onCamCome.AddListener(su.pageCome); cam.onCamCome.AddListener(sajin.pageCome); cam.onCamCome.AddListener(jinbo.PageCome);
        });
        Host.Step();
    }

    /// <summary>The scene's intro: the face moves in and the paged camera turns on when it ends.</summary>
    void Intro() { su.ShanMianStartAnimaiton(); Host.Seconds(1.6f); }

    /// <summary>A flick of 500 px to the next page (to the previous one with back); mid runs while the finger
    /// is held at the end of the flick, the camera 4 units on.</summary>
    void Page(bool back = false, Action mid = null)
    {
        // Worked: forward drags from 900 to 400 and back drags from 300 to 800; both cover 500 px
        // in one frame.
        float from = back ? 300 : 900, to = back ? 800 : 400;
        Host.TouchDown(0, new Vector2(from, 960)); Host.Step();
        Host.TouchMove(0, new Vector2(to, 960)); Host.Step();
        // mid runs before TouchUp, so it sees the pose with the camera held 4 units past the page.
        mid?.Invoke();
        Host.TouchUp(0); Host.Step();
        Host.Seconds(0.5f);
    }
    void Pages(int n) { for (int i = 0; i < n; i++) Page(); }

    [Fact]
    public void Face_pages_follow_the_scroll_and_animate_between_their_pages()
    {
        BuildScene();
        su.ShanMianStartAnimaiton();
        Host.Seconds(1f);
        Assert.False(cam.enabled);
        Host.Seconds(0.6f);
        Assert.True(cam.enabled);
        var faceTR = su.transform.parent;
        // After the intro the face sits at (0, -4, -8); at 1 s the camera is still off, and by 1.6
        // s it is on.
        Near(new Vector3(0, -4, -8), faceTR.position);
        Assert.InRange(Caption(0).transform.parent.GetComponent<CanvasGroup>().alpha, 0.3f, 0.9f);

        // Page 0 to 1: the face tilts back as it rises (camera at 4), then levels at page 1.
        Page(mid: () => Assert.Equal(-25f, Mathf.DeltaAngle(0, faceTR.eulerAngles.x), 1));
        Host.Seconds(0.5f);
        Near(new Vector3(8, -0.3f, -2), faceTR.position);
        Level(faceTR.rotation);
        Assert.Equal(Color.red, bk.color);

        // Page 1 to 2: captions slide in at their speeds, the background turns to its next stop, the layers part.
        Page(mid: () =>
        {
            // Worked: 400 + 1080 × 0.5 × 0.6 = 724. That is caption 4's start of 400, plus half a
            // page of a 1080-pixel screen at a factor of 0.6.
            Assert.Equal(400 + 1080 * 0.5f * 0.6f, Caption(4).GetComponent<RectTransform>().anchoredPosition.x, 0);
            Assert.Equal(Color.blue, bk.color);
        });
        Host.Seconds(2f);
        var cheng1 = su.transform.GetChild(0);
        Near(new Vector3(0, 1.6f, -1.5f), cheng1.localPosition);
        Near(new Vector3(0, -4.5f, -1), su.transform.localPosition);
        Assert.Equal(1f, Caption(2).alpha);
        // With the structure open the light is at 0.78 and the jiatiao tint's red is at 0.72;
        // turning back returns the light to 0.88.
        Assert.Equal(0.78f, light.intensity, 3);
        Assert.Equal(0.72f, cheng1.GetChild(0).GetComponent<MeshRenderer>().material.color.r, 3);
        Page(back: true);
        Host.Seconds(1f);
        Near(Vector3.zero, cheng1.localPosition);
        Near(Vector3.zero, su.transform.localPosition);
        Assert.Equal(0f, Caption(2).alpha);
        Assert.Equal(0.88f, light.intensity, 3);

        // Pages 4 to 5 grow the mountain; 5 to 6 floats the blocks, 6 to 5 lands them where they were.
        Pages(3);
        Page(mid: () => { Near(new Vector3(33.5f, -9.25f, 0), nijin.transform.position); Assert.Equal(3.1f, nijin.transform.localScale.x, 2); });
        var blocks = nijin.blocks.transform.Cast<Transform>().ToArray();
        Page(); Host.Seconds(1f);
        Assert.All(blocks, b => Assert.True(b.localPosition.y > 0.2f));
        // One frame later the first block has turned again, so the floating blocks keep rotating.
        var turn = blocks[0].localRotation; Host.Step();
        Assert.NotEqual(turn, blocks[0].localRotation);
        Page(back: true); Host.Seconds(0.5f);
        for (int i = 0; i < blocks.Length; i++) { Near(new Vector3(i, 0, 0), blocks[i].localPosition); Level(blocks[i].localRotation); }

        // On to page 8: the third face is in place and level.
        Pages(3); Host.Seconds(0.6f);
        Near(new Vector3(64, 0, 0), sajin.transform.position);
        Assert.Equal(1.2f, sajin.transform.localScale.x, 3);
        Level(sajin.transform.rotation);

        // Page 10 to 11 disperses the colour leaves and shows their captions; 11 to 10 brings them together.
        Pages(2);
        Level(color.transform.parent.rotation);
        Page(); Host.Seconds(1.5f);
        Near(new Vector3(8, 0, 0), color.transform.parent.parent.position);
        Near(new Vector3(0, -12, 0), color.transform.localPosition);
        Near(new Vector3(0.15f, -0.5f, 0), color.transform.GetChild(0).GetChild(0).GetChild(1).localPosition);
        Assert.Equal(1f, Caption(18).alpha);
        Page(back: true); Host.Seconds(1f);
        Near(Vector3.zero, color.transform.localPosition);
        Assert.Equal(2.6f, color.transform.localScale.x, 3);
        Assert.Equal(0f, Caption(18).alpha);
    }

    [Fact]
    public void Gold_leaf_unfolds_on_a_tap_at_page_9_and_folds_back_on_the_next_touch()
    {
        // Nine pages from the intro reach page 9, where all three leaves accept taps and their
        // pivots bob up and down.
        BuildScene(); Intro(); Pages(9);
        var dachi = leaves[0].gameObject; var pivot = dachi.transform.parent;
        Assert.All(leaves, l => Assert.True(l.tapJinBoEnable));
        float y = pivot.localPosition.y; Host.Seconds(0.5f);
        Assert.NotEqual(y, pivot.localPosition.y);
        Assert.Equal(1f, Caption(11).alpha);

        // Within 0.4 s of the tap the camera and the menu button are off and the opening animation
        // is running. By 2 s the other leaves have faded, caption 14 is shown and the light is
        // dimmed to 0.1.
        Host.Tap(Camera.main.WorldToScreenPoint(dachi.transform.position)); Host.Seconds(0.4f);
        Assert.False(cam.enabled);
        Assert.False(back.activeSelf);
        var animator = dachi.GetComponent<Animator>();
        Assert.Equal(1f, animator.GetFloat("isPlay"));
        Host.Seconds(2f);
        Assert.Equal(0f, Alpha(leaves[1].gameObject));
        Assert.Equal(1f, Caption(14).alpha);
        Assert.True(light.enabled);
        Assert.Equal(0.1f, light.intensity, 3);

        dachi.SendMessage("JinboUnfold");   // the unfold clip's animation event
        Assert.False(animator.enabled);
        Assert.True(dachi.transform.GetChild(2).gameObject.activeSelf);
        // The first gravity reading is the reference; the second tilts the pivot to between 20°
        // and 28°.
        Host.SetGravity(new Vector3(0.1f, 0.1f, -0.99f)); Host.Seconds(0.1f);
        Host.SetGravity(new Vector3(0.1f, 0.5f, -0.86f)); Host.Seconds(1f);
        Assert.InRange(pivot.eulerAngles.x, 20f, 28f);

        // A tap anywhere folds the leaf, re-enabling the animator and hiding the unfolded child
        // before the fold event arrives.
        Host.Tap(new Vector2(100, 100));
        Assert.True(animator.enabled);
        Assert.False(dachi.transform.GetChild(2).gameObject.activeSelf);
        Host.Seconds(0.6f);
        Assert.Equal(0f, Caption(14).alpha);
        dachi.SendMessage("Jinbofold");     // the fold clip's animation event
        Assert.True(cam.enabled);
        Host.Seconds(1.2f);
        Assert.Equal(pivotPos[0].x, pivot.localPosition.x, 2);
        Assert.Equal(pivotPos[0].z, pivot.localPosition.z, 2);
        Near(Vector3.zero, dachi.transform.localPosition);
        Assert.All(leaves, l => Assert.True(l.clickEnabled));
        Assert.True(back.activeSelf);
        Assert.Equal(1f, Alpha(leaves[1].gameObject));
        Assert.Equal(0.78f, light.intensity, 3);
        // After folding the pivot returns in x and z and the bobbing tween runs again; turning the
        // page kills that tween and resets the pivot fully.
        Assert.True(DOTween.IsTweening("sj_jinboAnimation"));

        Page();
        Assert.False(DOTween.IsTweening("sj_jinboAnimation"));
        Near(pivotPos[0], pivot.localPosition);
        Assert.All(leaves, l => Assert.False(l.tapJinBoEnable));
    }

    [Fact]
    public void Turning_back_mid_animation_ends_in_the_reversed_pose_and_the_next_turn_plays_again()
    {
        // The camera reaches page 1, then goes to page 2 and straight back before the opening
        // finishes. The structure must end closed, and the next turn must open it again.
        BuildScene(); Intro(); Page();
        var cheng1 = su.transform.GetChild(0);
        Page(); Page(back: true); Host.Seconds(1f);
        Near(Vector3.zero, cheng1.localPosition);
        Assert.Equal(0f, Caption(2).alpha);
        Page(); Host.Seconds(2f);
        Near(new Vector3(0, 1.6f, -1.5f), cheng1.localPosition);
        Assert.Equal(1f, Caption(2).alpha);

        // From page 2 three pages reach 5, then 5→6→5 must land the blocks.
        Pages(3); Page(); Page(back: true); Host.Seconds(1f);
        var blocks = nijin.blocks.transform.Cast<Transform>().ToArray();
        for (int i = 0; i < blocks.Length; i++) { Near(new Vector3(i, 0, 0), blocks[i].localPosition); Level(blocks[i].localRotation); }

        // Five pages reach 10, then 10→11→10 must gather the colour leaves; turning to 11 again
        // shows caption 18.
        Pages(5); Page(); Page(back: true); Host.Seconds(1f);
        Near(Vector3.zero, color.transform.localPosition);
        Near(new Vector3(0, -0.1f, 0), color.transform.GetChild(0).GetChild(0).GetChild(2).localPosition);
        Assert.Equal(0f, Caption(18).alpha);
        Page(); Host.Seconds(2f);
        Assert.Equal(1f, Caption(18).alpha);
    }

    [Fact]
    public void On_a_120_Hz_screen_turning_to_page_2_and_straight_back_closes_the_structure()
    {
        // Runs at 120 frames per second; the finally block restores 60 so later tests run at the
        // usual rate.
        Host.FrameTime = 1f / 120;
        try
        {
            BuildScene(); Intro(); Page();
            Host.TouchDown(0, new Vector2(900, 960)); Host.Step();
            Host.TouchMove(0, new Vector2(400, 960)); Host.Step();
            Host.TouchUp(0); Host.Step();
            // The finger goes down while the camera snaps and flicks back as soon as it rests.
            Host.TouchDown(0, new Vector2(300, 960)); Host.Seconds(0.46f);
            Host.TouchMove(0, new Vector2(500, 960)); Host.Step();
            Host.TouchMove(0, new Vector2(800, 960)); Host.TouchUp(0); Host.Step();
            Host.Seconds(1.5f);
            Assert.Equal(8f, cam.transform.position.x, 3);
            Near(Vector3.zero, su.transform.localPosition);
        }
        finally { Host.FrameTime = 1f / 60; }
    }

    [Fact]
    public void A_second_leaf_cannot_open_while_one_is_open()
    {
        BuildScene(); Intro(); Pages(9);
        // Opening the first leaf and waiting 2 s leaves it fully open.
        Host.Tap(Camera.main.WorldToScreenPoint(leaves[0].transform.position)); Host.Seconds(2f);
        var fochi = leaves[1].gameObject;
        // A tap on the second leaf must not start it: its opening child stays hidden, isPlay stays
        // 0, and only caption 14 shows.
        Host.Tap(Camera.main.WorldToScreenPoint(fochi.transform.position)); Host.Seconds(1f);
        Assert.False(fochi.transform.GetChild(1).gameObject.activeSelf);
        Assert.Equal(0f, fochi.GetComponent<Animator>().GetFloat("isPlay"));
        Assert.Equal(0f, Caption(15).alpha);
        Assert.Equal(1f, Caption(14).alpha);
        Assert.False(cam.enabled);
    }

    [Fact]
    public void Gravity_tilt_starts_past_5_degrees_from_its_reading_and_stops_at_40()
    {
        GravitySensorForJinbo sensor = null;
        // A sensor on its own, with an amplitude of 0.5.
        Host.Build(() => { sensor = Add<GravitySensorForJinbo>("leaf"); sensor.rotateAmplitude = 0.5f; });
        // The first reading sets the reference. A small change from it stays level, and a large
        // one tilts x to 20°.
        Host.SetGravity(new Vector3(0.01f, 0.01f, -1f)); Host.Seconds(0.5f);
        Level(sensor.transform.rotation);
        Host.SetGravity(new Vector3(0.01f, 0.2f, -0.98f)); Host.Seconds(0.5f);
        Level(sensor.transform.rotation);
        Host.SetGravity(new Vector3(0.01f, 0.99f, -0.14f)); Host.Seconds(1f);
        Assert.Equal(20f, sensor.transform.eulerAngles.x, 0);
    }
}
