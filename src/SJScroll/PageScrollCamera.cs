/*
 * Swipe-driven page scroller. The first touch drags the camera along x while the UI layer moves
 * the opposite way, and drags beyond 0..scrollDistance are damped. On release the camera either
 * springs back to the nearest end or snaps to the previous, next or same page through moveCamera.
 * Page n sits at cameraPosArr[n] for the camera and at −TextPageInterval × n for the UI layer.
 * Page-change tweens (camTween) block input while running, whereas same-page snaps (camTween1) and
 * spring-backs (Damping) are killed when a new touch begins.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;
using UnityEngine.UI;

namespace SJScroll{
    [System.Serializable]
    public class UnityEventFloat : UnityEvent<float> { }
    [System.Serializable]
    public class UnityEventInt : UnityEvent<int> { }
    public class PageScrollCamera : MonoBehaviour {
        public int TextPageInterval;
        public float[] cameraPosArr;
        public float scrollDistance;//camera滑动的距离（camera从第一个到最后一个滑过的距离）
        public GameObject textMove;
        RectTransform textMoveRT;
        public float textMoveRatio;
        int caPosI;
        int caOldPosI;
        float screenW;
        private Touch temTouch;
        private float touchStartTime;
        float axisX;
        bool isDamping;
        float origianlX;
        string camTween = "scamtweening";
        string camTween1 = "scamtweening1";
        string Damping = "sj_Damping";
        Vector2 startPos;

        [SerializeField]
        public UnityEventFloat onCamMove;
        [SerializeField]
        public UnityEventInt onCamWillCome;
        [SerializeField]
        public UnityEventInt onCamCome;
        [SerializeField]
        public UnityEventInt onCamWillGone;
        [SerializeField]
        public UnityEventInt onCamGone;

        void Awake() {
            screenW = Screen.width;
        }

        void Start() {
            // Scales the ratio by screen width over 1242, e.g. 2 on a 621-pixel-wide screen
            // becomes 1; relies on screenW from Awake.
            textMoveRatio = textMoveRatio * screenW / 1242f;
            textMoveRT = textMove.GetComponent<RectTransform>();
        }

        void Update() {
            //UI动画执行中，停止接受点击
            if (DOTween.IsTweening(camTween)) {
                return;
            }

            if (Input.touchCount > 0) {
                temTouch = Input.GetTouch(0);
                if(temTouch.phase == TouchPhase.Began) {
                    // A new touch cancels any spring-back or same-page snap, so the drag starts
                    // from wherever the camera currently is.
                    DOTween.Kill(Damping);
                    DOTween.Kill(camTween1);
                    touchStartTime = Time.time;
                    startPos = temTouch.position;
                    origianlX = startPos.x;
                }
                if (temTouch.phase == TouchPhase.Moved) {
                    // touchStartTime 0 means no gesture start since the last release (it is reset
                    // after a page decision), so a Moved without a Began starts the gesture here.
                    if (touchStartTime == 0) {
                        touchStartTime = Time.time;
                        DOTween.Kill(Damping);
                        DOTween.Kill(camTween1);
                        touchStartTime = Time.time;
                        startPos = temTouch.position;
                        origianlX = startPos.x;
                    }
                    // Pixels to world units, inverted: a 100-pixel drag right moves the camera 0.8
                    // left.
                    axisX = Input.GetTouch(0).deltaPosition.x * -0.008f;
                    rangeDamping();
                    transform.Translate(new Vector3(axisX, 0, 0));
                    // The UI layer moves opposite to the camera by the scaled ratio, keeping text
                    // in step with the scene.
                    textMoveRT.Translate(new Vector3(-axisX * textMoveRatio, 0, 0));
                    onCamMove.Invoke(transform.position.x);
                }
                if (temTouch.phase == TouchPhase.Ended || temTouch.phase == TouchPhase.Canceled) {
                    // Released past either end: springs back to the first or last page, which
                    // becomes the page index.
                    if (isDamping) {
                        if(transform.position.x + axisX <= 0) {
                            caPosI = 0;
                            // Spring-backs use the Damping id, so the next touch can kill them.
                            transform.DOMoveX(0f, 0.5f).SetId(Damping).OnUpdate(() =>
                                {
                                    onCamMove.Invoke(transform.position.x);
                                }).OnComplete(() =>
                                {
                                    onCamCome.Invoke(0);
                                });
                            textMoveRT.DOAnchorPos(new Vector2(0, 0), 0.5f).SetId(Damping);
                        } else if (transform.position.x + axisX >= scrollDistance) {
                            caPosI = cameraPosArr.Length - 1;
                            transform.DOMoveX(scrollDistance, 0.5f).SetId(Damping).OnUpdate(() =>
                                {
                                    onCamMove.Invoke(transform.position.x);
                                }).OnComplete(() => {
                                    onCamCome.Invoke(cameraPosArr.Length-1);
                                });
                            textMoveRT.DOAnchorPos(new Vector2(-TextPageInterval * (cameraPosArr.Length-1) , 0), 0.5f).SetId(Damping);
                        }
                    }else {
                        Vector2 endPos = temTouch.position;
                        // Distance is measured from where the touch began, not from the last
                        // frame.
                        float subX = endPos.x - origianlX;
                        caOldPosI = caPosI;
                        // The page changes on a drag longer than half the screen, or on a flick:
                        // over 60 pixels, under 0.5 s and mostly horizontal. Example: on a
                        // 1080-wide screen a slow 600-pixel drag changes page, while a slow
                        // 400-pixel drag snaps back.
                        if (Mathf.Abs(subX) > screenW / 2 || ((endPos - startPos).magnitude > 60f && Time.time - touchStartTime < 0.5f && IsHorizontal(endPos - startPos))) {
                            // Dragging right goes to the previous page, clamped to the first and
                            // last index.
                            if (subX > 0) {
                                caPosI = Mathf.Max(caPosI - 1, 0);
                            } else {
                                caPosI = Mathf.Min(caPosI + 1, cameraPosArr.Length - 1);
                            }
                        }
                        // Called even when the page is unchanged, so a short drag snaps back to
                        // the current page.
                        moveCamera(caOldPosI, caPosI);
                        touchStartTime = 0;
                    }
                }
            }

        }

        bool IsHorizontal(Vector2 vector) {
            // |dy/dx| < 3, i.e. within about 71.6° of horizontal; a purely vertical move divides
            // by zero, gives infinity and counts as not horizontal.
            return Mathf.Abs(vector.y / vector.x) < 3;
        }

        void moveCamera(int oldPos, int newPos) {
            if (oldPos != newPos) {
                BGMController.PlaySoundEffect(BGMController.SoundEffect.Swipe);
                onCamWillGone.Invoke(oldPos);
                onCamWillCome.Invoke(newPos);
                // Page changes play the swipe sound and take 0.45 s under camTween, which locks
                // input until done.
                textMoveRT.DOAnchorPos(new Vector2(-TextPageInterval * newPos, 0), 0.45f).SetId(camTween);
                transform.DOMoveX(cameraPosArr[newPos], .45f).SetId(camTween).OnUpdate(() =>
                {
                    onCamMove.Invoke(transform.position.x);
                }).OnComplete(() => {
                    onCamGone.Invoke(oldPos);
                    onCamCome.Invoke(newPos);
                });
            } else {
                // Same-page snaps take 0.35 s under camTween1, so they do not block input and a
                // new touch can kill them.
                textMoveRT.DOAnchorPos(new Vector2(-TextPageInterval * newPos, 0), 0.35f).SetId(camTween1);
                transform.DOMoveX(cameraPosArr[newPos], 0.35f).SetId(camTween1).OnUpdate(() =>
                {
                    onCamMove.Invoke(transform.position.x);
                }).OnComplete(() =>
                {
                    onCamCome.Invoke(newPos);
                });
            }
        }

        /// <summary>
        /// Past either end the step keeps 1 − overshoot/6.5 of itself: an overshoot of 1.3 keeps
        /// 80%, and at 6.5 the step falls to zero. isDamping records whether the latest step left
        /// the range, which decides between spring-back and page snapping on release.
        /// </summary>
        private void rangeDamping() {
            if(transform.position.x + axisX < 0) {
                isDamping = true;
                float distance2Center = Mathf.Abs(transform.position.x + axisX) / 6.5f;
                axisX -= axisX * distance2Center;
            } else if(transform.position.x + axisX > scrollDistance) {
                isDamping = true;
                float distance2Center = (transform.position.x + axisX - scrollDistance) / 6.5f;
                axisX -= axisX * distance2Center;
            } else {
                isDamping = false;
            }
        }
    }
}
