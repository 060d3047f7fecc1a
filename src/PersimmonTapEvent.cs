/*
 * Shows one of two captions when this object is tapped inside a fixed x range, and hides the
 * caption on the next touch. A tap fades in the caption and its background; ShowTextCallback then
 * arms clickBackEnable so the following touch runs Goback. The parent's
 * BroadcastMessageToAllChilds relays false to every sibling when the caption shows and true after
 * it hides, so only one object at a time can open it.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using HedgehogTeam.EasyTouch;


public class PersimmonTapEvent : MonoBehaviour {

    //定义要显示的文字
    private GameObject text;
    //获取Text物体的transform
    private Transform textRT;

    //定义要显示的文字背景框
    private GameObject textBackground;
    //定义可以使文字回去的条件
    private bool clickBackEnable;
    //定义显示的文字编号
    private int index;

    //设置当前物体可显示区域
    private Vector2 textShowArea;
    //判断能否点击柿子
    private bool tapObjectEnable = true;
    private void Start()
    {
        //获得文字
        text = GameObject.Find("PersimmonText");
        //获得文字背景框
        textBackground = GameObject.Find("TextBackground");

        textRT = text.GetComponent<RectTransform>();

        // Taps are accepted only while this object's x lies between 34 and 47 inclusive.
        textShowArea = new Vector2(34, 47);
    }
    private void Update()
    {
        //如果手指点击屏幕 并且 可以使文字回去
        if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began && clickBackEnable)
        {
            // Runs only after the fade-in has finished and armed clickBackEnable, so touches
            // during the fade-in are ignored.
            Goback();
        }

        Gesture gesture = EasyTouch.current;
        //激活柿子点击条件
        if (gesture.type == EasyTouch.EvtType.On_SimpleTap && gesture.pickedObject == gameObject && tapObjectEnable == true)
        {
            //如果柿子在该显示区域中
            if (transform.position.x >= textShowArea.x && transform.position.x <= textShowArea.y)
            {
                tapObjectEnable = false;
                ShowText();
                SendMessageUpwards("BroadcastMessageToAllChilds", false,SendMessageOptions.DontRequireReceiver);
            }
        }
    }
    private void ShowText()
    {
        //随机选出一个文字
        index = UnityEngine.Random.Range(0, 2);
        //使文字渐变显示
        textRT.GetChild(index).gameObject.GetComponent<CanvasGroup>().DOFade(1, 0.5f);

        //使文字背景框渐变显示
        textBackground.GetComponent<CanvasGroup>().DOFade(1, 0.5f).OnComplete(ShowTextCallback);
    }
    private void ShowTextCallback()
    {
        //开启文字消失条件
        clickBackEnable = true;
    }
    private void Goback()
    {
        if (clickBackEnable == true)
        {
            //关闭点击使文字消失的条件
            clickBackEnable = false;

            //使文字渐变消失
            text.transform.GetChild(index).gameObject.GetComponent<CanvasGroup>().DOFade(0, 0.5f);

            //使文字背景框渐变消失
            textBackground.GetComponent<CanvasGroup>().DOFade(0, 0.5f).OnComplete(Callback);
        }
        
    }
    private void Callback()
    {
        //开启柿子点击条件
        tapObjectEnable = true;
        // The background stops catching raycasts once it is hidden.
        textBackground.GetComponent<Image>().raycastTarget = false;
        SendMessageUpwards("BroadcastMessageToAllChilds", true, SendMessageOptions.DontRequireReceiver);
    }
    void getMessageFromParent(bool isReturn)
    {
        if (isReturn)
        {
            // True re-enables taps and false disables them, which also blocks this object's own
            // taps while another object's caption is showing.
            tapObjectEnable = true;
        }
        else
        {
            if (tapObjectEnable)
            {
                tapObjectEnable = false;
            }
        }
    }
}
