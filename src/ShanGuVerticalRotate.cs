/*
 * Spins this object about its local Y axis from vertical finger drags that raycast onto its own
 * collider, then lets it coast. Nothing happens until the camera's x reaches effectBegainPoint.
 * When the finger leaves the object or lifts after selecting it, a two-second tween eases axisY to
 * zero while LateUpdate keeps applying it. The isSpring flag gates that coasting, and
 * CompleteCallback clears it.
 */
using UnityEngine;
using DG.Tweening;

public class ShanGuVerticalRotate : MonoBehaviour {

	#region rotate value
	private float axisY;
	private bool isSelected ,isSpring;
	#endregion
	public float effectBegainPoint;

	// Use this for initialization
	void Start () {

	}

	// Update is called once per frame
	void Update () {

		if (Camera.main.transform.position.x < effectBegainPoint) {
			return;
		}
			
		if (Input.touchCount > 0) {
			//1
			if (Input.GetTouch (0).phase == TouchPhase.Began) {
				Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
				RaycastHit hit;
				if (Physics.Raycast (ray, out hit)) {
					string hitName = hit.collider.name;
					// Matching is by collider name, so any collider with this object's name counts
					// as a hit.
					if (hitName.Equals (name)) {
						// Completing the ease-out runs its callback, which ends the spin.
						DOTween.Kill (name + "rotate", true);
					}
				}
			}

			//2
			if (Input.GetTouch (0).phase == TouchPhase.Moved) {
				Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
				RaycastHit hit;
				if (Physics.Raycast (ray, out hit)) {
					string hitName = hit.collider.name;
					//设计手指落点选中
					if (hitName.Equals (name)) {

						isSelected = true;
						isSpring = false;
						//result - >可以滑动
						DOTween.Kill (name + "rotate");
						axisY = Input.GetTouch (0).deltaPosition.y;
						transform.Rotate (new Vector3 (0f, axisY, 0f));
					}
				} else {
					//if finger go to edge ,then spring
					isSelected = false;
					isSpring = true;
					// A coast starts only if none is running and there is leftover speed to ease
					// out.
					if (!DOTween.IsTweening (name + "rotate")) {
						if (axisY != 0) {
							DOTween.To (() => axisY, x => axisY = x, 0, 2f).SetId (name + "rotate").OnComplete (CompleteCallback);
						}
					}
				}
			}

			//3
			if (Input.GetTouch (0).phase == TouchPhase.Stationary) {
				// Holding still clears the speed, so lifting after a pause leaves nothing to coast
				// with.
				axisY = 0f;
			}

			//4
			if (Input.GetTouch (0).phase == TouchPhase.Ended || Input.GetTouch (0).phase == TouchPhase.Canceled) {
				if (isSelected) {
					isSpring = true;
					DOTween.To (() => axisY, x => axisY = x, 0, 2f).SetId (name + "rotate").OnComplete (CompleteCallback);
				}
			}
		}
	}

	void LateUpdate(){
		if (isSpring) {
			// Runs after Update so the tweened axisY is applied each frame; for example, an axisY
			// of 10 at release eases down to 0 over 2 seconds.
			transform.Rotate (new Vector3 (0f, axisY, 0f));
		}
	}

	private void CompleteCallback(){
		isSpring = false;
	}
}
