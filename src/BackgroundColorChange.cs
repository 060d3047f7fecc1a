/*
 * Each frame, tints this object's Image or SpriteRenderer by blending adjacent colorArr entries
 * according to where the main camera's ScrollCamera x sits among the ascending breakpoints in Pos,
 * leaving the color unchanged outside that range.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class BackgroundColorChange : MonoBehaviour
{
    public float[] Pos;
    public Color[] colorArr;
    private Fan.ScrollCamera mCameraSC;
    private Image myImage;
    private SpriteRenderer bgRender;
    private int index = 0;
    private bool isSprite = false;

    void Start()
    {
        mCameraSC = Camera.main.GetComponent<Fan.ScrollCamera>();
        if(this.GetComponent<Image>() != null)
        {
            myImage = this.GetComponent<Image>();
        }
        if(this.GetComponent<SpriteRenderer>() != null)
        {
            isSprite = true;
            bgRender = this.GetComponent<SpriteRenderer>();
        }
    }

    void Update()
    {
        ColorChange();
    }

    void ColorChange()
    {
        if(mCameraSC.position.x <= Pos[Pos.Length-1] && mCameraSC.position.x >= Pos[0])
        {
            // Counts the breakpoints strictly left of the camera; e.g. Pos {0,10,20} at x=15 gives
            // index 2, blending colors 1 and 2 at t=(15-10)/(20-10)=0.5.
            for(int i = 0; i < Pos.Length; i++)
            {
                if(mCameraSC.position.x > Pos[i])
                {
                    index += 1;
                }
                else if(mCameraSC.position.x <= Pos[i])
                {
                    break;
                }
            }
            // At x equal to Pos[0] nothing is counted, so the first segment is used with t=0.
            if (index == 0)
            {
                index = 1;
            }
            if (isSprite)
            {
                bgRender.color = Color.Lerp(colorArr[index - 1], colorArr[index], (mCameraSC.position.x - Pos[index - 1]) / (Pos[index] - Pos[index - 1]));
                // index is a field, so it must return to 0 before the next frame's count.
                index = 0;
            }
            else
            {
                myImage.color = Color.Lerp(colorArr[index-1], colorArr[index], (mCameraSC.position.x - Pos[index - 1])/(Pos[index]-Pos[index-1]));
                index = 0;
            }
        }
    }
}
