/*
 * Builds the fan heads scene by hand inside the GameTest host and drives it with simulated taps,
 * swipes, touches and button clicks, then checks positions, alphas and enabled flags. Scene wires
 * a camera with SD_CamController and StuckCamController, three heads, the horn group, the plum
 * branch and the UI, and returns the controller. Load registers builders for four scene names and
 * loads menu and then shanding, so the heads scene is built through the host's scene loading.
 * Every test starts from Load and depends on the order of its timed steps: each assertion reads
 * state that the Seconds or Frames call before it let the scene reach.
 */
using System.Linq;
using HedgehogTeam.EasyTouch;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>The fan heads scene (J9) and the rules it rests on.</summary>
public class ShandingTests : GameTest
{
    /// <summary>
    /// World X spacing between pages, given to both the pager and the controller, so page n sits at
    /// X n * 20; page 5, for example, is at X 100, which the paging asserts compare against.
    /// </summary>
    const float Interval = 20;

    /// <summary>The heads scene: the camera (SD_CamController, StuckCamController wired as the scene holds it),
    /// a head on screens 0, 2 and 5 (Shanding, LetsRotate, SD_SelfRotate, QuickTap wired to dingTapped), the
    /// horn group with its rocks (DashRock), the plum branch (MeihuaOpen, seven SpriteAnimation flowers) and the UI.</summary>
    static SD_CamController Scene()
    {
        var camGo = Obj("Main Camera");
        camGo.tag = "MainCamera";
        camGo.AddComponent<Camera>();
        var cam = camGo.AddComponent<SD_CamController>();
        var pager = camGo.AddComponent<Fan.StuckCamController>();
        pager.isEven = true;
        pager.interval = Interval;
        // Six slots, one for each page from 0 to 5 that the tests page through.
        pager.cameraPosArr = new float[6];
        // These three listeners are the only link this scene sets up between the pager's events
        // and the camera controller.
        pager.onCamMove.AddListener(cam.OnCamMove);
        pager.onCamCome.AddListener(cam.OnCamCome);
        pager.onCamWillChange.AddListener(cam.OnCamWillChange);
        cam.screenInterval = Interval;
        cam.dingScreenArr = new[] { 0, 2, 5 };
        // One head per entry of dingScreenArr, in the same order, so dingArr[i] is the head on
        // screen dingScreenArr[i]; dingArr[2], for example, is the head on screen 5.
        cam.dingArr = cam.dingScreenArr.Select(s =>
        {
            var holder = Obj("holder" + s);
            // Each holder sits at its page's X; screen 2, for example, is at X 40.
            holder.transform.position = new Vector3(s * Interval, 0, -15);
            var head = Obj("ding" + s, holder.transform);
            // Head 0 starts farther out, at local Z 30, and the others at 10; the first test
            // expects head 0 at Z 10 after 1.1 s.
            head.transform.localPosition = new Vector3(0, 0, s == 0 ? 30 : 10);
            head.AddComponent<BoxCollider>().size = new Vector3(3, 3, 3);
            head.AddComponent<LetsRotate>().enabled = false;
            // Self-rotation starts on for heads 2 and 5 and off for head 0, yet the first test
            // still expects head 0 to keep turning after its intro.
            head.AddComponent<SD_SelfRotate>().enabled = s != 0;
            // A tap on the head's collider goes to dingTapped; the tests reach it with Host.Tap at
            // the screen centre.
            head.AddComponent<QuickTap>().onTap.AddListener(cam.dingTapped);
            var ding = head.AddComponent<Shanding>();
            // Shanding starts disabled; the close-up test expects it enabled once the head is
            // tapped.
            ding.enabled = false;
            return ding;
        }).ToArray();

        var horns = Obj("niujiaoGroup");
        horns.transform.position = new Vector3(0, -4, -5);
        var rock = horns.AddComponent<DashRock>();
        var tagged = Obj("niujiao", horns.transform);
        // The tagged object has no collider of its own; the collider is on its child horn, which
        // the tests touch.
        tagged.tag = "NiuJiao";
        tagged.transform.localPosition = new Vector3(3, 0, 0);
        Obj("horn", tagged.transform).AddComponent<BoxCollider>();
        rock.platform = Obj("platform", horns.transform).transform;
        rock.platform.gameObject.AddComponent<BoxCollider>().size = new Vector3(10, 0.2f, 2);
        rock.rockTarget = Obj("target", horns.transform).transform;
        rock.rockTarget.localPosition = new Vector3(0, 1, 0);
        // Both rocks start inactive (see Rock); the horn test expects them shown on touch and
        // hidden again 0.5 s later.
        rock.dashRock = Rock("dashRock", horns.transform);
        rock.cubeRock = Rock("cubeRock", horns.transform);
        cam.niuJiaoGroup = horns.transform;

        var branch = Obj("meihua");
        // The branch sits on page 5 at height 4; the close-up test expects it at Y -1 while the
        // page 5 head is open and back at 4 after closing.
        branch.transform.position = new Vector3(5 * Interval, 4, -5);
        cam.meihuaBranch = branch.AddComponent<MeihuaOpen>();
        cam.meihuaBranch.enabled = false;
        cam.meihuaBranch.flowerGroup = branch.transform;
        // Seven flowers 1.2 apart, centred on the branch: i - 3 runs from -3 to 3, so flower 3,
        // the one the first test touches, sits at local X 0.
        for (int i = 0; i < 7; i++)
        {
            var f = Obj("flower" + i, branch.transform);
            f.tag = "shanding_flower";
            f.transform.localPosition = new Vector3((i - 3) * 1.2f, 0, 0);
            f.AddComponent<BoxCollider>();
            f.AddComponent<SpriteRenderer>();
            var an = f.AddComponent<SpriteAnimation>();
            // Four sprites named meihua0 to meihua3; the flower test expects meihua3 a few frames
            // after a touch.
            an.spriteArr = Enumerable.Range(0, 4).Select(k => new Sprite { name = "meihua" + k }).ToArray();
            an.backward = true;
        }

        var canvas = Obj("Canvas");
        cam.canvasGroup = canvas.AddComponent<CanvasGroup>();
        cam.container = Obj("container", canvas.transform).AddComponent<RectTransform>();
        cam.container.gameObject.AddComponent<CanvasGroup>();
        cam.titleContainer = Obj("titles", cam.container).AddComponent<RectTransform>();
        // One title per head, in dingScreenArr order, so child 0 of titleContainer belongs to
        // screen 0.
        foreach (var s in cam.dingScreenArr) Obj("title" + s, cam.titleContainer).AddComponent<RectTransform>();
        cam.backButton = Obj("back", canvas.transform).AddComponent<Image>();
        cam.backButton.gameObject.AddComponent<Button>().onClick.AddListener(cam.BackButtonClicked);
        cam.closeButton = Obj("close", canvas.transform).AddComponent<Image>();
        // The close button starts invisible and not hit-testable; the close-up test expects alpha
        // 1 and raycastTarget on after a head is tapped.
        cam.closeButton.color = new Color(1, 1, 1, 0);
        cam.closeButton.raycastTarget = false;
        cam.closeButton.gameObject.AddComponent<Button>().onClick.AddListener(cam.CloseButtonClicked);
        cam.maskBG = Obj("mask", canvas.transform).AddComponent<Image>();
        cam.maskBG.color = new Color(1, 1, 1, 0);
        cam.openClip = new AudioClip { name = "open" };
        cam.closeClip = new AudioClip { name = "close" };
        return cam;
    }

