using UnityEngine;
using UnityEngine.UI;

/// <summary>The objects of the scenes as the engine's scene files would hold them, built in code.</summary>
public static class Scenes
{
    public static readonly string[] Loadable = { "menu", "xingzhi", "shanGu", "shanMian", "showcase", "history", "gongyi", "shanfang" };

    /// <summary>LoadingScene with one overlay per scene in scenesArr, each with a text per language.</summary>
    public static LoadingScene Loading(string[] scenes = null)
    {
        scenes = scenes ?? Loadable;
        var go = new GameObject("LoadingScene");
        var ls = go.AddComponent<LoadingScene>();
        ls.scenesArr = scenes;
        var container = new GameObject("container");
        container.transform.SetParent(go.transform, false);
        foreach (var s in scenes)
        {
            var overlay = new GameObject(s);
            overlay.transform.SetParent(container.transform, false);
            overlay.AddComponent<CanvasGroup>().alpha = 0;
            var texts = new GameObject("texts");
            texts.transform.SetParent(overlay.transform, false);
            foreach (var lang in System.Enum.GetNames(typeof(SDK.Language)))
            {
                var t = new GameObject(lang);
                t.transform.SetParent(texts.transform, false);
                t.AddComponent<CanvasGroup>().alpha = 0;
            }
        }
        ls.container = container.transform;
        var bg = new GameObject("bg");
        bg.transform.SetParent(go.transform, false);
        ls.bgImg = bg.AddComponent<Image>();
        ls.bgImg.color = new Color(1, 1, 1, 0);
        ls.bgImg.raycastTarget = false;
        return ls;
    }

    public static BGMController Sound()
    {
        var bgm = new GameObject("BGMController").AddComponent<BGMController>();
        bgm.swipeClip = new AudioClip { name = "swipe" };
        bgm.menuEnterClip = new AudioClip { name = "menu_enter" };
        bgm.menuExitClip = new AudioClip { name = "menu_exit" };
        bgm.otherEnterClip = new AudioClip { name = "other_enter" };
        bgm.otherExitClip = new AudioClip { name = "other_exit" };
        return bgm;
    }

    /// <summary>The boot scene: Start_menu alone.</summary>
    public static void Boot() => new GameObject("Start").AddComponent<Start_menu>();

    /// <summary>Registers a scene that holds only the lasting services (LoadingScene, BGMController) under name,
    /// and empty scenes for "loading" and the given names.</summary>
    public static void RegisterServices(string name, params string[] empty)
    {
        Host.RegisterScene(name, () => { Loading(); Sound(); });
        Host.RegisterScene("loading", () => { });
        foreach (var e in empty) Host.RegisterScene(e, () => { });
    }
}
