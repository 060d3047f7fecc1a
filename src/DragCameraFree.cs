/*
 * Moves this object along x with a one-finger horizontal drag, over count slots spaced distance
 * apart, and settles it on a slot index. Update reads the touch phases and either stores a
 * per-frame delta in axisX, which LateUpdate adds to the position, or, on release, chooses between
 * a flick and a snap. A quick flick goes through updatePosition, which sets startX, V, A, S, time
 * and move for a decelerating glide that later Update calls play back. Otherwise a one-second
 * DOTween move with id 1 snaps to a slot. Setting CurrentIndex clamps it and recolours through
 * TZ_BGParitcl_color, and ResetVal kills tween id 1 and ends the glide.
 */
using UnityEngine;
using DG.Tweening;

public class DragCameraFree : MonoBehaviour {
	private float axisX;//x轴滑动距离

	/// <summary>
	/// Number of slots; the last index is count - 1, so the resting x range is 0 to (count - 1) *
	/// distance, which is 0 to 77 with the shown Global defaults.
	/// </summary>
	int count=Global.Fancount;
	/// <summary>
	/// Slot i rests at x = i * distance.
	/// </summary>
	public float distance=Global.miniDistance;

	private TZ_BGParitcl_color _paritclColor;

	private int _currentIndex;

	public int CurrentIndex
	{
		get {
            return _currentIndex;
		}
		set
		{
			// Out-of-range values are clamped rather than rejected, e.g. 15 with count 12 becomes
			// 11; the colour change below runs on every set, even when the index is unchanged.
			if (value<0) {
                _currentIndex = 0;
			}else if(value > count - 1){
                _currentIndex = count - 1;
            }else{
				_currentIndex = value;
			}
            // The colour component is fetched on the first set, so it must sit on this same
            // GameObject.
            if (_paritclColor == null)
            {
                _paritclColor = this.gameObject.GetComponent<TZ_BGParitcl_color>();
            }
            _paritclColor.ChangeColor(_currentIndex);
            
           print("curent = " + _currentIndex);
		}
	}
    private bool move;
    private float touchStartX;
    private float objStartMoveX;
    /// <summary>
    /// Time.time when the current glide began; while move is true, the glide runs for moveTime
    /// seconds after it.
    /// </summary>
    private float time;
    private float startX;
    private float A;//加速度
    private float V;//初速度
    private float S;//距离
    /// <summary>
    /// Glide length in seconds, also the t that updatePosition uses to derive the flick's distance
    /// and acceleration.
    /// </summary>
    private float moveTime=2;


    /// <summary>
    /// True from touch Began until Ended or Canceled; the edge pull-back at the end of dragMove
    /// runs only while it is false.
    /// </summary>
    private bool btouch;
    private float dragEndX;

    private Vector2 oldPosition1;
    private Vector2 oldPosition2;

    /// <summary>
    /// Overscroll allowed past either end, 0.2 of a slot (1.4 units with the shown default); past
    /// it the object is clamped and tweened back.
    /// </summary>
    float frameW=Global.miniDistance*0.2f;

    float startTime;
    float moveSpeed;
    /// <summary>
    /// Adds the delta that Update set this frame, so the object follows the finger.
    /// </summary>
    void LateUpdate()
    {
        this.transform.position = new Vector3(this.transform.position.x + axisX, this.transform.position.y, this.transform.position.z);
    }

    /// <summary>
    /// Stops any snap tween or glide so neither keeps moving the object once it is disabled.
    /// </summary>
    private void OnDisable()
    {
        ResetVal();
    }

    void Update () {
        dragMove();
    }

