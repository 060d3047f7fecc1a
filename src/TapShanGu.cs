/*
 * Runs the tap flow for a fan made of this object's children. A single EasyTouch tap on this
 * object lifts and enlarges it over a blurred backdrop. A later double tap unfolds or folds the
 * children, and the back button reverses everything. State lives in _isChange (entered), _isUnfold
 * (children spread), clickNum (double-tap counting) and returnEnable, which blocks the back button
 * during a transition. Each completed fold advances shanguUnfoldState, which picks the parent
 * pose, spread angles and gesture settings for the next unfold. Steps chain through DOTween
 * callbacks, so the flags change only when the last step of each chain completes.
 */
using UnityEngine;
using DG.Tweening;
using HedgehogTeam.EasyTouch;
using UnityEngine.UI;
using SJScroll;

//健康书-云龙山-闭合扇面收起
//位置目前写死了，后期如果传值过多，可以把值放在VO里面。

//单击展开扇面==>长按屏幕缩放==>旋转场景【扇面相关操作在这个脚本中进行】
//双击收起扇面(回到场景原来的位置)==》回到BambooForest界面
//添加双击退出按钮
public class TapShanGu : MonoBehaviour
{

    public AudioClip openSound;//扇骨展开声
    public AudioClip foldSound;//扇骨收起声
    public AudioClip enterSound;//进入声
    public AudioClip exitSound;//退出声

    public GameObject[] bambooForest;//竹林
    public GameObject backToMenu;//竹林上的返回按钮

    public float shanGuPosY;//扇骨上移的高度
    public float shanGuScale;//扇骨放大后的大小

    public GameObject Blurgroud;//遮罩
    public GameObject backButton;//返回按钮
    public GameObject pageText;//背景上的文字

    private bool _isChange = false;
    public bool isChange
    {
        get
        {
            return _isChange;
        }
    }

    private bool _isUnfold = false;
    public bool isUnfold
    {
        get
        {
            return _isUnfold;
        }
    }

    /// <summary>
    /// Counts taps toward a double tap: 0 means none, 1 means one tap ended at orignalTime, and 2
    /// means a double tap was detected.
    /// </summary>
    private int clickNum = 0;//单击空间
    private float totalTime;
    private float orignalTime;
    private float touchTime;
    private bool isUnfoldAnimating = false;
    private bool isFoldAniamtion = false;
    private bool isReturnAnimation = false;
    private bool returnEnable = false;//用于控制整个产品功能的开启关闭，当产品出于变化状态时，不允许单击，或点击返回等按钮
    private Vector3 orignalPostion;//扇骨的原始位置  
    private Vector3 orignalParentPos;//扇骨组原始位置
    private Vector3 orignalCameraPos;//摄像机原始位置
    private float firstAngle;//控制扇骨组展开角度的第一个参数
    private float firstGap;
    private float secondAngle;//控制扇骨组展开角度的第二个参数
    private float SecondGap;
    private float minDistance;//控制扇骨组展开后，每个扇骨的间隔距离以及偏移距离
    private float gapDistance;
    private float touchStartX = 0;
    /// <summary>
    /// Cycles 0→1→2→3→1 as folds complete. State 0 is used only for the first unfold after
    /// entering, and a return restores it.
    /// </summary>
    private int shanguUnfoldState = 0;//扇骨组展开状态
    private int unfoldStateNum;//扇骨展开有几种状态

    public bool tapShanGuEnable;


    void Start()
    {
        SetOrignalData();
    }
    //该函数用于设置初始数据
    private void SetOrignalData()
    {

        orignalPostion = transform.localPosition;
        orignalParentPos = transform.parent.position;
        firstAngle = 23.75f;
        firstGap = 2.5f;
        secondAngle = 19;
        SecondGap = 2f;
        minDistance = -3.8f;
        gapDistance = 0.4f;
        shanguUnfoldState = 0;
        unfoldStateNum = 4;
        tapShanGuEnable = true;
    }

