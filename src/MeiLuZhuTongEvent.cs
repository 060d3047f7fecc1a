/*
 * Moves and shrinks the object as the camera scrolls through x 160 to 172, using calls from
 * outside to ZhuTongPosWithScroll.
 */
using UnityEngine;
using DG.Tweening;
using SJScroll;

public class MeiLuZhuTongEvent : MonoBehaviour {

    private Vector2 effectArea;
    private Vector3 temPos;

	void Start () {
        effectArea = new Vector2(160f, 172f);
        temPos = transform.localPosition;
	}

	void Update () {
		
	}

    public void ZhuTongPosWithScroll(float camX) {
        if (camX >= effectArea.x && camX <= effectArea.y) {
            // For example, camX 166 gives delta 0.5, position (4.75, 1, 1) and scale 0.95. At 172
            // these reach (9.5, 2, 2) and 0.9.
            var delta = (camX - effectArea.x) / (effectArea.y - effectArea.x);
            temPos.x = 9.5f * delta;
            temPos.y = 2f * delta;
            temPos.z = 2f * delta;
            transform.localPosition = temPos;
            var scale = 1f-0.1f*delta;
            transform.localScale = Vector3.one * scale;
        }
    }
}
