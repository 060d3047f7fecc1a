/*
 * Builds the menu scene in code and registers it, with its companion scenes, through Host.
 * Register gives "menu" a builder that first creates the loading overlay and the BGMController
 * through Scenes and then calls Build. "loading" and each name in SceneNames get builders that add
 * nothing. Build lays out four page roots and puts one item on each. It then adds the camera,
 * whose LoopCamController holds the pages and whose Menu_Camera holds the items, the scene names
 * and the shadow group, and last a canvas with the setting button. Index i of the pages, the items
 * and SceneNames all refer to the same page.
 */
using UnityEngine;
using UnityEngine.UI;
using Fan;

/// <summary>The menu scene as its scene file would hold it, built in code: the carousel camera, four pages
/// with their items, the lasting services, the setting button and the shadow group.</summary>
public static class MenuScene
{
    /// <summary>
    /// Kept in the order of the items Build places on pages 0 to 3 (fan, box, rock, shelf), since
    /// both reach Menu_Camera in that order.
    /// </summary>
    public static readonly string[] SceneNames = { "xingzhi", "gongyi", "history", "showcase" };

    /// <summary>Registers "menu", an empty "loading" and an empty scene for each item's scene.</summary>
    public static void Register()
    {
        // The lambda runs only when Host builds "menu"; Scenes.Loading without an argument makes
        // one overlay per name in Scenes.Loadable.
        Host.RegisterScene("menu", () => { Scenes.Loading(); Scenes.Sound(); Build(); });
        Host.RegisterScene("loading", () => { });
        // Each item's scene gets an empty builder, so building it adds no objects.
        foreach (var s in SceneNames) Host.RegisterScene(s, () => { });
    }

    /// <summary>
    /// Creates a named object at pos; with a parent, pos is local to it, and with null the object
    /// stays at the root, where local and world position coincide.
    /// </summary>
    static GameObject Obj(string name, Transform parent, Vector3 pos)
    {
        var g = new GameObject(name);
        // Passing false keeps the new object's identity rotation and unit scale local to the
        // parent instead of compensating for the parent's transform.
        if (parent != null) g.transform.SetParent(parent, false);
        g.transform.localPosition = pos;
        return g;
    }

    static T Floating<T>(GameObject g, float amplitude, bool on) where T : Behaviour
    {
        var f = g.AddComponent<T>();
        // Only Menu_Floating and Menu_Rotating get an amplitude and a speed of 2; any other
        // Behaviour is added with its defaults.
        if (f is Menu_Floating fl) { fl.amplitude = amplitude; fl.speed = 2; }
        if (f is Menu_Rotating r) { r.amplitude = amplitude; r.speed = 2; }
        f.enabled = on;
        return f;
    }

