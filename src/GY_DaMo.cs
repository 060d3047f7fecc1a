/*
 * Runs a drag minigame on mzcObj. Enabling plays a tween chain that moves it to minVal, then
 * maxVal, then back to 0, and b_animation blocks input until the chain ends. After that,
 * single-touch drags that begin on a collider tagged "MuZeiCao" move it vertically within [minVal,
 * maxVal]. On each frame the Y changes, sum grows by the absolute local Y, and sum / doneVal
 * drives both the progress bar and the highlight light. Once sum reaches doneVal the level is
 * unlocked and shanGu is highlighted, and 2 s later the next text and status are set. toSGu slides
 * the whole object away and then calls reset, which restores the fields and deactivates the object
 * so the next OnEnable replays the intro.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using NORNETO.Status;

public class GY_DaMo : MonoBehaviour
{
    public GameObject mzcObj;

    /// <summary>
    /// Y of mzcObj on the previous drag frame. It starts at 0, the same Y the intro ends at, so a
    /// drag that has not moved yet adds nothing.
    /// </summary>
    private float lastY;
    private float sum;
    /// <summary>
    /// Threshold for sum; progress is sum / doneVal, so a value of 1 means done.
    /// </summary>
    private float doneVal = 30;
    private bool done;

    private bool b_animation;
    private bool btouch;

    public float maxVal;
    public float minVal;

    public TZ_ProgressBar progressBar;
    public GameObject shanGu;

    public Light highlight;

    /// <summary>
    /// Sign of the last drag: 1 for a finger moving down, -1 for up, 0 before any drag. The drag
    /// sound plays only when it changes, so once per reversal.
    /// </summary>
    private int dragDirection;

    private void OnEnable()
    {
        b_animation = true;

        // The chain takes 2 + 1.5 + 1.2 = 4.7 s, and b_animation stays true until the last tween
        // completes, so Update ignores touches for that whole time.
        mzcObj.transform.DOLocalMoveY(minVal, 2).SetEase(Ease.InOutQuad).OnComplete(()=> {

            mzcObj.transform.DOLocalMoveY(maxVal, 1.5f).SetEase(Ease.InOutQuad).OnComplete(()=> {

                // These two rotations start together with the final move rather than after it, and
                // they finish 0.7 s before it.
                mzcObj.transform.DOLocalRotate(new Vector3(0, -120, 0), 0.5f);
                shanGu.transform.DOLocalRotate(new Vector3(0, -30, 0), 0.5f);

                mzcObj.transform.DOLocalMoveY(0, 1.2f).SetEase(Ease.InOutQuad).OnComplete(()=> {
                    b_animation = false;
                });
            });

        });

        // Runs immediately, alongside the intro tweens, not after them.
        GY_Background gyBG = GY_Background.Instance;
        gyBG.setbgHideFroName(Global.topName, true, true);
        gyBG.setMaskShow(false, true, 1f);
    }

    void Update()
    {
        if (Input.touchCount == 1 && !done && !b_animation)
        {
            // A finger lifted over UI still reaches the release below.
            if (EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId) && Input.GetTouch(0).phase != TouchPhase.Ended && Input.GetTouch(0).phase != TouchPhase.Canceled)
            {
                Debug.Log("Touched the UI");
                return;
            }

            // 手指开始触摸
            // 判断射线碰撞检测
            if (Input.GetTouch(0).phase == TouchPhase.Began)
            { //手指触摸
                // Only a touch that begins on the tagged collider arms the drag; a touch starting
                // elsewhere leaves btouch false for the whole gesture.
                Ray ray = Camera.main.ScreenPointToRay(Input.GetTouch(0).position);
                RaycastHit hit;

                if (Physics.Raycast(ray, out hit))
                {
                    if (hit.collider.tag.Equals("MuZeiCao"))
                    {
                        btouch = true;
                        progressBar.show(true);
                        progressBar.setPosition(new Vector2(Input.GetTouch(0).position.x, Input.GetTouch(0).position.y));
                    }
                }
            }
            else if (Input.GetTouch(0).phase == TouchPhase.Moved)
            {
                // Repositioned on every move, even when the drag is not armed.
                progressBar.setPosition(new Vector2(Input.GetTouch(0).position.x, Input.GetTouch(0).position.y));


                if (btouch)
                {
                    // Screen Y grows upward, so a finger moving down gives a positive delta. For
                    // example, deltaPosition.y = -50 px gives delta 0.45, and the subtraction
                    // below lowers mzcObj so it follows the finger.
                    float delta = -Input.GetTouch(0).deltaPosition.y * 0.009f;

                    if (delta > 0 && dragDirection != 1)
                    {
                        dragDirection = 1;
                        BGMController.PlaySoundEffect(GY_Sound.getAudio(GY_Sound.AudioEffect.Drag));
                    }
                    else if (delta < 0 && dragDirection != -1)
                    {
                        dragDirection = -1;
                        BGMController.PlaySoundEffect(GY_Sound.getAudio(GY_Sound.AudioEffect.Drag));
                    }

                    // Caps the per-frame step; the cap of 2 is reached only when the finger moves
                    // more than about 222 px in one frame.
                    if (Mathf.Abs(delta) > 2)
                    {
                        if (delta > 0)
                        {
                            delta = 2;
                        }
                        else
                        {
                            delta = -2;
                        }
                    }

                    // Example: delta 0.45 at deltaTime 0.02 moves mzcObj by 0.45 * 0.02 * 1.2 =
                    // 0.0108 units.
                    float val = mzcObj.transform.localPosition.y - delta * Time.deltaTime * 1.2f;

                    if(val > maxVal)
                    {
                        val = maxVal;
                    }
                    else if(val < minVal)
                    {
                        val = minVal;
                    }

                    mzcObj.transform.localPosition = new Vector3(mzcObj.transform.localPosition.x, val, mzcObj.transform.localPosition.z);

                    // Only frames where Y actually moved count, so while mzcObj is pinned at
                    // minVal or maxVal nothing accumulates.
                    if (lastY != mzcObj.transform.localPosition.y)
                    {
                        
                        // Computed before this frame's addition below, so the bar shows the sum up
                        // to the previous changing frame.
                        float value = sum / doneVal;
                        progressBar.setProgressValue(value);
                        // Reaches full intensity at a value of about 0.75, i.e. a sum of about
                        // 22.6 out of 30.
                        float highlightIntensity = 1.33f * value;
                        if (highlightIntensity > 1)
                        {
                            highlightIntensity = 1.0f;
                        }

                        highlight.intensity = highlightIntensity;

                        // Setting done stops Update from handling further drags, so the unlock,
                        // highlight and Done sound run once per enable.
                        if(sum >= doneVal)
                        {
                            GY_MENU.Instance.setMainPageButtonHide(true);
                            GY_MENU.Instance.unlock(GY_MENU.Level_B.xiao_shan_gu);
                            GY_ModelHighlighting.hieghtlightObj(shanGu);
                            BGMController.PlaySoundEffect(GY_Sound.getAudio(GY_Sound.AudioEffect.Done));
                            done = true;
                            progressBar.show(false);

                            StartCoroutine(Delay.run(() =>
                            {
                                GY_TextManage.Instance.showNextText(11);
                                GY_LevelManage.Instance.status = (int)GYStatus.xiaoshangu;
                            }, 2));
                        }

                        // Adds the absolute local Y, not the distance moved, so moving mzcObj
                        // while it is far from 0 fills the bar faster, and a frame at Y = 0 adds
                        // nothing.
                        sum += Mathf.Abs(mzcObj.transform.localPosition.y);
                    }

                    lastY = mzcObj.transform.localPosition.y;
                }
            }

            
            // Release keeps sum, so a later drag continues the progress rather than starting over.
            if(Input.GetTouch(0).phase == TouchPhase.Canceled || Input.GetTouch(0).phase == TouchPhase.Ended)
            {
                btouch = false;
                progressBar.show(false);
            }

        }
    }

    public void toSGu()
    {
        // Moves the world Y to -1 over 2 s; the sGu call below runs at once, not after the tween.
        transform.DOMoveY(-1, 2).OnComplete(()=> {
            reset();
        });
        GY_LevelManage.Instance.sGu();
    }

    public void reset()
    {
        shanGu.transform.localRotation = Quaternion.identity;
        // Fixed start pose, which OnEnable's tweens then run from.
        mzcObj.transform.localPosition = new Vector3(0, 0.5f, 5.233f);
        mzcObj.transform.localRotation = Quaternion.Euler(0, -90, 0);
        transform.localPosition = Vector3.zero;
        dragDirection = 0;
        btouch = false;
        sum = 0;
        lastY = 0;
        b_animation = false;
        done = false;
        // Deactivating here means the next SetActive(true) runs OnEnable and replays the intro.
        gameObject.SetActive(false);
        highlight.intensity = 0;
    }
}
