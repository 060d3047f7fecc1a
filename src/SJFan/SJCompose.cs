/*
 * Builds a UI layout under a container from a text file in StreamingAssets/Data. LoadFile reads
 * the raw lines and _Compose parses them in three parts. The first line gives the canvas reference
 * size. The lines up to the first blank one define named styles. Each later line places a quoted
 * text or image. Text is set vertically, one Text object per character, with '^'-separated columns
 * running right to left, and images are loaded as Sprites from Resources under a folder named
 * after the file. Awake composes when automatic is set, and Manual empties the container before
 * composing.
 */
using Fan;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
namespace SJFan{
    public class SJCompose : MonoBehaviour {
        /// <summary>
        /// Horizontal offset per page for text only: x + (pageNum − 1) × pageDistance, so page 3
        /// with distance 1242 adds 2484; image x is used as written.
        /// </summary>
        public int pageDistance;
        public string fileName;
        public bool automatic;//auto compose
        public bool hideAtFirst;
        public Font font;
        public RectTransform container;
        Canvas canvas;

        /// <summary>
        /// Raw lines of the most recently loaded file, refilled by each LoadFile call.
        /// </summary>
        List<string> arrayData = new List<string>();
        /// <summary>
        /// Style name → "fontsize", "wordspacing", "linespacing", "fontcolor" as unparsed strings;
        /// rebuilt on every compose.
        /// </summary>
        Dictionary<string, Dictionary<string, string>> defaultSettings = new Dictionary<string, Dictionary<string, string>>();
        /// <summary>
        /// Resources folder prefix: file name up to the first dot plus "/", e.g. "page1.txt" →
        /// "page1/".
        /// </summary>
        string imgPath;
        // Use this for initialization
        void Awake() {
            if (automatic) {
                if (fileName != null) {
                    LoadFile(Application.streamingAssetsPath + "/Data", fileName);
                    imgPath = fileName.Split('.')[0] + "/";
                    _Compose();
                }
            }
        }

        //compose manually
        public void Manual() {
            if (fileName != null) {
                // DestroyImmediate lowers childCount at once; with deferred Destroy the count
                // would not drop and this loop would never end.
                while (container.childCount > 0) {
                    DestroyImmediate(container.GetChild(0).gameObject);
                }
                LoadFile(Application.streamingAssetsPath + "/Data", fileName);
                imgPath = fileName.Split('.')[0] + "/";
                _Compose();
            }
        }

        //read file
        void LoadFile(string path, string fileName) {
            arrayData.Clear();
            StreamReader sr = null;
            try {
                // Any failure to open the file is reported as the file not existing.
                sr = File.OpenText(path + "//" + fileName);
            } catch {
                throw new Exception(fileName + " not exists");
            }
            string line;
            while ((line = sr.ReadLine()) != null) {
                arrayData.Add(line);
            }
            sr.Close();
            sr.Dispose();
        }

