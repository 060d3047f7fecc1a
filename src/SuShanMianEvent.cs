/*
 * Plays an opening move that brings a nested set of parts into view, then poses the parent from a
 * camera x value over four ranges. Moving between pages 1 and 2 plays a show or hide animation
 * that spreads the parts apart or gathers them back. ShanMianStartAnimaiton starts the text fade
 * and, when its sequence finishes, stores the parent position used by the second range and enables
 * the PageScrollCamera. Page callbacks have to arrive as PageWillGone and then PageWillCome,
 * because the second compares against the oldPage stored by the first. Tween IDs and isAnimating
 * let a reverse page change cut off a show or hide that is still running.
 */
using UnityEngine;
using DG.Tweening;

public class SuShanMianEvent : MonoBehaviour {


    public SMTextEffectManage           textEffect;
    public GameObject                   directLight;


    private Transform                   cheng1; 
    private Transform                   jiatiao ;
    private Transform                   xuanzhi;
    private Transform                   yanbian;
    private Transform                   cheng2;
    private Vector2                     effectArea0;
    private Vector2                     effectArea1;
    private Vector2                     effectArea2;
    private Vector2                     effectArea3;
    private Transform                   parentTR;
    private Vector3                     pos;
    private int                         oldPage;
    private int                         newPage;
    /// <summary>
    /// DOTween IDs that tag the show and hide tweens, so PageWillCome can test for them and kill
    /// them as a group.
    /// </summary>
    private string                      showTag = "sj_show";
    private string                      hideTag = "sj_hide";
    /// <summary>
    /// True while a show or hide is playing. Only the completion callbacks clear it, because a
    /// killed tween does not run its OnComplete.
    /// </summary>
    private bool                        isAnimating;
    private float                       textShowDelayTime;
    private bool                        isForward = true;
    private float                       screenWidth = 8;


	
	void Start () {
        SetOriginalData();
        // The ranges in world x are -4 to 0, 0 to 8, 8 to 16 and 16 to 20.
        effectArea0 = new Vector2(-screenWidth / 2, 0);
        effectArea1 = new Vector2(0, screenWidth);
        effectArea2 = new Vector2(screenWidth, screenWidth * 2);
        effectArea3 = new Vector2(screenWidth * 2, screenWidth * 2.5f);
	}


    private void SetOriginalData()
    {

        cheng1      = this.transform.GetChild(0);
        jiatiao     = cheng1.GetChild(0);
        xuanzhi     = jiatiao.GetChild(0);
        yanbian     = xuanzhi.GetChild(0);
        cheng2      = this.transform.GetChild(1);
        parentTR    = this.transform.parent;
    }


    void Update()
    {
       
    }


    public void ShanMianStartAnimaiton()
    {
        textEffect.StartTextEffect();

        Sequence s = DOTween.Sequence();
        s.SetDelay(0.5f);
        s.Append(parentTR.DOMoveZ(-8, 1f,false));
        s.Join(this.transform.DOLocalRotate(new Vector3(90,180,0), 1f));

        // pos is captured only once this move to z -8 has finished. Until then, the second scroll
        // range offsets from Vector3.zero.
        s.OnComplete(Callback);
    }


    private void Callback()
    {
        pos = parentTR.position;
        Camera.main.GetComponent<SJScroll.PageScrollCamera>().enabled = true;
    }


    public void ShanMianScale(float camX)
    {
        if (camX >= effectArea0.x && camX <= effectArea0.y)
        {
            // This divides camX itself by the width 4, not its offset, so xRe runs from -1 to 0
            // here. At camX -2 the parent sits at x -2 with a z rotation of -10.
            float xRe = camX / (effectArea0.y - effectArea0.x);
            parentTR.rotation = Quaternion.Euler(0, 0, 20 * xRe);

            float pX = (screenWidth / 2) * xRe;

            parentTR.position = new Vector3(pX, -4, -8);
        }

        if (camX >= effectArea1.x && camX <= effectArea1.y)
        {
            float xRe = (camX - effectArea1.x) / (effectArea1.y - effectArea1.x);

            float pX = screenWidth * xRe;
            float pY = 3.7f * xRe;
            float pZ = 6 * xRe;

            // At camX 4 (xRe 0.5), the offsets from pos are 4, 1.85 and 3.
            parentTR.position = new Vector3(pos.x + pX, pos.y + pY, pos.z + pZ);

            if (isForward)
            {
                // Skipped after a page move from 0 to 1, so the tween back to zero rotation
                // started in PageWillCome is not overwritten. A move from 1 back to 0 turns it on
                // again.
                parentTR.rotation = Quaternion.Euler(new Vector3(-50 * xRe, 0, 0));
            }
         }

        if (camX >= effectArea2.x && camX <= effectArea2.y)
        {
            float xRe = (camX - effectArea2.x) / (effectArea2.y - effectArea2.x);

            float pX = screenWidth + screenWidth * xRe;

            // y and z are fixed at -0.3 and -2 here, independent of pos and of where the previous
            // range left the parent.
            parentTR.position = new Vector3(pX, -0.3f, -2);

        }

        if (camX >= effectArea3.x && camX <= effectArea3.y)
        {
            float xRe = (camX - effectArea3.x) / (effectArea3.y - effectArea3.x);
            // Replaces the whole rotation, so at camX 18 it is y -20 with x and z at 0.
            parentTR.rotation = Quaternion.Euler(0, -40 * xRe, 0);
        }
    }


    public void pageCome(int index)
    {
        if (oldPage == 1 && index == 0)
            isForward = true;
    }


