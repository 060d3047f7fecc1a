/*
 * Spins this object about the world y axis with a one-finger horizontal drag. Update turns the
 * first touch's delta into a per-frame angle in axisX, and LateUpdate applies it. On release, a
 * one-second tween with id "zero" eases axisX to 0, so a flick keeps turning briefly.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;

public class DragRoation : MonoBehaviour {
    private float axisX;//x轴滑动距离
	void  Update () {
        
        if(Input.touchCount > 0)
        {
            // Touches over UI are ignored so that buttons do not also rotate the model; a finger
            // lifted over UI still lets the spin ease out.
            if(EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId) && Input.GetTouch(0).phase != TouchPhase.Ended && Input.GetTouch(0).phase != TouchPhase.Canceled)
            {
                Debug.Log("Touched the UI");
            }
            else if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                // A new touch stops the easing, so the finger takes over at once.
                axisX = 0;
                DOTween.Kill("zero");
            }
            else if (Input.GetTouch(0).phase == TouchPhase.Stationary)
            {
                axisX = 0;
            }
            else if (Input.GetTouch(0).phase == TouchPhase.Moved)
            {
                // 0.02 degrees of turn per pixel moved this frame.
                axisX = Input.GetTouch(0).deltaPosition.x * 0.02f;
            }
            else if (Input.GetTouch(0).phase == TouchPhase.Ended || Input.GetTouch(0).phase == TouchPhase.Canceled)
            {
                DOTween.To(() => axisX, x => axisX = x, 0, 1).SetId("zero");
            }
        }
	}

    /// <summary>
    /// Kills the easing tween as well, so it cannot change axisX while the object is disabled.
    /// </summary>
    void OnDisable()
    {
        axisX = 0;
        DOTween.Kill("zero");
    }

    void LateUpdate()
    {
        
        transform.Rotate(new Vector3(0, axisX, 0),Space.World);
    }

    
}
