/*
 * Builds small face scenes in code and checks them with simulated drags, taps and pinches. Camera
 * places a ScrollCamera over x 0 to 60 with a UI strip kept at -100 times its x; scenery scripts,
 * the knowledge button and the persimmon drop are added around it and are expected to respond to
 * where the camera stands and how fast it moves. Paper adds a pressable face that opens the paper
 * view, whose tap opens the fibre views, where a pinch steps the camera and back buttons return.
 * Fields hold the objects each builder makes so the tests can check them.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Fan;

/// <summary>The free-scroll face scene: the scroll camera and its scenery (J15), the paper and fibre views (J16),
/// the persimmons (J17).</summary>
public class FaceScrollTests : GameTest
{
    ScrollCamera cam;
    RectTransform strip;

    /// <summary>The main camera with the scroll script over [0, 60] at x, and the UI strip that moves with it.</summary>
    void Camera(float x)
    {
        // Set up at x with z -10; scrollDistance 60 and UIScrollDistance -6000 keep the
        // UI-to-object rate of 100, so the strip's end at -6000 matches x 60.
        var go = Obj("Main Camera");
        go.tag = "MainCamera";
        go.AddComponent<UnityEngine.Camera>();
        go.transform.position = new Vector3(x, 0, -10);
        cam = go.AddComponent<ScrollCamera>();
        cam.screenWidth = 6;
        cam.scrollDistance = 60;
        cam.UItoObjectRate = 100;
        cam.UIScrollDistance = -6000;
        strip = Obj("strip").AddComponent<RectTransform>();
        // Starting the strip at -x times 100 puts it where the scroll keeps it, as the scroll test
        // checks after each move.
        strip.anchoredPosition = new Vector2(-x * 100, 0);
        cam.container = strip;
    }

    /// <summary>A one-finger horizontal drag of dx pixels over half a second.</summary>
    static void Drag(float dx) => Host.Swipe(new Vector2(540 - dx / 2, 960), new Vector2(540 + dx / 2, 960), 0.5f);

    /// <summary>
    /// One drag from x 46 and its fling carry the camera past each scenery trigger; most checks are
    /// on where it comes to rest.
    /// </summary>
    [Fact]
    public void Scroll_drags_flings_and_the_scenery_follows()
    {
        SpriteRenderer cloud = null; Transform flower = null, sm5 = null; Image bg = null;
        GameObject particle = null, banlangen = null;
        Host.Build(() =>
        {
            Camera(46);
            cloud = Obj("cloud").AddComponent<SpriteRenderer>();
            var clouds = Obj("clouds").AddComponent<CloudEvent>();
            clouds.left = new[] { cloud.gameObject };
            clouds.right = new GameObject[0];
            clouds.trigerPoint = 47;
            flower = Obj("flower").transform;
            flower.gameObject.AddComponent<FlowersRotate>().rotateSpeed = 1;
            bg = Obj("bg").AddComponent<Image>();
            var colour = bg.gameObject.AddComponent<BackgroundColorChange>();
            // Between Pos 40 and 60 the colour is expected to blend black to white, so red equals
            // (x - 40) / 20; at x 53 that is 0.65.
            colour.Pos = new float[] { 40, 60 };
            colour.colorArr = new[] { Color.black, Color.white };
            particle = Obj("particle");
            particle.SetActive(false);
            var particles = Obj("particles").AddComponent<ControlParticles>();
            // Particles are expected on inside x 47 to 50 and off once the camera rests beyond it.
            particles.particleEffectArea = new Vector2(47, 50);
            particles.particle = particle;
            sm5 = Obj("sm5").transform;
            var turn = sm5.gameObject.AddComponent<sm5Animation>();
            turn.RotateOrignalPos = 46;
            turn.RotateFinalPos = 60;
            banlangen = Obj("banlangen");
            banlangen.SetActive(false);
            var b = Obj("banlangenEvent").AddComponent<BanlangenEvent>();
            b.triggerPoint = 51;
            b.blanlangens = banlangen;
        });

        // Drag(-600) moves the finger from x 840 to 240 over half a second; a leftward drag moves
        // the camera toward larger x.
        Drag(-600);
        float x = cam.transform.position.x;
        Assert.InRange(x, 49f, 49.2f);
        Assert.Equal(-x * 100, strip.anchoredPosition.x, 0);
        Assert.True(particle.activeSelf);
        Assert.Equal(0f, flower.eulerAngles.z);

        // After release the fling keeps the camera moving, expected to end between 52 and 54 and
        // then hold still.
        Host.Seconds(2.5f);
        x = cam.transform.position.x;
        Assert.InRange(x, 52f, 54f);
        Assert.Equal(-x * 100, strip.anchoredPosition.x, 0);
        Host.Seconds(1);
        Assert.Equal(x, cam.transform.position.x);
        Assert.Equal(20f, cloud.transform.position.x, 3);
        Assert.Equal(0f, cloud.color.a);
        Assert.NotEqual(0f, flower.eulerAngles.z);
        Assert.Equal((x - 40) / 20, bg.color.r, 3);
        Assert.False(particle.activeSelf);
        // The test expects the sm5 turn to grow 7 degrees per unit of camera x.
        Assert.Equal(7 * (x - 46.1f), sm5.eulerAngles.z, 1);
        Assert.True(banlangen.activeSelf);
    }

    /// <summary>
    /// Starting at 58, a long drag overshoots past 60 and springs back; a fling from about 55
    /// toward the end also settles at 60 with speed 0.
    /// </summary>
    [Fact]
    public void A_release_or_a_fling_past_the_end_springs_back()
    {
        Host.Build(() => Camera(58));
        Drag(-1000);
        Assert.InRange(cam.transform.position.x, 60.5f, 64f);
        Host.Seconds(0.6f);
        Assert.Equal(60f, cam.transform.position.x, 3);
        // -6000 is the strip at x 60: 60 units times 100.
        Assert.Equal(-6000f, strip.anchoredPosition.x, 1);

        Drag(1000);
        Assert.InRange(cam.transform.position.x, 54f, 56f);
        Drag(-500);
        Host.Seconds(3);
        Assert.Equal(60f, cam.transform.position.x, 3);
        Assert.Equal(-6000f, strip.anchoredPosition.x, 1);
        Assert.Equal(0f, cam.speed.x);
    }

    /// <summary>
    /// The button's sprite frames come through Host.RegisterResource; the button is expected to
    /// appear only once the camera rests in a range, to open the text for that range, and to hide
    /// outside.
    /// </summary>
    [Fact]
    public void The_knowledge_button_shows_at_rest_in_a_range_opens_its_text_and_hides_outside()
    {
        for (int i = 0; i < 5; i++)
            Host.RegisterResource("TextButton/knowledge point/kp" + i, Resources.Load<Sprite>("TextButton/knowledge point/kp" + i));
        CanvasGroup tip = null, textBg = null; Transform texts = null; Button button = null; Image image = null;
        Host.Build(() =>
        {
            Camera(50);
            var tipGo = Obj("tip");
            image = tipGo.AddComponent<Image>();
            tip = tipGo.AddComponent<CanvasGroup>();
            tip.alpha = 0;
            button = tipGo.AddComponent<Button>();
            tipGo.AddComponent<TextButtonUtility>();
            textBg = Obj("textBg").AddComponent<CanvasGroup>();
            textBg.alpha = 0;
            texts = Obj("texts").transform;
            for (int i = 0; i < 2; i++) Obj("text" + i, texts).AddComponent<CanvasGroup>().alpha = 0;
            var w = Obj("knowledge").AddComponent<WhetherTrigerShowTextButton>();
            // The camera comes to rest in the second range, 52 to 57, so the click is expected to
            // show the second text child.
            w.showTextArea = new[] { new Vector2(10, 20), new Vector2(52, 57) };
            w.tipBtn = tipGo;
            w.textBg = textBg.gameObject;
            w.textParent = texts.gameObject;
        });
        Assert.False(tip.blocksRaycasts);

        Drag(-400);
        Assert.Equal(0f, tip.alpha);
        // Steps until the tip reaches alpha 1, at most 300 frames; the camera is expected at rest
        // with speed at most 2 by then.
        for (int i = 0; i < 300 && tip.alpha < 1; i++) Host.Step();
        Assert.InRange(cam.transform.position.x, 52f, 57f);
        Assert.True(Mathf.Abs(cam.speed.x) <= 2);
        Assert.False(tip.blocksRaycasts);
        // Once shown the button runs through kp0 to kp4 and takes raycasts only at the end, about
        // 1.1 s later.
        Assert.Equal("kp0", image.sprite.name);
        Host.Seconds(1.1f);
        Assert.True(tip.blocksRaycasts);
        Assert.Equal("kp4", image.sprite.name);

        button.onClick.Invoke();
        Host.Seconds(0.3f);
        Assert.Equal(1f, texts.GetChild(1).GetComponent<CanvasGroup>().alpha);
        Assert.Equal(0f, texts.GetChild(0).GetComponent<CanvasGroup>().alpha);
        Assert.Equal(1f, textBg.alpha);
        Assert.Equal(0f, tip.alpha);

        // Any tap is expected to close the text and bring the tip back.
        Host.Tap(new Vector2(540, 960));
        Host.Seconds(0.3f);
        Assert.Equal(0f, texts.GetChild(1).GetComponent<CanvasGroup>().alpha);
        Assert.Equal(0f, textBg.alpha);
        Assert.Equal(1f, tip.alpha);

        // Slowly out of the range and straight back in: the button shows again and takes clicks.
        float px = 540;
        Host.TouchDown(0, new Vector2(px, 960)); Host.Step();
        // 4 pixels per frame keeps the camera slow while it leaves the range at 52 and comes back.
        while (cam.position.x >= 52) { Host.TouchMove(0, new Vector2(px += 4, 960)); Host.Step(); }
        while (cam.position.x < 52) { Host.TouchMove(0, new Vector2(px -= 4, 960)); Host.Step(); }
        Host.TouchUp(0); Host.Seconds(1.2f);
        Assert.Equal(1f, tip.alpha);
        Assert.True(tip.blocksRaycasts);

        // Dragging back below x 52 hides the button and blocks raycasts, so a click then opens
        // nothing.
        Drag(1000);
        Host.Seconds(3);
        Assert.True(cam.transform.position.x < 52);
        Assert.Equal(0f, tip.alpha);
        Assert.False(tip.blocksRaycasts);
        button.onClick.Invoke();
        Host.Seconds(0.3f);
        Assert.Equal(0f, textBg.alpha);
    }

    PersimmonDrop drop;

    /// <summary>The persimmon drop over dropArea (34, 40) with num persimmons, a prefab kept under an inactive holder,
    /// and the ground at y -2.</summary>
    void Persimmons(int num)
    {
        // The prefab's parent is inactive, so the template and its Rigidbody stay out of the
        // running scene while the drop uses it.
        var prefab = Obj("shizi", Obj("prefabs").transform);
        prefab.transform.parent.gameObject.SetActive(false);
        prefab.AddComponent<SphereCollider>();
        prefab.AddComponent<Rigidbody>();
        drop = Obj("persimmons").AddComponent<PersimmonDrop>();
        drop.mCamera = cam.gameObject;
        drop.num = num;
        drop.shiziPrefab = prefab;
        drop.dropArea = new Vector2(34, 40);
        var ground = Obj("ground");
        // The ground box at x 37, centred in the drop area, spans 200 units so falling persimmons
        // land on it.
        ground.transform.position = new Vector3(37, -2, 1);
        ground.AddComponent<BoxCollider>().size = new Vector3(200, 1, 10);
        ground.AddComponent<GroundCheckCollider>().persimmonParents = drop.gameObject;
    }

    /// <summary>
    /// Short drags before the area throw one persimmon left; entering the area replaces it with
    /// dropped ones; a tilt sets gravity, and the drop clears and rearms.
    /// </summary>
    [Fact]
    public void Persimmons_are_thrown_then_dropped_tilt_with_the_device_and_rearm()
    {
        Host.Build(() => { Camera(30.5f); Persimmons(3); });

        Drag(-300);
        Assert.Equal(1, drop.transform.childCount);
        var thrown = drop.transform.GetChild(0);
        Assert.True(thrown.GetComponent<Rigidbody>().velocity.x < 0);
        Drag(-300);
        Drag(-300);
        Assert.InRange(cam.transform.position.x, 34f, 40f);
        Assert.True(thrown == null);
        Assert.Equal(2, drop.transform.childCount);
        Host.Tap(new Vector2(540, 1800));

        Host.SetAcceleration(new Vector3(0.5f, -1, 0));
        // Waits up to 120 frames for the tilt to reach Physics.gravity.
        for (int i = 0; i < 120 && Physics.gravity.x == 0; i++) Host.Step();
        Assert.Equal(2, drop.transform.childCount);
        // Acceleration times 9.81: (0.5, -1, 0) gives (4.905, -9.81, 0); the sensor is expected
        // off after applying it.
        Assert.Equal(new Vector3(4.905f, -9.81f, 0), Physics.gravity);
        Assert.False(drop.gravitySensorEnabled);

        Host.Seconds(2);
        Assert.Equal(0, drop.transform.childCount);
        // Once the persimmons are gone, gravity is expected back to straight down.
        Assert.Equal(new Vector3(0, -9.81f, 0), Physics.gravity);

        Drag(-300);
        Assert.Equal(3, drop.transform.childCount);
    }

    GameObject backToMenu, sm1, xuanzhi, xianwei, models, blur, loading;
    Transform fan, micro;
    Button back, fibreBack;
    XuanZhiEvent paper;

    /// <summary>The face SM1 (pressable, under SM1Event), the xuan paper under its holder at z 30, the fibre canvas
    /// (three images, the microscope with three circles and a dial, a back button), the three fibre models with
    /// the pinch stepper, the blur, the scene's back button and the loading image.</summary>
    void Paper()
    {
        // The camera at x 20 looks straight at sm1 at (20, 0, 0), so a touch at the screen centre
        // hits its box.
        Camera(20);
        backToMenu = Obj("backToMenu");
        var holder = Obj("SM1Event");
        var sm1Event = holder.AddComponent<SM1Event>();
        sm1 = Obj("sm1", holder.transform);
        sm1.transform.position = new Vector3(20, 0, 0);
        sm1.AddComponent<BoxCollider>().size = new Vector3(2, 2, 0.2f);
        fan = Obj("fan", sm1.transform).transform;
        var tap = sm1.AddComponent<SM1TapEvent>();
        tap.fan = fan.gameObject; tap.X = 20; tap.Y = 10; tap.preSetZ = 5;

        var parent = Obj("xuanZhiParent");
        parent.transform.position = Vector3.forward * 30;
        // The paper waits behind at z 30, turned round; the test expects it at z -1 while open and
        // back at 30 after back.
        parent.transform.rotation = Quaternion.Euler(0, 180, 0);
        xuanzhi = Obj("xuanzhi", parent.transform);
        xuanzhi.AddComponent<BoxCollider>().size = new Vector3(2, 2, 0.2f);
        xuanzhi.AddComponent<MegaPointCache>().maxtime = 5;
        xuanzhi.SetActive(false);
        paper = parent.AddComponent<XuanZhiEvent>();
        paper.enabled = false;
        parent.AddComponent<XuanZhiWaggle>().enabled = false;

        xianwei = Obj("xianwei");
        xianwei.AddComponent<CanvasGroup>().alpha = 0;
        for (int i = 0; i < 3; i++) { var im = Obj("image" + i, xianwei.transform); im.AddComponent<RectTransform>(); im.AddComponent<Image>(); }
        micro = Obj("micro", xianwei.transform).AddComponent<RectTransform>();
        micro.gameObject.AddComponent<CanvasGroup>().alpha = 0;
        for (int i = 0; i < 4; i++) Obj("circle" + i, micro).AddComponent<RectTransform>();
        fibreBack = Obj("back", xianwei.transform).AddComponent<Button>();
        xianwei.SetActive(false);

        models = Obj("xianweiModels");
        var stepper = models.AddComponent<XianWeiManage>();
        // The pinch is expected to step the camera z through cameraPos, -10 then -8 then -6.
        stepper.cameraPos = new float[] { -10, -8, -6 };
        stepper.distance = 1;
        stepper.microCircles = micro.gameObject;
        var m = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            m[i] = Obj("xianwei" + (i + 1), models.transform);
            Obj("model", m[i].transform);
            var move = m[i].AddComponent<XianWeiMovement>();
            move.microCircles = micro.gameObject;
            // Only the first fibre model is active and moving at start; each step is expected to
            // show the next one and hide the rest.
            move.enabled = i == 0;
            m[i].SetActive(i == 0);
        }
        stepper.xianwei1 = m[0]; stepper.xianwei2 = m[1]; stepper.xianwei3 = m[2];
        models.SetActive(false);

        paper.xianweiModels = models;
        paper.xuanzhiModel = xuanzhi;
        paper.xianwei = xianwei;
        fibreBack.onClick.AddListener(paper.HideXianWei);

        blur = Obj("blur"); blur.SetActive(false);
        back = Obj("backBtn").AddComponent<Button>(); back.gameObject.SetActive(false);
        loading = Obj("loading"); loading.AddComponent<CanvasGroup>().alpha = 0; loading.SetActive(false);
        sm1Event.backToMenu = backToMenu; sm1Event.xuanZhiParent = parent; sm1Event.blurground = blur;
        sm1Event.backBtn = back.gameObject; sm1Event.loadingImage = loading;
    }

    /// <summary>Two fingers spread (gap &gt; 0) or close (gap &lt; 0) by this many pixels over 20 frames, then lift.</summary>
    static void Pinch(float gap)
    {
        // Each finger moves gap/40 per frame for 20 frames, gap/2 in all; Pinch(400) opens the
        // fingers from 400 to 800 pixels apart, and Pinch(0) puts them down without moving.
        Host.TouchDown(0, new Vector2(340, 960)); Host.TouchDown(1, new Vector2(740, 960)); Host.Step();
        for (int i = 1; i <= 20; i++)
        {
            Host.TouchMove(0, new Vector2(340 - gap / 40 * i, 960)); Host.TouchMove(1, new Vector2(740 + gap / 40 * i, 960));
            Host.Step();
        }
        Host.TouchUp(0); Host.TouchUp(1); Host.Step();
    }

    /// <summary>
    /// Press then release on the face, tap on the paper, two pinches, then the fibre back button
    /// and the scene back button, each checked after its animation.
    /// </summary>
    [Fact]
    public void Pressing_a_face_opens_the_paper_a_tap_opens_the_fibres_a_pinch_steps_and_back_returns()
    {
        Host.Build(Paper);
        var centre = new Vector2(540, 960);

        Host.TouchDown(0, centre); Host.Seconds(0.4f);
        // tap.X is 20, so the held face tilts 20 degrees about x and levels on release.
        Assert.Equal(20f, fan.eulerAngles.x, 1);
        Host.TouchUp(0); Host.Seconds(0.4f);
        Assert.Equal(0f, fan.eulerAngles.x, 1);
        Assert.False(cam.enabled);
        Assert.False(backToMenu.activeSelf);
        Host.Seconds(2.2f);
        Assert.False(sm1.activeInHierarchy);
        Assert.True(xuanzhi.activeSelf && blur.activeSelf && back.gameObject.activeSelf);
        Assert.Equal(new Vector3(0, 0, -10), cam.transform.position);
        Assert.Equal(-1f, xuanzhi.transform.position.z, 3);
        Assert.Equal(0f, loading.GetComponent<CanvasGroup>().alpha);
        Assert.True(paper.enabled);

        // The tap sets the paper's point cache animating; the test expects the fibre canvas at
        // once and the models after about 7 s.
        Host.Tap(centre); Host.Seconds(0.4f);
        Assert.True(xianwei.activeSelf);
        Assert.True(xuanzhi.GetComponent<MegaPointCache>().animated);
        Host.Seconds(7);
        Assert.Equal(-4.5f, xuanzhi.transform.parent.position.z, 3);
        Assert.True(models.activeSelf);
        Assert.False(xuanzhi.activeSelf);
        Assert.Equal(1f, micro.GetComponent<CanvasGroup>().alpha);
        Assert.Equal(new Vector2(13000, 13000), xianwei.transform.GetChild(2).GetComponent<RectTransform>().sizeDelta);

        Pinch(400);
        Host.Seconds(0.6f);
        Assert.Equal(-8f, cam.transform.position.z, 3);
        Assert.Equal(315f, micro.GetChild(3).eulerAngles.z, 1);
        Assert.False(models.transform.GetChild(0).gameObject.activeSelf);
        Assert.True(models.transform.GetChild(1).gameObject.activeSelf);

        // A new pinch before the next step ends: the step ends and only its model shows.
        Pinch(400); Host.Seconds(0.2f);
        // The second pinch starts a step, and the zero-gap pinch 0.2 s later is expected to end it
        // at -6 with only the third model showing.
        Pinch(0); Host.Seconds(0.6f);
        Assert.Equal(-6f, cam.transform.position.z, 3);
        Assert.False(models.transform.GetChild(1).gameObject.activeSelf);
        Assert.True(models.transform.GetChild(2).gameObject.activeSelf);

        fibreBack.onClick.Invoke();
        Host.Seconds(5);
        Assert.False(xianwei.activeSelf);
        Assert.False(models.activeSelf);
        Assert.True(xuanzhi.activeSelf);
        Assert.True(models.transform.GetChild(0).gameObject.activeSelf);
        Assert.Equal(-1f, xuanzhi.transform.parent.position.z, 3);

        // Back undoes the whole opening: camera on at (20, 0, -10), face and menu button back, the
        // paper view hidden and the paper at z 30.
        back.onClick.Invoke();
        Host.Seconds(2);
        Assert.True(cam.enabled);
        Assert.Equal(new Vector3(20, 0, -10), cam.transform.position);
        Assert.True(sm1.activeInHierarchy && backToMenu.activeSelf);
        Assert.False(xuanzhi.activeSelf || blur.activeSelf || back.gameObject.activeSelf || loading.activeSelf);
        Assert.Equal(30f, xuanzhi.transform.parent.position.z, 3);
    }

    /// <summary>
    /// One 300-pixel drag turns the fibre model and the paper; each keeps turning after release,
    /// then the model stops and the paper keeps a small steady spin.
    /// </summary>
    [Fact]
    public void Drags_turn_the_fibre_model_and_the_paper_with_inertia()
    {
        XuanZhiWaggle waggle = null;
        Host.Build(() => { Paper(); models.SetActive(true); xianwei.SetActive(true); waggle = paper.GetComponent<XuanZhiWaggle>(); waggle.enabled = true; });
        var model = models.transform.GetChild(0);
        var paperTR = paper.transform;
        float paperStart = paperTR.eulerAngles.y;

        Drag(-300);
        float m1 = model.eulerAngles.y, p1 = paperTR.eulerAngles.y;
        // The model and the dial's circle 2 turn 6 degrees together; the paper turns about 15.
        Assert.Equal(6f, m1, 0);
        Assert.Equal(6f, micro.GetChild(2).eulerAngles.z, 0);
        Assert.InRange(Mathf.DeltaAngle(paperStart, p1), 14f, 16f);

        Host.Seconds(1.2f);
        float m2 = model.eulerAngles.y, p2 = paperTR.eulerAngles.y;
        Assert.True(m2 > m1 + 1);
        Assert.True(Mathf.DeltaAngle(p1, p2) > 1);
        Host.Seconds(1);
        Assert.Equal(m2, model.eulerAngles.y, 3);
        float p3 = paperTR.eulerAngles.y;
        Host.Step();
        float spin = Mathf.DeltaAngle(p3, paperTR.eulerAngles.y);
        Assert.InRange(spin, 0.0001f, 0.08f);
        Host.Step();
        // Equal turns over two frames show the remaining spin is constant, at most 0.08 degrees a
        // frame.
        Assert.Equal(spin, Mathf.DeltaAngle(p3, paperTR.eulerAngles.y) - spin, 3);
    }

    [Fact]
    public void A_pressed_face_tilts_and_levels_on_release()
    {
        Transform face = null;
        Host.Build(() =>
        {
            Camera(20);
            var hit = Obj("face");
            hit.transform.position = new Vector3(20, 0, 0);
            hit.AddComponent<BoxCollider>();
            face = Obj("fan", hit.transform).transform;
            var tilt = hit.AddComponent<SJ_tapShanMian>();
            tilt.fan = face.gameObject; tilt.X = -15; tilt.Y = 10; tilt.preSetZ = 30;
        });
        Host.TouchDown(0, new Vector2(540, 960)); Host.Seconds(0.4f);
        // X -15 reads back as 345 because Euler angles wrap into 0 to 360; on release x and y go
        // back to 0 while preSetZ keeps z at 30.
        Assert.Equal(345f, face.eulerAngles.x, 1);
        Assert.Equal(10f, face.eulerAngles.y, 1);
        Assert.Equal(30f, face.eulerAngles.z, 1);
        Host.TouchUp(0); Host.Seconds(0.4f);
        Assert.Equal(0f, Quaternion.Angle(Quaternion.Euler(0, 0, 30), face.rotation), 1);
    }

    /// <summary>
    /// A small drag at x 36 drops two persimmons; tapping the first shows a text, and the next tap
    /// hides it.
    /// </summary>
    [Fact]
    public void A_tapped_persimmon_shows_a_text_and_the_next_touch_hides_it()
    {
        CanvasGroup[] texts = new CanvasGroup[2]; CanvasGroup textBg = null;
        Host.Build(() =>
        {
            Camera(36); Persimmons(2);
            // Drag 5 slows the persimmons' fall.
            drop.shiziPrefab.GetComponent<Rigidbody>().drag = 5;
            drop.shiziPrefab.AddComponent<PersimmonTapEvent>();
            var text = Obj("PersimmonText"); text.AddComponent<RectTransform>();
            for (int i = 0; i < 2; i++) { texts[i] = Obj("text" + i, text.transform).AddComponent<CanvasGroup>(); texts[i].alpha = 0; }
            textBg = Obj("TextBackground").AddComponent<CanvasGroup>();
            textBg.alpha = 0;
            textBg.gameObject.AddComponent<Image>();
        });
        Host.TouchDown(0, new Vector2(540, 960)); Host.Step();
        Host.TouchMove(0, new Vector2(530, 960)); Host.Step();
        Host.TouchUp(0); Host.Step();
        Assert.Equal(2, drop.transform.childCount);
        var first = drop.transform.GetChild(0);

        // The persimmon's world position is turned into the screen point to tap.
        Host.Tap(UnityEngine.Camera.main.WorldToScreenPoint(first.position));
        Host.Seconds(0.9f);
        Assert.Equal(1f, textBg.alpha);
        // Only the sum of the two alphas is checked, so the test accepts either text.
        Assert.Equal(1f, texts[0].alpha + texts[1].alpha);

        Host.Tap(new Vector2(100, 1800));
        Host.Seconds(0.6f);
        Assert.Equal(0f, textBg.alpha);
        Assert.Equal(0f, texts[0].alpha + texts[1].alpha);
        // After hiding, the background image is expected to stop catching raycasts.
        Assert.False(textBg.GetComponent<Image>().raycastTarget);
    }
}