    /// <summary>
    /// Makes an inactive child with a sphere collider of radius 0.3 and a Rigidbody, and returns
    /// its transform.
    /// </summary>
    static Transform Rock(string name, Transform parent)
    {
        var r = Obj(name, parent);
        r.AddComponent<SphereCollider>().radius = 0.3f;
        r.AddComponent<Rigidbody>();
        r.SetActive(false);
        return r.transform;
    }

    /// <summary>
    /// Marks the menu as loaded, registers a builder for each scene name and loads menu and then
    /// shanding before finding the controller. xingzhi is registered empty so that the back button
    /// has a scene to load.
    /// </summary>
    static SD_CamController Load()
    {
        Start_menu.isLoaded = true;
        Host.RegisterScene("menu", () => { Scenes.Loading(new[] { "menu", "xingzhi", "shanding" }); Scenes.Sound(); });
        Host.RegisterScene("loading", () => { });
        Host.RegisterScene("xingzhi", () => { });
        Host.RegisterScene("shanding", () => Scene());
        Host.LoadScene("menu");
        Host.LoadScene("shanding");
        return Object.FindObjectOfType<SD_CamController>();
    }

    static Vector2 OnScreen(Transform t) => Camera.main.WorldToScreenPoint(t.position);
    /// <summary>
    /// A 720-pixel horizontal swipe at y 960 lasting 0.2 s: right to left for the next page, left
    /// to right for the previous one.
    /// </summary>
    static void Page(bool next) => Host.Swipe(new Vector2(next ? 900 : 180, 960), new Vector2(next ? 180 : 900, 960), 0.2f);
    static float CamX => Camera.main.transform.position.x;

