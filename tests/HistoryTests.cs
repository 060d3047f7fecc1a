/*
 * Drives the history scene and the small helper scripts through Host, which feeds touches, keys
 * and frame steps and records log lines; each test then checks positions, scales and states.
 * HistoryTests builds the camera, UI strip and building in BuildHistory. Its tests press a finger
 * with Down, drag it with Move and lift it with Up, so Move must follow a Down. HelperScriptTests
 * builds each script on a bare object inside Host.Build and checks it after frames or
 * Host.Seconds.
 */
using UnityEngine;
using Xunit;

/// <summary>The history scroll (J19) and its back button (J5).</summary>
public class HistoryTests : GameTest
{
    Transform cam, street, building;
    RectTransform strip;
    ScrollCam scroll;
    HistoryCamera his;

    /// <summary>The menu's services, then the history scene: the camera with ScrollCam and HistoryCamera, the UI
    /// strip with a text per language, the building on its street.</summary>
    void BuildHistory(float scrollDistance = 600)
    {
        // Loading the menu here is the first of the two "[scene] menu" log lines that the back
        // test counts.
        Start_menu.isLoaded = true;
        Scenes.RegisterServices("menu");
        Host.LoadScene("menu");
        Host.Build(() =>
        {
            strip = new GameObject("container").AddComponent<RectTransform>();
            strip.gameObject.AddComponent<CanvasGroup>();
            // One inactive child per SDK.Language name; after the build only the current
            // language's child is on, which is zh_hant in these tests.
            foreach (var lang in System.Enum.GetNames(typeof(SDK.Language))) Obj(lang, strip).SetActive(false);
            street = Obj("street").transform;
            building = Obj("building", street).transform;
            // With local x 541 on its street, the building sits inside the 538.8 to 542.8 camera
            // range that the building tests drag through.
            building.localPosition = new Vector3(541, 0, 5);
            var go = Obj("Main Camera");
            go.tag = "MainCamera";
            go.AddComponent<Camera>();
            cam = go.transform;
            // The camera starts away from zero, so the first test's check of x 0 shows that the
            // scroll resets it.
            cam.position = new Vector3(12, 0, -10);
            scroll = go.AddComponent<ScrollCam>();
            scroll.screenWidth = 3;
            scroll.scrollDistance = scrollDistance;
            scroll.container = strip;
            // At a rate of 100 the strip moves 100 UI units against each world unit of camera
            // travel: camera x 1 puts the strip at -100.
            scroll.UItoObjectRate = 100;
            his = go.AddComponent<HistoryCamera>();
            his.container = strip;
            his.building = building;
        });
    }

    /// <summary>The finger moves dx pixels a frame for this many frames (it is already down).</summary>
    static void Move(float dx, int frames)
    {
        // Each frame moves touch 0 on from its current position. Here 200 pixels of leftward
        // travel move the camera one unit right, so Move(-20, 10) takes x from 0 to 1.
        for (int i = 0; i < frames; i++) { Host.TouchMove(0, Input.GetTouch(0).position + new Vector2(dx, 0)); Host.Step(); }
    }
    static void Down() { Host.TouchDown(0, new Vector2(540, 960)); Host.Step(); }
    static void Up() { Host.TouchUp(0); Host.Step(); }