        //compose text/images according to line
        void _Compose() {
            // Needs a Canvas with a CanvasScaler on this same object.
            canvas = GetComponent<Canvas>();

            defaultSettings.Clear();

            // First line is "width,height", e.g. "1242,2208", used as the scaler's reference
            // resolution.
            string[] canvasInfo = arrayData[0].Split(',');
            var width = int.Parse(canvasInfo[0]);
            var height = int.Parse(canvasInfo[1]);

            //set canvas scaler;
            var scaler = canvas.GetComponent<UnityEngine.UI.CanvasScaler>();
            scaler.uiScaleMode = UnityEngine.UI.CanvasScaler.ScaleMode.ScaleWithScreenSize;
            scaler.referenceResolution = new Vector2(width, height);
            // Top-left anchor and pivot on the container, so item coordinates count from its
            // top-left corner and y goes negative downward.
            Vector2 point = new Vector2(0, 1);
            container.anchorMin = point;
            container.anchorMax = point;
            container.pivot = point;


            //read default setting
            int i;
            // Style block ends at the first blank line; the extra i++ moves past that blank so
            // body parsing starts on the next line. Without a blank line no body lines are parsed.
            // Each style line needs at least five fields, and a repeated style name throws from
            // Add.
            for (i = 1; i < arrayData.Count; i++) {
                if(arrayData[i].Trim().Length == 0) {
                    i++;
                    break;
                }
                string[] defaultInfo = arrayData[i].Split(',');
                defaultSettings.Add(defaultInfo[0].Trim(), new Dictionary<string, string>() { {"fontsize",defaultInfo[1].Trim() }, { "wordspacing", defaultInfo[2].Trim() }, { "linespacing", defaultInfo[3].Trim() }, { "fontcolor", defaultInfo[4].Trim() } });
            }

            //read text/image setting according to remain lines
            string matchPattern = "\".*\"";
            // Greedy match from the first to the last quote, so the content may itself contain
            // commas or quotes.
            Regex regex = new Regex(matchPattern);
            for (; i < arrayData.Count; i++) {
                string str = arrayData[i].Trim();
                if (str.Length == 0) {//ignore blank line
                    continue;
                }
                if (str.StartsWith("#")) {//ignore line started with #, compose them manually
                    continue;
                }
                var match = regex.Match(str);
                if (!match.Success) {
                    throw new Exception("wrong data format on line " + (i+1));
                }
                // The quoted part is removed before splitting, leaving an empty field in its
                // place: `title,1,"A^B",100,-200` becomes title | 1 | (empty) | 100 | -200, giving
                // x from field 3 and y from field 4.
                str = str.Replace(match.Value, string.Empty);
                string[] textInfo = str.Split(',');
                // Field 0 is either "img" or a style name that must exist in defaultSettings.
                string type = textInfo[0].Trim();//text or imgage
                string rawText = match.Value.Trim('\"');//text content
                int pageNum = int.Parse(textInfo[1]);
                int x = int.Parse(textInfo[3]);
                int y = int.Parse(textInfo[4]);
                if (type == "img") {//is image
                    // For images, fields 5 and 6 are width and height, and the quoted content is
                    // the sprite name inside imgPath.
                    var width2 = int.Parse(textInfo[5].Trim());
                    var height2 = int.Parse(textInfo[6].Trim());
                    GameObject imgObj = PutImg(i + 1, imgPath + rawText, width2, height2, x, y);
                    if (hideAtFirst) {
                        imgObj.GetComponent<CanvasGroup>().alpha = 0;
                    }
                } else {//is text
                    // Fields 5–8 optionally override colour, size, word spacing and line spacing
                    // in that order; any missing trailing field falls back to the style, e.g. a
                    // 6-field line takes its colour from the line and the rest from the style.
                    var fontColor = textInfo.Length <= 5 ? defaultSettings[type]["fontcolor"] : textInfo[5].Trim();
                    var fontSize = textInfo.Length <= 6 ? int.Parse(defaultSettings[type]["fontsize"]) : int.Parse(textInfo[6]);
                    var wordSpacing = textInfo.Length <= 7 ? int.Parse(defaultSettings[type]["wordspacing"]) : int.Parse(textInfo[7]);
                    var lineSpacing = textInfo.Length <= 8 ? int.Parse(defaultSettings[type]["linespacing"]) : int.Parse(textInfo[8]);
                    // i + 1 is the 1-based file line, used in object names and error messages.
                    GameObject textObj = PutText(i + 1, rawText, fontSize, x + (pageNum - 1) * pageDistance, y, fontColor, wordSpacing, lineSpacing);
                    if (hideAtFirst) {
                        textObj.GetComponent<CanvasGroup>().alpha = 0;
                    }
                }
            }
        }

