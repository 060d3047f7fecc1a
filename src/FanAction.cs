/*
 * Tilts targetTransform toward a touch that lands on this object. It returns targetTransform to
 * defaultRotate when the finger lifts or a second finger appears. Update polls the current
 * EasyTouch gesture each frame. Every rotation tween shares rotateID, so starting a new one can
 * kill the previous one.
 */
using UnityEngine;
using DG.Tweening;
using HedgehogTeam.EasyTouch;

public class FanAction : MonoBehaviour {

    bool b_press = false;
    public bool b_TapEnabled = false;

    public Transform targetTransform;
    string rotateID = "rotate_touch";
    public Vector3 defaultRotate = new Vector3(0, -90, 0);

    /// <summary>
    /// Keeps the press flag, so OnEnable can put back a fan left tilted.
    /// </summary>
    void OnDisable()
    {
        DOTween.Kill(rotateID);
        b_TapEnabled = true;
    }

    void OnEnable()
    {
        DOTween.Kill(rotateID);
        b_TapEnabled = false;

        if (b_press)
        {
            targetTransform.DOLocalRotate(defaultRotate, 0);
        }
        b_press = false;
    }

    void Update()
    {
        Gesture gesture = EasyTouch.current;
        if (gesture.type == EasyTouch.EvtType.On_TouchUp)
        {
            if (b_press)
                touchUp();
        }
        else if (gesture.type == EasyTouch.EvtType.On_TouchDown)
        {
            if (EasyTouch.GetGameObjectAt(gesture.position) == gameObject)
            {
                if (gesture.touchCount == 1)
                    touchStart(gesture.position);
            }
        }
        if (Input.touchCount > 1)
        {
            if (b_press)
                touchUp();
        }
    }


    public void touchStart( Vector2 point)
    {
        b_press = true;

        DOTween.Kill(rotateID); 
        float x = point.x - Screen.width / 2;
        float y = point.y - Screen.height / 3;
        // Angle in degrees of the touch from the vertical through the screen's horizontal center,
        // measured from a point one third of the way up. On a 1920x1080 screen, a touch at (1460,
        // 1000) gives x 500, y 640 and about 38 degrees, so the yaw becomes -109.
        float angle = (Mathf.Atan(x / y) / Mathf.PI) * 180;
        targetTransform.DOLocalRotate(new Vector3(-20, defaultRotate.y - angle / 2, 0), 0.3f).SetId(rotateID);
    }

    public void touchUp()
    {
        b_press = false;
        targetTransform.DOLocalRotate(defaultRotate, 0.3f).SetId(rotateID);
    }
}
