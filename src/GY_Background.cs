/*
 * Controls a background made of three UI images (bg, super_bottom, super_top) and a black mask
 * image; the three are looked up by the names in Global. Each setter either applies a value at
 * once or starts a DOTween tween. Position and mask tweens carry string ids that are killed before
 * a new one starts, so a later call replaces an earlier move. Colours come as six-digit hex
 * strings without the '#'. Awake stores the component in the static Instance, so the last instance
 * to wake is the one other code reaches.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class GY_Background : MonoBehaviour {

    #region 场景bg对象
    /// <summary>
    /// These objects need an Image and a RectTransform, which the setters read from them.
    /// </summary>
    public GameObject bg;

    public GameObject super_bottom;

    public GameObject super_top;

    public Image bottom_mask; //黑色遮罩
    #endregion

    #region 黑色遮罩操作
    /// <summary>
    /// 黑色遮罩显示
    /// </summary>
    /// <param name="show">true:显示  false：不显示</param>
    /// <param name="animation">true:动画形式  false:没动画</param>
    /// <param name="time">动画时间</param>
    public void setMaskShow(bool show ,bool animation = true,float time=1 )
    {
        // Only alpha changes; the mask keeps the RGB that setMaskColor set.
        float alpha = 0;
        if(show)
        {
            alpha = 1;
        }

        if (animation)
        {
            // The fade has no id, so setMaskPos and setMaskHeight do not cancel it.
            bottom_mask.DOFade(alpha, time).SetEase(Ease.Linear);
        }
        else{
            bottom_mask.color = new Color(bottom_mask.color.r, bottom_mask.color.g, bottom_mask.color.b, alpha);
        }
    }
    /// <summary>
    /// 黑色遮罩颜色
    /// </summary>
    /// <param name="hexStr">颜色16进制（xxxxxx）</param>
    public void setMaskColor(string hexStr,bool animation = true)
    {
        if(animation)
        {
            // DOColor tweens all four channels, so the alpha also moves, to opaque for a six-digit
            // hex.
            bottom_mask.DOColor(HexColorToColor(hexStr), 1f);
        }else
        {
            bottom_mask.color = HexColorToColor(hexStr);
        }
        
    }
    /// <summary>
    /// 遮罩位置
    /// </summary>
    /// <param name="pos">目标位置</param>
    /// <param name="animation">动画</param>
    /// <param name="time">动画时间</param>
    public void setMaskPos(Vector2 pos, bool animation = true, float time = 1)
    {
        // Kills the previous mask move first, so only the latest target is followed.
        DOTween.Kill("bg_mask_move");
        RectTransform maskRectTransform = bottom_mask.gameObject.GetComponent<RectTransform>();
        if (animation)
        {
            maskRectTransform.DOAnchorPos(pos, time, false).SetId("bg_mask_move");
        }
        else
        {
            maskRectTransform.anchoredPosition = pos;
        }
    }
    /// <summary>
    /// 遮罩大小
    /// </summary>
    /// <param name="height">大小 </param>
    /// <param name="animation">动画</param>
    /// <param name="time">动画时间</param>
    public void setMaskHeight(float height, bool animation = false, float time = 1)
    {
        DOTween.Kill("bg_mask_size");
        RectTransform maskRectTransform = bottom_mask.gameObject.GetComponent<RectTransform>();
        if (animation)
        {
            // Width is always Global.TargetScreenWidth, so only the height is set by the caller;
            // the Vector3's z is dropped when it becomes the Vector2 size.
            maskRectTransform.DOSizeDelta(new Vector3(Global.TargetScreenWidth,height), time, false).SetId("bg_mask_size");
        }
        else
        {
            maskRectTransform.sizeDelta = new Vector3(Global.TargetScreenWidth, height);
        }
    }
    #endregion


    #region 背景对象操作
    /// <summary>
    /// 背景显示隐藏(对象名, 显示，有动画，动画时间)
    /// </summary>
    public void setbgHideFroName(string bgName,bool hide = true,bool animation = true)
    {
        // An unknown name yields null, which sethideForObj ignores.
        sethideForObj(getObjFroName(bgName), hide, animation);
    }
    /// <summary>
    /// 背景颜色(对象名，16进制颜色hex 格式：xxxxxx,有动画，动画时间)
    /// </summary>
    /// <param name="bgName"></param>
    /// <param name="hexStr"></param>
    public void setColorFroName(string bgName, string hexStr, bool animation)
    {
        setColorFroObjAnimation(getObjFroName(bgName), HexColorToColor(hexStr), animation);
    }

    /// <summary>
    /// 背景位置(对象名.坐标)
    /// </summary>
    /// <param name="bgName"></param>
    /// <param name="pos"></param>
    public void setPosFroObjName(string bgName,Vector2 pos, bool animation, float time = 1)
    {
        GameObject obj=getObjFroName(bgName);
        // An unknown name does nothing beyond the log in getObjFroName.
        if (obj == null)
        {
            return;
        }
        // All backgrounds share one id, so this kills a running move on any of them, not only on
        // this one.
        stopMoveAnimation();
        RectTransform objRectTransform = obj.GetComponent<RectTransform>();
        if (animation)
        {
            objRectTransform.DOAnchorPos(pos, time, false).SetId("bg_move");
        }
        else
        {
            objRectTransform.anchoredPosition = pos;
        }
    }


    //立刻停止移动动画
    private void stopMoveAnimation()
    {
        DOTween.Kill("bg_move");
    }
    /// <summary>
    /// 背景位置和大小(对象，位置和大小)
    /// </summary>
    /// <param name="bgName"></param>
    /// <param name="pos"></param>
    /// <param name="size"></param>
    public void setRectTransformObjName(string bgName, Vector2 pos, Vector2 size)
    {
        // Both steps are immediate, and the position step also kills any background move that is
        // running.
        setPosFroObjName(bgName, pos,false);
        setSizeFroObjName(bgName, size,false);
    }

    /// <summary>
    /// 背景大小(对象，大小)
    /// </summary>
    /// <param name="bgName"></param>
    /// <param name="size"></param>
    /// <param name="animation"></param>
    /// <param name="time"></param>
    public void setSizeFroObjName(string bgName, Vector2 size, bool animation, float time = 1)
    {
        GameObject obj = getObjFroName(bgName);
        if (obj == null)
        {
            return;
        }
        RectTransform objRectTransform = obj.GetComponent<RectTransform>();
        if (animation)
        {
            // Size tweens carry no id, so nothing in this class cancels them.
            objRectTransform.DOSizeDelta(size, time, false);
        }
        else
        {
            objRectTransform.sizeDelta = size;
        }
    }

    //隐藏所有背景
    public void hideAllBg()
    {
        // Sets super_bottom, super_top and the mask to alpha 0 at once; bg is left as it is.
        setbgHideFroName(Global.bottomName, true, false);
        setbgHideFroName(Global.topName, true, false);
        setMaskShow(false, false);
    }

    #endregion




    #region common function
    //通过名字取得对象
    private GameObject getObjFroName(string name)
    {
        // Names are matched exactly and case-sensitively against Global's strings; a null name
        // throws at Equals.
        if (name.Equals(Global.bgName))
        {
            return bg;
        }
        if (name.Equals(Global.bottomName))
        {
            return super_bottom;
        }
        if (name.Equals(Global.topName))
        {
            return super_top;
        }
        Debug.Log("背景对象为空");
        return null;
    }

    //背景颜色
    private void setColorFroObjAnimation(GameObject obj, Color endColor,bool animation,float time=1)
    {
        if (obj == null)
        {
            return;
        }
        Image objImage = obj.GetComponent<Image>();
        if (animation)
        {
            objImage.DOColor(endColor, time);
        }
        else
        {
            objImage.color = endColor;
        }
    }
    //隐藏背景
    private void sethideForObj(GameObject obj, bool hide, bool animation,float time=1)
    {
        if (obj == null)
        {
            return;
        }
        // Hiding and showing set alpha only, to 0 or 1, and keep the RGB.
        Image objImage = obj.GetComponent<Image>();
        if (hide)
        {
            if (animation)
            {
                objImage.DOFade(0, time);
            }
            else
            {
                objImage.color = new Color(objImage.color.r, objImage.color.g, objImage.color.b, 0);
            }
        }
        else
        {
            if (animation)
            {
                objImage.DOFade(1, time);
            }
            else
            {
                objImage.color = new Color(objImage.color.r, objImage.color.g, objImage.color.b, 1);
            }
        }
    }

    //16进制颜色转color
    private Color HexColorToColor(string str)
    {
        Color targetColor;
        // The '#' is added so that a bare hex such as ff8800 parses as an HTML colour.
        ColorUtility.TryParseHtmlString("#"+str, out targetColor);
        return targetColor;
    }
    #endregion

    private static GY_Background _instance;

    public static GY_Background Instance
    {
        get{
            return _instance;
        }
    }

    void Awake () {
        _instance = this;
	}
}
