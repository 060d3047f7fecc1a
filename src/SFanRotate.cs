/*
 * Spins the fan's parent about its local X axis from one-finger horizontal drags. The speed builds
 * while the finger moves and decays afterward. The angle is pulled back inside a window set by
 * leftAngle and rightAngle. Euler X wraps from 0 to 360, so angles below 200 count as the right
 * side and angles above 200 as the left side. Snap-back tweens carry the id "re", and a new touch
 * or speedValZero kills them. ShowInteraction adds this component disabled and switches it on and
 * off around pinches and closes.
 */
using UnityEngine;
using DG.Tweening;
using HedgehogTeam.EasyTouch;

public class SFanRotate : MonoBehaviour
{
    /// <summary>
    /// Upper bound for tempSpeed while dragging.
    /// </summary>
    public float speed = 6;
	private float axisX;
	private float tempSpeed;
    /// <summary>
    /// Which limit the drag passed: 1 is right, 2 is left, 0 is none. It picks the snap-back target
    /// on release.
    /// </summary>
    private int outVal;
    private float damping = 1;
    private float rightAngle = 64.7f;
    private float leftAngle = 330;

    private ShowInteraction sintera;

    void Start ()
    {
         sintera = Camera.main.gameObject.GetComponent<ShowInteraction>();
    }

	void Update ()
    {
		// Each frame rotates by axisX * tempSpeed degrees. axisX keeps the last finger delta times
		// -0.01, so coasting keeps the last drag direction.
		transform.Rotate (new Vector3 (axisX, 0, 0) * Rigid (), Space.Self);
        float rate = sintera.rate();
        // Example: rate 0 gives right 33.4 and left 330.5; rate 1 gives 63.4 and 297.5. Zooming in
        // widens the window.
        rightAngle = 33.4f + 33.0f * rate - 3.0f * rate;
        leftAngle = 330.5f - 31.0f * rate - 2.0f * rate;
    }

    private float Rigid()
    {
        if (Input.touchCount == 1)
        {
            Touch touch = Input.GetTouch(0);

            if (touch.phase == TouchPhase.Began)
            {
                DOTween.Kill("re", false);
                outVal = 0;
                axisX = -Input.GetTouch(0).deltaPosition.x * 0.01f;
                damping = 1;
            }

            if (Input.GetTouch(0).phase == TouchPhase.Moved)
            {
                damping = 1;
                axisX = -Input.GetTouch(0).deltaPosition.x * 0.01f;
                // With fixedDeltaTime at 0.02 and speed 6, each moved frame adds 0.6, so the cap
                // is reached after 10 frames.
                if (tempSpeed < speed)
                    tempSpeed += (speed * Time.fixedDeltaTime) * 5;
                else
                    tempSpeed = speed;

                rotateNowel();
            }
            if (Input.GetTouch(0).phase == TouchPhase.Ended || Input.GetTouch(0).phase == TouchPhase.Canceled)
            {
                if (outVal == 1)
                {
                    DOTween.Kill("re", false);
                    // SetSpeedBased turns 6.0 into degrees per second instead of a duration.
                    transform.DORotate(new Vector3(rightAngle - 1, 270, 0), 6.0f).SetSpeedBased().SetId("re");
                }
                else if (outVal == 2)
                {
                    DOTween.Kill("re", false);
                    transform.DORotate(new Vector3(leftAngle + 1, 270, 0), 6.0f).SetSpeedBased().SetId("re");
                }
                outVal = 0;
            }
        }
        else
        {
            // When no finger is down, or more than one is, and axisX is 0, there is nothing to
            // coast.
            if (axisX == 0)
                return 0;
            if (transform.localRotation.eulerAngles.x > rightAngle - 1 && transform.localRotation.eulerAngles.x < 200)
            {
                // Example: rightAngle 33.4 and x 38.4 give offset 0.35 and damping 0.3. Damping
                // reaches 0 once x is at rightAngle + 8.
                float offset = (transform.localRotation.eulerAngles.x - rightAngle + 2) / 20.0f;
                damping = 1 - offset * 2;
                if (damping < 0)
                    damping = 0;
                // Once the speed is nearly gone and no "re" tween runs, the fan tweens to just
                // inside the limit. Speed is zeroed so Rotate does not fight the tween.
                if (tempSpeed < 0.2f && !DOTween.IsTweening("re"))
                {
                    DOTween.Kill("re", false);
                    transform.DORotate(new Vector3(rightAngle - 1, 270, 0), 6.0f).SetSpeedBased().SetId("re");
                    tempSpeed = 0;
                    damping = 0;
                }
                tempSpeed *= damping;
            }
            else if (transform.localRotation.eulerAngles.x > 200 && transform.localRotation.eulerAngles.x < leftAngle + 1)
            {
                float offset = (leftAngle - transform.localRotation.eulerAngles.x) / 20.0f;
                damping = 1 - offset * 2;
                if (damping < 0)
                    damping = 0;
                if (tempSpeed < 0.2f && !DOTween.IsTweening("re"))
                {
                    DOTween.Kill("re", false);
                    transform.DORotate(new Vector3(leftAngle + 1, 270, 0), 6.0f).SetSpeedBased().SetId("re");
                    tempSpeed = 0;
                    damping = 0;
                }
                tempSpeed *= damping;
            }
            else
            {
                // Free coasting loses 3 × fixedDeltaTime of its speed each frame.
                tempSpeed -= tempSpeed * Time.fixedDeltaTime * 3;
            }
        }
        return tempSpeed;
    }

