/*
 * Poses this object and its first child from a camera x value passed to ShanMianRotate, over three
 * 8-unit ranges from 48 to 72. First it unrotates, then it moves, shrinks and tilts, then the
 * child turns. PageWillGone stores the page being left, and the other two page callbacks compare
 * against it, so it must be called first. On a move from page 7 to 8, isForward is cleared and
 * rotation tweens back to zero, so the middle range stops overwriting it. A later move from 8 back
 * to 7 turns the tilt back on.
 */
using UnityEngine;
using DG.Tweening;

public class SaJinShanMianEvent : MonoBehaviour {


    private Transform          parent_sajinTR;
    private Vector2            effectArea1;
    private Vector2            effectArea2;
    private Vector2            effectArea3;
    private int                oldPage;
    private bool               isForward = true;
    /// <summary>
    /// World units. The ranges are 6–7, 7–8 and 8–9 of these, that is 48–56, 56–64 and 64–72.
    /// </summary>
    private float              screenWidth = 8;



	void Start () {

        parent_sajinTR = this.transform.GetChild(0);
        effectArea1 = new Vector2(screenWidth * 6, screenWidth * 7);
        effectArea2 = new Vector2(screenWidth * 7, screenWidth * 8);
        effectArea3 = new Vector2(screenWidth * 8, screenWidth * 9);
	
	}

    void Update()
    {
       
    }




    public void ShanMianRotate(float camX)
    {
        if (camX >= effectArea1.x && camX <= effectArea1.y)
        {
            float xRe = (camX - effectArea1.x) / (effectArea1.y - effectArea1.x);
            // At camX 52, xRe is 0.5 and the z rotation is -40. It reaches 0 at camX 56.
            this.transform.rotation = Quaternion.Euler(new Vector3(0,0,-80 * (1-xRe)));
        }

        if (camX >= effectArea2.x && camX <= effectArea2.y)
        {
            float xRe = (camX - effectArea2.x) / (effectArea2.y-effectArea2.x);

            // At camX 60, xRe is 0.5, giving position (60, -6, 0) and scale 1.85.
            float pX = screenWidth * 7 + screenWidth * xRe;
            float pY = -12 + 12 * xRe;
            this.transform.position = new Vector3(pX, pY, 0);

            float scale = 2.5f - 1.3f * xRe;
            this.transform.localScale = Vector3.one * scale;
            if (isForward)
            {
                this.transform.rotation = Quaternion.Euler(new Vector3(-50 * xRe, 0, 0));
            }
        }

        if (camX >= effectArea3.x && camX <= effectArea3.y)
        {
            float xRe = (camX - effectArea3.x) / (effectArea3.y - effectArea3.x);
            // Only the child's local z turns, reaching 80 degrees at camX 72.
            parent_sajinTR.localRotation = Quaternion.Euler(new Vector3(0, 0, 80 * xRe));

        }

    }
    
   


    public void PageWillGone(int oldIndex)
    {
        oldPage = oldIndex;
    }


    public void pageCome(int index)
    {
        if (oldPage == 8 && index == 7)
            isForward = true;
    }


    public void PageWillCome(int newIndex)
    {
        if (oldPage == 7 && newIndex == 8)
        {
            isForward = false;
            this.transform.DORotate(new Vector3(0, 0, 00), 1f);
        }
    }

}