    [Fact]
    public void Drag_moves_camera_and_strip_release_flings_and_past_an_end_bounces_back()
    {
        BuildHistory();
        Assert.True(strip.Find("zh_hant").gameObject.activeSelf);
        Assert.False(strip.Find("en").gameObject.activeSelf);
        Assert.Equal(0f, cam.position.x);

        // Past the start: the drag is damped, the release bounces back and input waits meanwhile.
        Down(); Move(20, 10); Up();
        // Undamped, 200 pixels past the start would give -1, so this range requires damping.
        Assert.InRange(cam.position.x, -1f, -0.2f);
        // This drag comes while the bounce runs and must not pull the camera further out; after
        // 2.5 seconds both camera and strip settle at 0.
        Down(); Move(-60, 3); Up();
        Assert.True(cam.position.x < 0);
        Host.Seconds(2.5f);
        Assert.Equal(0f, cam.position.x, 4);
        Assert.Equal(0f, strip.anchoredPosition.x, 2);

        Down(); Move(-20, 10);
        Assert.Equal(1f, cam.position.x, 3);
        Assert.Equal(-100f, strip.anchoredPosition.x, 2);
        Up();
        // The release flings, so the camera coasts past 2 and the strip keeps -100 per unit; half
        // a second later nothing moves, so the fling has stopped.
        Host.Seconds(2.1f);
        float coasted = cam.position.x;
        Assert.True(coasted > 2f);
        Assert.Equal(-coasted * 100, strip.anchoredPosition.x, 1);
        Host.Seconds(0.5f);
        Assert.Equal(coasted, cam.position.x);
    }

    [Fact]
    public void Building_rides_with_the_camera_and_grows_between_538_8_and_542_8()
    {
        BuildHistory();
        // The camera starts 3 units short, so 600 pixels of drag land it on 540, inside the range.
        cam.position = new Vector3(537, 0, -10);
        Host.Step();
        Down(); Move(-20, 30);
        Assert.Equal(540f, cam.position.x, 2);
        Assert.Same(cam, building.parent);
        // At 540 the scale is 1.75. Ten more frames reach 541 and about 2.37, while the offset to
        // the camera stays fixed.
        Assert.Equal(1.75f, building.localScale.x, 2);
        float offset = building.position.x - cam.position.x;

        Move(-20, 10);
        Assert.Equal(offset, building.position.x - cam.position.x, 3);
        Assert.InRange(building.localScale.x, 2.37f, 2.38f);

        // Back across the start: the building returns to its street at its natural size.
        Move(20, 25);
        Assert.Same(street, building.parent);
        Assert.Equal(1f, building.localScale.x);
        Up();
    }

    [Fact]
    public void A_fling_past_the_end_is_stopped_and_bounced_back_to_the_end()
    {
        // With a scroll distance of 3, the 2.5-unit drag plus its fling overshoots the end, and
        // the bounce must settle exactly at 3 with the strip at -300.
        BuildHistory(3);
        Down(); Move(-20, 25); Up();
        Host.Seconds(3);
        Assert.Equal(3f, cam.position.x, 4);
        Assert.Equal(-300f, strip.anchoredPosition.x, 2);
    }

    [Fact]
    public void Past_the_far_end_the_building_waits_ahead_and_coming_back_it_rides_again()
    {
        BuildHistory();
        var ori = building.localPosition;
        cam.position = new Vector3(537, 0, -10);
        Host.Step();
        // 3100 pixels carry the camera from 537 to 552.5. The building waits 4 units ahead on its
        // street at scale 3.5.
        Down(); Move(-20, 155);
        Assert.Same(street, building.parent);
        Assert.Equal(ori + Vector3.right * 4, building.localPosition);
        Assert.Equal(3.5f, building.localScale.x);

        // 10 units back to 542.5 re-enter the range, so the building rides again; 21 more to 521.5
        // return it to its starting place.
        Move(20, 100);
        Assert.Same(cam, building.parent);
        Assert.InRange(building.localScale.x, 3.2f, 3.4f);
        Move(20, 210);
        Assert.Same(street, building.parent);
        Assert.Equal(ori, building.localPosition);
    }

    [Fact]
    public void Back_and_Escape_load_the_menu_once_at_30_fps()
    {
        BuildHistory();
        Assert.Equal(60, Application.targetFrameRate);
        var group = strip.GetComponent<CanvasGroup>();

        // Escape is read in the stepped frame and the click follows, yet only one load may result:
        // two menu lines in all, one from BuildHistory, and one " go back ".
        Host.KeyDown(KeyCode.Escape); Host.Step(); Host.KeyUp(KeyCode.Escape);
        his.BackButtonClicked();
        Assert.Equal(30, Application.targetFrameRate);
        Assert.False(scroll.enabled);
        Assert.False(group.interactable);
        Assert.Equal("menu_exit", BGMController.instance.GetComponent<AudioSource>().clip.name);
        Host.Seconds(0.5f);
        // Half a second in, the strip is mid-fade; by two seconds the menu has loaded.
        Assert.InRange(group.alpha, 0.2f, 0.8f);
        Host.Seconds(1.5f);
        Assert.Equal(2, LoggedCount("[scene] menu"));
        Assert.Equal(1, LoggedCount(" go back "));
    }
}

