/*
 * Moves this object along local X with single-finger drags that begin on a collider tagged
 * selectObjTag. X stays within [minVal, maxVal], and the shared TZ_ProgressBar follows the finger.
 * Only AffectedAxes.x moves anything; y, z and none leave the position unchanged. Any
 * single-finger release clears the drag and tweens local X back to maxVal over 0.5 s.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.EventSystems;

public class GY_DragMove : MonoBehaviour
{
    public enum AffectedAxes
    {
        none,
        x,
        y,
        z,
    }

    public AffectedAxes axes = AffectedAxes.y;
    /// <summary>
    /// Multiplies each step; -1 reverses the drag and 0 stops it.
    /// </summary>
    public int direction = 1;

    private bool btouch = false;

    public float maxVal;
    public float minVal;
    public string selectObjTag;

    // Update is called once per frame
    void Update()
    {

        if (Input.touchCount == 1)
        {
            TouchPhase phase = Input.GetTouch(0).phase;
            if (phase == TouchPhase.Began)
            {
                // Checked only when the touch begins, so a touch starting over UI never arms the
                // drag.
                if (EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId))
                {
                    Debug.Log("Touched the UI");
                    return;
                }

                Ray ray = Camera.main.ScreenPointToRay(Input.GetTouch(0).position);
                RaycastHit hit;

                if (Physics.Raycast(ray, out hit))
                {
                    if (hit.collider.tag.Equals(selectObjTag))
                    {
                        btouch = true;
                        TZ_ProgressBar.Instance.show(true);
                        TZ_ProgressBar.Instance.setPosition(new Vector2(Input.GetTouch(0).position.x, Input.GetTouch(0).position.y));
                    }
                    else
                    {
                        print("选中压杆");
                    }
                }
            }
            else if (phase == TouchPhase.Moved && btouch)
            {
                TZ_ProgressBar.Instance.setPosition(new Vector2(Input.GetTouch(0).position.x, Input.GetTouch(0).position.y));
                switch (axes)
                {
                    case AffectedAxes.x:
                        // A finger moving right gives a negative value, which the subtraction
                        // below turns into +X when direction is 1. The cap of 1 is reached above
                        // 50 px per frame.
                        float deltavalx = -Input.GetTouch(0).deltaPosition.x * 0.02f;

                        if (Mathf.Abs(deltavalx) > 1)
                        {
                            if (deltavalx > 0)
                            {
                                deltavalx = 1;
                            }
                            else
                            {
                                deltavalx = -1;
                            }
                        }

                        // Example: 30 px right at deltaTime 0.016 gives deltavalx -0.6, so X grows
                        // by 0.0096.
                        float valx = transform.localPosition.x - deltavalx * Time.deltaTime * direction;

                        if (valx > maxVal)
                        {
                            valx = maxVal;
                        }
                        else if (valx < minVal)
                        {
                            valx = minVal;
                        }

                        transform.localPosition = new Vector3(valx, transform.localPosition.y, transform.localPosition.z);

                        break;

                    //\无该动作
                    case AffectedAxes.y:

                        break;
                    case AffectedAxes.z:
                        
                        break;
                    case AffectedAxes.none:
                        // No affected axes, do nothing.
                        break;
                }
            }


            // Runs on every single-finger release, whether the drag was armed or not, so local X
            // always returns to maxVal.
            if (Input.GetTouch(0).phase == TouchPhase.Canceled || Input.GetTouch(0).phase == TouchPhase.Ended)
            {
                btouch = false;
                transform.DOLocalMoveX(maxVal, 0.5f);
                TZ_ProgressBar.Instance.show(false);
            }
        }

    }
}
