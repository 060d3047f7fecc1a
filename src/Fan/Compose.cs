/*
 * Builds a UI layout from a comma-separated text file in StreamingAssets/Data. The first line sets
 * the CanvasScaler reference resolution and the text direction. Next comes a block of per-type
 * style defaults that ends at the first blank line. Each line after that creates an image or a
 * text object under container. Manual clears container, loads the lines into arrayData, derives
 * imgPath and runs _Compose, which calls the Put methods; Awake calls Manual when automatic is
 * set.
 */
using UnityEngine;
using System.IO;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using UnityEngine.UI;

namespace Fan
{
	public class Compose : MonoBehaviour {

		public string fileName;
		public bool automatic;
		public bool hideAtFirst;
		public Font font;
		public RectTransform container;

		Canvas canvas;
		string[]  arrayData;
		string imgPath;
		/// <summary>
		/// Maps a text type name to its fontsize, wordspacing, linespacing and fontcolor strings,
		/// all kept as raw text and parsed when used.
		/// </summary>
		Dictionary<string, Dictionary<string, string>> defaultSettings = new Dictionary<string, Dictionary<string,string>> ();

		void Awake () {
			if(automatic)
			{
				Manual();
			}
		}

		public void Manual()
		{
			if (fileName != string.Empty) {
				// DestroyImmediate lowers childCount on each pass, which lets the loop end and
				// leaves container empty before the rebuild.
				while (container.childCount > 0) {
					DestroyImmediate (container.GetChild (0).gameObject);
				}

				LoadFile (fileName);
				// The image folder is the file name up to its first dot plus a slash, so
				// "page1.txt" gives "page1/".
				imgPath = fileName.Split (new char[]{ '.' })[0]+"/";
				_Compose ();
			}
		}

		private void LoadFile(string file)
		{
			string path = Application.streamingAssetsPath+ "/Data/" +file;

			try{
				
				
				if(Application.platform == RuntimePlatform.WebGLPlayer)
				{
					// On WebGL the file is fetched through WWW rather than File, and the loop
					// busy-waits until the download is done.
					WWW loader = new WWW (path);
					while(!loader.isDone);
					
					string data = loader.text;
					
					arrayData = data.Split (new string[] { "\r\n", "\n" }, System.StringSplitOptions.None);
				}
				else
				{
					arrayData = File.ReadAllLines(path);
				}
			}
			catch(System.Exception e)
			{
				throw e;
			}
		}

