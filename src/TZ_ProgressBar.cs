/*
 * A single scene-wide progress bar that fades in and out, fills an image and follows a screen
 * position. Awake registers the instance. Start hides the bar and computes the target-to-screen
 * scale ratios that setPosition relies on, so setPosition must not run before Start.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TZ_ProgressBar : MonoBehaviour {

    float halfScreenWidth;
    float halfScreenHeight;
    public Image pImage;
    private RectTransform rectTransfrom;

    static TZ_ProgressBar _instance;
    public static TZ_ProgressBar Instance
    {
        get
        {
            return _instance;
        }
    }

    float r_w = 1.0f;
    float r_h = 1.0f;
    public float time = 0.5f;
    void Awake()
    {
        _instance = this;
    }
    // Use this for initialization
    void Start () {
        GetComponent<CanvasGroup>().alpha = 0;
        rectTransfrom = GetComponent<RectTransform>();
        halfScreenWidth = Global.TargetScreenWidth / 2;
        halfScreenHeight = Global.TargetScreenHeight / 2;

        r_w = Global.TargetScreenWidth / Screen.width;
        r_h = Global.TargetScreenHeight / Screen.height;
        print("w = "+Screen.width);
    }

    public void show(bool bshow, float delay = 0.0f)
    {
        // Kills any running fade so a show and a hide never fight. A hide resets fillAmount to 0
        // only when its fade completes.
        DOTween.Kill("show");
        CanvasGroup cg = GetComponent<CanvasGroup>();
        if (bshow)
        {
            if (delay == 0)
            {
                cg.alpha = 1;
            }
            else
            {
                cg.DOFade(1, 0.2f).SetDelay(delay).SetId("show");
            }
        }
        else
        {
            // An already hidden bar starts no fade, so its fill is left as is.
            if (cg.alpha != 0)
            {
                cg.DOFade(0, time).OnComplete(delegate () {
                    pImage.fillAmount = 0;
                }).SetId("show");
            }
        }
    }

    public void setProgressValue(float value)
    {        
        pImage.fillAmount = value;
    }

    public void setPosition(Vector2 pos)
    {
        // Screen pixels are scaled to the target resolution, then shifted to be centre-relative.
        // For example, target 1920 on a 960-wide screen gives x = 480 × 2 − 960 = 0.
        rectTransfrom.anchoredPosition = new Vector2(pos.x * r_w - halfScreenWidth, pos.y * r_h - halfScreenHeight);
    }

}
