/*
 * Moves the main camera along its local axes during a two-finger pinch while TapShanGu reports
 * isChange, and tweens it back to a recorded home position when either finger lifts. On the first
 * moved frame the screen is split into thirds. Pinching with both fingers in the top or bottom
 * third also shifts the camera up or down, so the zoom heads toward that part of the view. Every
 * camera tween carries animationTag, so a new touch or resetShanGuStatus can kill it.
 */
using UnityEngine;
using DG.Tweening;

public class SJ_PinchShanGu : MonoBehaviour {
	string animationTag = "sj_pinchshangu";

	private Transform mCameraTransform;
	private Touch touch1,touch2;

	/// <summary>
	///  被选中 回弹动画
	/// </summary>
	private float preDeltaPos , nowDeltaPos , Delta;
	private bool isSpring;
	enum TouchLocation {
		up = 0 ,
		middle = 1 ,
		down = 2,
	}
	private TouchLocation location;
	//将屏幕分为上中下三个区域，防止屏幕抖动
	float oneThirdOfScreen;
	float twoThirdOfScreen;

	//记录相机原始位置
	private Vector3 camOriginalPos;
	/// <summary>
	/// The camera's starting height and depth, captured in Start, which pinchOperation compares
	/// against to choose its branch.
	/// </summary>
	float position_Y;
	float position_Z;
	public float divisor_Y;
	public float divisor_Z;

	// Use this for initialization
	void Start () {
		divisor_Y = 500f;
		divisor_Z = 200f;
		mCameraTransform = Camera.main.GetComponent<Transform> ();
		camOriginalPos = mCameraTransform.position;
		// The home position takes this object's x rather than the camera's, so releasing also
		// recenters the camera horizontally on this object.
		camOriginalPos.x = transform.position.x;
		position_Y = mCameraTransform.position.y;
		position_Z = mCameraTransform.position.z;
		// Screen.height is an int, so these are integer divisions; for example, 1920 gives
		// boundaries of 640 and 1280.
		oneThirdOfScreen = Screen.height / 3;
		twoThirdOfScreen = Screen.height * 2 / 3;
	}

	// Update is called once per frame
	void Update () {

		#region 缩放
		if (Input.touchCount >= 2 && gameObject.GetComponent<TapShanGu> ().isChange) {
			//双指缩放
			touch1 = Input.GetTouch (0);
			touch2 = Input.GetTouch (1);

			if (touch1.phase == TouchPhase.Began || touch2.phase == TouchPhase.Began) {
				DOTween.Kill (animationTag);
			}

			if (touch1.phase == TouchPhase.Moved || touch2.phase == TouchPhase.Moved) {
				// A preDeltaPos of zero marks the start of a pinch, so this frame only records the
				// finger spacing and zone without moving the camera.
				if (preDeltaPos == 0) {
					preDeltaPos = Vector2.Distance (touch1.position, touch2.position);
					//判断手指第一次触碰屏幕的区域
					location = whereForfingers(touch1.position.y,touch2.position.y);
				} else {
					nowDeltaPos = Vector2.Distance (touch1.position, touch2.position);
					// Positive Delta means the fingers spread apart; for example, a spacing of 300
					// followed by 320 gives a Delta of 20.
					Delta = nowDeltaPos - preDeltaPos;
					//延Z轴缩放
					//保护相机的角度
					pinchOperation(location, Delta);
					preDeltaPos = nowDeltaPos;
				}
			}

			if (touch1.phase == TouchPhase.Stationary && touch2.phase == TouchPhase.Stationary) {
				preDeltaPos = 0;
				nowDeltaPos = 0;
				Delta = 0;
			}

			// Lifting either finger sends the camera home and clears the spacing, so the next
			// pinch starts fresh.
			if (touch1.phase == TouchPhase.Canceled || touch1.phase == TouchPhase.Ended || touch2.phase == TouchPhase.Canceled || touch2.phase == TouchPhase.Ended) {

				mCameraTransform.DOMove (camOriginalPos, 0.5f).SetId(animationTag);
				preDeltaPos = 0;
				nowDeltaPos = 0;
				Delta = 0;
			}
		}
		#endregion
	}

	//pinch缩放相机  注意原始位置情况
	private void pinchOperation(TouchLocation location , float Delta)
	{
		Vector3 curPos = mCameraTransform.position;
		// When the camera's z is beyond the starting depth, zooming in adds a vertical shift by
		// zone, and zooming out steers y back toward the starting height; otherwise only z
		// changes.
		if (curPos.z > position_Z) {
			if (Delta > 0) {
				//shang
				switch (location) {
				case TouchLocation.up:
					// With the defaults divisor_Y 500 and divisor_Z 200, a Delta of 20 moves the
					// camera 0.04 up and 0.1 forward.
					mCameraTransform.Translate(new Vector3 (0f, Delta / divisor_Y, Delta / divisor_Z)); 
					break;

				case TouchLocation.middle:
					mCameraTransform.Translate(new Vector3 (0f, 0, Delta / divisor_Z)); 
					break;

				case TouchLocation.down:
					mCameraTransform.Translate(new Vector3 (0f, -Delta / divisor_Y, Delta / divisor_Z)); 
					break;
				}
			} else {
				//向下缩放
				Vector3 lastPos = mCameraTransform.position;
				if(lastPos.y > position_Y)
				{
					// Delta is zero or negative here, so this lowers a camera sitting above
					// position_Y and pulls it back; for example, Delta -25 gives -0.05 in y and
					// -0.1 in z.
					mCameraTransform.Translate(new Vector3 (0f, Delta / divisor_Y, Delta / (divisor_Z + 50))); 
				}else if(mCameraTransform.position.y < position_Y)
				{
					// Negating the y term raises a camera that sits below the starting height.
					mCameraTransform.Translate(new Vector3 (0f, -Delta / divisor_Y, Delta / (divisor_Z + 50)));
				}else
				{
					mCameraTransform.Translate(new Vector3 (0f, 0f, Delta / (divisor_Z + 50))); 
				}
			}
		}else
		{
			mCameraTransform.Translate (new Vector3 (0f , 0f, Delta/divisor_Z));
		}

	}

	//判断手指第一次触碰屏幕的区域
	private TouchLocation whereForfingers(float finger1, float finger2)
	{
		// Touch y is measured from the bottom of the screen, so the lowest third maps to down, and
		// fingers in different zones count as middle.
		if (finger1 <= oneThirdOfScreen && finger2 <= oneThirdOfScreen) {
			return TouchLocation.down;
		}else if(finger1 >= twoThirdOfScreen && finger2 >= twoThirdOfScreen)
		{
			return TouchLocation.up;
		}else
		{
			return TouchLocation.middle;
		}
	}

	/// <summary>
	/// 重设山谷状态
	/// </summary>
	void resetShanGuStatus()
	{
		print ("reset shangu status");
		// Killing the tagged tweens first keeps an in-flight return tween from competing with the
		// new one.
		DOTween.Kill (animationTag);
		mCameraTransform.DOMove (camOriginalPos, 0.5f).SetId(animationTag);
	}
}
