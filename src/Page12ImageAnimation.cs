/*
 * Makes the first two children sway forever, turning toward local z angles of 2 and -2 degrees and
 * back, one second each way.
 */
using UnityEngine;
using DG.Tweening;

public class Page12ImageAnimation : MonoBehaviour {


	void Start () {

        transform.GetChild(0).DOLocalRotate(new Vector3(0,0,2),1f).SetEase(Ease.InOutQuad).SetLoops(-1,LoopType.Yoyo);
        transform.GetChild(1).DOLocalRotate(new Vector3(0,0,-2),1f).SetEase(Ease.InOutQuad).SetLoops(-1,LoopType.Yoyo);
	}
}
