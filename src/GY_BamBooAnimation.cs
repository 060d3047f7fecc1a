using UnityEngine;
using DG.Tweening;

/// <summary>
/// Idle sway that runs only while a renderer is visible to some camera, so off-screen objects do
/// not keep looping tweens.
/// </summary>
public class GY_BamBooAnimation : MonoBehaviour
{
    string ID ="Ani";
    Vector3 restAngles;

    void Awake()
    {
        // A per-object tween id so that stopping one object does not kill the sway of the others.
        ID = "Ani" + this.gameObject.name;
        restAngles = transform.localEulerAngles;
    }

    

    void OnBecameVisible()
    {
        playAnimation();
    }

    void OnBecameInvisible()
    {
        stopAnimation();
    }

    public void playAnimation()
    {
        // Loops forever in yoyo with a random tilt from the rest pose and a random period, so
        // neighbouring objects drift out of sync; a sway killed midway does not add its tilt.
        transform.DOLocalRotate(new Vector3(restAngles.x + Random.Range(0.5f, 1), restAngles.y, restAngles.z - Random.Range(0.5f, 1)), Random.Range(2, 5), RotateMode.Fast).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutQuad).SetId(ID);
    }

    public void stopAnimation()
    {
        DOTween.Kill(ID);
    }
}