/// <summary>The helper scripts (J21): Zoom, ObjectFollow, TouchTrace.</summary>
public class HelperScriptTests : GameTest
{
    [Fact]
    public void Zoom_steps_z_by_pinch_within_its_limit_and_resets_on_release()
    {
        Zoom zoom = null;
        Host.Build(() =>
        {
            zoom = Obj("model").AddComponent<Zoom>();
            zoom.transform.position = new Vector3(0, 0, -10);
            zoom.zommMax = 1;
        });
        // Two fingers start 200 pixels apart, and each loop step widens the gap by 40.
        Host.TouchDown(0, new Vector2(400, 960)); Host.TouchDown(1, new Vector2(600, 960)); Host.Step();
        for (int i = 1; i <= 4; i++)
        {
            Host.TouchMove(0, new Vector2(400 - 20 * i, 960)); Host.TouchMove(1, new Vector2(600 + 20 * i, 960)); Host.Step();
            // The first widening leaves z at -10. Each later one adds 0.5 until the limit of 1
            // holds it, so i = 2 gives -9.5 and i = 4 stays at -9.
            Assert.Equal(-10f + Mathf.Min(0.5f * (i - 1), 1f), zoom.transform.position.z);
        }
        // After release scaleVal is 0, so a hand-reset z stays put with no leftover zoom
        // reapplied.
        Host.TouchUp(0); Host.TouchUp(1); Host.Frames(2);
        Assert.Equal(0f, zoom.scaleVal);
        zoom.transform.position = new Vector3(0, 0, -10);
        Host.Step();
        Assert.Equal(-10f, zoom.transform.position.z);
    }

    [Fact]
    public void Zoom_pinch_in_steps_back_to_minus_its_limit_and_small_moves_do_nothing()
    {
        Zoom zoom = null;
        Host.Build(() => { zoom = Obj("model").AddComponent<Zoom>(); zoom.zommMax = 1; });
        Host.TouchDown(0, new Vector2(300, 960)); Host.TouchDown(1, new Vector2(700, 960)); Host.Step();
        for (int i = 1; i <= 5; i++) { Host.TouchMove(0, new Vector2(300 + 20 * i, 960)); Host.TouchMove(1, new Vector2(700 - 20 * i, 960)); Host.Step(); }
        Assert.Equal(-1f, zoom.scaleVal);
        // A 2-pixel move of one finger is too small to change the zoom.
        Host.TouchMove(0, new Vector2(402, 960)); Host.Step();
        Assert.Equal(-1f, zoom.transform.position.z);
        Host.TouchUp(0); Host.TouchUp(1); Host.Frames(2);
    }

    [Fact]
    public void ObjectFollow_closes_on_its_target()
    {
        ObjectFollow follow = null;
        Host.Build(() =>
        {
            follow = Obj("camera").AddComponent<ObjectFollow>();
            follow.target = Obj("fan").transform;
            follow.target.position = new Vector3(10, 0, 0);
        });
        Host.Frames(2);
        // After two frames the follower has covered only part of the 10 units.
        Assert.InRange(follow.transform.position.x, 0.9f, 2f);
        Host.Seconds(2);
        Assert.Equal(10f, follow.transform.position.x, 1);
    }

