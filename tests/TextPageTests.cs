/*
 * Builds small canvases in code and checks how the page composers turn a named text data file into
 * positioned UI children under a container. SJMultiLanguage chooses the language file and sets up
 * the canvas for Compose. Compose and SJCompose lay text out horizontally or in vertical columns,
 * with images. TZ_UIText splits a string into columns of single-character Text objects. Each test
 * sets the component fields inside Host.Build, composition then runs on build or later through
 * Manual or createText, and the assertions read positions, sizes, fonts and colours back from the
 * children.
 */
using System.Linq;
using Fan;
using SJFan;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The composed text pages (J20): SJMultiLanguage and Compose, SJCompose, TZ_UIText.</summary>
public class TextPageTests : GameTest
{
    /// <summary>
    /// Two distinct font objects let Assert.Same tell which one the composer gave each Text.
    /// </summary>
    readonly Font cn = new Font("cn"), en = new Font("en");

    /// <summary>A canvas with its scaler and a text container, as the page scenes hold them.</summary>
    static GameObject Canvas(out RectTransform container)
    {
        var go = Obj("Canvas");
        go.AddComponent<Canvas>();
        go.AddComponent<CanvasScaler>();
        // The container gets an explicit RectTransform, so it can be passed as a composer
        // container and its children can be cast to RectTransform.
        container = Obj("texts", go.transform).AddComponent<RectTransform>();
        return go;
    }

    /// <summary>
    /// Only valid for UI children; a plain Transform makes the cast throw InvalidCastException.
    /// </summary>
    static Vector2 Pos(Transform t) => ((RectTransform)t).anchoredPosition;

    [Fact]
    public void MultiLanguage_composes_the_page_of_the_language_in_vertical_columns()
    {
        RectTransform texts = null; GameObject canvas = null;
        // Nothing calls a compose method in this test, so the assertions depend on composition
        // having happened while the scene was built.
        Host.Build(() =>
        {
            canvas = Canvas(out texts);
            canvas.AddComponent<Compose>();
            var ml = canvas.AddComponent<SJMultiLanguage>();
            ml.filename = "intro";
            ml.textContainer = texts;
            ml.cnFont = cn;
            ml.enFont = en;
        });

        var compose = canvas.GetComponent<Compose>();
        // SJMultiLanguage gives Compose the filename with a language suffix, so "intro" becomes
        // "intro_zh_hant".
        Assert.Equal("intro_zh_hant", compose.fileName);
        var scaler = canvas.GetComponent<CanvasScaler>();
        Assert.Equal(CanvasScaler.ScaleMode.ScaleWithScreenSize, scaler.uiScaleMode);
        Assert.Equal(new Vector2(1242, 2208), scaler.referenceResolution);
        Assert.Equal(new Vector2(0, 1), texts.pivot);
        Assert.Equal(3, texts.childCount);

        var title = texts.Find("text5");
        Assert.Equal("Text_Title", title.gameObject.tag);
        Assert.Equal(new Vector2(1100, -200), Pos(title));
        Assert.Equal(new Vector2(0, -70), Pos(title.GetChild(1)));

        // Three columns from the top-right corner leftward, one Text per character downward.
        var body = (RectTransform)texts.Find("text6");
        Assert.Equal(Vector2.one, body.pivot);
        Assert.Equal(14, body.childCount);
        // Worked size: with the 40-point font, three columns 56 apart give 40 + 2 × 56 = 152 wide,
        // and the tallest column of six characters 46 apart gives 40 + 5 × 46 = 270 high.
        Assert.Equal(new Vector2(152, 270), body.sizeDelta);
        var texts6 = body.GetComponentsInChildren<Text>();
        Assert.Equal("摺扇收則折疊用則展開出入懷袖", string.Concat(texts6.Select(t => t.text)));
        Assert.All(texts6, t => { Assert.Same(cn, t.font); Assert.Equal(40, t.fontSize); });
        // Column breaks traced: children 0 to 5 run down to 5 × -46 = -230, child 6 starts the
        // second column at x -56, child 10 starts the third at -112, so child 11 sits one step
        // down at -46.
        Assert.Equal(new Vector2(0, -230), Pos(body.GetChild(5)));
        Assert.Equal(new Vector2(-56, 0), Pos(body.GetChild(6)));
        Assert.Equal(new Vector2(-112, -46), Pos(body.GetChild(11)));
        // Compared to three decimals, since 51/255 is not exact in float.
        Assert.Equal(51 / 255f, texts6[0].color.r, 3);

        // Page 2 is offset by the page width.
        Assert.Equal(new Vector2(1100 + 1242, -300), Pos(texts.Find("text7")));
    }

