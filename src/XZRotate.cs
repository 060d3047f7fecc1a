/*
 * Rotates its object with single-finger drags and scales it with two-finger pinches, reading Input
 * touches each frame. Rigid updates the drag axes and returns a speed factor that Update applies
 * in world space. While fingers are down it detaches the parent's TZGyro, and it reattaches it
 * once rotation has died away. LateUpdate writes scaleVal to the scale only during a pinch, and
 * showAnimation plays an intro scale and rotation that any drag kills.
 */
using UnityEngine;
using DG.Tweening;

public class XZRotate : MonoBehaviour {

	float axisX;
	float axisY;
	public float speed = 6f;
	private float tempSpeed;
	public float scaleVal = 1.0f;
	bool bScale;				//手指是否缩放
	public float zommMax = 1.0f;
	public float zommMin = 1.0f;
	Vector2 oldPosition1;
	Vector2 oldPosition2;
	TZGyro gyroSelf;
	public Vector3 startAngle;

	string animationID = "animation";

	// Use this for initialization
	void Start () {
		gyroSelf = transform.parent.gameObject.GetComponent<TZGyro> ();
	}

	void OnEnable(){
		setSpeedValZero ();
	}

	public void showAnimation(){
		transform.DOScale (0, 1.5f).From();
		transform.DORotate (startAngle, 35).SetSpeedBased ().From().SetId (animationID);
	}

	// Update is called once per frame
	void Update () {
		// axisY turns about world X and axisX about world Y, so a horizontal drag spins the object
		// about the vertical axis.
		transform.Rotate(new Vector3(axisY,axisX,0)*Rigid(),Space.World);
	}

	void LateUpdate(){
		if (bScale) {
			transform.localScale = new Vector3 (scaleVal, scaleVal, scaleVal);
		}
	}

	float Rigid(){
		if (Input.touchCount==1) {
			gyroSelf.DetachGyro();

			if (Input.GetTouch (0).phase == TouchPhase.Moved) {
				DOTween.Kill (animationID, false);
				// A 50-pixel rightward move gives axisX = -1 and axisY = 0.
				axisX=-Input.GetTouch(0).deltaPosition.x*0.02f;
				axisY=Input.GetTouch(0).deltaPosition.y*0.02f;
				// Ramps by 5·speed per second: with speed 6 at 60 fps each frame adds 0.5,
				// reaching 6 in about 12 frames, and a one-step overshoot is clamped on the next
				// moved frame.
				if(tempSpeed < speed)
					tempSpeed += speed*Time.deltaTime*5;
				else 
					tempSpeed = speed;
			}else if(Input.GetTouch(0).phase == TouchPhase.Stationary){
				axisX=0;
				axisY=0;
			}
		}else if(Input.touchCount>1){
			gyroSelf.DetachGyro();
			if (Input.GetTouch (0).phase == TouchPhase.Moved || Input.GetTouch (1).phase == TouchPhase.Moved) {
				Vector2 tempPosition1 = Input.GetTouch(0).position;
				Vector2 tempPosition2 = Input.GetTouch(1).position;
				bScale = true;

				// A zero position means no earlier sample, so the first moved frame only records
				// positions.
				if (oldPosition1!=Vector2.zero  && oldPosition2!=Vector2.zero ) {
					int tempType = isEnlarge (oldPosition1, oldPosition2, tempPosition1, tempPosition2);
					if (tempType == 1) {
						// Each detected spread adds 5%, stopping once scaleVal reaches zommMax +
						// 0.3; shrinking has no floor until a finger lifts, when out-of-range
						// values tween back into zommMin..zommMax over 0.5 s.
						if(scaleVal < zommMax + 0.3f){
							scaleVal += scaleVal*0.05f;
						}
					} else if (tempType == 0) {
						scaleVal -= scaleVal*0.05f;
					}
				}
				//保留上一次手指的触摸位置
				oldPosition1 = tempPosition1;
				oldPosition2 = tempPosition2;
			} else if (Input.GetTouch (0).phase == TouchPhase.Stationary || Input.GetTouch (1).phase == TouchPhase.Stationary) {
				axisX = 0;
				axisY = 0;
			}
			if (Input.GetTouch(0).phase == TouchPhase.Ended || Input.GetTouch(1).phase == TouchPhase.Ended) {
				oldPosition1 = Vector2.zero;
				oldPosition2 = Vector2.zero;
				bScale=false;
				if (scaleVal > zommMax) {
					transform.DOScale(new Vector3(zommMax, zommMax, zommMax), 0.5f);
					scaleVal = zommMax;
				}
				if (scaleVal < zommMin) {
					transform.DOScale(new Vector3(zommMin, zommMin, zommMin), 0.5f);
					scaleVal = zommMin;
				}
			}
			// Zeroing here leaves no spin momentum after a pinch.
			tempSpeed = 0;
		}else {
			// With no touches, speed loses tempSpeed·deltaTime each frame until it is under 0.01,
			// then the gyro is reattached; the axes are kept, so the object coasts in the last
			// drag direction.
			if(axisX==0&&axisY==0){
				gyroSelf.AttachGyro();
				return 0;
			}
			if(tempSpeed>0.01f)
				tempSpeed -= tempSpeed*Time.deltaTime;
			else{
				tempSpeed = 0;
				gyroSelf.AttachGyro();
			}
		}
		return tempSpeed;
	}

	//设置风扇手势速度为0
	public void setSpeedValZero(){
		tempSpeed = 0;
	}

	/**
     *判断两个触点是放大还是缩小(0缩小，1放大，-1错误)
     */
	int isEnlarge(Vector2 oP1,Vector2 oP2, Vector2 nP1, Vector2 nP2) {
		//函数传入上一次触点的位置与本次触点的位置
		float length1 = Mathf.Sqrt((oP1.x - oP2.x) * (oP1.x - oP2.x) + (oP1.y - oP2.y) * (oP1.y - oP2.y));
		float length2 = Mathf.Sqrt((nP1.x - nP2.x) * (nP1.x - nP2.x) + (nP1.y - nP2.y) * (nP1.y - nP2.y));
		// A spacing change under 10 pixels counts as neither, leaving the scale unchanged.
		if (Mathf.Abs(length2 - length1) < 10) {
			return -1;
		}
		if (length1 < length2) {
			return 1;
		} else {
			return 0;
		}
	}
}
