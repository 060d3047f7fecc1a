/*
 * Each frame, checks EasyTouch's current gesture for a double tap. If the object under it is
 * tagged "fan", it opens that fan through its first child's SFanAction and disables
 * DragCameraFree.
 */
using UnityEngine;
using HedgehogTeam.EasyTouch;

public class STouchEvent : MonoBehaviour {

	private GameObject cameraObj;

	// Use this for initialization
	void Start () {
		cameraObj = Camera.main.gameObject;
	}

	// UPdate is called once per frame
	void Update () {
		Gesture gesture = EasyTouch.current;

		if (gesture.type == EasyTouch.EvtType.On_DoubleTap)
		{
			GameObject pick = EasyTouch.GetGameObjectAt (gesture.position);
			if (pick != null)
			{
                print(pick.name);
                if (pick.tag.Equals("fan")) {
					pick.transform.GetChild (0).GetComponent<SFanAction> ().doubleTapAction ();
					cameraObj.GetComponent<DragCameraFree> ().enabled = false;
				}
			}
		}
	}
}