    /// <summary>
    /// ShowInteraction calls this before disabling the component, clearing momentum, direction and
    /// any snap-back.
    /// </summary>
    public void speedValZero()
    {
        tempSpeed = 0;
        DOTween.Kill("re", false);
        outVal = 0;
        axisX = 0;
    }

    /// <summary>
    /// Returns -1 when the finger separation changed by less than 10 pixels, 1 when it grew and 0
    /// when it shrank.
    /// </summary>
    int isEnlarge(Vector2 oP1, Vector2 oP2, Vector2 nP1, Vector2 nP2)
    {
        var leng1 = Mathf.Sqrt((oP1.x - oP2.x) * (oP1.x - oP2.x) + (oP1.y - oP2.y) * (oP1.y - oP2.y));
        var leng2 = Mathf.Sqrt((nP1.x - nP2.x) * (nP1.x - nP2.x) + (nP1.y - nP2.y) * (nP1.y - nP2.y));
        if (Mathf.Abs(leng2 - leng1) < 10)
        {
            return -1;
        }
        if (leng1 < leng2) { 
            return 1;
        }
        return 0;
    }

    void rotateNowel()
    {
        // During a drag, speed is damped only while moving further past a limit. Damping hits 0 at
        // 10 degrees beyond it, where the speed is cut to 0.
        if (axisX > 0)
        {
            if (transform.localRotation.eulerAngles.x > rightAngle + 1 && transform.localRotation.eulerAngles.x < 200)
            {
                float offset = (transform.localRotation.eulerAngles.x - rightAngle) / 20.0f;
                damping = 1 - offset * 2;
                if (damping < 0)
                {
                    tempSpeed = 0;
                    damping = 0;
                }
                tempSpeed *= damping;
                outVal = 1;
            }
        }
        else if (axisX < 0)
        {
            if (transform.localRotation.eulerAngles.x > 200 && transform.localRotation.eulerAngles.x < leftAngle + 1)
            {
                float offset = (leftAngle - transform.localRotation.eulerAngles.x) / 20.0f;
                damping = 1 - offset * 2;
                if (damping < 0)
                {
                    damping = 0;
                    tempSpeed = 0;
                }
                tempSpeed *= damping;
                outVal = 2;
            }
        }
    }

    /// <summary>
    /// Recomputes the limits at once rather than waiting for Update. If the angle is outside them,
    /// tweens it back over 1 s. The right side is checked only below 100 and the left only above
    /// 260.
    /// </summary>
    public void updateAngle()
    {
        float rate = sintera.rate();
        rightAngle = 33.4f + 33.0f * rate - 3.0f * rate;
        leftAngle = 330.5f - 31.0f * rate - 2.0f * rate;
        
        DOTween.Kill("re", false);
        if (transform.localRotation.eulerAngles.x > rightAngle && transform.localRotation.eulerAngles.x < 100)
        {
            transform.DORotate(new Vector3(rightAngle - 1, 270, 0), 1.0f).SetId("re");
        }
        else if (transform.localRotation.eulerAngles.x < leftAngle)
        {
            if (transform.localRotation.eulerAngles.x > 260)
            transform.DORotate(new Vector3(leftAngle + 1, 270, 0), 1.0f).SetId("re");
        }
    }
}
