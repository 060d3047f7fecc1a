/*
 * Rocks this object endlessly between its starting rotation and a local z angle of 10 degrees.
 */
using UnityEngine;
using DG.Tweening;

public class Page3ImageAnimation : MonoBehaviour {


	void Start () {


        transform.DOLocalRotate(new Vector3(0,0,10),1f).SetEase(Ease.InOutQuad).SetLoops(-1,LoopType.Yoyo);
	}
}