		private void _Compose () {

			canvas = GetComponent<Canvas> ();

			defaultSettings.Clear ();

			string[] resolutions = arrayData [0].Split (new char[]{ ',' });
			int resolutionX = int.Parse (resolutions [0]);
			int resolutionY = int.Parse (resolutions [1]);
			// Text is vertical unless a third field exists and equals 0, so "1080,1920" is
			// vertical and "1080,1920,0" is horizontal.
			bool vertical = (resolutions.Length >= 3 && int.Parse (resolutions [2]) == 0) ? false : true;

			CanvasScaler cs = canvas.GetComponent<CanvasScaler> ();
	
			cs.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
			cs.referenceResolution = new Vector2 (resolutionX, resolutionY);

			Vector2 v2 = new Vector2 (0, 1);
			container.anchorMin = v2;
			container.anchorMax = v2;
			container.pivot = v2;
		
			int i = 1;
			for (; i < arrayData.Length; ++i) {
				// A blank line ends the defaults block; i is stepped past it here because break
				// skips the loop's own ++i.
				if (arrayData [i].Trim ().Length == 0) {
					++i;
					break;
				}
				string[] content = arrayData [i].Split (new char[]{ ',' });

					// Each defaults line needs at least five fields: type, fontsize, wordspacing,
					// linespacing and fontcolor. A repeated type makes Add throw.
					defaultSettings.Add (content [0].Trim (), new Dictionary<string, string> {
						{ "fontsize", content[1].Trim() },
						{ "wordspacing", content[2].Trim() },
						{ "linespacing", content[3].Trim() },
						{ "fontcolor", content[4].Trim() },
					});

			}

			// The greedy pattern spans from the first to the last double quote on the line, so a
			// quoted value may contain commas.
			Regex regex = new Regex (@""".*""");
			for (; i < arrayData.Length; ++i) {
				string line = arrayData [i].Trim();

				if(line.Length == 0 || line.StartsWith("#"))
				{
					continue;
				}

				Match match = regex.Match (line);
				if (!match.Success) {
					throw new System.Exception("wrong data format on line " + (i + 1));
				}
				// Removing the quoted value leaves an empty field at index 2, which is why x and y
				// are read from indices 3 and 4.
				line = line.Replace (match.Value, string.Empty);

				string[] element = line.Split (new char[]{ ',' });

				string type = element [0].Trim ();
				string value = match.Value.Trim (new char[]{ '\"' });

				// containerX counts screens from 1. Text with containerX 2, x 100 and resolution
				// width 1080 is placed at 1180. Images ignore this offset.
				int containerX = int.Parse (element [1]);
				int x = int.Parse (element [3]);
				int y = int.Parse (element [4]);

				if (type == "img") {
					int width = int.Parse (element [5].Trim ());
					int height = int.Parse (element [6].Trim ());

					// i + 1 is the one-based file line, used in object names and error messages.
					GameObject go = PutImg(i+1, imgPath+value, width, height, x, y);
					if(hideAtFirst)go.GetComponent<CanvasGroup>().alpha = 0;
				} else {
					// Optional trailing fields override the defaults in this order: colour, size,
					// word spacing, line spacing. Any field that is left out is looked up in
					// defaultSettings for the type, which throws if the type has no defaults
					// entry.
					string fontColor = (element.Length > 5) ? element [5].Trim () : defaultSettings [type] ["fontcolor"];
					int fontSize = element.Length > 6 ? int.Parse (element [6]) : int.Parse (defaultSettings [type] ["fontsize"]);
					int wordSpacing = element.Length > 7 ? int.Parse (element [7]) : int.Parse (defaultSettings [type] ["wordspacing"]);
					float lineSpacing = element.Length > 8 ? float.Parse (element [8]) : float.Parse (defaultSettings [type] ["linespacing"]);

					GameObject go = null;
					if (vertical) {
						go = PutTextVertical (i + 1, value, fontSize, x + (containerX - 1) * resolutionX, y, fontColor, wordSpacing, lineSpacing);
					} else {
						go = PutTextHorizontal (i + 1, value, fontSize, x + (containerX - 1) * resolutionX, y, fontColor, wordSpacing, lineSpacing, type=="title");
					}
					if(hideAtFirst)go.GetComponent<CanvasGroup>().alpha = 0;

					if(type.ToLower() == "title")
					{
						go.tag = "Text_Title";
					}
				}
			
			}
		}

		public GameObject PutTextVertical (int id, string text, int fontSize, int x, int y, string color, int wordspacing, float linespacing) {
			// In vertical text, '^' starts a new column, and columns run from right to left.
			string[] lines = text.Split (new char[]{ '^' });

			GameObject obj = new GameObject ("text" + id);
			obj.transform.SetParent (container);

			RectTransform otf = obj.AddComponent<RectTransform> ();
			otf.anchorMax = new Vector2 (0, 1);
			otf.anchorMin = new Vector2 (0, 1);
			// With the pivot at the top-right corner, characters are laid out leftward and
			// downward from the anchored point.
			otf.pivot = Vector2.one;
			otf.anchoredPosition3D = new Vector3 (x, y, 0);

			CanvasGroup gg = obj.AddComponent<CanvasGroup>();
			gg.blocksRaycasts = false;
			gg.interactable = false;

			float _y = 0;
			float _x = 0;
			int _maxNum = 0;

			foreach(string text1 in lines)
			{
				if(text1.Length > _maxNum)_maxNum = text1.Length;

				foreach(char c in text1)
				{
					// Each character gets its own Text object. It steps down by fontSize +
					// wordspacing within a column, and each new column shifts left by fontSize +
					// linespacing.
					GameObject co = new GameObject(c.ToString(), typeof(Text));
					RectTransform otf1 = co.GetComponent<RectTransform>();
					otf1.anchorMax = Vector2.one;
					otf1.anchorMin = Vector2.one;
					otf1.pivot = Vector2.one;
					Text ot1 = co.GetComponent<Text>();
					ot1.transform.SetParent(obj.transform);
					ot1.rectTransform.localScale = new Vector3(1, 1, 1);
					ot1.font = font;
					ot1.fontSize = fontSize;
					ot1.rectTransform.sizeDelta = new Vector2(fontSize, fontSize*1.3f);
					ot1.text = c.ToString();
					ot1.rectTransform.anchoredPosition = new Vector2(_x,_y);
					ot1.raycastTarget = false;
					Color _color1 = new Color();
					// The colour is parsed again for every character, and an invalid code throws
					// with the line number.
					if (!ColorUtility.TryParseHtmlString (color, out _color1))throw new System.Exception("wrong color code on line "+id);
					ot1.color = _color1;

					_y-=(fontSize+wordspacing);
				}
				_y = 0;
				_x-=(fontSize+linespacing);
			}
			

			
			

			// For example, two columns with fontSize 40, linespacing 10, wordspacing 4 and a
			// longest column of 5 characters give a size of 90 by 216.
			otf.sizeDelta = new Vector2 (fontSize * lines.Length + linespacing*(lines.Length-1), (fontSize + wordspacing) * _maxNum - wordspacing);
			obj.transform.localScale = Vector3.one;
			


			return obj;
		}

