/*
 * Scrolls this object along x with a one-finger drag and damps movement outside the range 0 to
 * scrollDistance. On release it either bounces back or coasts while a two-second tween decays
 * axisX to 0. LateUpdate turns a coast into a bounce once it passes a bound by 1.2, or once it is
 * out of range with speed below 0.1. The container mirrors x, and input is ignored during a
 * bounce.
 */
using System;
using UnityEngine;
using DG.Tweening;

public class ScrollCam : MonoBehaviour {

	const string slideTween = "camslide";

	public float screenWidth;
	public float scrollDistance;

	public RectTransform container;

	public float UItoObjectRate;

	bool isSliding = false;

	float axisX;

	const string bounceTween = "bounceBack";


	/// <summary>
	/// Stops the tweens so they don't keep moving a disabled object.
	/// </summary>
	void OnDisable(){
		DOTween.Kill(slideTween);
		DOTween.Kill (bounceTween);
	}

	void Update () {

		if (DOTween.IsTweening (bounceTween))
			return;

		
		if (Input.touchCount > 0) {
			Touch t = Input.GetTouch (0);

			if (t.phase == TouchPhase.Began) {
				isSliding = false;
				DOTween.Kill (slideTween);
				axisX = 0;
			} else if (t.phase == TouchPhase.Moved) {
				// A 100-pixel drag to the left gives axisX of 0.5, which moves the object right.
				axisX = -t.deltaPosition.x * 0.005f;
				_RangeDamping ();
				_Move ();
			} else if (t.phase == TouchPhase.Ended) {

				if (transform.position.x < 0) {
					transform.DOMoveX (0f, 0.5f).SetId(bounceTween).OnUpdate (_UpdateCanvas);
				} else if( transform.position.x > scrollDistance ){
					transform.DOMoveX (scrollDistance, 0.5f).SetId(bounceTween).OnUpdate (_UpdateCanvas);
				}else{
					isSliding = true;
					DOTween.To (()=>axisX, (float x)=>axisX = x, 0f, 2f).SetId(slideTween).OnUpdate(_Move);
				}
			}
		} 

	}
		
	void LateUpdate () {

		if (!isSliding)
			return;

		if (transform.position.x < -1.2f || transform.position.x > scrollDistance + 1.2f) {
			isSliding = false;
			DOTween.Kill (slideTween);

			if (transform.position.x < 0) {
				transform.DOMoveX (0f, 0.5f).SetId(bounceTween).OnUpdate (_UpdateCanvas);
			} else {
				transform.DOMoveX (scrollDistance, 0.5f).SetId(bounceTween).OnUpdate (_UpdateCanvas);
			}
			return;
		}

		if (Math.Abs (axisX) < 0.1f) {

			if (transform.position.x < 0f || transform.position.x > scrollDistance) {
				isSliding = false;
				DOTween.Kill (slideTween);

				if (transform.position.x < 0) {
					transform.DOMoveX (0f, 0.5f).SetId(bounceTween).OnUpdate (_UpdateCanvas);
				} else {
					transform.DOMoveX (scrollDistance, 0.5f).SetId(bounceTween).OnUpdate (_UpdateCanvas);
				}
				return;
			}

		}
	}

	void _Move(){
		transform.Translate (new Vector3 (axisX, 0f, 0f));
		_UpdateCanvas ();
	}

	void _UpdateCanvas(){
		// The UI moves opposite to the object, scaled by UItoObjectRate.
		container.anchoredPosition = new Vector2 (-transform.position.x * UItoObjectRate, 0);
	}



	void _RangeDamping(){
		float testDis = transform.position.x + axisX;
		if (testDis < 0) {
			// The step shrinks as the overshoot grows relative to screenWidth/1.5. For example,
			// with screenWidth 6, an overshoot of 1 gives ratio 0.25 and keeps 75% of the step,
			// and an overshoot of 4 zeroes it.
			float ratio = (Mathf.Abs (testDis)) / (screenWidth / 1.5f);
			axisX -= axisX * ratio;
		} else if (testDis > scrollDistance) {
			float ratio = (testDis - scrollDistance) / (screenWidth / 1.5f);
			axisX -= axisX * ratio;
		}
	}

}