    [Fact]
    public void ObjectFollow_in_real_time_keeps_following_while_the_game_is_paused()
    {
        ObjectFollow follow = null;
        Host.Build(() =>
        {
            follow = Obj("camera").AddComponent<ObjectFollow>();
            follow.ignoreGameTime = true;
            follow.target = Obj("fan").transform;
            follow.target.position = new Vector3(10, 0, 0);
        });
        // With time scale 0 game time stands still, so only real-time following can close the gap.
        Time.timeScale = 0;
        Host.Seconds(2);
        Assert.Equal(10f, follow.transform.position.x, 1);
    }

    [Fact]
    public void TouchTrace_line_follows_the_touch_and_a_new_touch_starts_a_new_line()
    {
        LineRenderer line = null;
        Host.Build(() =>
        {
            var cam = Obj("Main Camera");
            cam.tag = "MainCamera";
            cam.AddComponent<Camera>();
            line = Obj("trace").AddComponent<LineRenderer>();
            line.gameObject.AddComponent<Fan.TouchTrace>();
        });
        Host.TouchDown(0, new Vector2(540, 960)); Host.Step();
        Host.TouchMove(0, new Vector2(700, 960)); Host.Step();
        Host.Step();
        Host.TouchUp(0); Host.Step();
        // The four points come from the press, the move, a still frame and the release; the still
        // and release frames repeat the moved point, so points 1 and 3 match.
        Assert.Equal(4, line.positionCount);
        // The press at (540, 960) maps to x 0 and y 0 at depth 15.
        Assert.Equal(new Vector3(0, 0, 15), line.GetPosition(0));
        Assert.True(line.GetPosition(1).x > 0);
        Assert.Equal(line.GetPosition(1), line.GetPosition(3));
        Assert.Equal(Color.red, line.startColor);
        Assert.Equal(0.2f, line.endWidth);

        Host.TouchDown(0, new Vector2(540, 960)); Host.Step();
        Assert.Equal(1, line.positionCount);
    }

    [Fact]
    public void Smoke_rises_and_loops_SFan_spawns_twelve_and_the_delays_run_after_their_time()
    {
        Sprite_Smoke smoke = null; SFan row = null; GameObject prefab = null;
        Host.Build(() =>
        {
            smoke = Obj("smoke").AddComponent<UnityEngine.UI.Image>().gameObject.AddComponent<Sprite_Smoke>();
            smoke.startPos = Vector3.zero; smoke.endPos = new Vector3(0, 100, 0); smoke.time = 2;
            prefab = Obj("fan");
            row = Obj("row").AddComponent<SFan>();
            row.prefadObj = prefab;
        });
        var image = smoke.GetComponent<UnityEngine.UI.Image>();
        Host.Step();
        // With time 2 the smoke is near full alpha at 1 s and fading near the top at 1.9 s; by 2.1
        // s it has looped back near the start.
        Assert.InRange(image.color.a, 0f, 0.1f);
        Host.Seconds(1f);
        Assert.InRange(image.color.a, 0.9f, 1f);
        Host.Seconds(0.9f);
        Assert.InRange(smoke.transform.localPosition.y, 90f, 100f);
        Assert.InRange(image.color.a, 0f, 0.3f);
        Host.Seconds(0.2f);
        Assert.InRange(smoke.transform.localPosition.y, 0f, 20f);

        var copies = System.Linq.Enumerable.ToList(System.Linq.Enumerable.Where(Object.FindObjectsOfType<Transform>(), t => t.name == "fan(Clone)"));
        Assert.Equal(12, copies.Count);
        // Twelve clones are expected, with the twelfth found at x 11 × 28 = 308.
        Assert.Equal(11 * 28f, copies[11].localPosition.x);

        int ran = 0;
        row.StartCoroutine(Delay.run(() => ran++, 0.5f));
        row.StartCoroutine(DelayToInvoke.DelayToInvokeDo(() => ran += 10, 1f));
        // At 0.6 s only the 0.5 s delay has run (ran = 1); by 1.1 s the 1 s delay adds 10.
        Host.Seconds(0.6f);
        Assert.Equal(1, ran);
        Host.Seconds(0.5f);
        Assert.Equal(11, ran);
    }
}
