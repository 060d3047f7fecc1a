/*
 * Snaps a camera between fixed x positions by touch, with the first and last positions as hard
 * stops. The touch handlers mirror LoopCamController: a drag moves the camera directly and meets
 * growing resistance past either end, and a release picks the neighbouring or same position and
 * tweens there, firing the move and change events. SetCurrentPos puts the camera on a given index
 * without animation.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;

namespace Fan
{
    [System.Serializable]
    public class UnityEventFloat : UnityEvent<float>
    {

    }
    [System.Serializable]
    public class UnityEventInt : UnityEvent<int>
    {

    }
	public class StuckCamController : MonoBehaviour {
		public bool isEven = false;
		public float interval = 20;
		public float[] cameraPosArr;
		[SerializeField]
		public UnityEventFloat onCamMove;
		[SerializeField]
		public UnityEventInt onCamCome;
		[SerializeField]
		public UnityEventInt onCamGone;
		[SerializeField]
		public UnityEventInt onCamWillChange;
		[HideInInspector]
		public bool isPressed = false;

		private float screenW;
		private Vector2 startPos;
		private Vector2 lastPos;
		private int caPosI = 0;
		private int caOldPosI = 0;

		private bool needDamping = false;
		private float startTime;
		private string camTween = "scamtweening";

		void Awake() {
			screenW = Screen.width;
			// With isEven set, positions are filled as index times interval, e.g. 0, 20, 40 for
			// three pages with interval 20.
			if (isEven) {
				for (int i = 0; i < cameraPosArr.Length; i++) {
					cameraPosArr [i] = i * interval;
				}
			}
		}
		void OnEnable() {
			startPos = lastPos = Vector2.zero;
		}
		void Update () {
			if (Input.touchCount > 0) {
				Touch touch = Input.GetTouch (0);
				if (touch.phase == TouchPhase.Began) {
					OnTouchBegan (touch.position);
				} else if (touch.phase == TouchPhase.Moved) {
					OnTouchDown (touch.position);
				} else if (touch.phase == TouchPhase.Ended ||
				touch.phase == TouchPhase.Canceled) {
					OnTouchUp (touch.position);
				}
			}
		}
		public void SetCurrentPos(int x) {
			caOldPosI = caPosI = x;
			this.transform.DOMoveX (cameraPosArr[x], 0);
		}

		void OnTouchBegan(Vector2 touchPos) {
			startPos = touchPos;
			lastPos = touchPos;
			startTime = Time.time;
			isPressed = true;
			// A snap still running ends at its page, so it does not fight the drag.
			DOTween.Kill (camTween, true);
		}
		void OnTouchDown(Vector2 touchPos) {
			if (!isPressed) {
				return;
			}
			// 让camera随鼠标移动
			float dis = (touchPos - lastPos).x;
			Vector3 tmp = transform.position;
			float offest = interval * dis / screenW;
			// Past either end the step is scaled by a Lerp from 1 to 0 over an overshoot of a
			// fifth of an interval, and Lerp clamps, so the camera halts there: with interval 20,
			// a target 2 units before the first page halves the step, and at 4 units the step is
			// zero. The far end is taken as (Length-1)*interval.
			if (caPosI == 0 && touchPos.x > startPos.x)
				offest *= Mathf.Lerp(1, 0, -(tmp.x - offest) / (0.2f * interval));
			else if (caPosI == cameraPosArr.Length - 1 && touchPos.x < startPos.x)
				offest *= Mathf.Lerp(1, 0, (tmp.x - offest - (cameraPosArr.Length - 1) * interval) / (0.2f * interval));
			tmp.x -= offest;
			this.transform.position = tmp;

			lastPos = touchPos;
			onCamMove.Invoke(this.transform.position.x);
		}
		void OnTouchUp(Vector2 touchPos) {
			if (!isPressed) {
				return;
			}
			isPressed = false;
			float dir = touchPos.x - startPos.x;
			caOldPosI = caPosI;
			if (Mathf.Abs (dir) > screenW / 2 ||
			    ((touchPos - startPos).magnitude > 100 && Time.time - startTime < 0.5f && IsHorizontal(touchPos-startPos))) {
				// Unlike the looping camera, the index stops at the first and last positions
				// instead of wrapping.
				caPosI = dir > 0 ? Mathf.Max(caPosI - 1, 0) : Mathf.Min(caPosI + 1, cameraPosArr.Length - 1);
			}
			moveCamera (caOldPosI, caPosI);
		}
		void moveCamera(int oldPos, int newPos) {
			// Tweens take 0.3 seconds and report x on each step; the gone and come events fire
			// only when the position really changed.
			if (oldPos != newPos) {
				onCamWillChange.Invoke(newPos);
				this.transform.DOMoveX (cameraPosArr[newPos], 0.3f).OnUpdate(delegate {
					onCamMove.Invoke(this.transform.position.x);
				}).OnComplete(delegate {
					onCamGone.Invoke(oldPos);
					onCamCome.Invoke(newPos);
				}).SetId(camTween);
			} else {
				this.transform.DOMoveX (cameraPosArr[newPos], 0.3f).OnUpdate(delegate {
					onCamMove.Invoke(this.transform.position.x);
				}).SetId(camTween);
			}
		}
		bool IsHorizontal(Vector2 vector) {
			return (Mathf.Abs (vector.y / vector.x) < 3.0f);
		}
	}
}
