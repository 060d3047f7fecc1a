/*
 * Tilts the fan transform to (X, Y, preSetZ) while this object is pressed and back to (0, 0,
 * preSetZ) on release, reading EasyTouch's current gesture each frame.
 */
using UnityEngine;
using DG.Tweening;
using HedgehogTeam.EasyTouch;

public class SJ_tapShanMian : MonoBehaviour
{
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
            // Kills by the shared id, which SM1TapEvent also uses, so a new press cuts off any
            // running tilt before starting its own.
            DOTween.Kill(animationTag);
            fanTR.DORotate(new Vector3(X, Y, preSetZ), 0.3f).SetId(animationTag);
        }

        if (EasyTouch.current.type == EasyTouch.EvtType.On_TouchUp && EasyTouch.current.pickedObject == gameObject && isSelected)
        {
            isSelected = false;
            DOTween.Kill(animationTag);
            fanTR.DORotate(new Vector3(0, 0, preSetZ), 0.3f).SetId(animationTag);
        }
    }
}
