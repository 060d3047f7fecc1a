/*
 * Sways an object and each of its direct children back and forth without end, using DOTween
 * rotation loops started once from Start. The children swing to limbAngle after delayTime, so they
 * lag behind the trunk.
 */
using UnityEngine;
using DG.Tweening;

public class BambooWaggle : MonoBehaviour {

    public float speed;

    public float trunkAngle;
    public float limbAngle;

    /// <summary>
    /// this is the delay of arm Rotation  
    /// </summary>
    public float delayTime;

	void Start() {
        BambooWaggleEffect();
	}
	
    void BambooWaggleEffect() {
        // A loop count of -1 repeats forever, and Yoyo plays each cycle forward and then back, so
        // the object swings between its start pose and the target angle.
        transform.DORotate(new Vector3(-1, 0, trunkAngle), speed).SetEase(Ease.InOutQuad).SetLoops(-1, LoopType.Yoyo);
        for (var i = 0; i < transform.childCount; i++) {
            transform.GetChild(i).DORotate(new Vector3(-1, 0, limbAngle), speed)
                .SetEase(Ease.InOutQuad).SetLoops(-1, LoopType.Yoyo).SetDelay(delayTime);
        }
    }
}