		public GameObject PutTextHorizontal (int id, string text, int fontSize, int x, int y, string color, int wordspacing, float linespacing, bool centered=false) {
			// In horizontal text, '^' becomes a line break inside a single Text component.
			text = text.Replace ('^', '\n');
			Vector2 v2 = new Vector2 (0, 1);

			GameObject obj = new GameObject ("text" + id);
			obj.transform.SetParent (container);
			RectTransform otf = obj.AddComponent<RectTransform> ();
			otf.anchorMax = v2;
			otf.anchorMin = v2;
			otf.pivot = v2;
			otf.anchoredPosition3D = new Vector3 (x, y, 0);

			CanvasGroup gg = obj.AddComponent<CanvasGroup>();
			gg.blocksRaycasts = false;
			gg.interactable = false;
			
			Text ot = obj.AddComponent<Text> ();
			ot.rectTransform.localScale = new Vector3 (1, 1, 1);
			ot.font = font;
			ot.fontSize = fontSize;
			ot.text = text;
			ot.lineSpacing = linespacing;
			ot.horizontalOverflow = HorizontalWrapMode.Overflow;
			ot.verticalOverflow = VerticalWrapMode.Overflow;
			ot.raycastTarget = false;
			if (centered) {
				ot.alignment = TextAnchor.MiddleCenter;
				// A zero-size rect with middle-center alignment and overflow on both axes centres
				// the text on the anchored point.
				otf.sizeDelta = Vector2.zero;  

			}
			
			Color _color = new Color ();
			if (!ColorUtility.TryParseHtmlString (color, out _color))throw new System.Exception("wrong color code on line "+id);
			ot.color = _color;


			return obj;
		}

		public GameObject PutImg (int id, string imageName, int width, int height, int x, int y) {
			// The path is relative to a Resources folder and has no file extension.
			Sprite sprite = Resources.Load<Sprite> (imageName);
			if (sprite == null) {
						throw new System.Exception ("wront image name");
			}

			GameObject obj = new GameObject ();
			RectTransform rectTransform = obj.AddComponent<RectTransform> ();
			obj.AddComponent<CanvasRenderer> ();
			Image image = obj.AddComponent<Image> ();
			obj.name = "image" + id;
			obj.transform.SetParent (container);

			rectTransform.anchorMax = new Vector2 (0, 1);
			rectTransform.anchorMin = new Vector2 (0, 1);
			rectTransform.pivot = Vector2.one;
			rectTransform.anchoredPosition3D = new Vector3 (x, y, 0);
			rectTransform.sizeDelta = new Vector2 (width, height);

			image.sprite = sprite;

			// A CanvasGroup is added so that hideAtFirst can set the image's alpha.
			obj.AddComponent<CanvasGroup>();

			return obj;
		}

	}

}