    void Update()
    {

        //单机展开扇面
        if (EasyTouch.current.type == EasyTouch.EvtType.On_SimpleTap && EasyTouch.current.pickedObject == gameObject)
        {

            // Single taps are acted on only while tapShanGuEnable is set, which SetOrignalData
            // turns on.
            if (tapShanGuEnable)
            {
                tapShanGu();
            }
        }

        //双击收起扇面
        if (Input.touchCount == 1)
        {
            Touch touch = Input.GetTouch(0);

            if (touch.phase == TouchPhase.Began)
            {
                touchStartX = Input.GetTouch(0).position.x;

                // This is the same as either flag being set. When the next touch begins, a pending
                // first tap older than 0.3s is discarded.
                if (_isUnfold || (_isChange && !_isUnfold))
                {
                    if (Time.time - orignalTime > 0.3f && clickNum == 1)
                    {
                        clickNum = 0;
                    }

                }

            }

            if (touch.phase == TouchPhase.Ended)
            {
                // Only touches that end at exactly their starting x count as taps, so any
                // horizontal drag is ignored. Example: a tap ending at t=1.0 sets clickNum to 1,
                // and a second tap ending at t=1.25 is within 0.3s and sets it to 2.
                if (Input.GetTouch(0).position.x == touchStartX)
                {
                    if (_isUnfold || (_isChange && !_isUnfold))
                    {
                        if (clickNum == 0)
                        {
                            orignalTime = Time.time;
                            clickNum = 1;
                        }
                        else if (clickNum == 1 && Time.time - orignalTime <= 0.3f)
                        {
                            clickNum = 2;
                        }
                    }

                    // A double tap while spread starts a fold. isFoldAniamtion stays set until the
                    // next unfold finishes, so further double taps cannot restart the fold
                    // meanwhile.
                    if (_isUnfold && clickNum == 2)
                    {
                        clickNum = 0;

                        if (!isFoldAniamtion)
                        {

                            isFoldAniamtion = true;
                            foldAnimation();

                        }

                    }

                    // A double tap while entered but folded starts an unfold, subject to the
                    // guards in doubleTapShanGu.
                    if (_isChange && !_isUnfold && clickNum == 2)
                    {
                        clickNum = 0;
                        doubleTapShanGu();
                    }
                }
            }
        }


    }

    //单机展开扇面
    private void tapShanGu()
    {

        // Enters only when not already entered and no return animation is playing. The camera's
        // PageScrollCamera stays disabled until the return finishes.
        if (!_isChange && !isReturnAnimation)
        {
            //播放进入声音
            BGMController.PlaySoundEffect(enterSound);

            //把返回按钮设为不可用
            backToMenu.SetActive(false);

            //把摄像机的滑动关闭
            Camera.main.GetComponent<PageScrollCamera>().enabled = false;

            //记录摄像机的原始位置
            orignalCameraPos = Camera.main.GetComponent<Transform>().position;

            OnTapShanGu();

        }

    }

    private void OnTapShanGu()
    {
        // Blocks the back button until the entry sequence completes and OnTapShanGuCallBack turns
        // it back on.
        returnEnable = false;

        //隐藏竹林
        HideBambooForest();

        //隐藏页面文字，显示返回按钮
        pageText.GetComponent<CanvasGroup>().DOFade(0, 0.4f);
        backButton.GetComponent<CanvasGroup>().DOFade(1, 0.4f);

        backButton.SetActive(true);

        // The listener is added on every entry and removed in ReturnToOrignalSence, so it is
        // registered once per visit.
        backButton.GetComponent<Button>().onClick.AddListener(ReturnToOrignalSence);
        Sequence sequence = DOTween.Sequence();
        sequence.Append(Blurgroud.GetComponent<SpriteRenderer>().material.DOFade(1, 0.4f));
        sequence.Join(transform.DOLocalMove(new Vector3(0, shanGuPosY, 0), 0.4f));
        sequence.Join(transform.DOScale(shanGuScale, 0.4f));
        sequence.OnComplete(OnTapShanGuCallBack);
    }