        /// <summary>
        /// 添加text object
        /// </summary>
        /// <returns>ready-to-use object</returns>
        /// <param name="id">编号</param>
        /// <param name="text">文字</param>
        /// <param name="fontSize">字体大小</param>
        /// <param name="x">x坐标</param>
        /// <param name="y">y坐标</param>
        /// <param name="color">字体颜色</param>
        /// <param name="wordspacing">字距</param>
        /// <param name="linespacing">行距</param>
        public GameObject PutText(int id, string text, int fontSize, int x, int y, string color, int wordspacing, int linespacing) {
            // Each '^'-separated segment becomes one vertical column.
            var lines = text.Split('^');

            // Block anchored to the container's top-left with a top-right pivot, so x,y place the
            // block's top-right corner.
            GameObject lineParent = new GameObject("text" + id.ToString());
            lineParent.transform.SetParent(container);
            var rect = lineParent.AddComponent<RectTransform>();
            rect.anchorMax = new Vector2(0, 1);
            rect.anchorMin = new Vector2(0, 1);
            rect.pivot = Vector2.one;
            rect.anchoredPosition3D = new Vector3(x, y , 0);
            var canvasGroup = lineParent.AddComponent<CanvasGroup>();
            canvasGroup.blocksRaycasts = false;
            canvasGroup.interactable = false;

            int lineX = 0;
            int lineY = 0;
            int maxLineLength = 0;
            // Characters step down by fontSize + wordspacing, and after each column x steps left
            // by fontSize + linespacing while y resets to the top.
            for (int j = 0; j < lines.Length; j++) {//列
                string line = lines[j];

                if (line.Length > maxLineLength) {
                    maxLineLength = line.Length;
                }
                foreach (char c in line) {//行
                    GameObject newObj = new GameObject("text" + id.ToString(), typeof(Text));
                    var rect2 = newObj.GetComponent<RectTransform>();
                    // Each character is anchored to the block's top-right corner, so its
                    // zero-or-negative lineX and lineY move it left and down.
                    rect2.anchorMax = Vector2.one;
                    rect2.anchorMin = Vector2.one;
                    rect2.pivot = Vector2.one;
                    Text newText = newObj.GetComponent<Text>();
                    newText.transform.SetParent(lineParent.transform);
                    newText.transform.localScale = new Vector3(1, 1, 1);
                    newText.font = this.font;
                    newText.fontSize = fontSize;
                    // Each character cell is fontSize wide and 1.25 × fontSize tall.
                    newText.rectTransform.sizeDelta = new Vector2(fontSize, fontSize*1.25f);
                    newText.text = c.ToString();

                    newText.rectTransform.anchoredPosition3D = new Vector3(lineX, lineY, 0);
                    Color myColor = new Color();
                    // Colour strings go through ColorUtility.TryParseHtmlString, e.g. "#333333"; a
                    // parse failure throws with the line id.
                    if (!ColorUtility.TryParseHtmlString(color, out myColor)) {
                        throw new Exception("wrong color code on line " + id);
                    }
                    newText.color = myColor;
                    lineY -= fontSize + wordspacing;
                }
                lineY = 0;
                lineX -= fontSize + linespacing;
            }
            // Block size example: fontSize 40, linespacing 10 and 2 columns give width 90;
            // wordspacing 5 and a longest column of 3 characters give height 45 × 3 − 5 = 130.
            float rWidth = fontSize * lines.Length + linespacing * (lines.Length - 1);
            float rHeight = (fontSize + wordspacing) * maxLineLength - wordspacing;
            rect.sizeDelta = new Vector2(rWidth, rHeight);
            lineParent.transform.localScale = Vector3.one;
            return lineParent;
        }

        /// <summary>
        /// 添加image object
        /// </summary>
        /// <returns>ready-to-use object</returns>
        /// <param name="id">编号</param>
        /// <param name="imageName">图片名称</param>
        /// <param name="width">宽度</param>
        /// <param name="height">高度</param>
        /// <param name="x">x坐标</param>
        /// <param name="y">y坐标</param>
        public GameObject PutImg(int id, string imageName, int width, int height, int x, int y) {
            // Resources.Load returns null for a missing sprite, which is turned into an exception
            // here.
            Sprite im = Resources.Load<Sprite>(imageName);
            if (im == null) {
                throw new Exception("wront image name");
            }
            GameObject imObj = new GameObject();
            var rectTrans = imObj.AddComponent<RectTransform>();
            imObj.AddComponent<CanvasRenderer>();
            var image = imObj.AddComponent<UnityEngine.UI.Image>();
            imObj.name = "image" + id.ToString();
            imObj.transform.SetParent(container);
            // Same top-left anchor and top-right pivot as text blocks, so x,y place the image's
            // top-right corner.
            rectTrans.anchorMax = new Vector2(0, 1);
            rectTrans.anchorMin = new Vector2(0, 1);
            rectTrans.pivot = Vector2.one;
            rectTrans.anchoredPosition3D = new Vector3(x, y, 0);
            rectTrans.sizeDelta = new Vector2(width, height);
            image.sprite = im;
            // CanvasGroup is added so hideAtFirst can set alpha to 0.
            imObj.AddComponent<CanvasGroup>();
            return imObj;
        }
    }
}
