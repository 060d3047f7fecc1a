/*
 * Rotates the parent transform in world space from single-finger drags, but only while the sibling
 * TapShanGu reports isChange. Rotation speed ramps up during a drag and decays after release. Only
 * horizontal drags turn the parent unless TapShanGu reports isUnfold, which also allows vertical
 * tilt. resetShanGuStatus tweens the parent back to zero rotation and its recorded start position.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// 定义山谷的旋转属性 
/// </summary>
public class RotateShanGu : MonoBehaviour {

	/// <summary>
	///  轴敏感度
	/// </summary>
	[Range(0.05f, 0.3f)]
	public float ratio;
	/// <summary>
	///  旋转速度
	/// </summary>
	[Range(0.05f, 6f)]
	public float speed;
	/// <summary>
	///  锁定的轴 X or Y
	/// </summary>
	[HideInInspector]
	public LockAxis lockAxis;

	private Vector3 orignalParentPos;

	void Start(){
		// These assignments replace whatever the Inspector set, so the runtime values must be
		// changed here.
		ratio		= 0.05f;
		speed		= 6f;
		orignalParentPos = transform.parent.position;
	}

	#region axis and temp speed
	private float axisX, axisY;
	private float tempSpeed;
	#endregion

	void Update () {

		if (!GetComponent<TapShanGu> ().isChange)
			return;
		
		lockAxis = LockAxis.Y;
		if (GetComponent<TapShanGu> ().isUnfold) {
			lockAxis = LockAxis.None;
		}

		#region 两根手指按着，取消旋转
		//两根手指按着，取消旋转
		if (Input.touchCount > 1) {
			tempSpeed = 0f;
			return;
		}
		#endregion

		#region moved
		//    **************************************
		//		parent gameobject rotate
		//    **************************************
		if (Input.touchCount == 1) {
			var touch = Input.GetTouch (0);
			if (touch.phase == TouchPhase.Moved) {
				
				axisX = -touch.deltaPosition.x * ratio;
				axisY = touch.deltaPosition.y * ratio;
				
				// Ramps tempSpeed up toward speed: with speed 6 at 60 fps each frame adds 0.5,
				// reaching 6 after about 12 frames, and any overshoot is clamped back to speed on
				// the next frame.
				tempSpeed = (tempSpeed < speed) ? (tempSpeed + speed * Time.deltaTime * 5) : speed;
				
			} else if (touch.phase == TouchPhase.Stationary) {
				
				axisX = 0;
				axisY = 0;
			}
		} else {
			// Once no finger is down, the last drag deltas keep turning the parent unless both are
			// below 0.1.
			if (System.Math.Abs (axisX) < 0.1f && System.Math.Abs (axisY) < 0.1f) {
				tempSpeed = 0f;
				return;
			} else {
				
				// tempSpeed loses its own fraction each frame and drops to 0 once it is no more
				// than 0.01.
				tempSpeed = (tempSpeed > 0.01f) ? (tempSpeed - tempSpeed * Time.deltaTime) : 0f;
			}
		}


		if (lockAxis == LockAxis.X)
			axisX = 0;
		else if (lockAxis == LockAxis.Y) {
			axisY = 0;
		}
		// Horizontal drag becomes rotation about world Y and vertical drag rotation about world X,
		// scaled by the current tempSpeed.
		transform.parent.Rotate (new Vector3 (axisY, axisX, 0) * tempSpeed, Space.World);
		#endregion
	}
		

	/// <summary>
	/// 重设山谷状态
	/// </summary>
	void resetShanGuStatus()
	{
		axisY = 0;
		axisX = 0;
		transform.parent.DORotate (new Vector3 (0, 0, 0), 0.5f);
		transform.parent.DOMove (orignalParentPos, 0.5f);
	}

	/// <summary>
	/// 锁定的轴  让其指定的轴不旋转
	/// </summary>
	public enum LockAxis
	{
		None ,
		X ,
		Y
	}
}
