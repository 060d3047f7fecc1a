/*
 * Runs a step in which the user drags vertically to move yaGan up and down, which turns main until
 * enough rotation has built up. playAnimation instantiates the zuan prefab, lowers it and starts a
 * demo loop that is later killed through animation_id before touch input is allowed. Update maps
 * drags to yaGan height and main rotation, fills the progress bar from rotateVal, and on
 * completion unlocks zao_xing. toZaoXing then moves on, and reset destroys the instance and
 * deactivates this object.
 */
using UnityEngine;
using DG.Tweening;
using NORNETO.Status;

public class GY_Zuan : MonoBehaviour {


    private Transform superTran;
    private float yaganLastY;
    private Transform main;
    private Transform yaGan;
    /// <summary>
    /// btouch is true while a drag that began on the zuan collider is in progress, and selectable
    /// gates starting a new one.
    /// </summary>
    private bool btouch;
    private bool selectable;
    /// <summary>
    /// Sums main's rotation during the current drag so that a release can unwind it.
    /// </summary>
    private float currentRotateVal;

    public TZ_ProgressBar progressBar;
    public GY_ReplaceObject replaceObject;
    public ParticleSystem zhuxue_Particle;

    private float time = 1f;
    string animation_id = "zuan_a_id";
    int reverseVal = -1; //判断旋转方向
    float doneVal = 8000;
    float heightY = 0.11f;//下压值
    float lowY = -0.074f;//最低点
    int onceAngle = 720;

    int dragDirection = 0; //1. up -1. down 
    
    void Start () {
	}

    public void playAnimation()
    {
        createZuan();
        if (superTran == null)
        {
            return;
        }

        replaceObject.showObjs1();
        // The demo loop starts only once superTran has reached local y 0.
        superTran.DOLocalMoveY(0, 1.5f).OnComplete(() => {
            startAnimation();
        });
        StartCoroutine(Delay.run(() => {
            Camera.main.transform.DOLocalMove(new Vector3(0.05f, 0.34f, 6.8f), 3).SetEase(Ease.InOutQuart);
            GY_CameraManage.Instance.setFieldOfViewVaule(60, true, 3f, 0f);
        }, 2.5f));
        // Killing animation_id ends the demo loop. selectable then lets a touch begin a drag, and
        // yaganLastY is synced so the first frame counts no jump.
        StartCoroutine(Delay.run(() => {
            DOTween.Kill(animation_id);
            selectable = true;
            yaganLastY = yaGan.localPosition.y;

        }, 4.5f));

        GY_Background bg = GY_Background.Instance;
        bg.setbgHideFroName(Global.topName,true,true);
        bg.setMaskColor("7ba4ae" ,true);
        
        // Mask position and height are scaled by Global.ratio_h.
        bg.setMaskPos(new Vector2(0, 528 * Global.ratio_h), true);
        bg.setMaskHeight(1080 * Global.ratio_h);
        
    }

    void createZuan()
    {
        // superTran is the prefab's first child, holding main at index 0 and yaGan at index 1, and
        // its parent is this instance, which reset destroys.
        GameObject zuan = (GameObject)Instantiate(Resources.Load("GongYi/zuan"));
        zuan.transform.parent = transform;
        zuan.transform.localPosition = Vector3.zero;
        zuan.transform.localRotation = Quaternion.Euler(Vector3.zero);
        zuan.transform.localScale = Vector3.one;
        superTran = zuan.transform.GetChild(0);
        main = superTran.GetChild(0);
        yaGan = superTran.GetChild(1);

        zuan.transform.GetChild(1).localPosition = new Vector3(-0.067f, -0.361f, -8.134f);
        zuan.transform.GetChild(2).localPosition = new Vector3(-0.067f, -0.361f, -8.134f);

    }