    private void dragMove()
    {
        if (Input.touchCount == 1)
        {
            Touch touchZero = Input.GetTouch(0);
            if (touchZero.phase == TouchPhase.Began)
            {
                // A new touch cancels any running snap or glide before the drag takes over.
                ResetVal();
                touchStartX = this.transform.position.x;
                btouch = true;
                startTime = Time.time;
                objStartMoveX = touchStartX;
            }
            // A paused finger restarts the timing and the start point, so a later flick's speed
            // counts only the motion after the pause.
            if (Input.GetTouch(0).phase == TouchPhase.Stationary)
            {
                axisX = 0;
                startTime = Time.time;
                touchStartX = this.transform.position.x;
            }
            else if (Input.GetTouch(0).phase == TouchPhase.Moved)
            {
                // The pixel delta is scaled to world units and inverted, so dragging left moves
                // the object toward larger x; rangeDamping then shrinks it past either end.
                axisX = -Input.GetTouch(0).deltaPosition.x * 0.01f;
                //Setting X
                rangeDamping();
                dragEndX = this.transform.position.x;
            }

            if (Input.GetTouch(0).phase == TouchPhase.Ended || Input.GetTouch(0).phase == TouchPhase.Canceled)
            {
                // Time since the touch began or last paused; anything over 0.3 s counts as a slow
                // drag and is zeroed, which forces the snap branch below.
                float timeCount = (Time.time - startTime);
                if (timeCount > 0.3f)
                {
                    timeCount = 0;
                }
                float magnitude = touchStartX - dragEndX;//距离d

                // Displacement over time, scaled by 0.02: moving 2 units toward larger x in 0.1 s
                // gives magnitude -2 and speed 0.4.
                moveSpeed = -magnitude / timeCount * 0.02f;//初速度v
                // A flick is taken only when released strictly inside the slot range, with a delta
                // on the last moved frame and a short enough drag; anything else snaps.
                if (dragEndX > 0 && dragEndX < (count - 1) * distance && axisX != 0 && timeCount != 0)
                {
                    updatePosition();
                }
                else
                {
                    // dir is -1 when the object ended left of where the touch began.
                    int dir=1;
                    if (objStartMoveX > this.transform.position.x)
                    {
                        dir = -1;
                    }
                    int orderindex=0;

                    // Rounds toward the drag direction: x = 10.5 with distance 7 is 1.5 slots, so
                    // fraction 0.5 plus 0.8 gives slot 1 + 1 = 2 moving right, and 0.5 plus 0.2
                    // gives slot 1 moving left.
                    orderindex = (int)(this.transform.position.x / distance % 1+(dir > 0 ? 0.8f : 0.2f));
                    orderindex = orderindex + (int)(this.transform.position.x / distance);
                    // An index outside the slots falls back to slot 0.
                    if (orderindex>count-1||orderindex<0)
                    {
                        orderindex = 0;
                    }
                    transform.DOMoveX(orderindex*distance, 1).SetId(1);
                    axisX = 0;
                    
                    CurrentIndex = orderindex;

                }

                btouch = false;
                dragEndX = 0;
                touchStartX = 0;
            }
        }
        else
        {
            // Without exactly one finger there is no drag delta, so LateUpdate must not keep
            // applying the last one.
            axisX = 0;
        }

        // Plays the glide with t counting down from moveTime to 0; s reaches 0 at the end, so the
        // object stops at startX - S, with z fixed at -36.
        if (Time.time - time <= moveTime && move)
        {
            float t = (moveTime - (Time.time - time));
            float s = V * t - A * t * t / (moveTime);//位移

            this.transform.position = new Vector3(startX + (-S + s), this.transform.position.y, -36);
        }

        // After release, a position beyond the overscroll margin is clamped to it, motion is
        // stopped and a one-second tween pulls it back to the nearest end slot.
        if (btouch == false)
        {
            if (this.transform.position.x < -frameW)
            {
                this.transform.position = new Vector3(- frameW, 0, -36);
                ResetVal();
                transform.DOMoveX(0, 1).SetId(1);
                CurrentIndex = 0;
            }
            else if(this.transform.position.x > (count - 1) * distance + frameW)
            {
                this.transform.position = new Vector3((count - 1) * distance + frameW, 0, -36);
                ResetVal();
                transform.DOMoveX((count - 1) * distance, 1).SetId(1);
                CurrentIndex = count-1;
            }
        }
    }

