/*
 * Drives a fan-shaped color display from two inputs: the camera x position passed to
 * ShanMianRotate, and page changes reported through PageWillGone and then PageWillCome.
 * ShanMianRotate maps camX across three touching bands to a rotation of the parent, a slide of the
 * page and turns of the inner fans. Going from page 10 to 11 plays the disperse tweens, and going
 * from 11 to 10 plays the together tweens. isAnimating and the two DOTween ids let a reversal kill
 * the running direction, while a repeat in the same direction is ignored until the running one
 * finishes.
 */
using UnityEngine;
using DG.Tweening;

//关于色彩的扇面动画
//V1.改变扇面动画 通过slider组件改变值
//V2.改变扇面动画 通过监听camera坐标改变值

//V3.取消slider组件的影响 SliderDataFeedback中 isController改为false
//  加入sj_disperse和sj_together的动画效果
//  color_sm_show的作用
public class ColorShanMianEvent : MonoBehaviour
{

    public SMTextEffectManage textEffect;//字符是否下落效果

    //规定东西移动距离为区域宽度8 
    //取scroll view 1/4 ~3/4之间为需反馈区域 共四个区域 3个反馈区域
    #region 反馈区域
    //screenWidth = cubeWidth
    //移动scrollView距离 = 反馈区域宽度(9-12) * screenWidth
    private float screenWidth = 640 / 80;

    /// <summary>
    /// Each band holds (start, end) in camera x. The bands are filled in Start, so ShanMianRotate
    /// relies on Start having run. screenWidth is 640 / 80, an integer division that gives exactly
    /// 8.
    /// </summary>
    private Vector2 area1;
    private Vector2 area2;
    private Vector2 area3;
    #endregion

    //记录切换页码  10-11 display 11-10 退出 
    int oldPage;
    int newPage;

    Transform pageTR;
    Transform heiShanMian;
    Transform lanShanMian;
    Transform hongShanMian;

    /// <summary>
    /// Caches the hierarchy by position. The grandparent is the page, and the first grandchild of
    /// this object holds the black, blue and red fans as children 0, 1 and 2, so reordering those
    /// children breaks these lookups. With width 8 the bands are 72–80, 80–88 and 88–96.
    /// </summary>
    void Start()
    {
        pageTR = transform.parent.parent;
        Transform landMark = transform.GetChild(0).GetChild(0);
        heiShanMian = landMark.GetChild(0);
        lanShanMian = landMark.GetChild(1);
        hongShanMian = landMark.GetChild(2);

        area1 = new Vector2(screenWidth * 9, screenWidth * 10);
        area2 = new Vector2(screenWidth * 10, screenWidth * 11);
        area3 = new Vector2(screenWidth * 11, screenWidth * 12);

    }

    void Update()
    {

    }

    /// <summary>
    /// 扇面动画函数
    /// </summary>
    /// <param name="camX"> 视野摄像机的坐标 camera position</param>
    public void ShanMianRotate(float camX)
    {

        #region 3个判断分别是扇面的反馈区域

        #region tag1
        // Bands share their edges, so camX 80 or 88 runs two branches, each at its own end (ratio
        // 1 in one, 0 in the next). Example: camX 76 gives ratio 0.5 and a parent z rotation of
        // 40, which falls to 0 at 80.
        if (camX >= area1.x && camX <= area1.y)
        {

            //比例
            float ratio = (camX - area1.x) / (area1.y - area1.x);

            Quaternion tarquat1 = Quaternion.Euler(new Vector3(0, 0, 80 * (1 - ratio)));

            //两个物体对齐，扇面rotate为80
            transform.parent.rotation = tarquat1;
        }
        #endregion

        #region tag2
        if (camX >= area2.x && camX <= area2.y)
        {

            //比例
            float ratio = (camX - area2.x) / (area2.y - area2.x);

            // Slides the page from x 0 to x 8 as camX goes from 80 to 88; y and z are forced to 0.
            float tarNum2 = screenWidth * ratio;

            //视野page相比，向左移动screenwidth
            pageTR.position = new Vector3(tarNum2, 0, 0);
        }
        #endregion

        #region tag3
        if (camX >= area3.x && camX <= area3.y)
        {

            //比例
            float ratio = (camX - area3.x) / (area3.y - area3.x);

            // Example: camX 92 gives ratio 0.5, so the first child turns to z -45, the blue fan's
            // child to y 25 and the black fan's child to y 55.
            Quaternion tarquat3 = Quaternion.Euler(new Vector3(0, 0
               , -90 * ratio));

            //两个物体对齐，扇面rotate为80
            transform.GetChild(0).localRotation = tarquat3;

            Quaternion rotateLanShanMian = Quaternion.Euler(new Vector3(0
               , 50 * ratio, 0));
            lanShanMian.GetChild(0).localRotation = rotateLanShanMian;

            Quaternion rotateHeiShanMian = Quaternion.Euler(new Vector3(0
               , 110 * ratio, 0));
            heiShanMian.GetChild(0).localRotation = rotateHeiShanMian;

        }
        #endregion

        #endregion


    }

