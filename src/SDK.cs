/*
 * Static bridge to the host app's native screens and settings. Each call checks the platform: on
 * Android it builds a Java object by class name and calls a method on it, on iOS it calls a
 * function linked into the player, and elsewhere it only logs. The sound setting is kept locally
 * in PlayerPrefs rather than asked of the native side.
 */
using UnityEngine;
using System.Runtime.InteropServices;

public class SDK
{
	public enum Language {
		zh_hant, en, fr, jp
	}

	public static void ShowMenu() {
		if (Application.platform == RuntimePlatform.Android) {
			AndroidJavaObject jo = new AndroidJavaObject ("cn.evverio.zheshan.App");
			jo.Call ("startMenuActivity");
			Debug.Log("android show menu");
		} else if (Application.platform == RuntimePlatform.IPhonePlayer) {
			_ShowMenu();
			Debug.Log("ios show menu");
		} else {
			Debug.Log("editor show menu");
		}
	}
	/// <summary>
	/// Bound to the iOS player binary itself, so these externs are called only on iPhone.
	/// </summary>
	[DllImport("__Internal")]
	private static extern void _ShowMenu();

	public static Language GetLanguage() {
		string nativeLang;
		if (Application.platform == RuntimePlatform.Android) {
			AndroidJavaObject jo = new AndroidJavaObject("cn.evverio.zheshan.App");
			nativeLang = jo.Call<string> ("getLocaleLanguage");
			Debug.Log("android get language: "+nativeLang);
		} else if (Application.platform == RuntimePlatform.IPhonePlayer) {
			Debug.Log("ios get language");
			nativeLang = _GetLanguage();
		} else {
			Debug.Log("editor get language");
			nativeLang = "zh_hant";
		}
		// Any code not listed, null included, falls back to zh_hant, which the editor also uses.
		switch (nativeLang) {
			case "zh_hant":
				return Language.zh_hant;
			case "jp":
				return Language.jp;
			case "fr":
				return Language.fr;
			case "en":
				return Language.en;
			default:
				return Language.zh_hant;
		}
	}
	[DllImport("__Internal")]
	private static extern string _GetLanguage();

	public static void ShowShop() {
		if (Application.platform == RuntimePlatform.Android) {
			AndroidJavaObject jo = new AndroidJavaObject ("cn.evverio.zheshan.App");
			jo.Call ("startFanActivity");
			Debug.Log("android show shop");
		} else if (Application.platform == RuntimePlatform.IPhonePlayer) {
			_ShowShop();
			Debug.Log("ios show shop");
		} else {
			Debug.Log("editor show shop");
		}
	}
	[DllImport("__Internal")]
	private static extern void _ShowShop();

	/// <summary>
	/// type is passed through unchanged to the native share view on both mobile platforms.
	/// </summary>
	public static void GongYiShare(int type) {
		if (Application.platform == RuntimePlatform.Android) {
			AndroidJavaObject jo = new AndroidJavaObject ("cn.evverio.zheshan.App");
			jo.Call ("showShareView", type);
			Debug.Log("android GongYiShare");
		} else if (Application.platform == RuntimePlatform.IPhonePlayer) {
			_GongYiShare(type);
			Debug.Log("GongYiShare");
		} else {
			Debug.Log("GongYiShare");
		}

	}
	[DllImport("__Internal")]
	private static extern void _GongYiShare(int type);


	public static bool IsSoundOn() {
		// An unset key reads as 1, so sound starts on; any stored value other than 1 means off.
		int soundOn = PlayerPrefs.GetInt("app_sound", 1);
		return soundOn == 1;
	}
	public static void SetSound(bool on) {
		Debug.Log ("setting sound to "+on.ToString ());
		int soundOn = on == true ? 1 : 0;
		PlayerPrefs.SetInt ("app_sound", soundOn);
	}

}
