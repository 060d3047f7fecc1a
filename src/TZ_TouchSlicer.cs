using UnityEngine;

/// <summary>
/// The knife light's slicer: while bTouch is true its object follows the finger, keeping its depth
/// from the camera.
/// </summary>
public class TZ_TouchSlicer : MonoBehaviour {

	public bool bTouch;

	void Update () {
		if (bTouch && Input.touchCount > 0) {
			Vector2 pos = Input.GetTouch (0).position;
			float depth = Camera.main.WorldToScreenPoint (transform.position).z;
			transform.position = Camera.main.ScreenToWorldPoint (new Vector3 (pos.x, pos.y, depth));
		}
	}
}