    [Fact]
    public void Horizontal_page_centres_the_title_and_places_images_at_their_size()
    {
        // Compose alone, with automatic and hideAtFirst set, composes on build and leaves each
        // element behind a CanvasGroup at alpha 0.
        Host.Build(() =>
        {
            var canvas = Canvas(out var texts);
            var c = canvas.AddComponent<Compose>();
            c.container = texts;
            c.font = en;
            c.fileName = "page_h";
            c.hideAtFirst = true;
            c.automatic = true;
        });
        var compose = Object.FindObjectOfType<Compose>();
        var container = compose.container;
        Assert.Equal(3, container.childCount);

        var title = container.Find("text6").GetComponent<Text>();
        Assert.Equal("扇", title.text);
        Assert.Equal(TextAnchor.MiddleCenter, title.alignment);
        Assert.Equal(Vector2.zero, title.rectTransform.sizeDelta);
        Assert.Equal("Text_Title", title.tag);
        Assert.Equal(60, title.fontSize);

        var body = container.Find("text7").GetComponent<Text>();
        Assert.Equal("第一行\n第二行", body.text);
        // On this page the offset per page is 1080, so the second-page text lands at 100 + 1080.
        Assert.Equal(new Vector2(100 + 1080, -300), body.rectTransform.anchoredPosition);
        Assert.Equal(1.5f, body.lineSpacing);
        Assert.Equal(Color.red, body.color);
        Assert.Equal(HorizontalWrapMode.Overflow, body.horizontalOverflow);

        var img = container.Find("image8").GetComponent<Image>();
        Assert.NotNull(img.sprite);
        // The image takes its sprite's size, 300 × 150, while the centred title keeps a zero
        // sizeDelta.
        Assert.Equal(new Vector2(300, 150), img.rectTransform.sizeDelta);
        Assert.Equal(new Vector2(900, -200), img.rectTransform.anchoredPosition);
        Assert.All(new Component[] { title, body, img }, g => Assert.Equal(0f, g.GetComponent<CanvasGroup>().alpha));

        // Composing again replaces the texts and the image.
        compose.Manual();
        // Manual replaces the earlier children instead of adding to them: the count stays three
        // and the scene holds a single Image.
        Assert.Equal(3, container.childCount);
        Assert.Single(Object.FindObjectsOfType<Image>());
    }

    [Fact]
    public void SJCompose_lays_out_the_same_vertical_columns_and_its_images()
    {
        RectTransform texts = null; SJCompose c = null;
        Host.Build(() =>
        {
            var canvas = Canvas(out texts);
            c = canvas.AddComponent<SJCompose>();
            c.container = texts;
            c.font = cn;
            c.fileName = "page_v";
            // pageDistance sets the page offset for SJCompose, so text5 on the third page sits at
            // 1100 + 2 × 1242.
            c.pageDistance = 1242;
            c.automatic = true;
        });

        var body = (RectTransform)texts.Find("text4");
        Assert.Equal(new Vector2(1000, -400), body.anchoredPosition);
        Assert.Equal(new Vector2(152, 270), body.sizeDelta);
        Assert.Equal(new Vector2(-112, -46), Pos(body.GetChild(11)));
        // Each character cell is 40 × 50; the 46 and 56 steps between cells come from the layout,
        // not from this size.
        Assert.Equal(new Vector2(40, 50), ((RectTransform)body.GetChild(0)).sizeDelta);
        Assert.Equal("出", body.GetChild(10).GetComponent<Text>().text);
        Assert.Equal(new Vector2(1100 + 2 * 1242, -300), Pos(texts.Find("text5")));
        var img = (RectTransform)texts.Find("image6");
        Assert.Equal(new Vector2(300, 150), img.sizeDelta);
        Assert.Equal(new Vector2(900, -200), img.anchoredPosition);
    }

    [Fact]
    public void A_line_without_quotes_or_a_missing_file_stops_composing()
    {
        RectTransform texts = null; Compose c = null; SJCompose sj = null;
        Host.Build(() =>
        {
            var canvas = Canvas(out texts);
            c = canvas.AddComponent<Compose>();
            c.container = texts;
            c.fileName = "page_bad";
            sj = canvas.AddComponent<SJCompose>();
            sj.container = texts;
            sj.fileName = "nowhere";
        });
        // Compose throws on the fifth data line but keeps the one element it had already created,
        // so the container still holds a single child.
        var e = Assert.Throws<System.Exception>(() => c.Manual());
        Assert.Equal("wrong data format on line 5", e.Message);
        Assert.Equal(1, texts.childCount);
        // A file that does not exist makes SJCompose throw with the file name in the message.
        Assert.Equal("nowhere not exists", Assert.Throws<System.Exception>(() => sj.Manual()).Message);
    }

    [Fact]
    public void UIText_lays_its_text_out_in_columns_from_its_origin()
    {
        TZ_UIText ui = null;
        Host.Build(() =>
        {
            var canvas = Canvas(out var texts);
            var prefab = Obj("word");
            prefab.AddComponent<Text>();
            ui = canvas.AddComponent<TZ_UIText>();
            ui.superTran = texts;
            ui.textPerfab = prefab;
            // Splitting on "|" gives two columns of two characters, so four children.
            ui.textStr = "扇面|扇骨";
            ui.splitStr = "|";
            ui.fontSize = 30;
            ui.fontColor = Color.red;
            ui._origin = new Vector2(100, -50);
            ui.lineSpace = 10;
            ui.wordSpace = 4;
        });

        ui.createText();
        Assert.Equal(4, ui.superTran.childCount);
        var w = (RectTransform)ui.superTran.GetChild(3);
        Assert.Equal("骨", w.GetComponent<Text>().text);
        // Worked position for the second character of the second column: cells are 36 square, so x
        // = 100 - (36 + lineSpace 10) = 54 and y = -50 - (36 + wordSpace 4) = -90.
        Assert.Equal(new Vector2(54, -90), w.anchoredPosition);
        Assert.Equal(new Vector2(36, 36), w.sizeDelta);
        Assert.Equal(new Vector2(0, 1), w.pivot);
        Assert.Equal(Color.red, w.GetComponent<Text>().color);
        Assert.Equal(30, w.GetComponent<Text>().fontSize);

        ui.textStr = "";
        // An empty string only logs "text nill"; the existing children are neither removed nor
        // added to.
        ui.createText();
        Assert.True(Logged("text nill"));
        Assert.Equal(4, ui.superTran.childCount);
    }
}
