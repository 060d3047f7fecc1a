/*
 * Toggles sprite-animated flowers when a "shanding_flower" object is tapped. On the first enable
 * it also toggles two random children of flowerGroup, 0.3 seconds apart. Each toggle reverses and
 * replays the animation and disables the collider for one second.
 */
using UnityEngine;
using DG.Tweening;
using HedgehogTeam.EasyTouch;

public class MeihuaOpen : MonoBehaviour {

	public Transform flowerGroup;

	bool randomOpen;

	void OnEnable(){
		if (!randomOpen) {
			randomOpen = true;
			// Integer Random.Range excludes its max, so rand1 is 0–2 and rand2 is 4–6, and the two
			// children always differ.
			int rand1 = Random.Range (0, 3);
			int rand2 = Random.Range (4, 7);

			Sequence sq = DOTween.Sequence ();
			Toggle (flowerGroup.GetChild (rand1).gameObject);
			sq.AppendInterval (0.3f);
			sq.AppendCallback (()=>{
				Toggle (flowerGroup.GetChild (rand2).gameObject);
			});
		}
	}

	void Update(){
		Gesture g = EasyTouch.current;
		if (g.type == EasyTouch.EvtType.On_TouchDown) {
			if (g.pickedObject != null && g.pickedObject.CompareTag ("shanding_flower")) {
				Toggle (g.pickedObject);
			}
		}
	}

	void Toggle(GameObject go){

		// The id comes from the object's hash, so each flower is locked separately for the
		// one-second window.
		string tweenId = go.GetHashCode () + "flowertweening";

		if (DOTween.IsTweening (tweenId))
			return;

		BoxCollider bc = go.GetComponent<BoxCollider> ();
		SpriteAnimation an = go.GetComponent<SpriteAnimation> ();
		an.backward = !an.backward;
		Sequence sq = DOTween.Sequence ().SetId(tweenId);
		an.Play ();
		bc.enabled = false;
			sq.AppendInterval (1f);
				sq.AppendCallback (()=>{
					bc.enabled = true;
				});

	}
	

}