    //展开动画执行开后的回掉，在此函数中完成产品状态的切换
    private void OnTapShanGuCallBack()
    {
        returnEnable = true;
        _isChange = true;
    }

    //点击返回按钮返回设置在点击按钮上
    public void ReturnToOrignalSence()
    {

        // Ignored while returnEnable is false, that is, until the entry chain or an unfold chain
        // has finished.
        if (!returnEnable) return;//如果该条件为真，则表示产品正在切换，或者产品正处于某一状态

        _isChange = false;

        isReturnAnimation = true;

        backButton.GetComponent<Button>().onClick.RemoveListener(ReturnToOrignalSence);
        backButton.SetActive(false);
        // Stops tweens with the id "rotate" so they do not fight the return motion.
        DOTween.Kill("rotate");

        // When spread, the fold starts first and the return motion follows 0.7s later through a
        // coroutine. ReturnToOrignalSenceCallBack later stops that coroutine along with any others
        // on this component.
        if (_isUnfold)
        {
            foldAnimation();
            StartCoroutine(DelayToInvoke.DelayToInvokeDo(() =>//DelayToInvoke
            {
                animationForReturn(orignalCameraPos);
            }, 0.7f));
        }
        else
        {

            animationForReturn(orignalCameraPos);
        }

    }

    //返回动画
    private void animationForReturn(Vector3 cameraPos)
    {

        BGMController.PlaySoundEffect(exitSound);

        backButton.GetComponent<CanvasGroup>().DOFade(0, 0.7f);
        Sequence sequence = DOTween.Sequence();
        sequence.Append(transform.DOLocalMove(orignalPostion, 0.7f));
        sequence.Join(Blurgroud.GetComponent<SpriteRenderer>().material.DOFade(0, 0.7f));
        sequence.Join(transform.DOScale(1, 0.7f));

        sequence.OnComplete(ReturnToOrignalSenceCallBack);

        // DontRequireReceiver lets this pass without error when no component on this object has
        // resetShanGuStatus.
        gameObject.SendMessage("resetShanGuStatus", SendMessageOptions.DontRequireReceiver);

    }

    //执行回来动画执行玩的回掉，在这个函数中完成各种状态的切换
    private void ReturnToOrignalSenceCallBack()
    {
        // Restores the entry state: bamboo and page text come back, the scroll camera and menu
        // button are turned on, and the unfold cycle returns to state 0 with the default angles.
        StopAllCoroutines();
        isReturnAnimation = false;
        ShowBambooForest();

        Camera.main.GetComponent<PageScrollCamera>().enabled = true;

        pageText.GetComponent<CanvasGroup>().DOFade(1, 0.4f);

        backToMenu.SetActive(true);

        shanguUnfoldState = 0;
        SetShanGuUnfoldAngles(23.75f, 2.5f, 19f, 2f);

    }

    //双击收起扇面
    private void doubleTapShanGu()
    {

        // isUnfoldAnimating blocks another unfold until foldAnimationOver clears it, so a full
        // unfold and fold round must finish first.
        if (_isChange && !_isUnfold && !isUnfoldAnimating && !isReturnAnimation)
        {
            returnEnable = false;

            isUnfoldAnimating = true;

            SetShanGuUnfoldInfo();

        }
    }

