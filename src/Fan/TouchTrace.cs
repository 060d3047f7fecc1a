/*
 * Draws a red line that follows the first touch and starts over each time a touch begins. Each
 * frame with a touch adds the touch's world point, taken 15 units in front of the main camera, and
 * every frame copies all points into the LineRenderer.
 */
using UnityEngine;

namespace Fan
{
	[RequireComponent(typeof(LineRenderer))]
	public class TouchTrace : MonoBehaviour {

		private LineRenderer lr;
		private Vector3[] myPoints;
		// Use this for initialization
		void Start () {
			lr = GetComponent<LineRenderer> ();
			lr.startWidth = 0.2f;
			lr.endWidth = 0.2f;
			lr.startColor = Color.red;
			lr.endColor = Color.red;
		}

		// Update is called once per frame
		void Update () {
			if (Input.touchCount > 0) {
				Touch touch = Input.GetTouch (0);
				switch (touch.phase) {
				case TouchPhase.Began:
					myPoints = null;
					AddPoint (TouchToPos (touch.position));
					break;
				case TouchPhase.Moved:
					AddPoint (TouchToPos (touch.position));
					break;
				case TouchPhase.Stationary:
					AddPoint (TouchToPos (touch.position));
					break;
				case TouchPhase.Ended:
				case TouchPhase.Canceled:
					AddPoint (TouchToPos (touch.position));
					break;
				}
			}
			if (myPoints != null) {
				for (int i = 0; i < myPoints.Length; i++) {
					lr.SetPosition (i, myPoints [i]);
				}
			}
		}
		/// <summary>
		/// Copies into a new array one longer on each call, so the trace keeps every sample,
		/// stationary frames included, until the next touch begins.
		/// </summary>
		void AddPoint(Vector3 pos) {
			int i = 0;
			Vector3[] arr;
			if (myPoints != null) {
				arr = new Vector3[myPoints.Length + 1];
				while	(i < myPoints.Length) {
					arr [i] = myPoints [i];
					i += 1;
				}
			} else {
				arr = new Vector3[1];
			}
			arr [i] = pos;
			myPoints = arr;
			lr.positionCount = myPoints.Length;
		}

		Vector3 TouchToPos(Vector2 pos) {
			return Camera.main.ScreenToWorldPoint (new Vector3(pos.x, pos.y, 15));
		}
	}

}
