/*
 * Scales the object with a two-finger pinch. On each moved frame, the change in finger distance is
 * divided by a divisor and added to the scale. Growth is ten times slower below scale 1 and four
 * times slower above 2.2. When a finger lifts, a half-second tween pulls the scale back into the 1
 * to 2.2 range. That tween carries animationTag, so a new touch can kill it.
 */
using UnityEngine;
using DG.Tweening;

public class PinchZhuTong : MonoBehaviour {

    public float camX;
    private Transform mCameraTransform;
    //record camera initial position
    private Vector3 camOriginalPos;

    private Touch touch1;
    private Touch touch2;

    // record touch distance change
    private float preDeltaPos;
    private float nowDeltaPos;
    private float Delta;

    private string animationTag = "sj_pinchzhutong";

    private bool isSpring;

    private float divisor_Scale;

	void Start () {
        InitOriginalValue();
	}
	
    void InitOriginalValue() {
        divisor_Scale = 350;
        mCameraTransform = Camera.main.GetComponent<Transform>();
        camOriginalPos = mCameraTransform.position;
    }

	void Update () {
        if (Input.touchCount >= 2) {
            touch1 = Input.GetTouch(0);
            touch2 = Input.GetTouch(1);
            if (touch1.phase == TouchPhase.Began || touch2.phase == TouchPhase.Began) {
                // Killing by id stops a running snap-back, so it does not fight the new pinch.
                DOTween.Kill(animationTag);
            }
            if (touch1.phase == TouchPhase.Moved || touch2.phase == TouchPhase.Moved) {
                // A zero value means no pinch is in progress, so the first moved frame only
                // records the starting distance.
                if (preDeltaPos == 0) {
                    preDeltaPos = Vector2.Distance(touch1.position, touch2.position);
                }
                else {
                    nowDeltaPos = Vector2.Distance(touch1.position, touch2.position);
                    Delta = nowDeltaPos - preDeltaPos;
                    if (transform.localScale.x >= 2.2f) {
                        // For example, fingers spreading 70 pixels in the middle band add 70/350 =
                        // 0.2 to the scale. Above 2.2 the same spread adds 0.05, and below 1 it
                        // adds only 0.02.
                        transform.localScale += Vector3.one * Delta / (divisor_Scale*4f);
                    }
                    else if (transform.localScale.x <= 1f) {
                        transform.localScale += Vector3.one * Delta / (divisor_Scale*10f);
                    }
                    else {
                        transform.localScale += Vector3.one * Delta / divisor_Scale ;
                    }
                    preDeltaPos = nowDeltaPos;
                }
            }
            if (touch1.phase == TouchPhase.Ended || touch1.phase == TouchPhase.Canceled || 
                touch2.phase == TouchPhase.Ended || touch2.phase == TouchPhase.Canceled) {
                camOriginalPos.x = camX;
                if (transform.localScale.x >= 2.2f) {
                    transform.DOScale(2.2f, 0.5f).SetId(animationTag);
                }
                else if (transform.localScale.x <= 1f) {
                    transform.DOScale(1f, 0.5f).SetId(animationTag);
                }
                // Clearing the distances makes the next pinch start again from the first-frame
                // case.
                preDeltaPos = 0;
                nowDeltaPos = 0;
                Delta = 0;
            }
        }	
	}
}
