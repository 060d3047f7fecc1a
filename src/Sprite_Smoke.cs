/*
 * Loops forever: fades in over one second, moves from startPos to endPos over time, fades out in
 * the last second, then snaps back to startPos.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class Sprite_Smoke : MonoBehaviour {

	public Vector3 startPos;
	public Vector3 endPos;
	public float time;
	Image image;

	void Awake(){
		transform.localPosition = startPos;
		image = GetComponent<Image> ();
		image.DOFade (0f, 0f);
	}

	void Start(){
		Sequence sq = DOTween.Sequence ();
		sq.Append (image.DOFade (1f, 1f));
		sq.Join (transform.DOLocalMove (endPos, time));
			// The fade-out starts at time−1 so it ends with the move; for example, time 5 fades
			// out from 4 to 5.
			sq.Join (DOTween.Sequence ().AppendInterval (time-1f)
				.Append (image.DOFade (0f, 1f)));
				sq.AppendCallback (() => {
					transform.localPosition = startPos;
				});

		sq.SetLoops(-1);
	}
}
