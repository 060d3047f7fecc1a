/*
 * Pages a camera horizontally through a ring of page transforms by touch, wrapping past the last
 * page to the first and back. Update feeds the first touch to begin, drag and release handlers:
 * the drag moves the camera directly, and the release picks the next, previous or same page and
 * tweens there. After a page change, ReArrange moves the page at the far end of the row next to
 * the new one, so the new page has a neighbour on that side. SetCurrentPos seeds the index and the
 * row's end indices.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;

/**
* Camera Controller with ScrollSnap effect
* x: represent pages
* y: represent pictures
* As all pages having the same height and width, therefor only x was taken into consideration
*/
namespace Fan
{
	[System.Serializable]
    public class LoopUnityEventFloat : UnityEvent<float>
    {

    }
    [System.Serializable]
    public class LoopUnityEventInt : UnityEvent<int>
    {

    }
	public class LoopCamController : MonoBehaviour {

		public float interval = 20;
		public Transform[] pageTrArr;
		[SerializeField]
		public LoopUnityEventFloat onCamMove;
		[SerializeField]
		public LoopUnityEventInt onCamCome;
		[SerializeField]
		public LoopUnityEventInt onCamGone;
		[SerializeField]
		public LoopUnityEventInt onCamWillChange;
		[HideInInspector]
		public bool isPressed = false;

		private float screenW;
		private Vector2 startPos;
		private Vector2 lastPos;
		private int caPosI = 0;
		private int caOldPosI = 0;
		private int leftI, rightI;	//index of the page to the left or the right of current page

		private float startTime;
		/// <summary>
		/// Id given to every camera tween here; Update drops touches while one with this id is
		/// running.
		/// </summary>
		private string camTween = "scamtweening";
		
		void Awake() {
			screenW = Screen.width;
		}

		void OnEnable() {
			startPos = lastPos = Vector2.zero;
			isPressed = false;
		}
		void Update () {
			if (DOTween.IsTweening(camTween)) return;
			if (Input.touchCount > 0) {
				Touch touch = Input.GetTouch (0);
				if (touch.phase == TouchPhase.Began) {
					print("memeda");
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
			this.transform.DOLocalMoveX (interval * x, 0);
			// Places the wrap neighbour and names the pages at the row's two ends in leftI and
			// rightI, e.g. four pages at index 0 give the row 3,0,1,2.
			if (x == 0) 
			{
				pageTrArr[pageTrArr.Length-1].position = pageTrArr[0].position-Vector3.right*interval;
				this.leftI = pageTrArr.Length - 1;
				this.rightI = pageTrArr.Length - 2;
			}
			else if (x == pageTrArr.Length-1) 
			{
				pageTrArr[0].position = pageTrArr[pageTrArr.Length-1].position+Vector3.right*interval;
				this.leftI = 1;
				this.rightI = 0;
			}
			else
			{
				this.leftI = 0;
				this.rightI = pageTrArr.Length - 1;
			}
		}

		void OnTouchBegan(Vector2 touchPos) {
			startPos = touchPos;
			lastPos = touchPos;
			startTime = Time.time;
			isPressed = true;
		}
		void OnTouchDown(Vector2 touchPos) {
			if (!isPressed) {
				return;
			}
			// 让camera随鼠标移动
			float dis = (touchPos - lastPos).x;
			Vector3 tmp = transform.position;
			// A full screen width of drag moves the camera one interval, against the finger:
			// interval 20 on a 1080-pixel screen turns a 540-pixel drag to the right into 10 units
			// to the left.
			tmp.x -= interval * dis / screenW;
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
			// The page changes when the drag passes half a screen, or on a flick of over 100
			// pixels that lasts under half a second and is mostly horizontal; a swipe right goes
			// back a page, wrapping to the last.
			if (Mathf.Abs (dir) > screenW / 2 ||
			    ((touchPos - startPos).magnitude > 100 && Time.time - startTime < 0.5f && IsHorizontal(touchPos-startPos))) {
				if (dir > 0) {
					if (--caPosI < 0) {
						caPosI = pageTrArr.Length-1;
					}
				} else if (dir < 0) {
					if (++caPosI > pageTrArr.Length-1) {
						caPosI = 0;
					}
				}
			}
			moveCamera (caOldPosI, caPosI);
		}
		void moveCamera(int oldPos, int newPos) {
			if (oldPos != newPos) {
				onCamWillChange.Invoke(newPos);
				this.transform.DOMoveX (pageTrArr[newPos].position.x, 0.3f).OnUpdate(delegate {
					onCamMove.Invoke(this.transform.position.x);
				}).OnComplete(delegate {
					onCamGone.Invoke(oldPos);
					onCamCome.Invoke(newPos);
					ReArrange();
				}).SetId(camTween);
			} else {
				this.transform.DOMoveX (pageTrArr[newPos].position.x, 0.3f).OnUpdate(delegate {
					onCamMove.Invoke(this.transform.position.x);
				}).SetId(camTween);
			}
		}
		/// <summary>
		/// Arriving on an end page moves the opposite end page one interval past it and steps both
		/// indices, with wrap: with four pages, leftI 3 and rightI 2, arriving on 3 puts page 2 to
		/// the left of page 3 and leaves leftI 2, rightI 1.
		/// </summary>
		void ReArrange()
		{
			if (caPosI == leftI)
			{
				this.pageTrArr[rightI].position = this.pageTrArr[leftI].position-Vector3.right*interval;
				if (--leftI < 0) {
					leftI = pageTrArr.Length - 1;
				}
				if (--rightI < 0) {
					rightI = pageTrArr.Length - 1;
				}
			}
			else if (caPosI == rightI)
			{
				this.pageTrArr[leftI].position = this.pageTrArr[rightI].position+Vector3.right*interval;
				if (++leftI > pageTrArr.Length-1) {
					leftI = 0;
				}
				if (++rightI > pageTrArr.Length-1) {
					rightI = 0;
				}
			}

		}
		/// <summary>
		/// True when the vertical part is under three times the horizontal; a purely vertical move
		/// divides by zero and counts as not horizontal.
		/// </summary>
		bool IsHorizontal(Vector2 vector) {
			return (Mathf.Abs (vector.y / vector.x) < 3.0f);
		}
	}
}
