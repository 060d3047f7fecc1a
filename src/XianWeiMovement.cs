/*
 * Turns this object about world y and its first child about world x with one-finger drags, and
 * spins the first three children of microCircles about their own z in step. On release, both step
 * sizes tween to zero over one second under animationTag while LateUpdate keeps applying them, so
 * the motion coasts to a stop. A new touch kills those tweens.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class XianWeiMovement : MonoBehaviour {

	//data
	public GameObject microCircles;
	private Transform circle1RT;
	private Transform circle2RT;
	private Transform circle3RT;
	
	private float axisX;
	private float axisY;
	private bool isInertia;
	
	private Transform xianweiTR;
	private string animationTag = "sj-xianweiMove";
	
	// Use this for initialization
	void Start () {
		// Start needs at least one child on this object and three under microCircles.
		xianweiTR = GetComponent<Transform>().GetChild(0);
		
		Transform circlesTR = microCircles.GetComponent<RectTransform>();
		circle1RT = circlesTR.GetChild(0);
		circle2RT = circlesTR.GetChild(1);
		circle3RT = circlesTR.GetChild(2);
	}
	
	void Update(){
		if(Input.touchCount == 1){
			Touch finger = Input.GetTouch(0);
			
			if(finger.phase == TouchPhase.Began){
				DOTween.Kill(animationTag, false);
				isInertia = false;
			}
			
			if(finger.phase == TouchPhase.Moved){
				axisX = -finger.deltaPosition.x*0.02f;
				axisY = finger.deltaPosition.y*0.02f;
				
				transform.Rotate(new Vector3(0, axisX, 0), Space.World);
				xianweiTR.Rotate(new Vector3(axisY, 0, 0), Space.World);
				circle1RT.Rotate(Vector3.forward, axisX + axisY);
				circle2RT.Rotate(Vector3.forward, axisY);
				circle3RT.Rotate(Vector3.forward, axisX);
			}
			
			// A held finger zeroes both steps, so a release after pausing leaves nothing to coast.
			if(finger.phase == TouchPhase.Stationary){
				axisX = 0;
				axisY = 0;
			}
			
			if(finger.phase == TouchPhase.Canceled || finger.phase == TouchPhase.Ended){
				isInertia = true;
				DOTween.To(()=>axisX, x=>axisX=x, 0, 1)
					.SetId(animationTag)
					.OnComplete(InertiaCallback);
				DOTween.To(()=>axisY, x=>axisY=x, 0, 1)
					.SetId(animationTag)
					.OnComplete(InertiaCallback);
			}
		}
	}
	//惯性回调
	void InertiaCallback(){
		isInertia = false;
	}
	
	void LateUpdate(){
		if(isInertia){
			transform.Rotate(new Vector3(0, axisX, 0), Space.World);
			xianweiTR.Rotate(new Vector3(axisY, 0, 0), Space.World);
			circle1RT.Rotate(Vector3.forward, axisX + axisY);
			circle2RT.Rotate(Vector3.forward, axisY);
			circle3RT.Rotate(Vector3.forward, axisX);
		}
	}
}
