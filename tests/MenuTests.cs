/*
 * Boots the app into the menu carousel and checks page changes, item animations, sounds and scene
 * loads through Host input and logged lines. Boot sets private statics by reflection, registers
 * the menu scene and runs Scenes.Boot. It then returns the camera script, whose items hold the
 * fan, box, rock and shelf at indices 0 to 3. Pages are 20 units apart, so CamX tells the page.
 * Parked neighbours are turned: a model to 140 or 230 degrees, the fan item itself to 30 or 330.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>The start and the menu carousel (J1, J3, J4) and the rules of the menu items.</summary>
public class MenuTests : GameTest
{
    static readonly Vector2 Centre = new Vector2(540, 960);

    /// <summary>
    /// Static fields keep their values between tests in one process, so Boot sets them each time.
    /// The non-public static flags reach fields that a plain GetField lookup would miss.
    /// </summary>
    static void SetStatic<T>(string field, object value) =>
        typeof(T).GetField(field, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, value);

    /// <summary>Boots into the menu with the app's statics as given and returns its camera script.</summary>
    static Menu_Camera Boot(int entered = 0, bool fanFirst = false)
    {
        Start_menu.isLoaded = false;
        SetStatic<Menu_Camera>("enteredIndex", entered);
        // enteredIndex picks the starting page, so 2 centres the rock; fanFirst true gives the
        // fan's intro, as in J1.
        SetStatic<Menu_Fan>("isFirst", fanFirst);
        MenuScene.Register();
        Host.Build(Scenes.Boot);
        // Two frames let the scene load and its scripts start before the camera script is looked
        // up.
        Host.Frames(2);
        return Object.FindObjectOfType<Menu_Camera>();
    }

    /// <summary>
    /// An item's first child holds its model, whose y rotation shows how the item is parked.
    /// </summary>
    static Transform Model(AMenuItem item) => item.transform.GetChild(0);
    static float CamX() => Camera.main.transform.position.x;

    [Fact]
    public void J1_boot_opens_the_menu_with_the_fan_intro()
    {
        var cam = Boot(fanFirst: true);
        var fan = (Menu_Fan)cam.items[0];
        var cache = Model(fan).GetChild(0).GetComponent<MegaPointCache>();
        Assert.Equal("menu", SceneManager.GetActiveScene().name);
        Assert.NotNull(LoadingScene.instance);
        Assert.NotNull(BGMController.instance);

        Host.Seconds(0.5f);
        // Half a second in, the fan is still travelling in and cannot be tapped. By 1.7 s its
        // collider, particle and sound are on, and by 2.2 s it rests at z 0, floating.
        Assert.InRange(fan.transform.localPosition.z, 0.5f, 7.5f);
        Assert.False(fan.GetComponent<BoxCollider>().enabled);
        Host.Seconds(1.2f);
        Assert.True(fan.GetComponent<BoxCollider>().enabled);
        Assert.True(fan.openParticle.isPlaying);
        Assert.True(Logged("sound effect open_fan"));
        Host.Seconds(0.5f);
        Assert.Equal(0f, fan.transform.localPosition.z, 3);
        Assert.True(fan.GetComponent<Menu_Floating>().enabled);
        Assert.InRange(cache.time, 0.6f, 1f);
        // The neighbours are parked turned to their sides.
        Assert.Equal(140f, Model(cam.items[1]).localEulerAngles.y, 1);
        Assert.Equal(230f, Model(cam.items[3]).localEulerAngles.y, 1);
    }

    [Fact]
    public void J3_swipes_and_flicks_change_the_page_and_a_tap_loads_the_item_scene()
    {
        var cam = Boot();
        var box = (Menu_FanBox)cam.items[1];
        Host.Seconds(0.5f);

        // A slow swipe to the right from page 0 wraps to the last item, one interval to the left.
        Host.Swipe(new Vector2(200, 960), new Vector2(900, 960), 1f);
        Host.Seconds(0.5f);
        // From page 0 a rightward swipe wraps to item 3, one page left at -20, and the fan, now to
        // the camera's right, turns to 330.
        Assert.Equal(-20f, CamX(), 2);
        Assert.Equal(1, LoggedCount("sound effect swipe"));
        Assert.Equal(330f, cam.items[0].transform.localEulerAngles.y, 1);

        // A quick short flick to the left comes back to page 0.
        Host.Swipe(new Vector2(700, 960), new Vector2(500, 960), 0.1f);
        Host.Seconds(0.5f);
        Assert.Equal(0f, CamX(), 2);

        // A wide swipe to the left: the box enters from the right once the camera starts, and its
        // neighbours are parked when it arrives.
        Host.Swipe(new Vector2(950, 960), new Vector2(250, 960), 1f);
        // Three swipe sounds mean one per swipe. Mid-move the fan is still unturned, and it
        // reaches 30 only when the camera arrives at 20.
        Assert.Equal(3, LoggedCount("sound effect swipe"));
        Assert.InRange(CamX(), 0.1f, 19.9f);
        Assert.Equal(0f, cam.items[0].transform.localEulerAngles.y, 1);
        Host.Seconds(0.4f);
        Assert.Equal(20f, CamX(), 2);
        Assert.Equal(30f, cam.items[0].transform.localEulerAngles.y, 1);
        Host.Seconds(2f);
        // Two seconds on, the box stands open, with the lid at 1.9 and the base at 2.44.
        Assert.Equal(1.9f, box.upper.localPosition.z, 3);
        Assert.Equal(2.44f, box.lower.localPosition.z, 3);

        // A tap on the centred box: enter sound, loading move, the setting image fades, its scene loads.
        Host.Tap(Centre);
        Host.Seconds(0.5f);
        Assert.True(Logged("sound effect menu_enter"));
        Assert.True(Logged("go loading"));
        Host.Seconds(0.9f);
        Assert.Equal(0f, cam.settingImg.color.a, 2);
        // By 1.4 s the setting image has faded and the camera is at (20, 2.5, -9) before the box;
        // by 2.4 s gongyi is active.
        Assert.True((cam.transform.localPosition - new Vector3(20, 2.5f, -9)).magnitude < 0.01f);
        Host.Seconds(1f);
        Assert.Equal("gongyi", SceneManager.GetActiveScene().name);

        // The menu opened again starts on the box, opened.
        SceneManager.LoadScene("menu");
        Host.Frames(2);
        cam = Object.FindObjectOfType<Menu_Camera>();
        Assert.Equal(20f, CamX(), 2);
        Assert.Equal(1.9f, ((Menu_FanBox)cam.items[1]).upper.localPosition.z, 3);
    }

    [Fact]
    public void J4_the_setting_button_shows_the_native_menu()
    {
        var cam = Boot();
        // Invoking onClick runs the button's listeners directly, without a touch.
        cam.settingImg.GetComponent<Button>().onClick.Invoke();
        Assert.True(Logged("editor show menu"));
    }

    [Fact]
    public void Taps_are_ignored_once_loading_and_escape_quits()
    {
        Boot();
        Host.Seconds(0.5f);
        Host.Tap(Centre);
        Host.Seconds(0.5f);
        // This second tap lands half a second into loading and must change nothing: one enter
        // sound and one load of xingzhi, the fan's scene.
        Host.Tap(Centre);
        Host.Seconds(3f);
        Assert.Equal(1, LoggedCount("sound effect menu_enter"));
        Assert.Equal(1, LoggedCount("[scene] xingzhi"));

        SceneManager.LoadScene("menu");
        Host.Step();
        Host.KeyDown(KeyCode.Escape); Host.Step();
        Assert.True(Logged("escape"));
        // Escape in the menu logs escape and calls quit exactly once.
        Assert.Equal(1, Application.quitCount);
    }

    [Fact]
    public void Fan_intro_plays_once_then_init_snaps_open_enter_opens_and_breathes_leave_closes()
    {
        // entered 1 centres the box, so the fan starts parked, closed, to its left.
        var cam = Boot(entered: 1);
        var fan = (Menu_Fan)cam.items[0];
        var cache = Model(fan).GetChild(1).GetComponent<MegaPointCache>();
        // Parked closed to the left of the box.
        Assert.Equal(0f, cache.time);
        Assert.Equal(30f, fan.transform.localEulerAngles.y, 1);

        fan.Enter(Menu_Camera.Direction.left);
        fan.Loading();
        // Calling Loading straight after Enter logs no "go loading".
        Assert.False(Logged("go loading"));
        Host.Seconds(0.5f);
        Assert.Equal(0f, fan.transform.localEulerAngles.y, 1);
        Assert.True(Logged("sound effect open_fan"));
        Host.Seconds(1.1f);
        // At 1.6 s the point cache has played near its open end and floating has begun. After that
        // it breathes: 0.5 to 0.52 at 3.5 s, 0.58 to 0.6 at 5.5 s.
        Assert.InRange(cache.time, 0.9f, 1f);
        Assert.True(fan.GetComponent<Menu_Floating>().enabled);
        Host.Seconds(1.9f);
        Assert.InRange(cache.time, 0.5f, 0.52f);
        Host.Seconds(2f);
        Assert.InRange(cache.time, 0.58f, 0.6f);

        // Leave closes the cache to 0, stops the particle and the floating, and parks the fan
        // right at 330.
        fan.Leave(Menu_Camera.Direction.right);
        Host.Seconds(1f);
        Assert.Equal(0f, cache.time);
        Assert.False(fan.openParticle.isPlaying);
        Assert.False(fan.GetComponent<Menu_Floating>().enabled);
        Assert.Equal(330f, fan.transform.localEulerAngles.y, 1);

        // With the intro played, a menu on the fan snaps it open at once.
        SetStatic<Menu_Camera>("enteredIndex", 0);
        SceneManager.LoadScene("menu");
        Host.Frames(2);
        fan = (Menu_Fan)Object.FindObjectOfType<Menu_Camera>().items[0];
        Assert.True((fan.transform.localPosition - Vector3.zero).magnitude < 0.01f);
        Assert.InRange(Model(fan).GetChild(1).GetComponent<MegaPointCache>().time, 0.95f, 1f);
        fan.Loading();
        Host.Seconds(1f);
        // From open, Loading brings the cache to 0.5 within a second.
        Assert.Equal(0.5f, Model(fan).GetChild(1).GetComponent<MegaPointCache>().time, 2);
    }

    [Fact]
    public void FanBox_opens_lid_then_base_and_leave_closes_it()
    {
        var cam = Boot();
        var box = (Menu_FanBox)cam.items[1];
        Assert.Equal(0f, box.upper.localPosition.z);

        box.Enter(Menu_Camera.Direction.left);
        // Entering from the left turns the model to 230 at once. By 0.7 s the lid is rising while
        // the base is still shut; by 2 s the model reaches 195 with both open.
        Assert.Equal(230f, Model(box).localEulerAngles.y, 1);
        Host.Seconds(0.7f);
        Assert.True(Logged("sound effect open_box"));
        Assert.True(box.upper.localPosition.z > 0);
        Assert.Equal(0f, box.lower.localPosition.z);
        Host.Seconds(1.3f);
        Assert.Equal(195f, Model(box).localEulerAngles.y, 1);
        Assert.Equal(1.9f, box.upper.localPosition.z, 3);
        Assert.Equal(2.44f, box.lower.localPosition.z, 3);

        box.Leave(Menu_Camera.Direction.right);
        // Leave resets at once: model 140, with lid and base at 0. Loading then turns the model to
        // 190 within a second.
        Assert.Equal(140f, Model(box).localEulerAngles.y, 1);
        Assert.Equal(0f, box.upper.localPosition.z);
        Assert.Equal(0f, box.lower.localPosition.z);
        box.Loading();
        Host.Seconds(1f);
        Assert.Equal(190f, Model(box).localEulerAngles.y, 1);
    }

    [Fact]
    public void Rock_plays_its_clip_stands_the_figures_and_spins_the_stones_until_it_leaves()
    {
        var cam = Boot(entered: 2);
        var rock = (Menu_Rock)cam.items[2];
        var anim = Model(rock).GetComponent<Animation>();
        var stone = rock.stoneTr.GetChild(0);
        // With the rock centred, its figures already stand at 71.5 on x and 40 on y, and the
        // stones change y each frame.
        Assert.Equal(71.5f, rock.manArr[1].localEulerAngles.x, 1);
        Assert.Equal(40f, rock.manArr[1].localEulerAngles.y, 1);
        var y = stone.localEulerAngles.y;
        Host.Frames(3);
        Assert.NotEqual(y, stone.localEulerAngles.y);

        // Leave lays the figures flat, sets occlusion to 0 and freezes the stones, so y is
        // unchanged over three frames.
        rock.Leave(Menu_Camera.Direction.left);
        Assert.Equal(0f, rock.manArr[1].localEulerAngles.x, 1);
        Assert.Equal(0f, rock.rockMat.GetFloat("_OcclusionStrength"));
        y = stone.localEulerAngles.y;
        Host.Frames(3);
        Assert.Equal(y, stone.localEulerAngles.y);

        rock.Enter(Menu_Camera.Direction.right);
        Host.Seconds(1f);
        Assert.True(anim.isPlaying);
        Assert.True(Logged("sound effect merge"));
        // Within a second of Enter the clip plays, merge sounds and occlusion reaches 0.7, with
        // the figures still flat; by 4 s they stand and the stones spin.
        Assert.Equal(0.7f, rock.rockMat.GetFloat("_OcclusionStrength"), 3);
        Assert.Equal(0f, rock.manArr[1].localEulerAngles.x, 1);
        Host.Seconds(3f);
        Assert.Equal(71.5f, rock.manArr[1].localEulerAngles.x, 1);
        Assert.NotEqual(y, stone.localEulerAngles.y);

        rock.Leave(Menu_Camera.Direction.right);
        // Leave stops the clip and parks the model at 140.
        Assert.False(anim.isPlaying);
        Assert.Equal(140f, Model(rock).localEulerAngles.y, 1);
    }

    [Fact]
    public void Shelf_fans_start_lowered_and_rise_staggered_then_bob()
    {
        var cam = Boot();
        var shelf = (Menu_Shelf)cam.items[3];
        var first = shelf.fanTr.GetChild(0);
        var last = shelf.fanTr.GetChild(3);
        Assert.Equal(-0.5f, first.localPosition.y);

        shelf.Enter(Menu_Camera.Direction.left);
        Host.Seconds(0.9f);
        // Staggered rise: at 0.9 s the first fan is above the last. By 1.5 s the last reaches 0.4
        // and the row bobs.
        Assert.True(first.localPosition.y > last.localPosition.y);
        Assert.True(Logged("sound effect shelf_fans"));
        Host.Seconds(0.6f);
        Assert.Equal(0.4f, last.localPosition.y, 3);
        Assert.True(shelf.fanTr.GetComponent<Menu_Floating>().enabled);

        shelf.Leave(Menu_Camera.Direction.right);
        // Leave lowers the fans to -0.5 at once and stops the bob.
        Assert.Equal(-0.5f, first.localPosition.y);
        Assert.False(shelf.fanTr.GetComponent<Menu_Floating>().enabled);
        Assert.Equal(140f, Model(shelf).localEulerAngles.y, 1);
    }

    [Fact]
    public void Floating_and_rotating_bob_around_their_base_and_restore_it()
    {
        Menu_Floating f = null; Menu_Rotating r = null;
        Host.Build(() =>
        {
            f = Obj("f").AddComponent<Menu_Floating>();
            f.transform.localPosition = new Vector3(0, 2, 0);
            f.backward = true;
            r = Obj("r").AddComponent<Menu_Rotating>();
            r.transform.localEulerAngles = new Vector3(0, 0, 10);
            r.amplitude = 5;
        });
        Host.Seconds(Mathf.PI / 2);
        // At π/2 seconds the checks expect a full swing: backward takes y from 2 down to 1, and
        // amplitude 5 takes z from 10 to 15.
        Assert.Equal(1f, f.transform.localPosition.y, 1);
        Assert.Equal(15f, r.transform.localEulerAngles.z, 0);
        // Disabling each script restores the base it moved around, 2 and 10.
        f.enabled = false; r.enabled = false;
        Assert.Equal(2f, f.transform.localPosition.y);
        Assert.Equal(10f, r.transform.localEulerAngles.z, 3);
    }
}