    public void PageWillGone(int oldIndex)
    {
        oldPage = oldIndex;
    }


    public void PageWillCome(int newIndx)
    {
        newPage = newIndx;

        if (oldPage == 0 && newIndx == 1)
        {
            isForward = false;
            parentTR.DORotate(new Vector3(0, 0, 00), 1f);
        }
       

        // On a move from 1 to 2, a running hide is killed and the show starts at once. Otherwise
        // the show starts only if nothing is animating, so a repeated call while showing does not
        // restart it.
        if (oldPage == 1 && newIndx == 2)
        {
            if (DOTween.IsTweening(hideTag))
            {
                DOTween.Kill(hideTag);
                isAnimating = true;
                this.ShanMianStructureShow();
            }
            else
            {
                if (!isAnimating)
                {
                    isAnimating = true;
                    this.ShanMianStructureShow();
                }
            }
        }

        if (oldPage == 2 && newIndx == 1)
        {
            // The mirror of the block above for a move from 2 to 1, where a running show gives way
            // to the hide.
            if (DOTween.IsTweening(showTag))
            {
                DOTween.Kill(showTag);
                isAnimating = true;
                this.ShanMianStructureHide();
            }
            else
            {
                if (!isAnimating)
                {
                    isAnimating = true;
                    this.ShanMianStructureHide();
                }
            }
        }

    }


    /// <summary>
    /// Dims the light, recolours jiatiao and turns this object into a tilted pose. After 0.9 s it
    /// spreads the nested parts in one 0.8 s sequence. The jiatiao colour tween has no ID, so
    /// killing by showTag leaves it running.
    /// </summary>
    private void ShanMianStructureShow()
    {
        
        directLight.GetComponent<Light>().DOIntensity(0.78f, 0.5f).SetId(showTag);

        jiatiao.GetComponent<MeshRenderer>().material.DOColor(new Color(0.72f, 0.72f, 0.72f, 1), "_Color", 0.5f);

        this.transform.DOLocalRotate(new Vector3(41,180,0), 1f).SetEase(Ease.OutCubic).SetId(showTag);

        this.transform.DOLocalMove(new Vector3(0, -4.5f, -1), 1f).SetEase(Ease.OutCubic).SetId(showTag);

        Sequence s = DOTween.Sequence();
        s.SetId(showTag);
        s.SetEase(Ease.OutCubic);
        s.SetDelay(0.9f);
        s.Append(cheng1.DOLocalMove(new Vector3(0, 1.6f, -1.5f), 0.8f));
        s.Join(cheng1.DOLocalRotate(new Vector3(7.5f, 0, 0), 0.8f));

        s.Join(jiatiao.DOLocalMove(new Vector3(0, 1, -0.5f), 0.8f));
        s.Join(jiatiao.DOLocalRotate(Vector3.zero, 0.8f));

        s.Join(xuanzhi.DOLocalMove(new Vector3(0, 0.5f, -1.5f), 0.8f));
        s.Join(xuanzhi.DOLocalRotate(new Vector3(11, 0, 0), 0.8f));

        s.Join(yanbian.DOLocalMove(new Vector3(0, 0.3f, -0.6f), 0.8f));



        // textShowDelayTime acts as a 0.5 s timer. It is tweened from 0.5 to 0 inside the delayed
        // sequence, and its OnComplete calls TextShow, so the texts start fading about 1.4 s after
        // this method is called.
        textShowDelayTime = 0.5f;

        s.Join(DOTween.To(() => { return textShowDelayTime; }, x => textShowDelayTime = x, 0, textShowDelayTime).OnComplete(TextShow));

        // A killed sequence skips this callback, which is why PageWillCome sets isAnimating itself
        // before it starts the opposite animation.
        s.OnComplete(ShowCallback); 


      
    }

   
   

    private void TextShow()
    {
        textEffect.DisassembleShow();
    }


    private void ShowCallback()
    {
        isAnimating = false;
    }


    /// <summary>
    /// Brightens the light and returns this object and every nested part to its rest pose together
    /// in 0.5 s, with no delay.
    /// </summary>
    private void ShanMianStructureHide()
    {
        directLight.GetComponent<Light>().DOIntensity(0.88f, 0.5f).SetId(hideTag);
        jiatiao.GetComponent<MeshRenderer>().material.DOColor(new Color(0.76f, 0.76f, 0.76f, 1), "_Color", 0.5f);

        Sequence s = DOTween.Sequence();
        s.SetId(hideTag);
        s.Append(this.transform.DOLocalRotate(new Vector3(90,180,0), 0.5f));

        s.Join(this.transform.DOLocalMove(Vector3.zero, 0.5f));

        s.Join(yanbian.DOLocalMove(new Vector3(0, 0.001f, 0), 0.5f));
        s.Join(xuanzhi.DOLocalMove(Vector3.zero, 0.5f));
        s.Join(xuanzhi.DOLocalRotate(Vector3.zero, 0.5f));

        s.Join(jiatiao.DOLocalMove(Vector3.zero, 0.5f));
        s.Join(jiatiao.DOLocalRotate(Vector3.zero, 0.5f));

        s.Join(cheng1.DOLocalMove(Vector3.zero, 0.5f));
        s.Join(cheng1.DOLocalRotate(Vector3.zero, 0.5f));

        s.OnComplete(HideCallback);
    }


    private void HideCallback()
    {
        // The texts hide only after the parts are back in place, and then the flag clears.
        textEffect.DisassembleHide();
        isAnimating = false;
    }


}
