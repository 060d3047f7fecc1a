/*
 * Moves this object and its first two children according to the camera's x position. Between
 * camera x 10 and 22 the object slides from x 14 to 22, and the children rise toward their top
 * offsets. ResetZhuSunPos places each child one unit below its top offset.
 */
using UnityEngine;
using SJScroll;
using DG.Tweening;
using HedgehogTeam.EasyTouch;

public class ZhuSunEvent : MonoBehaviour {

	private Transform sun1;
	private Transform sun2;
	private Vector2 effectArea;

	string animationTag = "sj_zhusunAni";

	// Use this for initialization
	void Start () {
		sun1 = GetComponent<Transform> ().GetChild (0);
		sun2 = GetComponent<Transform> ().GetChild (1);

		effectArea = new Vector2 (10f, 22f);
	}

	public void OnCamMove(float camX){

		if (camX < effectArea.x || camX > effectArea.y) {
			return;
		}

		// ratio runs from 0 to 1; for example, camX 16 gives 0.5, which puts the object at x 18
		// and sun1 at y -7.
		float ratio = (camX - effectArea.x) / (effectArea.y - effectArea.x);
		transform.position = new Vector3 (14f + 8f * ratio, 0f, 0f);

		sun1.localPosition = new Vector3 (-0.5f, -5.5f - 3f * (1 - ratio), 0f);
		sun2.localPosition = new Vector3 (0.5f, -6f - 4f * (1 - ratio), 0f);
	}

	public void OnCamComeToPage(int page){
	}

	public void OnCamGone (int page){
	}


	void ZhuSunRaise(){
	}

	void ResetZhuSunPos(){
		sun1.localPosition = new Vector3 (-0.5f, -6.5f, 0f);
		sun2.localPosition = new Vector3 (0.5f, -7f, 0f);
	}
}