    float rotateVal = 0;

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.S))
        {
            // The S key skips to zao_xing without finishing the drag.
            toZaoXing();
        }

        if (Input.touchCount > 0)
        {
            // Touches over UI skip the drill handling, except a release, so lifting a finger over
            // UI still clears btouch.
            if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId) && Input.GetTouch(0).phase != TouchPhase.Ended && Input.GetTouch(0).phase != TouchPhase.Canceled)
            {
                Debug.Log("Touched the UI");
                return;
            }

            // A drag begins only when the first touch starts on a collider tagged "zuan" while
            // selectable is set. The return also skips this frame's particle check and yaganLastY
            // update.
            if (selectable)
            {
                Touch touch = Input.GetTouch(0);
                if (touch.phase == TouchPhase.Began)//手指开始触摸屏幕的一瞬间
                {
                    Ray ray = Camera.main.ScreenPointToRay (Input.GetTouch(0).position);
                    RaycastHit hit  = new RaycastHit();
                    if (Physics.Raycast(ray, out hit)) {
                        if (hit.collider.tag.Equals("zuan"))
                        {
                            progressBar.show(true);
                            progressBar.setPosition(new Vector2(Input.GetTouch(0).position.x, Input.GetTouch(0).position.y));
                            btouch = true;
                            return;
                        }
                    }
                }
            }

            // Moved touches reposition the progress bar even without selectable, but they move
            // yaGan only while btouch is set.
            Touch touch1 = Input.GetTouch(0);
            if (touch1.phase == TouchPhase.Moved)//手指在屏幕上移动的时候
            {
                progressBar.setPosition(new Vector2(Input.GetTouch(0).position.x, Input.GetTouch(0).position.y));
                if (btouch)
                {
                    float val = Input.GetTouch(0).deltaPosition.y * 0.02f;
                    // The drag sound is replayed only when the drag direction changes sign, not on
                    // every frame.
                    if (val> 0 && dragDirection != 1)
                    {
                        dragDirection = 1;
                        BGMController.PlaySoundEffect(GY_Sound.getAudio(GY_Sound.AudioEffect.Drag));
                    }
                    else if (val < 0 && dragDirection != -1)
                    {
                        dragDirection = -1;
                        BGMController.PlaySoundEffect(GY_Sound.getAudio(GY_Sound.AudioEffect.Drag));
                    }
                    if (val < -0.12f)
                    {
                        val = -0.12f;
                    }
                    else if (val > 0.12f)
                    {
                        val = 0.12f;
                    }
                    // A 10-pixel upward move gives val 0.2, clamped to 0.12. At 60 fps, yaGan
                    // rises 0.12 × 0.0167 × 2 ≈ 0.004, and the result is kept between lowY -0.074
                    // and heightY 0.11.
                    float yaganVal = yaGan.localPosition.y + val * Time.deltaTime * 2;
                    if (yaganVal > heightY)
                    {
                        yaganVal = heightY;
                    }
                    else if (yaganVal < lowY)
                    {
                        yaganVal = lowY;
                    }
                    yaGan.localPosition = new Vector3(yaGan.localPosition.x, yaganVal, yaGan.localPosition.z);
                    if (yaGan.localPosition.y != yaganLastY)
                    {
                        // main's turn follows yaGan's travel: 0.004 × 3913 ≈ 15.7 degrees, with
                        // reverseVal choosing the direction.
                        float rotateOffseVal = (yaGan.localPosition.y - yaganLastY) * 3913 * reverseVal;
                        currentRotateVal += rotateOffseVal;

                        main.Rotate(new Vector3(0, rotateOffseVal, 0), Space.Self);
                        // Progress adds |Δy| × 180 / deltaTime, since the integer division -720 /
                        // 2 gives -360. The 0.004 step at 60 fps adds 43.2, so doneVal 8000 needs
                        // about 185 such frames.
                        rotateVal += Mathf.Abs((yaGan.localPosition.y - yaganLastY) * (-onceAngle / 2 / Time.deltaTime * 0.5f));

                        progressBar.setProgressValue(rotateVal / doneVal);
                        // Runs once: it clears btouch and selectable, so no later touch drives the
                        // drill again.
                        if (rotateVal > doneVal)
                        {
                            GY_MENU.Instance.setMainPageButtonHide(true);
                            GY_MENU.Instance.unlock(GY_MENU.Level_B.zao_xing);
                            BGMController.StopSoudEffect(GY_Sound.getAudio(GY_Sound.AudioEffect.Drag));
                            BGMController.PlaySoundEffect(GY_Sound.getAudio(GY_Sound.AudioEffect.Done));

                            btouch = false;
                            selectable = false;
                            progressBar.show(false);
                            GY_ModelHighlighting.hieghtlightObj(replaceObject.gameObject);
                            GY_ModelHighlighting.hieghtlightObj(superTran.gameObject);
                            StartCoroutine(Delay.run(() => {
                                GY_TextManage.Instance.showNextText(5);
                                GY_LevelManage.Instance.status = (int)GYStatus.zaoxing;
                            }, 1f));

                        }
                    }
                }
            }
            
            // Release always hides the bar. Only a drag in progress then raises yaGan to heightY
            // over time seconds, and selection is re-enabled when that tween ends.
            if (Input.GetTouch(0).phase == TouchPhase.Canceled || Input.GetTouch(0).phase == TouchPhase.Ended)//手指离开屏幕的一瞬间
            {
                
                progressBar.show(false);
                if (!btouch)
                {
                    return;
                }

                btouch = false;

                selectable = false;
                // The exact comparison works because the clamp stores lowY itself. Ending at the
                // bottom flips reverseVal and adds a full onceAngle turn in the new direction, so
                // the next drag spins the other way; otherwise the drag's own rotation is undone.
                if (yaGan.localPosition.y == lowY)
                {
                    reverseVal = -reverseVal;
                    main.DOLocalRotate(new Vector3(0, onceAngle * reverseVal , 0), time, RotateMode.LocalAxisAdd).SetId(animation_id);
                    yaGan.DOLocalMoveY(heightY, time).SetId(animation_id).OnComplete(() =>
                    {
                        currentRotateVal = 0;
                        selectable = true;
                    });
                    
                }
                else
                {
                    main.DOLocalRotate(new Vector3(0, -currentRotateVal, 0f), time, RotateMode.LocalAxisAdd).SetId(animation_id);
                    yaGan.DOLocalMoveY(heightY, time).SetId(animation_id).OnComplete(() =>
                    {
                        currentRotateVal = 0;
                        selectable = true;

                    });
                }
            }
        }

        // Emission is on only while yaGan's height differs from the last frame, so tweened returns
        // emit too.
        if (yaganLastY == yaGan.localPosition.y)
        {
            ParticleSystem.EmissionModule emission = zhuxue_Particle.emission;
            if (emission.enabled)
            {
                emission.enabled = false;
            }
        }
        else if(yaganLastY != yaGan.localPosition.y)
        {
            ParticleSystem.EmissionModule emission = zhuxue_Particle.emission;
            if (!emission.enabled)
            {
                emission.enabled = true;
            }
        }

        // Stored last so that the next frame's movement and emission checks compare against this
        // frame.
        yaganLastY = yaGan.localPosition.y;
    }

    /// <summary>
    /// Cancels a drag the same way as a release above the bottom: it unwinds this drag's rotation,
    /// raises yaGan and re-enables selection when the tween ends.
    /// </summary>
    void breakDrag()
    {
        progressBar.show(false);
        main.DOLocalRotate(new Vector3(0, -currentRotateVal, 0f), time, RotateMode.LocalAxisAdd).SetId(animation_id);
        yaGan.DOLocalMoveY(heightY, time).SetId(animation_id).OnComplete(() =>
        {
            currentRotateVal = 0;
            selectable = true;
        });
        selectable = false;
        btouch = false;
    }


    /// <summary>
    /// Fades replaceObject to its second set and moves it into place over 2 seconds, then calls
    /// reset. Camera tweens and superTran's rise to y 2 run at the same time.
    /// </summary>
    public void toZaoXing()
    {
        replaceObject.fadeToObjs2(1.0f);

        GY_LevelManage.Instance.zaoXing();
        replaceObject.transform.DOLocalMove(new Vector3(-0.1414f, -0.4415f, -0.0447f), 2f);
        replaceObject.transform.DOLocalRotate(new Vector3(-14.096f, 71.6f, -39.072f), 2).OnComplete(() =>
        {

            reset();
        });
        GY_CameraManage.Instance.setFieldOfViewVaule(13f, true, 2f, 0f);
        GY_CameraManage.Instance.setPosition(new Vector3(0,0,2), true, 2f);
        superTran.DOLocalMoveY(2, 2f);
    }

    /// <summary>
    /// Pauses or resumes every tween on animation_id, which covers the demo loop and the return
    /// tweens.
    /// </summary>
    public void stopAnimaton(bool stop)
    {
        if (stop)
        {
            DOTween.Pause(animation_id);
        }
        else
        {
            DOTween.Play(animation_id);
        }
    }

    /// <summary>
    /// Clears the drag state so that a later playAnimation starts from zero and the first push
    /// rotates with reverseVal -1. Deactivating the object stops Update.
    /// </summary>
    public void reset()
    {
        Destroy(superTran.parent.gameObject);
        currentRotateVal = 0;
        rotateVal = 0;
        selectable = false;
        reverseVal = -1;
        dragDirection = 0;
        replaceObject.transform.localPosition = new Vector3(-0.279f, -0.4561f, 0.0121f);
        replaceObject.transform.localRotation = Quaternion.identity;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Demo chain, each step linked by OnComplete: +720 while rising, then rotateDown -720
    /// lowering, rotateUp1 -720 rising, rotateDown1 +720 lowering, and rotateUp +720 rising, which
    /// hands back to rotateDown. Each four-step cycle nets zero rotation.
    /// </summary>
    void startAnimation()
    {
        main.DOLocalRotate(new Vector3(0, onceAngle, 0), time, RotateMode.LocalAxisAdd).SetId(animation_id).SetEase(Ease.OutQuad).OnComplete(() =>
        {
            rotateDown();

        });
        yaGan.DOLocalMoveY(heightY, time).SetId(animation_id).SetEase(Ease.OutQuad);
    }

    void rotateDown()
    {
        main.DOLocalRotate(new Vector3(0, -onceAngle, 0), time, RotateMode.LocalAxisAdd).SetId(animation_id).SetEase(Ease.InQuad).OnComplete(() =>
        {
            rotateUp1();
        });
        yaGan.DOLocalMoveY(lowY, time).SetId(animation_id).SetEase(Ease.InQuad);
    }

    /// <summary>
    /// rotateUp is reached from rotateDown1 and calls rotateDown, which closes the loop.
    /// </summary>
    void rotateUp() {
        main.DOLocalRotate(new Vector3(0, onceAngle, 0), time, RotateMode.LocalAxisAdd).SetId(animation_id).SetEase(Ease.OutQuad).OnComplete(() =>
        {
            rotateDown();

        });
        yaGan.DOLocalMoveY(heightY, time).SetId(animation_id).SetEase(Ease.OutQuad);


    }
    void rotateUp1()
    {        
        main.DOLocalRotate(new Vector3(0, -onceAngle, 0), time, RotateMode.LocalAxisAdd).SetId(animation_id).SetEase(Ease.OutQuad).OnComplete(() =>
        {
            rotateDown1();

        });
        yaGan.DOLocalMoveY(heightY, time).SetId(animation_id).SetEase(Ease.OutQuad);
    }

    void rotateDown1()
    {
        main.DOLocalRotate(new Vector3(0, onceAngle, 0), time, RotateMode.LocalAxisAdd).SetId(animation_id).SetEase(Ease.InQuad).OnComplete(() =>
        {
            rotateUp();
        });
        yaGan.DOLocalMoveY(lowY, time).SetId(animation_id).SetEase(Ease.InQuad);
    }
}
