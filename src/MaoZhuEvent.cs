/*
 * ShanGuStartAnimation starts the text fade. After half a second, it turns the object 20 degrees
 * on y while moving it to y -21.5 over one second. When that finishes, the TapShanGu and
 * PageScrollCamera components are enabled. Scrolling then rotates the parent, and the tap flag
 * holds only while the camera sits at page stop 0.
 */
using UnityEngine;
using DG.Tweening;
using SJScroll;

public class MaoZhuEvent : MonoBehaviour {

    public TextEffectManage textEffect;
    private Vector2 effectArea;
    private float camPos;

	void Start () {
        effectArea = new Vector2(0f, 5f);
        camPos = Camera.main.GetComponent<PageScrollCamera>().cameraPosArr[0];
	}

	void Update () {

	}

    public void ShanGuStartAnimation() {
        textEffect.StartTextEffect();
        var sq = DOTween.Sequence();
        sq.SetDelay(0.5f);
        // Join runs the move at the same time as the rotation appended just before it.
        sq.Append(transform.DOLocalRotate(new Vector3(0, 20, 0), 1f));
        sq.Join(transform.DOLocalMove(new Vector3(0, -21.5f, 0), 1f));
        sq.OnComplete(AnimationCallback);
    }

    void AnimationCallback() {
        gameObject.GetComponent<TapShanGu>().enabled = true;
        Camera.main.GetComponent<PageScrollCamera>().enabled = true;
    }

    public void ShanGuRotateWithScroll(float camX) {
        if (gameObject.GetComponent<TapShanGu>().tapShanGuEnable == true && camX != camPos) {
            gameObject.GetComponent<TapShanGu>().tapShanGuEnable = false;
        }
        if (camX >= effectArea.x && camX <= effectArea.y) {
            // Over camera x 0 to 5, the parent turns from 0 to 40 degrees; for example, camX 2.5
            // gives 20.
            var delta = (camX - effectArea.x) / (effectArea.y - effectArea.x);
            transform.parent.localRotation = Quaternion.Euler(new Vector3(0, 40 * delta, 0));
        }
    }

    public void OnCameraCome(int index) {
        gameObject.GetComponent<TapShanGu>().tapShanGuEnable = true;
    }
}
