/*
 * Drives a three-stage pinch zoom: spreading or pinching two fingers moves the camera along its
 * forward axis and turns a dial, and on release the camera snaps to one of the cameraPos z values.
 * index holds the current stage, and each stage shows one of xianwei1 to xianwei3 with its
 * XianWeiMovement enabled. A stage change tweens the camera and hides the old object in the
 * tween's OnComplete; otherwise the camera and dial ease back to the current stage. cameraPos
 * needs at least three entries.
 */
using UnityEngine;
using DG.Tweening;

public class XianWeiManage : MonoBehaviour {

    //定义摄像机的z轴坐标
    public float[] cameraPos;
    //定义两指距离
    public float distance;

    //定义显示第一个字的物体
    public GameObject xianwei1;
    //定义显示第二个字的物体
    public GameObject xianwei2;
    //定义显示第三个字的物体
    public GameObject xianwei3;
    //获取圆心的transform
    public GameObject microCircles;

    //定义缩放参照的圆心
    private Transform scaleCircleTR;

    //获取摄像机的transform
    private Transform mCameraTR;

    //获取屏幕的两个触摸点
    private Touch touch1;
    private Touch touch2;

    //记录前后两个点的距离
    private float preDeltaPos;
    private float nowDeltaPos;

    //记录移动的距离
    private float Delta;

    //记录当前字所在的下标
    private int index;

    //DOTween中可以为其设置tag，以后就能以tag为条件停止当前动画播放
    private string animationTag = "sj-cameraMoveZ";

