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
        strip.anchoredPosition = new Vector2(-x * 100, 0);
        cam.container = strip;
    }

    /// <summary>A one-finger horizontal drag of dx pixels over half a second.</summary>
    static void Drag(float dx) => Host.Swipe(new Vector2(540 - dx / 2, 960), new Vector2(540 + dx / 2, 960), 0.5f);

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
            colour.Pos = new float[] { 40, 60 };
            colour.colorArr = new[] { Color.black, Color.white };
            particle = Obj("particle");
            particle.SetActive(false);
            var particles = Obj("particles").AddComponent<ControlParticles>();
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

        Drag(-600);
        float x = cam.transform.position.x;
        Assert.InRange(x, 49f, 49.2f);
        Assert.Equal(-x * 100, strip.anchoredPosition.x, 0);
        Assert.True(particle.activeSelf);
        Assert.Equal(0f, flower.eulerAngles.z);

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
        Assert.Equal(7 * (x - 46.1f), sm5.eulerAngles.z, 1);
        Assert.True(banlangen.activeSelf);
    }

    [Fact]
    public void A_release_or_a_fling_past_the_end_springs_back()
    {
        Host.Build(() => Camera(58));
        Drag(-1000);
        Assert.InRange(cam.transform.position.x, 60.5f, 64f);
        Host.Seconds(0.6f);
        Assert.Equal(60f, cam.transform.position.x, 3);
        Assert.Equal(-6000f, strip.anchoredPosition.x, 1);

        Drag(1000);
        Assert.InRange(cam.transform.position.x, 54f, 56f);
        Drag(-500);
        Host.Seconds(3);
        Assert.Equal(60f, cam.transform.position.x, 3);
        Assert.Equal(-6000f, strip.anchoredPosition.x, 1);
        Assert.Equal(0f, cam.speed.x);
    }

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
            w.showTextArea = new[] { new Vector2(10, 20), new Vector2(52, 57) };
            w.tipBtn = tipGo;
            w.textBg = textBg.gameObject;
            w.textParent = texts.gameObject;
        });
        Assert.False(tip.blocksRaycasts);

        Drag(-400);
        Assert.Equal(0f, tip.alpha);
        for (int i = 0; i < 300 && tip.alpha < 1; i++) Host.Step();
        Assert.InRange(cam.transform.position.x, 52f, 57f);
        Assert.True(Mathf.Abs(cam.speed.x) <= 2);
        Assert.False(tip.blocksRaycasts);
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

        Host.Tap(new Vector2(540, 960));
        Host.Seconds(0.3f);
        Assert.Equal(0f, texts.GetChild(1).GetComponent<CanvasGroup>().alpha);
        Assert.Equal(0f, textBg.alpha);
        Assert.Equal(1f, tip.alpha);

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
        ground.transform.position = new Vector3(37, -2, 1);
        ground.AddComponent<BoxCollider>().size = new Vector3(200, 1, 10);
        ground.AddComponent<GroundCheckCollider>().persimmonParents = drop.gameObject;
    }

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
        for (int i = 0; i < 120 && Physics.gravity.x == 0; i++) Host.Step();
        Assert.Equal(2, drop.transform.childCount);
        Assert.Equal(new Vector3(4.905f, -9.81f, 0), Physics.gravity);
        Assert.False(drop.gravitySensorEnabled);

        Host.Seconds(2);
        Assert.Equal(0, drop.transform.childCount);
        Assert.Equal(new Vector3(0, -9.81f, 0), Physics.gravity);

        Drag(-300);
        Assert.Equal(3, drop.transform.childCount);
    }
}