    /// <summary>
    /// Turns the release speed into a glide. If the first distance estimate rounds to zero slots,
    /// the object snaps instead, rounding up from 0.3 of a slot. Otherwise the distance becomes
    /// whole slots, adjusted by how far the object already moved and by touchStartX's offset within
    /// its slot, and A is solved so the glide covers S in moveTime.
    /// </summary>
    void updatePosition()
    {
        float t = moveTime;
        float v = moveSpeed;
        axisX = 0;

        float a = v * (t / Time.deltaTime) * 0.5f;
        float s = v * t - a * t * t / 2f;//位移计算

        int dir = 1;
        if (objStartMoveX > this.transform.position.x)
        {
            dir = -1;
        }
        Debug.Log("s = " + s);

        // s in slots is shifted half a slot toward dir and truncated: s = 10, distance 7 and dir 1
        // give (int)1.93 = 1.
        int offsetindex = (int)(s / distance + 0.5f * dir);

        if (Mathf.Abs( offsetindex)<1)
        {
            CurrentIndex =(int)( this.transform.position.x / distance + 0.7f);
            transform.DOMoveX( _currentIndex * distance, 1).SetId(1);
            print("滑动距离不够失败"+ _currentIndex+"/s = "+s);
            return;
        }

        float fanW = distance;

        startX = this.transform.position.x;
        var value = 0f;
        // value is touchStartX's remainder within a slot.
        if (touchStartX % fanW != 0)
        {
            value = touchStartX % fanW;
        }

        s = offsetindex * fanW;

        // Positive speed adds the distance already dragged and the remainder; negative speed
        // subtracts them and the rest of the slot.
        if (v > 0)
        {
            s = s + Mathf.Abs(startX - touchStartX) + value;
        }
        else
        {
            s = s - Mathf.Abs(startX - touchStartX) - (fanW - value);
        }

        // Solves s = v t - a t² / 2 for a with t = moveTime; with moveTime at 2, the playback term
        // A t² / moveTime matches it.
        a = (v * t - s) * 2 / (t*t);

        move = true;
        time = Time.time;
        A = a;
        V = v;
        S = s;

        // Index of the glide's end point startX - S, truncated toward zero.
        CurrentIndex=(int)((startX - S) / fanW);
    }

    /// <summary>
    /// Shared stop used before any new motion: clears the drag delta, kills tweens with id 1 and
    /// ends the glide.
    /// </summary>
    void ResetVal()
    {
        axisX = 0;
        DOTween.Kill(1);
        move = false;
        time = 0;
    }
    //限定范围运动
    void rangeDamping()
    {
        float value = this.transform.position.x;
        
        // Past either end the delta shrinks linearly, reaching 0 at frameW: 0.7 units past, with
        // frameW 1.4, halves it. Dragging here also ends a glide.
        if (value < 0)
        {
            axisX *= Mathf.Lerp(1, 0, Mathf.Abs(value) / frameW);
            move = false;
        }
        else if(value>(count - 1) * distance)
        {
            axisX *= Mathf.Lerp(1, 0, Mathf.Abs(value-(count - 1) * distance) / frameW);
            move = false;
        }
    }

    private float getpinchDistance(Vector2 oP1, Vector2 oP2, Vector2 nP1, Vector2 nP2)
    {
        float oriPDistance = Mathf.Sqrt((oP1.x - oP2.x) * (oP1.x - oP2.x) + (oP1.y - oP2.y) * (oP1.y - oP2.y));
        float nexPDistance = Mathf.Sqrt((nP1.x - nP2.x) * (nP1.x - nP2.x) + (nP1.y - nP2.y) * (nP1.y - nP2.y));
        return nexPDistance - oriPDistance;
    }

}