    /// <summary>The menu's own objects; returns the camera's Menu_Camera.</summary>
    public static Menu_Camera Build()
    {
        var pages = new Transform[4];
        // Pages sit 20 units apart on x: 0, 20, 40 and 60 for i = 0 to 3.
        for (int i = 0; i < 4; i++) pages[i] = Obj("page" + i, null, new Vector3(20 * i, 0, 0)).transform;

        // Page 0: the fan, coming in from behind the first time.
        var fan = Obj("fan", pages[0], new Vector3(0, -2, 8)).AddComponent<Menu_Fan>();
        // The fan's collider is 4 by 3 by 2 and is switched off on the next line, unlike the
        // colliders of the other three items.
        fan.gameObject.AddComponent<BoxCollider>().size = new Vector3(4, 3, 2);
        fan.GetComponent<BoxCollider>().enabled = false;
        Floating<Menu_Floating>(fan.gameObject, 0.1f, false);
        var fanModel = Obj("model", fan.transform, Vector3.zero);
        fanModel.transform.localEulerAngles = new Vector3(-25, 180, 10);
        Obj("shanmian", fanModel.transform, Vector3.zero).AddComponent<MegaPointCache>().maxtime = 1;
        Obj("shanzi", fanModel.transform, Vector3.zero).AddComponent<MegaPointCache>().maxtime = 1;
        fan.openParticle = Obj("particle", fan.transform, Vector3.zero).AddComponent<ParticleSystem>();
        // MainModule is a struct, but its setters write through to the particle system, so
        // changing this local copy is enough.
        var main = fan.openParticle.main;
        main.playOnAwake = false;
        fan.openFanSound = new AudioClip { name = "open_fan" };

        // Page 1: the fan box, its lid and base closed.
        var box = Obj("fanBox", pages[1], Vector3.zero).AddComponent<Menu_FanBox>();
        box.gameObject.AddComponent<BoxCollider>().size = new Vector3(4, 3, 3);
        Floating<Menu_Floating>(box.gameObject, 0.1f, false);
        var boxModel = Obj("model", box.transform, Vector3.zero);
        // The upper half starts 0.3 above the lower one.
        box.upper = Obj("upper", boxModel.transform, new Vector3(0, 0.3f, 0)).transform;
        box.lower = Obj("lower", boxModel.transform, Vector3.zero).transform;
        box.openClip = new AudioClip { name = "open_box" };

        // Page 2: the rock with its clip, spinning stones, figures and a rocking cloud.
        var rock = Obj("rock", pages[2], Vector3.zero).AddComponent<Menu_Rock>();
        rock.gameObject.AddComponent<BoxCollider>().size = new Vector3(4, 4, 3);
        var rockModel = Obj("model", rock.transform, Vector3.zero);
        rockModel.AddComponent<Animation>().clip = new AnimationClip { name = "merge", length = 3 };
        rock.stoneTr = Obj("stones", rockModel.transform, new Vector3(0, 1, 0)).transform;
        // Three stones under stoneTr at x -1, 0 and 1.
        for (int i = 0; i < 3; i++) Obj("stone" + i, rock.stoneTr, new Vector3(i - 1, 0, 0));
        var men = Obj("men", rockModel.transform, Vector3.zero).transform;
        rock.manArr = new Transform[3];
        for (int i = 0; i < 3; i++)
        {
            rock.manArr[i] = Obj("man" + i, men, new Vector3(i - 1, 0.5f, 0)).transform;
            // Figure i is turned 40·i degrees about y: 0, 40 and 80.
            rock.manArr[i].localEulerAngles = new Vector3(0, 40 * i, 0);
        }
        // The cloud is the only floating part enabled from the start; it rocks with amplitude 5
        // and speed 2.
        Floating<Menu_Rotating>(Obj("cloud", rock.transform, new Vector3(0, 2.5f, 0)), 5, true);
        rock.rotateSpeed = 2;
        rock.rockMat = new Material(Shader.Find("Standard")) { name = "rock" };
        rock.mergeClip = new AudioClip { name = "merge" };

        // Page 3: the shelf and its row of fans.
        var shelf = Obj("shelf", pages[3], Vector3.zero).AddComponent<Menu_Shelf>();
        shelf.gameObject.AddComponent<BoxCollider>().size = new Vector3(4, 4, 2);
        var shelfModel = Obj("model", shelf.transform, Vector3.zero);
        var fans = Obj("fans", shelfModel.transform, Vector3.zero);
        // Four fans centred on the shelf: x = i - 1.5 gives -1.5, -0.5, 0.5 and 1.5.
        for (int i = 0; i < 4; i++) Obj("fan" + i, fans.transform, new Vector3(i - 1.5f, 0.4f, 0));
        // The float goes on the row of fans, not on the shelf, with 0.05, half the amplitude used
        // for the fan and the box.
        Floating<Menu_Floating>(fans, 0.05f, false);
        shelf.fanTr = fans.transform;
        shelf.fanClip = new AudioClip { name = "shelf_fans" };

        // A root object under no page, 1.5 below the origin; Menu_Camera receives it as
        // shadowGroup.
        var shadows = Obj("shadows", null, new Vector3(0, -1.5f, 0));

        // The camera, looking down at the centred item.
        var camGo = Obj("Main Camera", null, Vector3.zero);
        // The tag makes this the camera that Camera.main returns, which Program reads.
        camGo.tag = "MainCamera";
        // A 14-degree pitch about x tilts the view downward.
        camGo.transform.localEulerAngles = new Vector3(14, 0, 0);
        camGo.AddComponent<Camera>();
        var loop = camGo.AddComponent<LoopCamController>();
        // The same array, not a copy, so the loop sees the pages created above.
        loop.pageTrArr = pages;
        var cam = camGo.AddComponent<Menu_Camera>();
        // Same order as pages and SceneNames, so items[i] stands on pages[i].
        cam.items = new AMenuItem[] { fan, box, rock, shelf };
        // A copy, so nothing written into cam.sceneNames reaches the static SceneNames.
        cam.sceneNames = (string[])SceneNames.Clone();
        cam.shadowGroup = shadows.transform;
        loop.onCamCome.AddListener(cam.OnCamCome);
        loop.onCamWillChange.AddListener(cam.OnCamWillChange);

        // The setting button over the menu.
        var canvas = Obj("Canvas", null, Vector3.zero);
        canvas.AddComponent<Canvas>();
        var setting = Obj("setting", canvas.transform, Vector3.zero);
        cam.settingImg = setting.AddComponent<Image>();
        // The button shares its object with settingImg; a click calls
        // Menu_Camera.SettingButtonClicked.
        setting.AddComponent<Button>().onClick.AddListener(cam.SettingButtonClicked);
        // Register's lambda discards this value.
        return cam;
    }
}