    [Fact]
    public void J9_intro_paging_close_up_horn_rocks_plum_flowers_and_back()
    {
        var cam = Load();
        var pager = cam.GetComponent<Fan.StuckCamController>();
        var head = cam.dingArr[0];
        // 1.1 s covers the intro: head 0 reaches Z 10 and the container fades in before the pager
        // is checked.
        Host.Seconds(1.1f);
        Assert.Equal(10f, head.transform.localPosition.z, 3);
        Assert.True(Quaternion.Angle(Quaternion.Euler(40, -45, -30), head.transform.localRotation) < 1);
        Assert.Equal(1f, cam.container.GetComponent<CanvasGroup>().alpha, 3);
        Assert.True(pager.enabled);
        var spun = head.transform.localRotation;
        Host.Seconds(1f);
        Assert.True(Quaternion.Angle(spun, head.transform.localRotation) > 0.5f);

        // A tap on the head opens the close-up: the horn rocks move away on page 0.
        Host.Tap(new Vector2(540, 960));
        Host.Seconds(0.9f);
        Assert.Equal(new Vector3(0, -1, 0), head.transform.localPosition);
        Assert.Equal(1f, cam.maskBG.color.a, 3);
        Assert.Equal(1f, cam.closeButton.color.a, 3);
        Assert.True(cam.closeButton.raycastTarget);
        Assert.True(head.enabled);
        Assert.True(head.GetComponent<LetsRotate>().enabled);
        Assert.False(pager.enabled);
        // The horn group drops by 5, from Y -4 to -9, while the close-up is open on page 0.
        Assert.Equal(-9f, cam.niuJiaoGroup.position.y, 3);
        var before = head.transform.rotation;
        // A drag while the close-up is open turns the head by more than 30 degrees and leaves the
        // camera at X 0.
        Host.Swipe(new Vector2(400, 960), new Vector2(700, 960), 0.2f);
        Assert.True(Quaternion.Angle(before, head.transform.rotation) > 30);
        Assert.Equal(0f, CamX);

        // Invoking onClick directly bypasses input, so this checks only the close path.
        cam.closeButton.GetComponent<Button>().onClick.Invoke();
        Host.Seconds(0.6f);
        Assert.Equal(new Vector3(0, 0, 10), head.transform.localPosition);
        Assert.Equal(0f, cam.maskBG.color.a, 3);
        Assert.False(head.GetComponent<LetsRotate>().enabled);
        Assert.True(pager.enabled);
        Assert.Equal(-4f, cam.niuJiaoGroup.position.y, 3);

        // A touch on a horn throws the rocks, hidden after 0.5 s.
        var rock = cam.niuJiaoGroup.GetComponent<DashRock>();
        // The finger is held for two frames before it is lifted.
        Host.TouchDown(0, OnScreen(cam.niuJiaoGroup.Find("niujiao/horn"))); Host.Frames(2);
        Host.TouchUp(0);
        Assert.True(rock.dashRock.gameObject.activeSelf);
        Assert.True(rock.cubeRock.gameObject.activeSelf);
        float y0 = rock.dashRock.position.y;
        Host.Seconds(0.1f);
        Assert.True(rock.dashRock.position.y > y0 + 0.5f);
        Host.Seconds(0.4f);
        Assert.False(rock.dashRock.gameObject.activeSelf);
        Assert.False(rock.cubeRock.gameObject.activeSelf);
        // Once hidden, cubeRock is expected at local (3, -0.5, 0) in the horn group.
        Assert.Equal(new Vector3(3, -0.5f, 0), rock.cubeRock.localPosition);

        // Swipes page; the title of the head moves along.
        var title = (RectTransform)cam.titleContainer.GetChild(0);
        Page(true);
        Host.Seconds(0.4f);
        Assert.Equal(Interval, CamX, 3);
        // After one page, title 0 is expected at anchored X 1242.
        Assert.Equal(1242f, title.anchoredPosition.x, 1);
        Assert.Same(BGMController.instance.swipeClip, BGMController.instance.GetComponent<AudioSource>().clip);
        // Four more pages reach page 5 at X 100, where the branch is expected to be enabled.
        for (int i = 0; i < 4; i++) { Page(true); Host.Seconds(0.4f); }
        Assert.Equal(5 * Interval, CamX, 3);
        Assert.True(cam.meihuaBranch.enabled);
        Host.Seconds(0.5f);

        // On page 5 a touch on a plum flower plays its sprites.
        var flower = cam.meihuaBranch.flowerGroup.GetChild(3);
        var sr = flower.GetComponent<SpriteRenderer>();
        Assert.Null(sr.sprite);
        Host.TouchDown(0, OnScreen(flower)); Host.Frames(2);
        Host.Frames(4);
        Assert.Equal("meihua3", sr.sprite.name);
        // The collider is off while the flower plays and back on a second after release.
        Assert.False(flower.GetComponent<BoxCollider>().enabled);
        Host.TouchUp(0);
        Host.Seconds(1f);
        Assert.True(flower.GetComponent<BoxCollider>().enabled);

        cam.backButton.GetComponent<Button>().onClick.Invoke();
        Host.Seconds(2.2f);
        Assert.Equal("xingzhi", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void Pager_has_hard_ends_flicks_page_and_a_slow_short_drag_snaps_back()
    {
        Load();
        Host.Seconds(1.1f);
        // Paging back from page 0 leaves the camera at X 0 and logs no swipe sound: a hard end.
        Page(false);
        Host.Seconds(0.4f);
        Assert.Equal(0f, CamX, 3);
        Assert.False(Logged("sound effect swipe"));

        // A 200-pixel swipe over 1 s snaps back to X 0; the same distance over 0.2 s moves one
        // page.
        Host.Swipe(new Vector2(600, 960), new Vector2(400, 960), 1f);
        Host.Seconds(0.4f);
        Assert.Equal(0f, CamX, 3);
        Host.Swipe(new Vector2(600, 960), new Vector2(400, 960), 0.2f);
        Host.Seconds(0.4f);
        Assert.Equal(Interval, CamX, 3);

        // The 0.2 s swipe and the first four of these pages move the camera, 5 moves in all, so 5
        // swipe sounds are expected; the fifth page, at the end, logs none.
        for (int i = 0; i < 5; i++) { Page(true); Host.Seconds(0.4f); }
        Assert.Equal(5 * Interval, CamX, 3);
        Assert.Equal(5, LoggedCount("sound effect swipe"));
    }

    [Fact]
    public void Close_up_stops_the_horn_rocks_on_page_0_and_moves_the_plum_branch_away_on_page_5()
    {
        var cam = Load();
        var rock = cam.niuJiaoGroup.GetComponent<DashRock>();
        Host.Seconds(1.1f);
        Host.Tap(new Vector2(540, 960));
        Host.Seconds(0.9f);
        Host.TouchDown(0, OnScreen(cam.niuJiaoGroup.Find("niujiao/horn"))); Host.Frames(2);
        // In close-up on page 0, a horn touch leaves the rocks hidden.
        Host.TouchUp(0); Host.Step();
        Assert.False(rock.dashRock.gameObject.activeSelf);
        cam.CloseButtonClicked();
        Host.Seconds(0.6f);

        for (int i = 0; i < 5; i++) { Page(true); Host.Seconds(0.4f); }
        // After five pages the centre tap hits dingArr[2], the head on screen 5.
        Host.Tap(new Vector2(540, 960));
        Host.Seconds(0.9f);
        Assert.Equal(new Vector3(0, -1, 0), cam.dingArr[2].transform.localPosition);
        Assert.Equal(-1f, cam.meihuaBranch.transform.position.y, 3);
        // The horn group stays at Y -4 when the close-up opens away from page 0.
        Assert.Equal(-4f, cam.niuJiaoGroup.position.y, 3);
        cam.CloseButtonClicked();
        Host.Seconds(0.6f);
        Assert.Equal(4f, cam.meihuaBranch.transform.position.y, 3);
        Assert.Equal(new Vector3(0, 0, 10), cam.dingArr[2].transform.localPosition);
    }
}
