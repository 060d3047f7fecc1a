/*
 * Moves a piece and its parent with the camera, using calls from outside to OnCamMove and
 * OnCamCome. Between camera x 30 and 40, the piece slides and the parent follows. On page 4, the
 * parent then drifts left on its own. The two children sway in endless yoyo loops started from
 * Start.
 */
using UnityEngine;
using DG.Tweening;

public class KanZhuAnimation : MonoBehaviour {

    private Transform parentTR;
    private Vector2 effectArea1;
    public float ratio;
    private Vector3 temPos;
    private bool autoMoveAble;
    private float parentPosX;
    private float startTime;
    private float thresholdX;

	void Start () {
        parentTR = transform.parent;
        parentPosX = parentTR.localPosition.x;
        effectArea1 = new Vector2(30, 40);
        temPos = transform.localPosition;
        BambooAutoRotate();
	}
	
	void Update () {
        // Two seconds after arriving at page 4, the parent moves left at ratio units per second in
        // its own space until the tracked x drops below -4. parentPosX tracks the offset and is
        // never reread from the transform.
        if (autoMoveAble && Time.time - startTime >= 2 && parentPosX >= -4) {
            parentTR.Translate(Vector3.left * ratio * Time.deltaTime, Space.Self);
            parentPosX -= ratio * Time.deltaTime;
        }
	}

    public void OnCamMove(float camX) {
        if (camX >= effectArea1.x && camX <= effectArea1.y) {
            autoMoveAble = false;
            var delta = (camX - effectArea1.x) / (effectArea1.y - effectArea1.x);
            // For example, camX 35 gives delta 0.5, child x 5.3, and a parent x of half of
            // parentPosX.
            temPos.x = 4.3f + 2f * delta;
            transform.localPosition = temPos;
            parentTR.localPosition = Vector3.right * parentPosX * delta;
        }
    }

    public void OnCamCome(int page) {
        if (page == 4) {
            autoMoveAble = true;
            startTime = Time.time;
            return;
        }
        // Any other page puts the parent back at its origin and stops the drift.
        parentPosX = 0;
        parentTR.localPosition = Vector3.zero;
        autoMoveAble = false;
    }

    void BambooAutoRotate() {
        transform.GetChild(0).DOLocalRotate(new Vector3(0, 0, -2), 1.3f).SetEase(Ease.InOutQuad).SetLoops(-1, LoopType.Yoyo);
        transform.GetChild(1).DOLocalRotate(new Vector3(0, 0, -2), 1.5f).SetEase(Ease.InOutQuad).SetLoops(-1, LoopType.Yoyo);
    }
}
