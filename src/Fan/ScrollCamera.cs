/*
 * Lets a camera scroll freely between x 0 and scrollDistance, with a rubber band past the edges
 * and a glide after release, and moves a UI container in step. Update turns finger movement into a
 * per-frame step, axisX, which is damped past the edges. On release it either tweens back inside
 * or starts a glide that LateUpdate applies each frame while a tween fades axisX to zero. Every
 * camera step shifts the container the other way, scaled by UItoObjectRate, and position and speed
 * expose the last result.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

namespace Fan {
	public class ScrollCamera : MonoBehaviour
	{
		public float screenWidth;
		public float scrollDistance;

		public RectTransform container;
		public float UIScrollDistance;
		public float UItoObjectRate;

		private Vector3 _position;
		public Vector3 position { get { return _position; } }

		private Vector3 _speed;
		public Vector3 speed { get { return _speed; } }

		private float axisX;

		private string slideName = "camslide";

		private bool isSpring = false;

		void Update ()
		{
			if (Input.touchCount > 0)
			{
				if (Input.GetTouch (0).phase == TouchPhase.Began) {
					isSpring = false;
					DOTween.Kill(slideName);
					axisX = 0;
				}
				if (Input.GetTouch (0).phase == TouchPhase.Moved) {
					// Each pixel of finger travel moves the camera 0.005 units against the finger,
					// e.g. a 100-pixel swipe to the left moves it 0.5 units to the right.
					axisX = -Input.GetTouch (0).deltaPosition.x * 0.005f;
					rangeDamping ();
					var beforeMove = transform.position;

					transform.Translate (new Vector3(axisX, 0, 0));
					_position = transform.position;
					_speed = (_position - beforeMove) / Time.deltaTime;

					container.anchoredPosition = new Vector2 (container.anchoredPosition.x - axisX * UItoObjectRate, 0);
				}
				// Zeroing the step here means a finger held still before lifting starts no glide.
				if (Input.GetTouch (0).phase == TouchPhase.Stationary) {
					axisX = 0;
				}
				if (Input.GetTouch (0).phase == TouchPhase.Ended || Input.GetTouch (0).phase == TouchPhase.Canceled) {
					if (transform.position.x < 0) {
						transform.DOMoveX (0, 0.5f).SetId (slideName).OnComplete (Reset);
						container.DOAnchorPos (new Vector2(0, 0), 0.5f).SetId (slideName).OnComplete (Reset);
					} else if (transform.position.x > scrollDistance) {
						transform.DOMoveX (scrollDistance, 0.5f).SetId (slideName).OnComplete (Reset);
						container.DOAnchorPos (new Vector2 (UIScrollDistance, 0), 0.5f).SetId (slideName).OnComplete (Reset);
					} else {
						isSpring = true;
						// Glide: axisX, the last drag step, eases to zero over 2 seconds while
						// LateUpdate keeps translating by it.
						DOTween.To (() => axisX, x => axisX = x, 0, 2).SetId(slideName);
					}
				}

			}

		}

		void LateUpdate ()
		{
			if (isSpring) {
				if (axisX == 0) {
					isSpring = false;
				}
				// Gliding 1.2 units past an edge ends the glide with a snap back. Past the edge
				// but inside that margin, the fade tween is dropped and axisX loses a fifth each
				// frame until it is under 0.15, and then the camera snaps back.
				if (transform.position.x < -1.2f) {
					isSpring = false;
					transform.DOMoveX (0, 0.5f).SetId (slideName).OnComplete (Reset);
					container.DOAnchorPos (new Vector2(0, 0), 0.5f).SetId (slideName).OnComplete (Reset);
				} else if (transform.position.x > scrollDistance + 1.2f) {
					isSpring = false;
					transform.DOMoveX (scrollDistance, 0.5f).SetId (slideName).OnComplete (Reset);
					container.DOAnchorPos (new Vector2 (UIScrollDistance, 0), 0.5f).SetId (slideName).OnComplete (Reset);
				} else if (transform.position.x < 0 || transform.position.x > scrollDistance) {
					DOTween.Kill (slideName);
					axisX -= axisX * 0.2f;
					if (Mathf.Abs (axisX) < 0.15f && transform.position.x < 0) {
						isSpring = false;
						transform.DOMoveX (0, 0.5f).SetId (slideName).OnComplete (Reset);
						container.DOAnchorPos (new Vector2(0, 0), 0.5f).SetId (slideName).OnComplete(Reset);
					}
					if (Mathf.Abs (axisX) < 0.15f && transform.position.x > scrollDistance) {
						isSpring = false;
						transform.DOMoveX (scrollDistance, 0.5f).SetId (slideName).OnComplete (Reset);
						container.DOAnchorPos (new Vector2 (UIScrollDistance, 0), 0.5f).SetId (slideName).OnComplete (Reset);
					}
				}

				var beforeMove = transform.position;

				transform.Translate (new Vector3(axisX, 0, 0));
				_position = transform.position;
				_speed = (_position - beforeMove) / Time.deltaTime;

				container.anchoredPosition = new Vector2 (container.anchoredPosition.x - axisX * UItoObjectRate, 0);
			}
		}

		/// <summary>
		/// Runs when a snap tween ends, leaving speed at zero and position at the rest point.
		/// </summary>
		private void Reset (){
			_position = transform.position;
			_speed = Vector3.zero;
		}

		/// <summary>
		/// Cuts the step by the share of screenWidth/1.5 that the camera would lie beyond an edge:
		/// screenWidth 9 gives 6, so a target of -1.5 cuts the step by a quarter.
		/// </summary>
		private void rangeDamping(){
			var newCameraX = transform.position.x + axisX;

			if (newCameraX < 0) {
				var damping = Mathf.Abs (newCameraX) / (screenWidth / 1.5f);
				axisX -= (axisX * damping);
			}

			else if (newCameraX > scrollDistance) {
				var damping = (newCameraX - scrollDistance) / (screenWidth / 1.5f);
				axisX -= (axisX * damping);
			}
		}
	}
}
