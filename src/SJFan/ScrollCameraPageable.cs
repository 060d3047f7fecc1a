/*
 * Declares UnityEvent subclasses for float and int so the page events can be bound in the
 * inspector, and a component that moves the camera and a UI layer to a page. moveCamera tweens the
 * UI layer to −1242 × page on x and the camera to cameraPosArr[page] at the same time, firing page
 * events around the tweens.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
namespace SJFan{
    [Serializable]
    public class UnityEventFloat : UnityEvent<float> { }
    [Serializable]
    public class UnityEventInt : UnityEvent<int> { }

    //可滑动镜头类
    public class ScrollCameraPageable : MonoBehaviour {
        public GameObject textMove;//文字移动层，用来存放所有UI
        RectTransform textMoveRT;
        public float textMoveRatio; //UIcanvas相对缩放系数
        /// <summary>
        /// Indexed by page number.
        /// </summary>
        public int[] cameraPosArr;//滚轴在每个位置，对应camera的x坐标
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

        int caPosI;//当前滚轴位置
        int caOldPosI;
        float screenW;
        float screenInterval = 8.0f;
        string camTween = "scamtweening";//滚轴动画标签，更防重复操作影响

        // Use this for initialization
        void Awake() {
            screenW = Screen.width;
        }

        // Use this for initialization
        void Start() {
            textMoveRT = textMove.GetComponent<RectTransform>();
        }

        //移动镜头（包括UI滚动和camera滚动）
        void moveCamera(int oldPos, int newPos) {
            // Page changes fire WillGone(old) and WillCome(new) at once, onCamMove on every tween
            // update, then Gone(old) and Come(new) when the camera tween finishes; an unchanged
            // page fires only the moves and Come.
            if (oldPos != newPos) {
                onCamWillGone.Invoke(oldPos);
                onCamWillCome.Invoke(newPos);
                // The UI tween takes 0.4 s and the camera tween 0.5 s, so completion events wait
                // for the camera.
                textMoveRT.DOAnchorPos(new Vector2(-1242 * newPos, 0), 0.4f);
                // The camTween id tags only the camera tween, so code that checks or kills by that
                // id does not reach the UI tween.
                transform.DOMoveX(cameraPosArr[newPos], 0.5f).SetId(camTween).OnUpdate(() =>
                {
                    onCamMove.Invoke(transform.position.x);
                }).OnComplete(() => {
                    onCamGone.Invoke(oldPos);
                    onCamCome.Invoke(newPos);
                });
            } else {
                textMoveRT.DOAnchorPos(new Vector2(-1242 * newPos, 0), 0.4f);
                transform.DOMoveX(cameraPosArr[newPos], 0.5f).SetId(camTween).OnUpdate(() =>
                {
                    onCamMove.Invoke(transform.position.x);
                }).OnComplete(() =>
                {
                    onCamCome.Invoke(newPos);
                });
            }
        }
    }
}