    /// <summary>
    /// 展开动画
    /// </summary>
    private void unfoldAnimation()
    {

        BGMController.PlaySoundEffect(openSound);

        Sequence sequenceTween = DOTween.Sequence();
        for (int i = 0; i < transform.childCount; i++)
        {

            Transform shanguTransform = transform.GetChild(i);

            // Child i turns to firstAngle - firstGap*i over 0.3s, then unfoldAnimationCallback
            // turns it to secondAngle - SecondGap*i over 0.2s. With the defaults, child 2 goes to
            // 18.75 and then 15; in states 1–3 it goes to 75 and then 71.25.
            sequenceTween.Join(shanguTransform.DOLocalRotate(new Vector3(shanguTransform.localRotation.x, shanguTransform.localRotation.y, firstAngle - firstGap * i), 0.3f).SetEase(Ease.InQuad));

        }
        sequenceTween.AppendCallback(unfoldAnimationCallback);

        // At the same time, each child moves along local z to minDistance + i*gapDistance, with
        // the last child 0.6 further. Child 2 goes to -3.8 + 0.8 = -3.0.
        Sequence sequenceTween1 = DOTween.Sequence();

        for (int i = 0; i < transform.childCount; i++)
        {

            Transform shanguTransform = transform.GetChild(i);

            //当index为8时Z轴值稍大
            if (i == transform.childCount - 1)
            {

                sequenceTween1.Join(shanguTransform.DOLocalMoveZ(minDistance + i * gapDistance + 0.6f, 0.2f));
            }
            else
            {

                sequenceTween1.Join(shanguTransform.DOLocalMoveZ(minDistance + i * gapDistance, 0.2f));
            }

        }

    }

    private void unfoldAnimationCallback()
    {

        Sequence sequenceTween = DOTween.Sequence();
        for (int i = 0; i < transform.childCount; i++)
        {

            Transform shanguTransform = transform.GetChild(i);

            sequenceTween.Join(shanguTransform.DOLocalRotate(new Vector3(shanguTransform.localRotation.x, shanguTransform.localRotation.y, secondAngle - SecondGap * i), 0.2f).SetEase(Ease.InQuad));

        }
        sequenceTween.AppendCallback(unfoldAnimaitonOver);

    }

    private void unfoldAnimaitonOver()
    {

        print("unfoldAnimaitonOver");

        // Completing an unfold clears the fold guard, marks the fan as spread and turns the back
        // button on again.
        isFoldAniamtion = false;

        _isUnfold = true;

        returnEnable = true;

    }

    /// <summary>
    /// 收起动画
    /// </summary>
    private void foldAnimation()
    {

        BGMController.PlaySoundEffect(foldSound);
        // RotateShanGu stays disabled for the whole fold and is turned on again in
        // foldAnimationOver.
        gameObject.GetComponent<RotateShanGu>().enabled = false;

        // Over 1s the parent returns to its recorded position and a y rotation of -20 while the
        // children close.
        transform.parent.DORotate(new Vector3(0, -20, 0), 1f);
        transform.parent.DOMove(orignalParentPos, 1f);

        Sequence sequenceTween = DOTween.Sequence();
        for (int i = 0; i < transform.childCount; i++)
        {

            Transform shanguTransform = transform.GetChild(i);

            // Children first return over 0.2s to the spread angles of the current state, then
            // foldAnimationCallback turns them to 0 over 0.3s. In parallel, their local z goes to
            // 0 over 0.4s.
            sequenceTween.Join(shanguTransform.DOLocalRotate(new Vector3(shanguTransform.localRotation.x, shanguTransform.localRotation.y, firstAngle - firstGap * i), 0.2f).SetEase(Ease.InQuad));

        }
        sequenceTween.AppendCallback(foldAnimationCallback);

        Sequence sequenceTween1 = DOTween.Sequence();

        for (int i = 0; i < transform.childCount; i++)
        {

            Transform shanguTransform = transform.GetChild(i);

            sequenceTween1.Join(shanguTransform.DOLocalMoveZ(0, 0.4f));
        }

    }

    private void foldAnimationCallback()
    {

        Sequence sequenceTween = DOTween.Sequence();
        for (int i = 0; i < transform.childCount; i++)
        {

            Transform shanguTransform = transform.GetChild(i);

            sequenceTween.Join(shanguTransform.DOLocalRotate(new Vector3(shanguTransform.localRotation.x, shanguTransform.localRotation.y, 0), 0.3f).SetEase(Ease.InQuad));

        }
        sequenceTween.AppendCallback(foldAnimationOver);

    }

