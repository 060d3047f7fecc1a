/*
 * Drives the boot, loading-overlay, sound and back-button scripts through the test host and judges
 * them by what they leave behind: the host's scene-load log, the singleton instances, the
 * overlay's alphas and raycast flag, the audio source and the quit count. Start_menu.isLoaded is
 * static and so carries over from test to test, so each test sets it before building. Boot is
 * expected to set it, and the loading scene quits when it is false. The scene tests register their
 * scenes by name with Scenes.RegisterServices before loading them.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>Boot, the loading overlay, sound and the back buttons (J1, J2, J4, J5).</summary>
public class BootTests : GameTest
{
    /// <summary>
    /// Counts matching log lines, so a scene loaded at boot and again by a back button gives 2.
    /// </summary>
    static int Loads(string scene) => Host.Log.Count(l => l == "[scene] " + scene);

    [Fact]
    public void Boot_loads_the_menu_and_its_services_last_across_loads()
    {
        // Boot has to turn the flag on itself, as the check below expects.
        Start_menu.isLoaded = false;
        Scenes.RegisterServices("menu");
        Host.Build(Scenes.Boot);
        Host.Step();

        Assert.True(Start_menu.isLoaded);
        Assert.Equal("menu", SceneManager.GetActiveScene().name);
        var loading = LoadingScene.instance;
        var sound = BGMController.instance;
        Assert.Single(Object.FindObjectsOfType<LoadingScene>());

        // A second menu load must neither duplicate the overlay and the sound controller nor
        // replace them, so both survive scene loads.
        SceneManager.LoadScene("menu");
        Host.Frames(2);
        Assert.Single(Object.FindObjectsOfType<LoadingScene>());
        Assert.Single(Object.FindObjectsOfType<BGMController>());
        Assert.Same(loading, LoadingScene.instance);
        Assert.Same(sound, BGMController.instance);
        // Booting normally never reaches the quit that the next test provokes.
        Assert.Equal(0, Application.quitCount);
    }

    [Fact]
    public void LoadingScene_without_the_boot_scene_quits()
    {
        Start_menu.isLoaded = false;
        // The quit is counted right after the build, with no frame stepped.
        Host.Build(() => Scenes.Loading());
        Assert.Equal(1, Application.quitCount);
    }

    [Fact]
    public void LoadScene_fades_the_overlay_in_loads_through_loading_and_fades_out()
    {
        Start_menu.isLoaded = true;
        Scenes.RegisterServices("menu", "xingzhi");
        Host.LoadScene("menu");
        var ls = LoadingScene.instance;
        // The overlay is the container's second child, and its first child holds one CanvasGroup
        // per language, named by language code.
        var overlay = ls.container.GetChild(1).GetComponent<CanvasGroup>();
        var text = ls.container.GetChild(1).GetChild(0).Find("zh_hant").GetComponent<CanvasGroup>();
        var other = ls.container.GetChild(1).GetChild(0).Find("en").GetComponent<CanvasGroup>();

        LoadingScene.LoadScene("xingzhi");
        // Midway through the fade-in the background already blocks input while the old scene is
        // still active. By 1 s the zh_hant text is fully shown and the en text stays hidden, and
        // by 1.1 s the loading scene has loaded before the target.
        Host.Seconds(0.5f);
        Assert.InRange(overlay.alpha, 0.5f, 0.9f);
        Assert.InRange(ls.bgImg.color.a, 0.5f, 0.9f);
        Assert.True(ls.bgImg.raycastTarget);
        Assert.Equal("menu", SceneManager.GetActiveScene().name);

        Host.Seconds(0.5f);
        Assert.Equal(1f, text.alpha, 3);
        Assert.Equal(0f, other.alpha);
        Host.Seconds(0.1f);
        Assert.Equal(1, Loads("loading"));
        Assert.Equal(1, Loads("xingzhi"));
        Assert.True(Host.Log.IndexOf("[scene] loading") < Host.Log.IndexOf("[scene] xingzhi"));

        // By 2.3 s the overlay, text and background have faded out and the background no longer
        // takes raycasts.
        Host.Seconds(1.2f);
        Assert.Equal(0f, overlay.alpha);
        Assert.Equal(0f, text.alpha);
        Assert.Equal(0f, ls.bgImg.color.a);
        Assert.False(ls.bgImg.raycastTarget);
        Assert.Equal("xingzhi", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void Shop_shows_the_shop_and_returns_to_the_menu_and_unknown_names_load_nothing()
    {
        Start_menu.isLoaded = true;
        Scenes.RegisterServices("menu");
        Host.LoadScene("menu");

        // This name opens the shop instead of loading a scene and then loads the menu again, so
        // the menu count goes from 1 to 2.
        LoadingScene.LoadScene("shanfang");
        Host.Seconds(2f);
        Assert.True(Logged("editor show shop"));
        Host.Seconds(1.5f);
        Assert.Equal(2, Loads("menu"));
        Assert.Equal(0, Loads("shanfang"));

        // An unknown name adds no load at all, and the overlay ends hidden and lets input through.
        LoadingScene.LoadScene("nowhere");
        Host.Seconds(3f);
        Assert.Equal(2, Loads("menu"));
        Assert.Equal(1, Loads("loading"));
        Assert.Equal(0f, LoadingScene.instance.bgImg.color.a);
        Assert.False(LoadingScene.instance.bgImg.raycastTarget);
    }

    [Fact]
    public void Sound_plays_unless_switched_off_and_the_native_calls_log_off_device()
    {
        Start_menu.isLoaded = true;
        BGMController bgm = null;
        Host.Build(() => bgm = Scenes.Sound());
        var source = bgm.GetComponent<AudioSource>();

        // A stored 0 mutes effects, and a missing key counts as sound on.
        PlayerPrefs.SetInt("app_sound", 0);
        BGMController.PlaySoundEffect(BGMController.SoundEffect.Swipe);
        Assert.False(source.isPlaying);

        PlayerPrefs.DeleteKey("app_sound");
        BGMController.PlaySoundEffect(BGMController.SoundEffect.Swipe);
        Assert.True(source.isPlaying);
        Assert.Same(bgm.swipeClip, source.clip);
        // The swipe plays at volume 0.2, while Menu_Enter is expected to set it to 1.
        Assert.Equal(0.2f, source.volume);

        var itemClip = new AudioClip { name = "open" };
        // Outside the controller a clip plays as a one-shot and leaves the source's clip
        // unchanged.
        BGMController.PlaySoundEffect(itemClip, callByController: false);
        Assert.Same(bgm.swipeClip, source.clip);
        Assert.Same(itemClip, source.lastOneShot);
        BGMController.PlaySoundEffect(BGMController.SoundEffect.Menu_Enter);
        Assert.Equal(1f, source.volume);

        // Off the device these native calls only log, and the language reads as zh_hant.
        SDK.SetSound(false);
        Assert.False(SDK.IsSoundOn());
        SDK.ShowMenu();
        SDK.ShowShop();
        SDK.GongYiShare(2);
        Assert.True(Logged("editor show menu"));
        Assert.True(Logged("editor show shop"));
        Assert.True(Logged("GongYiShare"));
        Assert.Equal(SDK.Language.zh_hant, SDK.GetLanguage());
    }

    [Fact]
    public void Back_buttons_load_their_scene_once()
    {
        Start_menu.isLoaded = true;
        Scenes.RegisterServices("menu", "xingzhi");
        Host.LoadScene("menu");
        BackToMenu back = null; CanvasGroup texts = null;
        TZ_BackButton tzBack = null;
        Host.Build(() =>
        {
            back = new GameObject("back").AddComponent<BackToMenu>();
            back.gameObject.AddComponent<CanvasGroup>();
            back.texts = new GameObject("texts");
            texts = back.texts.AddComponent<CanvasGroup>();
            tzBack = new GameObject("tzBack").AddComponent<TZ_BackButton>();
        });

        // A double press must load the scene only once.
        back.BackToMainMenu();
        back.BackToMainMenu();
        Host.Seconds(1.5f);
        Assert.Equal(1, Loads("xingzhi"));
        Assert.Equal(0f, texts.alpha);

        // The buttons were in the menu scene, which the load replaced: build the next one.
        Host.Build(() => tzBack = new GameObject("tzBack").AddComponent<TZ_BackButton>());
        // Escape and the click together give a single menu load, and the click sets the frame rate
        // to 30.
        Host.KeyDown(KeyCode.Escape); Host.Step(); Host.KeyUp(KeyCode.Escape);
        tzBack.clickBackToMenu();
        Assert.Equal(30, Application.targetFrameRate);
        Host.Seconds(1.5f);
        Assert.Equal(2, Loads("menu"));

        // TZ_HIS_Menu asks for "Menu": the engine finds the "menu" scene.
        Host.Build(() => new GameObject("his").AddComponent<TZ_HIS_Menu>().clickBack());
        // This button loads after one step, without the 1.5 s wait the others need.
        Host.Step();
        Assert.Equal(3, Loads("menu"));
        Assert.Equal("menu", SceneManager.GetActiveScene().name);
        // The overlay's own back handler also loads the menu within a step.
        LoadingScene.instance.backClicked();
        Host.Step();
        Assert.Equal(4, Loads("menu"));
    }
}
