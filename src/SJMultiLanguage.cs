/*
 * Points the required Compose component at a per-language layout file, e.g. filename "intro" with
 * language jp → "intro_jp". It also sets the container and font, then calls Manual, all in Awake.
 */
using Fan;
using SJFan;
using UnityEngine;

[RequireComponent(typeof(Compose))]
public class SJMultiLanguage : MonoBehaviour {
	public string filename;
	public RectTransform textContainer;
	public Font cnFont;
	public Font enFont;
	Compose cScript;

	void Awake() {
		cScript = GetComponent<Compose>();
		var lang = SDK.GetLanguage();
		var file = filename + "_" + lang.ToString();
		cScript.fileName = file;
		cScript.container = textContainer;
		// zh_hant and jp use cnFont; every other language uses enFont.
		if(lang == SDK.Language.zh_hant||lang== SDK.Language.jp) {
			cScript.font = cnFont;
		} else {
			cScript.font = enFont;
		}
		cScript.Manual();
	}
}