    /// <summary>
    /// PageShanGuScrollController
    /// </summary>
    /// <param name="oldIndex">old page tag</param>
    public void PageWillGone(int oldIndex)
    {
        // Only recorded here. PageWillCome compares it with the incoming index, so this call must
        // come first for the same page change.
        oldPage = oldIndex;
    }
    public void PageWillCome(int newIndx)
    {
        newPage = newIndx;

        //add a simple animation
        if (oldPage == 10 && newIndx == 11)
        {
            // A still-running opposite animation is killed where it stands, without completing,
            // and the new one starts from the current pose. With nothing running, a new one starts
            // only when isAnimating is false, so repeat calls in the same direction are ignored.
            if (DOTween.IsTweening(togetherTag))
            {
                DOTween.Kill(togetherTag, false);
                isAnimating = true;
                ShanMianDisperse();
            }
            else if (!isAnimating)
            {
                isAnimating = true;
                ShanMianDisperse();
            }
        }
        if (oldPage == 11 && newIndx == 10)
        {
            if (DOTween.IsTweening(disperseTag))
            {
                DOTween.Kill(disperseTag, false);
                isAnimating = true;
                ShanMianTogether();
            }
            else if (!isAnimating)
            {
                isAnimating = true;
                ShanMianTogether();
            }
        }
    }


    #region together and disperse aniamtion
    /// <summary>
    /// 扇面散开动画 1s
    /// </summary>
    string disperseTag = "sj_disperse";
    private void ShanMianDisperse()
    {
        // Three sequences share the disperse id, so one Kill stops them all. The body tweens run
        // for 1s straight away, while both fan sequences wait 0.5s and end at about 1.5s.
        Sequence seqDisperse = DOTween.Sequence();
        seqDisperse.SetId(disperseTag);

        seqDisperse.Append(transform.DOLocalMove(Vector3.down * 12, 1f));
        seqDisperse.Join(transform.DOLocalRotate(new Vector3(0, 15, -80.5f), 1f));
        seqDisperse.Join(transform.DOScale(1, 1f));

        Sequence seqChangeMian = DOTween.Sequence();
        seqChangeMian.SetId(disperseTag);
        seqChangeMian.SetEase(Ease.OutCubic);
        seqChangeMian.SetDelay(0.5f);
        seqChangeMian.Append(lanShanMian.DOLocalMove(new Vector3(0.15f, -0.5f, 0), 1f));
        seqChangeMian.Join(lanShanMian.DOLocalRotate(Vector3.up * 60, 1f));

        Sequence seqChangeMian1 = DOTween.Sequence();
        seqChangeMian1.SetId(disperseTag);
        seqChangeMian1.SetEase(Ease.OutCubic);
        seqChangeMian1.SetDelay(0.5f);
        seqChangeMian1.Append(hongShanMian.DOLocalMove(new Vector3(0.3f, -0.8f, 0), 1f));
        seqChangeMian1.Join(hongShanMian.DOLocalRotate(Vector3.up * 110, 1f));

        textShowDelayTime = 0.8f;
        // A helper tween counts textShowDelayTime down from 0.8 to 0 over 0.8s inside the delayed
        // sequence, so TextShow fires about 1.3s after dispersing starts.
        seqChangeMian1.Join(DOTween.To(() => textShowDelayTime, x => textShowDelayTime = x, 0f, textShowDelayTime).OnComplete(TextShow));

        // isAnimating is cleared when the red fan sequence finishes, not when the body sequence
        // does.
        seqChangeMian1.OnComplete(SMDisperseCallback);
    }

    //make the page anaimtion can show text

    float textShowDelayTime = 0.8f;

    private void TextShow()
    {
        // Restores 0.8 so the next disperse counts down the full delay again.
        textShowDelayTime = 0.8f;
        textEffect.ColorSMShow();
    }

    /// <summary>
    /// 扇面散开动画结束响应函数
    /// </summary>
    void SMDisperseCallback()
    {
        isAnimating = false;
    }

    /// <summary>
    /// 扇面合并动画 0.5s
    /// </summary>
    string togetherTag = "sj_together";

    bool isAnimating;
    /// <summary>
    /// The fan sequences take 0.5s and the body takes 1s. Only the body sequence's completion
    /// closes the text and clears isAnimating.
    /// </summary>
    private void ShanMianTogether()
    {
        Sequence seqRightLand = DOTween.Sequence();
        seqRightLand.SetId(togetherTag);
        seqRightLand.SetEase(Ease.InOutQuad);

        seqRightLand.Append(hongShanMian.DOLocalMove(Vector3.down * 0.1f, 0.5f));
        seqRightLand.Join(hongShanMian.DOLocalRotate(Vector3.zero, 0.5f));

        Sequence seqChange = DOTween.Sequence();
        seqChange.SetId(togetherTag);
        seqChange.SetEase(Ease.InOutQuad);

        seqChange.Append(lanShanMian.DOLocalMove(Vector3.zero, 0.5f));
        seqChange.Join(lanShanMian.DOLocalRotate(Vector3.zero, 0.5f));

        Sequence seqLeftLand = DOTween.Sequence();
        seqLeftLand.SetId(togetherTag);
        seqLeftLand.SetEase(Ease.InOutQuad);

        seqLeftLand.Append(transform.DOLocalMove(Vector3.zero, 1f));
        seqLeftLand.Join(transform.DOLocalRotate(Vector3.zero, 1));
        seqLeftLand.Join(transform.DOScale(2.6f, 1));

        seqLeftLand.OnComplete(SMTogetherCallback);
    }

    /// <summary>
    /// 扇面合并动画结束响应函数
    /// </summary>
    void SMTogetherCallback()
    {

        textEffect.ColorSMClose();

        isAnimating = false;
    }
    #endregion


}
