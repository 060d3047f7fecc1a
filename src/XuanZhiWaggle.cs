/*
 * Spins this object slowly about its local y until it is touched, then rotates it about world x
 * and y with one-finger drags. Releasing while moving hands the last step to tweens that shrink it
 * over 1.5 s while LateUpdate applies it. Once both steps fall under 0.08, SetRatio kills the
 * tweens, and that small step keeps turning the object every frame. Disabling the component brings
 * back the original slow spin.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class XuanZhiWaggle : MonoBehaviour {

	//data
	private float ratio_X;
	private float ratio_Y;
	
	private Transform myTR;
	private float axisX;
	private float axisY;
	private bool isInertia;
	private bool isAutoRotate = true;
	private bool isOrignalState = true;
	
	private string animationTag = "sj_xuanzhiwaggle";
	
	// Use this for initialization
	void Start () {
		myTR = gameObject.GetComponent<Transform>();
	}
	
	void Update(){
		if(Input.touchCount > 0){
			Touch finger = Input.GetTouch(0);
			
			if(finger.phase == TouchPhase.Began){
				DOTween.Kill(animationTag, false);
				isInertia = false;
				isAutoRotate = false;
			}
			
			if(finger.phase == TouchPhase.Moved){
				axisX = -finger.deltaPosition.x*0.05f;
				axisY = finger.deltaPosition.y*0.05f;
				
				myTR.Rotate(axisY, axisX, 0, Space.World);
			}
			
			if(finger.phase == TouchPhase.Stationary){
				axisX = 0;
				axisY = 0;
			}
			
			if(finger.phase == TouchPhase.Canceled || finger.phase == TouchPhase.Ended){
				// Releasing after a pause or without moving goes back to the steady spin.
				if(axisX == 0 && axisY == 0){
					isInertia = false;
					isAutoRotate = true;
				}else{
					isInertia = true;
					isOrignalState = false;
					DOTween.To(()=>axisX, x=>axisX=x, 0, 1.5f)
					.SetId(animationTag)
					.OnUpdate(SetRatio);
					DOTween.To(()=>axisY, x=>axisY=x, 0, 1.5f)
					.SetId(animationTag)
					.OnUpdate(SetRatio);
				}
			}
		}
	}
	//逐渐减少惯性值
	void SetRatio () {
		// For example, if the steps reach 0.05 and -0.03, both are under 0.08, so the object keeps
		// turning 0.05 and -0.03 degrees per frame.
		if(Mathf.Abs(axisX) < 0.08f && Mathf.Abs(axisY) < 0.08f){
			DOTween.Kill(animationTag, false);
			isInertia = false;
			isAutoRotate = true;
			ratio_X = axisX;
			ratio_Y = axisY;
		}
	}
	//LateUpdate执行惯性动画
	void LateUpdate () {
		if(isInertia){
			myTR.Rotate(axisY, axisX, 0, Space.World);
		}else if(isAutoRotate){
			if(isOrignalState){
				myTR.Rotate (Vector3.up * 0.08f);
			}else{
				myTR.Rotate(ratio_Y, ratio_X, 0, Space.World);
			}
		}
	}
	void OnDisable(){
		DOTween.Kill(animationTag, false);
		isOrignalState = true;
		isInertia = false;
		isAutoRotate = true;
	}
}
