/*
 * Turns the parent about Y as the camera scrolls: from camera x 68 to 76 it goes from -80 to 0
 * degrees, and from 76 to 88 from 0 to 80. Any camera x other than stored position 8 disables
 * TapShanGu tapping until OnCameraCome re-enables it.
 */
using UnityEngine;
using SJScroll;


public class ZongZhuEvent : MonoBehaviour {

	private Vector2 effectArea1;
	private Vector2 effectArea2;
	private float camPos;

	// Use this for initialization
	void Start () {
		effectArea1 = new Vector2 (68f, 76f);
		effectArea2 = new Vector2 (76f, 88f);
		camPos = Camera.main.GetComponent<PageScrollCamera> ().cameraPosArr [8];
	}

	// Update is called once per frame
	void Update () {



	}


	public void ShanGuRotateWithScroll(float camX){

		if (gameObject.GetComponent<TapShanGu> ().tapShanGuEnable && camX != camPos) {
			gameObject.GetComponent<TapShanGu> ().tapShanGuEnable = false;
		}
			
		if (camX >= effectArea1.x && camX <= effectArea1.y) {
			float ratio = (camX - effectArea1.x) / (effectArea1.y - effectArea1.x);
			transform.parent.localRotation = Quaternion.Euler (new Vector3 (0f, -80f * (1 - ratio), 0f));
		}

		// Camera x 76 falls in both ranges, and both give 0 degrees there; for example, camX 82
		// gives a ratio of 0.5 and a rotation of 40 degrees.
		if (camX >= effectArea2.x && camX <= effectArea2.y) {
			float ratio = (camX - effectArea2.x) / (effectArea2.y - effectArea2.x);
			transform.parent.localRotation = Quaternion.Euler (new Vector3 (0f, 80f * ratio, 0f));
		}
	}

	public void OnCameraCome(int index){
		gameObject.GetComponent<TapShanGu> ().tapShanGuEnable = true;
	}

}
