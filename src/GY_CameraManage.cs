/*
 * Keeps a static handle to the camera rig, set in Awake. Its setters either snap or tween, through
 * DOTween, the rig's local Z positions and the main camera's field of view and local position, and
 * one toggles the MouseForce component on this object.
 */
using UnityEngine;
using DG.Tweening;

public class GY_CameraManage : MonoBehaviour
{

    private static GY_CameraManage _instance;

    public Camera mainCamera;

    void Awake()
    {
        _instance = this;
    }

    public static GY_CameraManage Instance
    {
        get
        {
            return _instance;
        }
    }

    /// <summary>
    /// In the animated branch the parent, this object and the field of view all tween for one
    /// second; the field of view runs through a local copy that OnUpdate writes back. The snap
    /// branch also zeroes local X and Y.
    /// </summary>
    public void SetCameraPositionZ(float super_z, float self_z, int fieldVal, bool animation = false)
    {
        if (animation)
        {
            transform.parent.DOLocalMoveZ(super_z, 1);
            transform.DOLocalMoveZ(self_z, 1);
            float fieldofview = mainCamera.fieldOfView;
            DOTween.To(
            () => { return fieldofview; },
            (float x) => { fieldofview = x; },
            fieldVal, 1).OnUpdate(delegate ()
            {
                mainCamera.fieldOfView = fieldofview;
            });
        }
        else
        {
            transform.parent.localPosition = new Vector3(0, 0, super_z);
            transform.localPosition = new Vector3(0, 0, self_z);
            mainCamera.fieldOfView = fieldVal;
        }
    }

    public void setFieldOfViewVaule(float vaule, bool animation = false,float time = 1,float delay = 0)
    {
        if (animation)
        {
            // The getter is read when the tween starts, after the delay, so the animation begins
            // from the field of view current at that moment.
            DOTween.To(
              () => { return mainCamera.fieldOfView; },
              (float x) => { mainCamera.fieldOfView = x; },
              vaule, time).SetDelay(delay);
        }
        else
        {
            mainCamera.fieldOfView = vaule;
        }
    }

    public void setPosition(Vector3 pos, bool animation = false,float time = 1)
    {
        if (animation)
        {
            mainCamera.transform.DOLocalMove(pos, time);
        }
        else
        {
            mainCamera.transform.localPosition = pos;
        }
    }

    public void setWaterDragForce(bool enabled)
    {
        GetComponent<MouseForce>().enabled = enabled;
    }
}
