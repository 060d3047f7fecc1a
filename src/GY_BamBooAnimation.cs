using UnityEngine;
using DG.Tweening;

/// <summary>
/// Idle sway that runs only while a renderer is visible to some camera, so off-screen objects do
/// not keep looping tweens.
/// </summary>
public class GY_BamBooAnimation : MonoBehaviour
{
    string ID ="Ani";

    void Awake()
    {
        // A per-object tween id so that stopping one object does not kill the sway of the others.
        ID = "Ani" + this.gameObject.name;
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
        // Loops forever in yoyo with a random tilt and period, so neighbouring objects drift out
        // of sync.
        transform.DOLocalRotate(new Vector3(transform.localEulerAngles.x + Random.Range(0.5f, 1), transform.localEulerAngles.y, transform.localEulerAngles.z - Random.Range(0.5f, 1)), Random.Range(2, 5), RotateMode.Fast).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutQuad).SetId(ID);
    }

    public void stopAnimation()
    {
        DOTween.Kill(ID);
    }
}
