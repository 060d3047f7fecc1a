/*
 * Runs scene changes behind a fading overlay from one persistent instance. LoadScene stores the
 * name in static sceneName and calls _Load. _Load fades in the background and the container child
 * at the name's scenesArr index, plus that child's language text group. Most names then load
 * "loading" asynchronously; when that completes, the real scene loads, and then everything fades
 * out. "shanfang" instead shows the shop after 1.5 s and loads "menu".
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class LoadingScene : MonoBehaviour {

	public static LoadingScene instance;

	/// <summary>
	/// Specify the name, or set the sceneName variable before load this script
	/// </summary>
	public string testName;
	public Transform container;
	public Image bgImg;

	public static string sceneName = string.Empty;
	public string[] scenesArr;

	CanvasGroup targetGroup, targetTextGroup;

	public static void LoadScene(string name){
		sceneName = name;
		// Throws if no LoadingScene has run Awake yet.
		instance._Load ();
	}

	void Awake(){

		// A later copy destroys itself, so the first instance survives scene changes.
		if (instance != null) {
			print ("LoadingScene already exists, destroy current one");
			Destroy (gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad (gameObject);

		if (!Start_menu.isLoaded)
			Application.Quit ();
	}

	void _Load(){

		if (sceneName == string.Empty) {
			sceneName = testName;
		}

		if (sceneName == string.Empty)
			return;
		
		SDK.Language l = SDK.GetLanguage ();
		print ("language is " + l);

		Sequence mySequence = DOTween.Sequence ();
		mySequence.Append (bgImg.DOFade (1f, 1f));
		bgImg.raycastTarget = true;

		// Position in scenesArr picks the container child: index 2 uses the third child.
		int index = System.Array.IndexOf (scenesArr, sceneName);

		// A name not listed loads nothing, so the fade-in is dropped and clicks get through again.
		if (index < 0) {
			mySequence.Kill ();
			bgImg.raycastTarget = false;
			return;
		}

		Transform targetTran = container.GetChild (index);
		targetGroup = targetTran.GetComponent<CanvasGroup> ();
		mySequence.Join (targetGroup.DOFade (1f, 1f));

		if (targetTran.childCount > 0) {
			// The text group is a grandchild named after the language value, so unmatched
			// languages fade no text.
			Transform textT = targetTran.GetChild (0).Find (l.ToString());

			if (textT != null) {
				targetTextGroup = textT.GetComponent<CanvasGroup> ();
				mySequence.Join (targetTextGroup.DOFade (1f, 1f));
			}
		}

		if (sceneName == "shanfang") {
			StartCoroutine (ShowShop ());
		} else {
			mySequence.AppendCallback(delegate { 
				print("one loading scene to rule them all"); 
				StartCoroutine (CheckLoadingProgress(SceneManager.LoadSceneAsync ("loading")));
			});
		}

	}

	public void backClicked(){
		SceneManager.LoadScene ("menu");
	}

	IEnumerator ShowShop(){
		yield return new WaitForSeconds (1.5f);
		targetGroup.DOFade (0f, 1f);
		if (targetTextGroup != null)
			targetTextGroup.DOFade (0f, 1f);
		SDK.ShowShop ();
		LoadScene ("menu");
	}

	IEnumerator CheckLoadingProgress (AsyncOperation asOp){
		while (true) {
			// Chaining keeps the real scene from loading until "loading" has fully loaded.
			if (asOp.progress >= 1f) {
				print ("loading real scene: " + sceneName);
				StartCoroutine(CheckRealSceneProgress (SceneManager.LoadSceneAsync(sceneName)));
				break;
			}
			yield return null;
		}
	}

	IEnumerator CheckRealSceneProgress(AsyncOperation asOp){
		while (true) {
			if (asOp.progress >= 1f) {
				print ("loading text gone");
				bgImg.DOFade (0f, 1f);
				targetGroup.DOFade(0f, 1f);

				if(targetTextGroup != null)
					targetTextGroup.DOFade(0f, 1f);
				// Cleared so the next load cannot fade out stale groups.
				targetTextGroup = null;
				targetGroup = null;
				bgImg.raycastTarget = false;
				break;
			}
			yield return null;
		}
	}
}
