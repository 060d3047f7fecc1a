using System.Collections.Generic;
using System.Linq;
using SJScroll;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The paged camera of the rib, bamboo and face pages, as those scenes hold it.</summary>
public static class PagedScenes
{
    /// <summary>The main camera at the first page with PageScrollCamera over pages, and the canvas text strip it
    /// moves (one screen width per page). Call inside Host.Build.</summary>
    public static PageScrollCamera Camera(float[] pages, bool enabled = true)
    {
        var cam = new GameObject("Main Camera") { tag = "MainCamera" };
        cam.AddComponent<Camera>();
        cam.transform.position = new Vector3(pages[0], 0, -10);
        var canvas = new GameObject("Canvas");
        canvas.AddComponent<Canvas>();
        var text = new GameObject("textMove");
        text.AddComponent<RectTransform>();
        text.transform.SetParent(canvas.transform, false);
        text.AddComponent<CanvasGroup>();
        var psc = cam.AddComponent<PageScrollCamera>();
        psc.cameraPosArr = pages;
        psc.scrollDistance = pages[pages.Length - 1];
        psc.TextPageInterval = Screen.width;
        psc.textMoveRatio = 1242f / (pages[1] - pages[0]);
        psc.textMove = text;
        psc.enabled = enabled;
        return psc;
    }

    /// <summary>Records the camera's events in order as "move x", "willGone i", "willCome i", "gone i", "come i".</summary>
    public static List<string> Record(PageScrollCamera psc)
    {
        var log = new List<string>();
        psc.onCamMove.AddListener(x => log.Add("move " + x));
        psc.onCamWillGone.AddListener(i => log.Add("willGone " + i));
        psc.onCamWillCome.AddListener(i => log.Add("willCome " + i));
        psc.onCamGone.AddListener(i => log.Add("gone " + i));
        psc.onCamCome.AddListener(i => log.Add("come " + i));
        return log;
    }
}

/// <summary>Rib and bamboo pages (J10, J11, J12).</summary>
public class ShanGuTests : GameTest
{
    static readonly float[] Pages = { 0, 10, 22, 30, 40, 48, 58, 68, 76, 88, 100, 112, 120, 132, 140, 148, 160, 172, 182, 194, 204, 214 };

    static float CamX => Camera.main.transform.position.x;
    static RectTransform Strip(PageScrollCamera psc) => psc.textMove.GetComponent<RectTransform>();

    PageScrollCamera ThreePages()
    {
        PageScrollCamera psc = null;
        Host.Build(() => { Scenes.Sound(); psc = PagedScenes.Camera(new float[] { 0, 10, 20 }); });
        Host.Step();
        return psc;
    }

    [Fact]
    public void J10_paged_camera_snaps_to_the_next_page_on_a_wide_drag_and_back_on_a_flick()
    {
        var psc = ThreePages();
        var log = PagedScenes.Record(psc);

        Host.TouchDown(0, new Vector2(900, 900)); Host.Step();
        for (int i = 1; i <= 10; i++) { Host.TouchMove(0, new Vector2(900 - 60 * i, 900)); Host.Step(); }
        Assert.Equal(4.8f, CamX, 3);
        Assert.Equal(-4.8f * 1242f / 10 * 1080 / 1242, Strip(psc).anchoredPosition.x, 1);
        Host.Seconds(1f);
        Host.TouchUp(0); Host.Seconds(0.6f);

        Assert.Equal(10f, CamX, 3);
        Assert.Equal(-1080f, Strip(psc).anchoredPosition.x, 1);
        Assert.Equal(0.2f, BGMController.instance.GetComponent<AudioSource>().volume);
        var events = log.Where(e => !e.StartsWith("move")).ToList();
        Assert.Equal(new[] { "willGone 0", "willCome 1", "gone 0", "come 1" }, events);
        Assert.StartsWith("move", log[0]);
        Assert.StartsWith("move", log[log.IndexOf("willCome 1") + 1]);
        Assert.StartsWith("move", log[log.IndexOf("gone 0") - 1]);

        log.Clear();
        Host.Swipe(new Vector2(300, 900), new Vector2(450, 920), 0.1f);
        Host.Seconds(0.6f);
        Assert.Equal(0f, CamX, 3);
        Assert.Equal(0f, Strip(psc).anchoredPosition.x, 1);
        Assert.Equal("come 0", log.Last());
    }

    [Fact]
    public void Paged_camera_rubber_bands_at_the_ends_ignores_input_while_snapping_and_keeps_the_page_on_slow_or_vertical_moves()
    {
        var psc = ThreePages();
        var log = PagedScenes.Record(psc);

        Host.Swipe(new Vector2(200, 900), new Vector2(800, 900), 1f);
        Assert.InRange(CamX, -4.8f, -0.5f);
        Host.Seconds(0.6f);
        Assert.Equal(0f, CamX, 3);
        Assert.Equal("come 0", log.Last());

        Host.Swipe(new Vector2(500, 900), new Vector2(300, 900), 1f);
        Host.Swipe(new Vector2(500, 600), new Vector2(520, 1000), 0.1f);
        Host.Seconds(0.5f);
        Assert.Equal(0f, CamX, 3);

        Host.Swipe(new Vector2(600, 900), new Vector2(400, 900), 0.1f);
        Host.Swipe(new Vector2(600, 900), new Vector2(400, 900), 0.1f);
        Host.Seconds(0.6f);
        Assert.Equal(10f, CamX, 3);
        Assert.Single(log, "willCome 1");
        Assert.DoesNotContain("willCome 2", log);
    }
}