    private void Start()
    {
        mCameraTR = Camera.main.transform;

        // The dial is the fourth child of microCircles, which must therefore have at least four
        // children.
        scaleCircleTR = microCircles.GetComponent<RectTransform>().GetChild(3);

    }
    private void Update()
    {
        //获得屏幕触摸点数量
        if (Input.touchCount >= 2)
        {
            //停止动画播放
            // Completed, so a stage change still hides the previous character.
            DOTween.Kill(animationTag, true);

            //获得触摸的两个点
            touch1 = Input.GetTouch(0);
            touch2 = Input.GetTouch(1);

            //判断其中有一个点开始移动则开始计算，首次触摸preDeltaPos取0即不移动
            if (touch1.phase == TouchPhase.Moved || touch2.phase == TouchPhase.Moved)
            {
                //如果前一个点为0，则为第一次操作，取为当前两点位置长度
                if (preDeltaPos == 0)
                {
                    preDeltaPos = Mathf.Sqrt( Mathf.Pow(touch1.position.x - touch2.position.x, 2 ) + Mathf.Pow(touch1.position.y - touch2.position.y, 2) );
                }
                else
                {
                    //计算当前两点位置长度
                    nowDeltaPos = Mathf.Sqrt(Mathf.Pow(touch1.position.x - touch2.position.x, 2) + Mathf.Pow(touch1.position.y - touch2.position.y, 2));
                    //根据两点距离计算出新距离
                    Delta = (nowDeltaPos - preDeltaPos) / 100;
                    //移动摄像机
                    mCameraTR.Translate(new Vector3(0,0, Delta));
                    //旋转圆心
                    scaleCircleTR.Rotate(Vector3.forward, -Delta);

                    //替换为新的长度
                    preDeltaPos = nowDeltaPos;
                }
            }

            //当双指同时离开屏幕时，将前后两个点的长度置为0
            if (touch1.phase == TouchPhase.Ended && touch2.phase == TouchPhase.Ended)
            {
                // If both fingers lift in the same frame, Delta is cleared before the stage test,
                // so only the camera's z position decides.
                preDeltaPos = 0;
                nowDeltaPos = 0;
                Delta = 0;
            }
            //其中有一个点结束了触摸时，根据当前字的下标切换或复位
            if (touch1.phase == TouchPhase.Ended || touch1.phase == TouchPhase.Canceled || touch2.phase == TouchPhase.Canceled || touch2.phase == TouchPhase.Ended)
            {
                // Delta here is the last frame's change, so it acts as a flick test: above 0.1
                // advances and below -0.1 goes back, even if the camera has not moved distance
                // units.
                switch (index)
                {
                    case 0:
                        // Advance from stage 0 when flicked outward or moved at least distance
                        // past cameraPos[0]; e.g. with cameraPos[0] = -10 and distance = 2, any z
                        // of -8 or more advances.
                        if(Delta > 0.1f ||  mCameraTR.position.z >= cameraPos[0] + distance)
                        {
                            mCameraTR.DOMoveZ(cameraPos[1],0.5f).SetId(animationTag).OnComplete(() =>
                            {
                                SetObjectDisactive(0);
                            });
                            
                            xianwei1.GetComponent<XianWeiMovement>().enabled = false;
                            xianwei2.SetActive(true);
                            xianwei2.GetComponent<XianWeiMovement>().enabled = true;
                            index = 1;
                            // The dial jumps straight to the new stage angle; the stages sit at 0,
                            // -45 and -90 degrees.
                            scaleCircleTR.rotation = Quaternion.Euler(new Vector3(0, 0, -45));
                        }
                        else
                        {
                            // Not far enough: ease the camera and dial back to stage 0.
                            mCameraTR.DOMoveZ(cameraPos[0], 0.5f).SetId(animationTag);
                            scaleCircleTR.DORotate(new Vector3(0, 0, 0), 0.5f).SetId(animationTag);
                        }
                        break;
                    case 1:
                        if (Delta > 0.1f || mCameraTR.position.z >= cameraPos[1] + distance)
                        {
                            mCameraTR.DOMoveZ(cameraPos[2], 0.5f).SetId(animationTag).OnComplete(() =>
                            {
                                SetObjectDisactive(1);
                            });
                            xianwei2.GetComponent<XianWeiMovement>().enabled = false;
                            xianwei3.SetActive(true);
                            xianwei3.GetComponent<XianWeiMovement>().enabled = true;
                            index = 2;
                            scaleCircleTR.rotation = Quaternion.Euler(new Vector3(0, 0, -90));
                        }
                        else if (Delta < -0.1f || mCameraTR.position.z <= cameraPos[1] - distance)
                        {
                            // Stage 1 can also step back when pinched inward or moved at least
                            // distance behind cameraPos[1].
                            mCameraTR.DOMoveZ(cameraPos[0], 0.5f).SetId(animationTag).OnComplete(() =>
                            {
                                SetObjectDisactive(1);
                            });
                            xianwei1.SetActive(true);
                            xianwei1.GetComponent<XianWeiMovement>().enabled = true;
                            xianwei2.GetComponent<XianWeiMovement>().enabled = false;
                            index = 0;
                            scaleCircleTR.rotation = Quaternion.Euler(new Vector3(0, 0, 0));
                        }
                        else
                        {
                            mCameraTR.DOMoveZ(cameraPos[1], 0.5f).SetId(animationTag);
                            scaleCircleTR.DORotate(new Vector3(0, 0, -45), 0.5f).SetId(animationTag);
                        }
                        break;

                    case 2:
                        // Stage 2 is the last, so it can only step back.
                        if (Delta < -0.1f || mCameraTR.position.z <= cameraPos[2] - distance)
                        {
                            mCameraTR.DOMoveZ(cameraPos[1], 0.5f).SetId(animationTag).OnComplete(() =>
                            {
                                SetObjectDisactive(2);
                            });
                            xianwei2.SetActive(true);
                            xianwei2.GetComponent<XianWeiMovement>().enabled = true;
                            xianwei3.GetComponent<XianWeiMovement>().enabled = false;
                            index = 1;
                            scaleCircleTR.rotation = Quaternion.Euler(new Vector3(0, 0, -45));
                        }
                        else
                        {
                            mCameraTR.DOMoveZ(cameraPos[2], 0.5f).SetId(animationTag);
                            scaleCircleTR.DORotate(new Vector3(0, 0, -90), 0.5f).SetId(animationTag);
                        }
                        break;
                }
                // Clearing the baseline makes the next pinch start fresh from its own first moving
                // frame.
                preDeltaPos = 0;
                nowDeltaPos = 0;
                Delta = 0;
            }
        }
       
    }

    /// <summary>
    /// Hides the object for the given stage; values other than 0, 1 and 2 do nothing. The parameter
    /// hides the index field.
    /// </summary>
    void SetObjectDisactive(int index)
    {
        switch (index)
        {
            case 0:
                xianwei1.SetActive(false);
                break;

            case 1:
                xianwei2.SetActive(false);
                break;

            case 2:
                xianwei3.SetActive(false);
                break;
        }
    }
}
