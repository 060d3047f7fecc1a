/*
 * Drives a rasp stage. initCuo drops the rasp holder in (or snaps it into place) and plays a
 * one-off demonstration stroke, and input is blocked while it runs. A single-finger press on a
 * collider tagged Cuo shows progressBar. Vertical drags then slide cuoObj along local X between
 * minVal and maxVal, and the total distance travelled, kept in sum, fills the bar until it reaches
 * doneVal. On completion the pieces are highlighted, the menu unlocks, and 2.5 s later the level
 * status changes. toKao then moves the pieces aside and calls GY_LevelManage.kao and reset.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.EventSystems;
using NORNETO.Status;

public class GY_Cuo : MonoBehaviour
{
    public GameObject superCuoObj;
    public GameObject cuoObj;
    /// <summary>
    /// cuoObj's local X at the end of the previous Update; each frame compares it with the current
    /// X to detect motion.
    /// </summary>
    private float lastX;
    /// <summary>
    /// Total absolute X travel of the rasp since reset, in local units.
    /// </summary>
    private float sum;
    /// <summary>
    /// Travel needed to finish; the bar shows sum / doneVal.
    /// </summary>
    private float doneVal = 4;
    private float startY = 2.5F;
    private float showY = -0.135F;
    private bool done;
    /// <summary>
    /// True while the demonstration stroke runs; Update ignores touches meanwhile.
    /// </summary>
    private bool b_animation;
    public GameObject shanGu;
    /// <summary>
    /// Set only when a press begins on the Cuo collider. Moves without it still reposition the bar
    /// but never move the rasp.
    /// </summary>
    private bool btouch;


    public float maxVal;

    public float minVal;

    public TZ_ProgressBar progressBar;

    /// <summary>
    /// Sign of the last vertical drag (1, -1, or 0 after reset); the drag sound plays only when the
    /// sign changes.
    /// </summary>
    private int dragDirection;

    public ParticleSystem pariticle;

    public void initCuo(bool animation)
    {

        // Only the non-animated path reconfigures GY_Background.
        if (animation)
        {
            superCuoObj.transform.localPosition = new Vector3(superCuoObj.transform.localPosition.x, startY, superCuoObj.transform.localPosition.z);
            superCuoObj.transform.DOLocalMoveY(showY, 2).OnComplete(delegate ()
            {
                playAnimation();
                shanGu.SetActive(true);
            });
        }
        else
        {
            superCuoObj.transform.localPosition = new Vector3(superCuoObj.transform.localPosition.x, showY, superCuoObj.transform.localPosition.z);
            playAnimation();
            shanGu.SetActive(true);
            var back = GY_Background.Instance;
            back.setbgHideFroName(Global.topName, true, true);
            back.setMaskColor("7ba4ae", true);
            back.setMaskPos(new Vector2(0, 528 * Global.ratio_h), true, 1);
            back.setMaskHeight(1080 * Global.ratio_h, false, 1);
        }

        shanGu.GetComponent<GY_ReplaceObject>().showObjs1();
    }

    /// <summary>
    /// After a one-second delay the holder moves and rotates into place. Its first child then
    /// slides to maxVal and back in one yoyo pair, and only after that is input allowed again and
    /// lastX resampled.
    /// </summary>
    void playAnimation()
    {
        b_animation = true;
        float delay = 1;
        superCuoObj.transform.DOLocalMove(new Vector3(0.055F, showY, -1.242F), 1).SetDelay(delay);
        superCuoObj.transform.DOLocalRotate(new Vector3(-3.15F, 172.94F, -135.35F), 1).SetDelay(delay).OnComplete(delegate(){
            superCuoObj.transform.GetChild(0).DOLocalMoveX(maxVal, 1).SetLoops(2, LoopType.Yoyo).SetEase(Ease.InOutQuad).OnComplete(delegate ()
            {
                b_animation = false;
                lastX = cuoObj.transform.localPosition.x;
            });
        });
    }

    void Update()
    {
        if (Input.touchCount == 1 && !b_animation && !done)
        {
            Touch touch = Input.GetTouch(0);
            if (touch.phase == TouchPhase.Began)
            {
                if (EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId))
                {
                    Debug.Log("Touched the UI");
                    return;
                }
                Ray ray = Camera.main.ScreenPointToRay(Input.GetTouch(0).position);
                RaycastHit hit;

                if (Physics.Raycast(ray, out hit))
                {
                    if (hit.collider.tag.Equals("Cuo"))
                    {
                        btouch = true;
                        progressBar.show(true, 0);
                        progressBar.setPosition(new Vector2(Input.GetTouch(0).position.x, Input.GetTouch(0).position.y));
                        return;
                    }
                }
            }
            else if (touch.phase == TouchPhase.Moved)
            {
                progressBar.setPosition(new Vector2(Input.GetTouch(0).position.x, Input.GetTouch(0).position.y));
                if (btouch)
                {
                    // Upward finger motion gives a positive delta, which moves the rasp toward
                    // minVal. Example: a 150-pixel move in one frame gives 1.5, while 300 pixels
                    // gives 3, which is clamped to 2 below.
                    float delta = Input.GetTouch(0).deltaPosition.y * 0.01f;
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

                    // Travel per frame is delta × deltaTime × 1.2, so at 60 fps a clamped delta of
                    // 2 moves 0.04 units before the [minVal, maxVal] clamp.
                    float x = cuoObj.transform.localPosition.x - delta * Time.deltaTime * 1.2F;
                    if (x > maxVal)
                    {
                        x = maxVal;
                    }
                    else if (x < minVal)
                    {
                        x = minVal;
                    }
                    cuoObj.transform.localPosition = new Vector3(x, cuoObj.transform.localPosition.y, cuoObj.transform.localPosition.z);
                }
                // The check happens before this frame's travel is added, so completion registers
                // on the first moving frame after sum has reached doneVal.
                if (lastX != cuoObj.transform.localPosition.x)
                {
                    progressBar.setProgressValue(sum / doneVal);
                    if (sum >= doneVal)
                    {
                        GY_MENU.Instance.setMainPageButtonHide(true, 0);
                        GY_MENU.Instance.unlock(GY_MENU.Level_B.kao);
                        GY_ModelHighlighting.hieghtlightObj(shanGu);
                        GY_ModelHighlighting.hieghtlightObj(cuoObj);
                        shanGu.GetComponent<GY_ReplaceObject>().fadeToObjs2(1);

                        BGMController.PlaySoundEffect(GY_Sound.getAudio(GY_Sound.AudioEffect.Done));

                        done = true;

                        progressBar.show(false,0);

                        StartCoroutine(Delay.run(delegate () {
                            GY_TextManage.Instance.showNextText(9);
                            GY_LevelManage.Instance.status = (int)GYStatus.kao;
                        }, 2.5f));
                    }
                    // Adds the distance moved since the last frame, so progress follows the
                    // rasp's travel wherever it sits.
                    sum += Mathf.Abs(cuoObj.transform.localPosition.x - lastX);
                }
            }
            // A release clears btouch even when the press began off the rasp.
            if (Input.GetTouch(0).phase == TouchPhase.Ended)
            {
                btouch = false;
                progressBar.show(false, 0);
            }
        }
        // Particles emit only on frames where the rasp's X changed since the last Update, whether
        // a drag or a tween moved it.
        if (lastX == cuoObj.transform.localPosition.x)
        {
            pariticleEnabled(false);
        }
        else if (lastX != cuoObj.transform.localPosition.x)
        {
            pariticleEnabled(true);
        }

        lastX = cuoObj.transform.localPosition.x;
    }
    
    /// <summary>
    /// Writes emission only when it differs from the requested state. EmissionModule is a handle to
    /// the system, so assigning through the local copy still takes effect.
    /// </summary>
    void pariticleEnabled(bool enab)
    {
        if (enab)
        {
            if (!pariticle.emission.enabled)
            {
                ParticleSystem.EmissionModule em = pariticle.emission;
                em.enabled = true;
            }
        }
        else
        {
            if (pariticle.emission.enabled)
            {
                ParticleSystem.EmissionModule em = pariticle.emission;
                em.enabled = false;
            }
        }
    }

    /// <summary>
    /// DOMoveX works in world space, so the holder slides to world X 1 while it rotates. When the
    /// last piece finishes rotating after two seconds, GY_LevelManage.kao runs and then reset.
    /// </summary>
    public void toKao()
    {
        superCuoObj.transform.DOMoveX(1, 2);
        superCuoObj.transform.DOLocalRotate(new Vector3(0, 104.2F, -90), 2);
        GY_ReplaceObject replaceObject = shanGu.GetComponent<GY_ReplaceObject>();
        replaceObject.objs2[0].transform.DOLocalMove(new Vector3(0.5059F, -0.024F, 0.3565F), 2);
        replaceObject.objs2[0].transform.DOLocalRotate(Vector3.zero, 2);
        replaceObject.objs2[1].transform.DOLocalMove(new Vector3(0.2259F, -0.024F, 0.3565F), 2);
        replaceObject.objs2[1].transform.DOLocalRotate(new Vector3(0, 180, 0), 2).OnComplete(delegate (){
            GY_LevelManage.Instance.kao();
            reset();
        });
    }

    /// <summary>
    /// Snaps the holder, rasp and pieces back to fixed poses and clears progress. If shanGu has no
    /// GY_ReplaceObject, it returns after the first three assignments and leaves sum, done and the
    /// active state unchanged.
    /// </summary>
    public void reset()
    {
        superCuoObj.transform.localPosition = new Vector3(0.055F, showY, -1.242F);
        superCuoObj.transform.localRotation = Quaternion.Euler(0, 104.2F, -90);
        cuoObj.transform.localPosition = new Vector3(0, -0.033F, 0.079F);

        GY_ReplaceObject replaceObject = shanGu.GetComponent<GY_ReplaceObject>();
        if (replaceObject == null)
        {
            return;
        }
        replaceObject.objs2[0].transform.localPosition = new Vector3(-0.02F, 0, -0.269F);
        replaceObject.objs2[0].transform.localRotation = Quaternion.Euler(-90, 90, 0);
        replaceObject.objs2[1].transform.localPosition = new Vector3(-0.02F, 0, -0.256F);
        replaceObject.objs2[1].transform.localRotation = Quaternion.Euler(90, -90, 0);
        shanGu.SetActive(false);
        sum = 0;
        done = false;
        gameObject.SetActive(false);
        b_animation = false;
        dragDirection = 0;
        // lastX is taken after the rasp is placed, so the next Update sees no motion and keeps the
        // particles off.
        lastX = cuoObj.transform.localPosition.x;
    }
}
