/*
 * Rotates the parent on y with camera x supplied by ShanGuRotateWithScroll. The TapShanGu tap
 * flag, set by OnCameraCome, is cleared whenever camX is not the stop stored at cameraPosArr index
 * 5.
 */
using UnityEngine;
using DG.Tweening;
using SJScroll;

public class LuoHanZhuEvent : MonoBehaviour {

    private Vector2 effectArea1;
    private Vector2 effectArea2;
    private float camPos;

	void Start () {
        effectArea1 = new Vector2(40f, 48f);
        effectArea2 = new Vector2(48f, 58f);
        camPos = Camera.main.GetComponent<PageScrollCamera>().cameraPosArr[5];
	}

	void Update () {
		
	}

    public void ShanGuRotateWithScroll(float camX) {
        if (gameObject.GetComponent<TapShanGu>().tapShanGuEnable == true && camX != camPos) {
            gameObject.GetComponent<TapShanGu>().tapShanGuEnable = false;
        }
        if (camX >= effectArea1.x && camX <= effectArea1.y) {
            // For example, camX 44 is halfway through 40 to 48, so delta is 0.5 and the angle is
            // -40. It rises to 0 at 48, and the second range then turns it to 80 at 58.
            var delta = (camX - effectArea1.x) / (effectArea1.y - effectArea1.x);
            transform.parent.localRotation = Quaternion.Euler(new Vector3(0, -80 * (1 - delta), 0));
        }
        if (camX >= effectArea2.x && camX <= effectArea2.y) {
            var delta = (camX - effectArea2.x) / (effectArea2.y - effectArea2.x);
            transform.parent.localRotation = Quaternion.Euler(new Vector3(0, 80 * delta, 0));
        }
    }

    public void OnCameraCome(int index) {
        gameObject.GetComponent<TapShanGu>().tapShanGuEnable = true;
    }
}
