/*
 * Drives the fan-shapes hub and its parts with simulated touches, a key press, gravity and time,
 * then checks transforms, button states, scene changes and the saved status. Hub rebuilds the hub
 * scene's objects and wiring in code. RegisterHub registers that scene with its neighbours and
 * loads menu, then the hub. The DoubleTap, Pinch and Drag helpers feed Host input one frame at a
 * time. The fan's pose travels between scenes through the static Global.xz_fan_status_json, which
 * RegisterHub clears so each hub test starts from a closed fan. The spin, gyro and intro tests
 * build only the model or overlay they need.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using Xunit;

/// <summary>The shapes hub: fan burst (J6), spin and zoom (J7), intro overlay (J8), and the rules they rest on.</summary>
public class XingzhiTests : GameTest
{
    /// <summary>The fan model under its gyro seat, as the hub scene holds them.</summary>
    static XZRotate Model(out TZGyro seat)
    {
        var s = Obj("gyro");
        seat = s.AddComponent<TZGyro>();
        var rot = Obj("superFan", s.transform).AddComponent<XZRotate>();
        // The zoom range is the one the pinch test expects the scale to settle back into after
        // release.
        rot.zommMin = 0.8f;
        rot.zommMax = 1.2f;
        return rot;
    }

    static XZ_Intro Intro(Action onClick)
    {
        var intro = Obj("intro").AddComponent<XZ_Intro>();
        intro.bg = Obj("bg", intro.transform).AddComponent<Image>();
        // Raycasting starts off so the intro test can see the intro turn it on.
        intro.bg.raycastTarget = false;
        var texts = Obj("texts", intro.transform);
        texts.AddComponent<CanvasGroup>();
        foreach (var lang in Enum.GetNames(typeof(SDK.Language)))
            Obj(lang, texts.transform).AddComponent<CanvasGroup>().alpha = 0;
        intro.textContainer = texts.transform;
        intro.onClick.AddListener(() => onClick());
        return intro;
    }

    static readonly string[] HubScenes = { "menu", "xingzhi", "shantou", "shanGu", "shanMian", "shanding" };

    /// <summary>The hub scene: the seat (TZGyro) holding the fan model (XZRotate) with its ribs and the white fan,
    /// XZInteraction, and TZ_XZ_Menu with its four scene buttons wired as the scene holds them.</summary>
    static void Hub()
    {
        var xz = Obj("interaction").AddComponent<XZInteraction>();
        var seat = Obj("gyro");
        seat.AddComponent<TZGyro>();
        var fan = Obj("superFan", seat.transform);
        var rot = fan.AddComponent<XZRotate>();
        var bones = Obj("bones", fan.transform);
        // Five ribs stacked 0.1 apart in y and 10 degrees apart about z, each with a disabled
        // collider and a kinematic, gravity-free body, so they move only by script and collide
        // only once the burst enables their colliders.
        for (int i = 0; i < 5; i++)
        {
            var b = Obj("bone" + i, bones.transform);
            b.transform.localPosition = new Vector3(0, 0.1f * i, 0);
            b.transform.localEulerAngles = new Vector3(0, 0, 10 * i);
            b.AddComponent<BoxCollider>().enabled = false;
            var rb = b.AddComponent<Rigidbody>();
            rb.isKinematic = true;
            rb.useGravity = false;
        }
        var menu = Obj("menu").AddComponent<TZ_XZ_Menu>();
        menu.buttons = new Button[4];
        // Buttons start transparent and not interactable; the burst is expected to enable them and
        // fade them in.
        for (int i = 0; i < 4; i++)
        {
            var bt = Obj("button" + i, menu.transform).AddComponent<Button>();
            bt.targetGraphic = bt.gameObject.AddComponent<Image>();
            bt.image.color = new Color(1, 1, 1, 0);
            bt.interactable = false;
            menu.buttons[i] = bt;
        }
        menu.buttons[0].onClick.AddListener(menu.clickShanTou);
        menu.buttons[1].onClick.AddListener(menu.clickShanGu);
        menu.buttons[2].onClick.AddListener(menu.clickShanMian);
        menu.buttons[3].onClick.AddListener(menu.clickShanDing);
        menu.interaction = xz;
        menu.objRotate = rot;
        xz.superFanBoneObj = bones;
        xz.whiteFanObj = Obj("whiteFan", fan.transform);
        xz.superFanTransform = fan.transform;
        xz.gyroTran = seat.transform;
        xz.menu = menu;
        xz.bomb_audio = new AudioClip { name = "bomb" };
        xz.reset_audio = new AudioClip { name = "reset" };
    }

    static void RegisterHub()
    {
        Start_menu.isLoaded = true;
        // The saved pose is static, so it is cleared before loading to keep an earlier test's pose
        // from coming back.
        Global.xz_fan_status_json = string.Empty;
        Host.RegisterScene("menu", () => { Scenes.Loading(HubScenes); Scenes.Sound(); });
        Host.RegisterScene("loading", () => { });
        Host.RegisterScene("xingzhi", Hub);
        // Skip(2) leaves the four part scenes, registered empty because only the switch into them
        // is checked.
        foreach (var s in HubScenes.Skip(2)) Host.RegisterScene(s, () => { });
        Host.LoadScene("menu");
        Host.LoadScene("xingzhi");
        // One Step after the loads so the hub has run a frame before any input arrives.
        Host.Step();
    }

    static Transform Rib(int i) => GameObject.Find("bones").transform.GetChild(i);
    static TZ_XZ_Menu Menu => Object.FindObjectOfType<TZ_XZ_Menu>();
    /// <summary>
    /// Rib z values are rounded to three decimals so they compare exactly with Burst or with an
    /// array of zeros.
    /// </summary>
    static float[] RibZ => Enumerable.Range(0, 5).Select(i => (float)Math.Round(Rib(i).localPosition.z, 3)).ToArray();
    /// <summary>
    /// Expected z offsets of ribs 0 to 4 once the burst has finished.
    /// </summary>
    static readonly float[] Burst = { -0.5f, -4, -3, -2, -5 };

    /// <summary>
    /// Two taps at the screen centre with no Step between them form the double tap.
    /// </summary>
    static void DoubleTap() { Host.Tap(new Vector2(540, 960)); Host.Tap(new Vector2(540, 960)); }

    static void Pinch(int step)
    {
        Host.TouchDown(0, new Vector2(340, 960)); Host.TouchDown(1, new Vector2(740, 960)); Host.Step();
        // Each finger moves step pixels a frame for five frames, so the 400-pixel gap changes by 2
        // × 5 × step: step 20 closes it to 200, a pinch in, and step -20 widens it to 600.
        for (int i = 1; i <= 5; i++) { Host.TouchMove(0, new Vector2(340 + step * i, 960)); Host.TouchMove(1, new Vector2(740 - step * i, 960)); Host.Step(); }
        Host.TouchUp(0); Host.TouchUp(1); Host.Step();
    }

    static void Drag(int finger, Vector2 from, Vector2 step, int frames)
    {
        // Moves a finger that is already down; frame i puts it at from + i × step, with one Step
        // per move.
        for (int i = 1; i <= frames; i++) { Host.TouchMove(finger, from + step * i); Host.Step(); }
    }

    [Fact]
    public void J6_double_tap_bursts_the_fan_a_hub_button_saves_the_pose_and_a_new_hub_restores_it()
    {
        RegisterHub();
        DoubleTap();
        // The buttons are still off 0.9 s after the double tap and on by 1.1 s.
        Host.Seconds(0.9f);
        Assert.False(Menu.buttons[0].interactable);
        Host.Seconds(0.2f);
        Assert.All(Menu.buttons, b => Assert.True(b.interactable));
        Host.Seconds(1f);
        // After 2.1 s in all the burst is complete: ribs at their offsets, colliders on, the white
        // fan turned and the seat moved.
        Assert.Equal(Burst, RibZ);
        Assert.True(Rib(2).GetComponent<BoxCollider>().enabled);
        Assert.True(Quaternion.Angle(Quaternion.Euler(34.85f, 6.67f, 12.72f), GameObject.Find("whiteFan").transform.rotation) < 0.1f);
        Assert.Equal(new Vector3(0.18f, -4.56f, -13.96f), GameObject.Find("gyro").transform.position);
        Assert.All(Menu.buttons, b => Assert.Equal(1f, b.image.color.a, 3));

        DoubleTap();
        Host.Seconds(0.6f);
        // A second double tap closes the fan within 0.6 s: z back to zero, rib 3 back at its built
        // y of 0.3 and the seat at the origin.
        Assert.Equal(new float[5], RibZ);
        Assert.Equal(new Vector3(0, 0.3f, 0), Rib(3).localPosition);
        Assert.False(Rib(2).GetComponent<BoxCollider>().enabled);
        Assert.Equal(Vector3.zero, GameObject.Find("gyro").transform.position);

        DoubleTap();
        Host.Seconds(2f);
        // Pinching in on the burst fan closes it, like a double tap.
        Pinch(20);
        Host.Seconds(0.6f);
        Assert.Equal(new float[5], RibZ);

        DoubleTap();
        Host.Seconds(2f);
        // The C key logs the status JSON, which contains "status_key":true while the fan is burst.
        Host.KeyDown(KeyCode.C); Host.Step(); Host.KeyUp(KeyCode.C);
        Assert.True(Logged("\"status_key\":true"));
        // Leaving through a button stores the pose, so the rebuilt hub comes back burst with its
        // buttons already interactable.
        Menu.buttons[3].onClick.Invoke();
        Host.Seconds(1.5f);
        Assert.Equal("shanding", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);

        Host.LoadScene("xingzhi");
        Host.Step();
        Assert.Equal(Burst, RibZ);
        Assert.True(Rib(2).GetComponent<BoxCollider>().enabled);
        Assert.All(Menu.buttons, b => Assert.True(b.interactable));

        // Going back to the menu resets the stored status to an empty string.
        Menu.clickBackToMenu();
        Host.Seconds(1.5f);
        Assert.Equal("menu", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.Equal("", Global.xz_fan_status_json);
    }

    [Fact]
    public void Pinch_out_leaves_the_fan_burst_and_a_saved_closed_pose_restores_closed_with_the_buttons_shown()
    {
        RegisterHub();
        DoubleTap();
        Host.Seconds(2f);
        // Pinching out instead leaves the ribs burst.
        Pinch(-20);
        Host.Seconds(0.6f);
        Assert.Equal(Burst, RibZ);

        DoubleTap();
        Host.Seconds(0.6f);
        Menu.buttons[1].onClick.Invoke();
        Host.Seconds(1.5f);
        Assert.Equal("shanGu", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        // The pose was closed when the scene was left, so the rebuilt hub restores it closed, yet
        // the buttons are interactable at once and a double tap still bursts the fan.
        Host.LoadScene("xingzhi");
        Host.Step();
        Assert.Equal(new float[5], RibZ);
        Assert.False(Rib(2).GetComponent<BoxCollider>().enabled);
        Assert.All(Menu.buttons, b => Assert.True(b.interactable));
        DoubleTap();
        Host.Seconds(2f);
        Assert.Equal(Burst, RibZ);
    }

    [Fact]
    public void J7_one_finger_spins_with_momentum_two_fingers_scale_back_into_range_and_the_seat_follows_gravity()
    {
        XZRotate fan = null; TZGyro seat = null;
        // Only the model and its seat are built; the Step lets them run a frame before the first
        // touch.
        Host.Build(() => fan = Model(out seat));
        Host.Step();

        var start = fan.transform.rotation;
        Host.TouchDown(0, new Vector2(540, 960)); Host.Step();
        // Ten frames of 20 pixels each turn the fan by more than 5 degrees while it is held.
        Drag(0, new Vector2(540, 960), new Vector2(20, 0), 10);
        Assert.True(Quaternion.Angle(start, fan.transform.rotation) > 5);
        Host.TouchUp(0); Host.Frames(2);
        var released = fan.transform.rotation;
        // After release it keeps turning for half a second, then after 8 s it is at rest and stays
        // unchanged over 3 frames.
        Host.Seconds(0.5f);
        Assert.True(Quaternion.Angle(released, fan.transform.rotation) > 5);
        Host.Seconds(8f);
        var rest = fan.transform.rotation;
        Host.Frames(3);
        Assert.Equal(rest, fan.transform.rotation);

        Host.TouchDown(0, new Vector2(440, 960)); Host.TouchDown(1, new Vector2(640, 960)); Host.Step();
        for (int i = 1; i <= 10; i++)
        {
            // The fingers spread from 200 to 800 pixels apart, taking the scale past 1.5 while
            // held; released, it settles to zommMax 1.2 within 0.6 s.
            Host.TouchMove(0, new Vector2(440 - 30 * i, 960)); Host.TouchMove(1, new Vector2(640 + 30 * i, 960)); Host.Step();
        }
        Assert.True(fan.transform.localScale.x > 1.5f);
        Host.TouchUp(0); Host.TouchUp(1); Host.Step();
        Host.Seconds(0.6f);
        Assert.Equal(1.2f, fan.transform.localScale.x, 3);

        // The first tilt beyond 5 degrees sets the reference; the seat then follows the change from it.
        Host.SetGravity(new Vector3(0.1f, -0.95f, -0.3f)); Host.Frames(3);
        Host.SetGravity(new Vector3(0.3f, -0.9f, -0.3f)); Host.Seconds(1f);
        var e = seat.transform.eulerAngles;
        // Compared to whole degrees only.
        Assert.Equal(6.8f, e.x, 0);
        Assert.Equal(348.1f, e.y, 0);

        // Touched, the seat is detached and stays.
        var held = seat.transform.rotation;
        // Touching the screen detaches the seat, so a later change of gravity leaves its rotation
        // unchanged.
        Host.TouchDown(0, new Vector2(540, 960)); Host.Step();
        Host.SetGravity(new Vector3(-0.3f, -0.9f, -0.3f)); Host.Seconds(0.5f);
        Assert.Equal(held, seat.transform.rotation);
    }

    [Fact]
    public void J8_intro_fades_the_language_text_in_and_a_press_then_release_dismisses_it_once()
    {
        int clicks = 0; XZ_Intro intro = null; XZRotate model = null;
        // As the hub scene wires it, the intro's onClick runs the model's showAnimation.
        Host.Build(() =>
        {
            model = Model(out _);
            model.startAngle = new Vector3(0, 70, 0);
            intro = Intro(() => { clicks++; model.showAnimation(); });
        });
        var text = intro.textContainer.Find("zh_hant").GetComponent<CanvasGroup>();
        // The intro turns raycasting on at start, so its background catches the touch.
        Assert.True(intro.bg.raycastTarget);
        Host.Seconds(0.6f);
        Assert.Equal(1f, text.alpha, 3);
        Assert.Equal(0f, intro.textContainer.Find("en").GetComponent<CanvasGroup>().alpha);

        // A press alone does not click. The release clicks once, and then the intro disables
        // itself, turns raycasting off and fades the background and the texts to zero within 0.6
        // s.
        Host.TouchDown(0, new Vector2(540, 960)); Host.Step();
        Assert.Equal(0, clicks);
        Host.TouchUp(0); Host.Step();
        Assert.Equal(1, clicks);
        Assert.False(intro.bg.raycastTarget);
        Assert.False(intro.enabled);
        Host.Seconds(0.6f);
        Assert.Equal(0f, intro.bg.color.a, 3);
        Assert.Equal(0f, intro.textContainer.GetComponent<CanvasGroup>().alpha, 3);
        // The model turns in from 70 degrees at 35 degrees a second: at rest after 2 s.
        Assert.True(Quaternion.Angle(model.transform.rotation, Quaternion.identity) > 5);
        Host.Seconds(1.5f);
        Assert.True(Quaternion.Angle(model.transform.rotation, Quaternion.identity) < 0.01f);
        Assert.Equal(Vector3.one, model.transform.localScale);

        // Once disabled, the intro ignores further taps.
        Host.Tap(new Vector2(540, 960));
        Assert.Equal(1, clicks);
    }

    [Fact]
    public void Intro_ignores_the_release_of_a_touch_that_began_before_it()
    {
        int clicks = 0;
        // The finger goes down before the intro exists, so its release after the build must not
        // count as a click.
        Host.TouchDown(0, new Vector2(540, 960)); Host.Step();
        Host.Build(() => Intro(() => clicks++));
        Host.Step();
        Host.TouchUp(0); Host.Frames(2);
        Assert.Equal(0, clicks);
    }

    [Fact]
    public void Gyro_turns_by_a_fifth_of_the_tilt_within_ten_degrees_and_TZGyro_ignores_small_tilts()
    {
        Gyro gyro = null; TZGyro seat = null;
        Host.Build(() => { gyro = Obj("g").AddComponent<Gyro>(); Model(out seat); });
        Host.Step();
        // A 20-degree tilt turns the Gyro object by a fifth: 4 degrees in x and -4, read as 356,
        // in y. At 60 degrees a fifth would be 12, so it stops at the 10-degree limit, 350 in y.
        Host.SetGravity(new Vector3(Mathf.Sin(20 * Mathf.Deg2Rad), -Mathf.Cos(20 * Mathf.Deg2Rad), 0)); Host.Step();
        Assert.Equal(4f, gyro.transform.eulerAngles.x, 2);
        Assert.Equal(356f, gyro.transform.eulerAngles.y, 2);
        Host.SetGravity(new Vector3(Mathf.Sin(60 * Mathf.Deg2Rad), -Mathf.Cos(60 * Mathf.Deg2Rad), 0)); Host.Step();
        Assert.Equal(10f, gyro.transform.eulerAngles.x, 2);
        Assert.Equal(350f, gyro.transform.eulerAngles.y, 2);

        // After a touch the seat re-attaches with the device's pose as reference: a 3-degree tilt stays under
        // the 5-degree gate.
        Host.SetGravity(new Vector3(0.1f, -0.95f, -0.3f)); Host.Frames(3);
        Host.SetGravity(new Vector3(0.3f, -0.9f, -0.3f)); Host.Seconds(1f);
        // The Step after the tap lets the seat attach again before the next small tilt is applied.
        Host.Tap(new Vector2(540, 960)); Host.Step();
        var turned = seat.transform.rotation;
        Host.SetGravity(new Vector3(0.35f, -0.9f, -0.3f)); Host.Seconds(1f);
        Assert.Equal(turned, seat.transform.rotation);
    }
}