    private void foldAnimationOver()
    {

        isUnfoldAnimating = false;

        _isUnfold = false;

        gameObject.GetComponent<RotateShanGu>().enabled = true;
        transform.GetComponent<RotateShanGu>().ratio = 0.05f;

        // With unfoldStateNum 4 the state goes 0→1→2→3 and then from 3 back to 1, so the state 0
        // pose does not come back until a return resets it.
        if (shanguUnfoldState < unfoldStateNum - 1)
        {
            shanguUnfoldState += 1;
        }
        else if (shanguUnfoldState == unfoldStateNum - 1)
        {
            shanguUnfoldState = 1;
        }

    }

    void HideBambooForest()
    {

        for (int i = 0; i < bambooForest.Length; i++)
        {
            // Sets the whole color to transparent white, replacing any tint the sprites had.
            bambooForest[i].GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
        }

    }

    void ShowBambooForest()
    {

        for (int i = 0; i < bambooForest.Length; i++)
        {
            bambooForest[i].GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);
        }
    }

    private void SetShanGuUnfoldInfo()
    {

        switch (shanguUnfoldState)
        {

            // Case 0 turns the parent first and unfolds only after that 0.5s rotation. Cases 1–3
            // move and rotate the parent over 1s while the unfold runs alongside.
            case 0:

                //设置初始状态
                transform.parent.DORotate(new Vector3(0, 20, 0), 0.5f).OnComplete(unfoldAnimation);
                
                break;

            case 1:

                //设置第一种状态（初始状态）
                SetShanGuUnfoldAngles(95, 10, 90.25f, 9.5f);
                transform.parent.DOMove(new Vector3(orignalParentPos.x, 1, -3), 1f);
                transform.parent.DORotate(new Vector3(45, 90, 60), 1f);

                unfoldAnimation();

                break;

            case 2:
                //设置第二种状态
                SetShanGuUnfoldAngles(95, 10, 90.25f, 9.5f);
                transform.parent.DOMove(new Vector3(orignalParentPos.x - 1, 1, -4), 1f);
                transform.parent.DORotate(new Vector3(120, 90, 120), 1f);

                unfoldAnimation();

                break;

            case 3:

                //第三种状态
                SetShanGuUnfoldAngles(95, 10, 90.25f, 9.5f);
                transform.parent.DOMove(new Vector3(orignalParentPos.x + 2, 0, -5), 1f);
                transform.parent.DORotate(new Vector3(250, 100, 130), 1f);

                unfoldAnimation();

                break;

            default:
                break;
        }

        // Gesture settings follow the state being shown now, before foldAnimationOver advances it.
        // foldAnimationOver also resets the rotate ratio to 0.05 after every fold.
        if (shanguUnfoldState > 0)
        {
            transform.GetComponent<RotateShanGu>().ratio = 0.01f;
            transform.GetComponent<SJ_PinchShanGu>().divisor_Y = 900;
            transform.GetComponent<SJ_PinchShanGu>().divisor_Z = 700;
        }
        else
        {
            transform.GetComponent<RotateShanGu>().ratio = 0.05f;
            transform.GetComponent<SJ_PinchShanGu>().divisor_Y = 500;
            transform.GetComponent<SJ_PinchShanGu>().divisor_Z = 200;
        }

    }

    /// <summary>
    /// Only stores the values. They take effect the next time unfoldAnimation or foldAnimation
    /// builds its tweens.
    /// </summary>
    private void SetShanGuUnfoldAngles(float _firstAngle, float _firstGap, float _secondAngle, float _secondGap)
    {

        firstAngle = _firstAngle;
        firstGap = _firstGap;
        secondAngle = _secondAngle;
        SecondGap = _secondGap;
    }

}
