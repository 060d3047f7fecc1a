/*
 * Shows a button either by playing the sprite frames from a Resources folder on its Image or by
 * fading it in, and hides it by fading it out. A CanvasGroup holds the alpha and the raycast flag,
 * and clicks are blocked until a show finishes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

[RequireComponent(typeof(CanvasGroup))]
[RequireComponent(typeof(Image))]
public class TextButtonUtility : MonoBehaviour {

	private Sprite[] spriteArr;
	private Image imageComp;
	private CanvasGroup cGroup;
	private IEnumerator showCo = null;

	public float animTime = 1;
	void Awake() {
		spriteArr = Resources.LoadAll<Sprite> ("TextButton/knowledge point");
		imageComp = GetComponent<Image> ();
		cGroup = GetComponent<CanvasGroup> ();
		cGroup.blocksRaycasts = false;
	}

	public void Show(bool transition = true) {
		// A fade still running from Hide would take the alpha back to 0.
		DOTween.Kill (cGroup);
		if (transition) {
			if (showCo == null) {
				print ("start showing");
				// The running coroutine is kept so that a second Show does not start another and
				// Hide can stop it.
				showCo = _show();
				StartCoroutine(showCo);
			}
		} else {
			cGroup.DOFade (1, 0.5f).OnComplete (delegate {
				cGroup.blocksRaycasts = true; 
			});
		}
	}
	public void Hide() {
		if (showCo != null) {
			StopCoroutine (showCo);
			showCo = null;
		}
		cGroup.blocksRaycasts = false;
		DOTween.Kill (cGroup);
		cGroup.DOFade (0, 0.5f);
	}
	private IEnumerator _show()
	{
		cGroup.alpha = 1;
		imageComp.sprite = spriteArr [0];
		// Frames are spread evenly over animTime, with no wait before the first: 1 second and 5
		// sprites give 0.2 seconds per step and 0.8 seconds in all.
		float avgTime = animTime / spriteArr.Length;
		for (int i = 1; i < spriteArr.Length; i++) {
			yield return new WaitForSeconds (avgTime);
			imageComp.sprite = spriteArr [i];
		}
		cGroup.blocksRaycasts = true;
		showCo = null;
		print ("finished animation");
	}
	public void Tapped() {
		print ("heheheeh");
	}
}
