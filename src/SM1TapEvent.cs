/*
 * Tilts the fan while this object is pressed; on release over the same object it restores the tilt
 * and asks an ancestor to run ShanMianEvent.
 */
using UnityEngine;
using DG.Tweening;
using HedgehogTeam.EasyTouch;

public class SM1TapEvent : MonoBehaviour {
    public GameObject fan;
    public float X;
    public float Y;
    public float preSetZ;

    private Transform fanTR;
    private bool isSelected;
    private string animationTag = "sj_tapShanMianslope";

    private void Start()
    {
        fanTR = fan.GetComponent<Transform>();
    }
    private void Update()
    {
        if (EasyTouch.current.type == EasyTouch.EvtType.On_TouchStart && EasyTouch.current.pickedObject == gameObject)
        {
            isSelected = true;
            DOTween.Kill(animationTag);
            fanTR.DORotate(new Vector3(X, Y, preSetZ), 0.3f).SetId(animationTag);
        }

        if (EasyTouch.current.type == EasyTouch.EvtType.On_TouchUp && EasyTouch.current.pickedObject == gameObject && isSelected)
        {
            isSelected = false;
            DOTween.Kill(animationTag);
            fanTR.DORotate(new Vector3(0, 0, preSetZ), 0.3f).SetId(animationTag);
            // Sent only after a press that began on this object, so a release on its own does not
            // start the transition.
            SendMessageUpwards("ShanMianEvent", SendMessageOptions.DontRequireReceiver);
        }
    }
}
