/*
 * Runs a press-and-hold step over a basin of floating pieces. While the first touch is held, a 0–1
 * progress value and the point cache speed are tweened up; on release both drain back, all tweens
 * sharing the zhu_id tag. When progress reaches 1, every piece is highlighted, the water drops,
 * and the pieces are reparented under shaiObj as draggable rigidbodies while the level status
 * moves on. initZhu spawns the pieces and raises the water, initShai jumps straight to the
 * finished state through setShai, and reset destroys the pieces and deactivates the object.
 */
using UnityEngine;
using DG.Tweening;
using NORNETO.Status;

public class GY_Zhu : MonoBehaviour
{
    /// <summary>
    /// Sizes every loop over zpObjs; it must not exceed the array length of 12.
    /// </summary>
    private int zpCount = 12;
    private GameObject[] zpObjs = new GameObject[12];
    public MegaPointCache mega_point_Cache;
    public GameObject zpPrfab;
    public GameObject waterObj;
    public GameObject particleCollider;
    public GameObject plane;
    public GameObject droppingCollider;

    public ParticleSystem[] popPs;

    public bool done = false;

    /// <summary>
    /// Fill fraction from 0 to 1, read by the progress bar and by both tween durations.
    /// </summary>
    private float zhu_progress_val = 0;
    /// <summary>
    /// Seconds a fill takes starting from 0; a drain from full takes half of this.
    /// </summary>
    private float doneTime = 10f;
    /// <summary>
    /// One id tags both the speed and progress tweens, so a single DOTween.Kill stops both.
    /// </summary>
    private string zhu_id = "zhu_id";
    /// <summary>
    /// True while initZhu's water rise runs; Update ignores touches until it clears.
    /// </summary>
    private bool b_animation = false;


    public GameObject shaiObj;

    private AudioSource waterAudio;

    void Start()
    {
        waterAudio = GetComponent<AudioSource>();
    }

    void Update()
    {
        // Only touch 0 is read; a second finger neither starts nor ends a fill.
        if (Input.touchCount > 0)
        {
            if(done || b_animation)
            {
                return;
            }
            Touch touch = Input.GetTouch(0);
            if (touch.phase == TouchPhase.Began)
            {
                // Touches that begin over UI are dropped so that pressing a button never starts
                // filling.
                if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId))
                {
                    Debug.Log("Touched the UI");
                    return;
                }
                if (SDK.IsSoundOn())
                {
                    waterAudio.Play();
                }
                BGMController.PlaySoundEffect(GY_Sound.getAudio(GY_Sound.AudioEffect.LongTouch), 1f, true);
                // A drain still running from the last release stops here, so only the fill
                // writes the progress.
                DOTween.Kill(zhu_id, false);
                TZ_ProgressBar.Instance.show(true);
                TZ_ProgressBar.Instance.setPosition(new Vector2(Input.GetTouch(0).position.x, Input.GetTouch(0).position.y));
                // Spins the point cache up to speed 1 over 2 s; release spins it back down to the
                // 0.1 that initZhu starts from.
                DOTween.To(() => mega_point_Cache.speed,
                              x => mega_point_Cache.speed = x,//值在发生改变时进行的操作
                              1, 2f).SetEase(Ease.Linear).SetId(zhu_id);
                popParicleEmission(true);
                // Duration scales with what is left, so the rate is always 0.1 per second: from
                // 0.4 the fill takes (1 − 0.4) × 10 = 6 s.
                DOTween.To(() => zhu_progress_val,
                              x => zhu_progress_val = x,//值在发生改变时进行的操作
                              1, (1-zhu_progress_val) * doneTime).SetEase(Ease.Linear).SetId(zhu_id).OnComplete(() =>
                            {
                                // Runs only if the touch is held until progress hits 1; a release
                                // kills this tween first, without completing it, so the callback
                                // is skipped.
                                GY_MENU.Instance.unlock(GY_MENU.Level_B.shai);

                                if (SDK.IsSoundOn())
                                {
                                    waterAudio.Stop();
                                }
                                GY_MENU.Instance.setMainPageButtonHide();
                                BGMController.StopSoudEffect(GY_Sound.getAudio(GY_Sound.AudioEffect.LongTouch));
                                TZ_ProgressBar.Instance.show(false);
                                BGMController.PlaySoundEffect(GY_Sound.getAudio(GY_Sound.AudioEffect.Done), 1f, false);
                                popParicleEmission(false);
                                done = true;
                                // Only the last piece gets the colour animation, matching
                                // createZhuPian, which sets status 3 on that piece only.
                                if (zpObjs[zpCount - 1] != null)
                                {
                                    turnColor(zpObjs[zpCount - 1], (int)GYStatus.zhu, 1f, 0f);

                                }

                                // Every piece is highlighted, and the component is added to pieces
                                // that lack it.
                                for (int i = 0; i < zpCount; i++)
                                {
                                    if (zpObjs[i] != null)
                                    {
                                        GY_ModelHighlighting ch = zpObjs[i].GetComponent<GY_ModelHighlighting>();
                                        if (ch == null)
                                        {
                                            ch = zpObjs[i].AddComponent<GY_ModelHighlighting>();
                                        }
                                        ch.heightlight();
                                    }
                                }
                                // The water drop and handover wait for the 2f delay given to
                                // Delay.run.
                                StartCoroutine(Delay.run(() =>
                                {
                                    GY_Background gBack = GY_Background.Instance;
                                    gBack.setMaskColor("1E3544", true);
                                    gBack.setMaskPos(new Vector2(0, 400 * Global.ratio_h));
                                    gBack.setMaskHeight(600 * Global.ratio_h);

                                    // Lowers the water to −3.5, the same height reset starts from,
                                    // and hands the pieces over only once the drop ends.
                                    waterObj.transform.DOLocalMoveY(-3.5f, 4f).SetEase(Ease.Linear).OnComplete(() =>
                                    {
                                        GY_TextManage.Instance.showNextText(3);
                                        GY_LevelManage.Instance.status = (int)GYStatus.shai;
                                        for (int i = 0; i < zpCount; i++)
                                        {
                                            if (zpObjs[i] != null)
                                            {
                                                zpObjs[i].name = Global.SHAI;
                                                Destroy(zpObjs[i].GetComponent<BuoyancyForce>());
                                                zpObjs[i].transform.parent = shaiObj.transform;
                                                zpObjs[i].AddComponent<HedgehogTeam.EasyTouch.QuickDragSelf>();
                                                zpObjs[i].GetComponent<Rigidbody>().isKinematic = false;
                                            }
                                        }
                                    });
                                    // These run as soon as the delay ends, while the water is
                                    // still falling.
                                    plane.SetActive(true);
                                    particleCollider.SetActive(false);
                                    GY_CameraManage.Instance.setWaterDragForce(false);
                                }, 2f));

                            }).OnUpdate(() =>
                            {
                                TZ_ProgressBar.Instance.setProgressValue(zhu_progress_val);
                            });
            }
            else if (Input.GetTouch(0).phase == TouchPhase.Ended || Input.GetTouch(0).phase == TouchPhase.Canceled)
            {
                // Also stops an unfinished fill, so its OnComplete never fires and done stays
                // false.
                DOTween.Kill(zhu_id, false);
                DOTween.To(() => mega_point_Cache.speed,
                              x => mega_point_Cache.speed = x,//值在发生改变时进行的操作
                              0.1f, 2f).SetEase(Ease.Linear).SetId(zhu_id);
                popParicleEmission(false);
                // Drains at twice the fill rate: 0.4 × 10 / 2 = 2 s, which is 0.2 per second.
                // Pressing again kills this and fills from wherever it stopped.
                DOTween.To(() => zhu_progress_val,
                              x => zhu_progress_val = x,//值在发生改变时进行的操作
                              0f, zhu_progress_val * doneTime / 2).SetEase(Ease.Linear).SetId(zhu_id);
                TZ_ProgressBar.Instance.show(false);
                BGMController.StopSoudEffect(GY_Sound.getAudio(GY_Sound.AudioEffect.LongTouch));
                if (SDK.IsSoundOn())
                {
                    waterAudio.Stop();
                }
            }
        }
    }

    /// <summary>
    /// Touches stay blocked until the 4 s water rise ends, which also enables the plane.
    /// </summary>
    public void initZhu()
    {
        b_animation = true;
        mega_point_Cache.speed = 0.1f;
        BGMController.PlaySoundEffect(GY_Sound.getAudio(GY_Sound.AudioEffect.Water), 1f, false);
        GY_CameraManage.Instance.setWaterDragForce(true);
        waterObj.transform.DOLocalMoveY(0.95f, 4f).SetEase(Ease.Linear).OnComplete(()=>
        {
            b_animation = false;
            plane.SetActive(true);
        });
        createZhuPian();
        done = false;
        GY_CameraManage.Instance.SetCameraPositionZ(0, -12f, 10);
        GY_CameraManage.Instance.setWaterDragForce(true);
        droppingCollider.SetActive(false);

        GY_Background gBack = GY_Background.Instance;
        gBack.setbgHideFroName(Global.topName, true);
        gBack.setMaskShow(false);

        popParicleEmission(false);
    }


    /// <summary>
    /// Sets up the finished state without the hold: the water jumps into place, the pieces spawn
    /// and are handed over, and done is set so touches are ignored.
    /// </summary>
    public void initShai()
    {
        GY_CameraManage.Instance.setWaterDragForce(false);
        // A zero duration places the water at 0.95 at once.
        waterObj.transform.DOLocalMoveY(0.95f, 0f, false);
        GameObject zp = createZhuPian();
        turnColor(zp, (int)GYStatus.zhu, 0.1f, 0f);
        GY_CameraManage.Instance.SetCameraPositionZ(0, -12f, 10);
        droppingCollider.SetActive(false);
        // Assumes waterObj has at least two children and popPs has at least two entries.
        waterObj.transform.GetChild(0).gameObject.SetActive(false);
        waterObj.transform.GetChild(1).gameObject.SetActive(false);
        popPs[0].gameObject.SetActive(false);
        popPs[1].gameObject.SetActive(false);
        plane.SetActive(true);

        
        // setShai deactivates waterObj, so it has to be reactivated after this call.
        setShai(true);
        done = true;

        waterObj.SetActive(true);
    }

    /// <summary>
    /// Styles the background and mask, then, after 2 s or at once depending on b_delay, moves every
    /// piece under shaiObj and passes up to two pieces to GY_Shai.
    /// </summary>
    public void setShai(bool b_delay)
    {
        GY_Background gBack = GY_Background.Instance;
        gBack.setbgHideFroName(Global.topName, false);
        gBack.setColorFroName(Global.topName, "fff6dd", true);
        gBack.setRectTransformObjName(Global.topName, new Vector2(0, 630), new Vector2(Global.TargetScreenWidth, 1010 * Global.ratio_h));

        waterObj.SetActive(false);
        gBack.setMaskColor("1E3544", true);
        gBack.setMaskPos(new Vector2(0, 348 * Global.ratio_h));
        gBack.setMaskHeight(600 * Global.ratio_h);

        // With no GY_Shai on shaiObj, the method returns here and the pieces are left where they
        // are.
        GY_Shai shai = shaiObj.GetComponent<GY_Shai>();
        if (shai == null)
        {
            return;
        }
        shai.initData();
        float delay = 0;
        if (b_delay)
        {
            delay = 2f;
        }
        StartCoroutine(Delay.run(() =>
        {
            int index = 0;
            for (int i = 0; i < zpCount; i++)
            {
                // There is no null check here, so all zpCount pieces must exist when the delayed
                // action runs. Pieces already named SHAI by the finish path are not converted
                // again.
                if (!zpObjs[i].name.Equals(Global.SHAI))
                {
                    zpObjs[i].name = Global.SHAI;
                    Destroy(zpObjs[i].GetComponent<BuoyancyForce>());
                    zpObjs[i].transform.parent = shaiObj.transform;
                    if(zpObjs[i].GetComponent<HedgehogTeam.EasyTouch.QuickDragSelf>() == null)
                    {
                        zpObjs[i].AddComponent<HedgehogTeam.EasyTouch.QuickDragSelf>();
                    }
                    zpObjs[i].GetComponent<Rigidbody>().isKinematic = false;
                }
                // With the tags from createZhuPian, odd indices carry SHAI_1, so pieces 1 and 3
                // are the ones moved up, as indices 0 and 1.
                if (zpObjs[i].tag.Equals(Global.SHAI_1) && index < 2)
                {
                    shai.moveObjUp(zpObjs[i], index);
                    index++;
                }
            }
        }, delay));
        print("设置晒");
    }

    /// <summary>
    /// Turns emission on or off for each pop system and fades its tint alpha to 0.5 or 0 over 0.5
    /// s.
    /// </summary>
    private void popParicleEmission(bool emi)
    {
        for(int i = 0; i < popPs.Length; i ++)
        {
            ParticleSystem.EmissionModule em = popPs[i].emission;
            em.enabled = emi;

            float alpha = 0.5f;
            if (!emi)
            {
                alpha = 0f;
            }
            ParticleSystemRenderer prenderer = popPs[i].gameObject.GetComponent<ParticleSystemRenderer>();
            // sharedMaterial is used, so the fade reaches every renderer that shares the material.
            Material mat = prenderer.sharedMaterial;
            mat.DOFade(alpha, "_TintColor", 0.5f);
        }
    }

    


    /// <summary>
    /// Creates zpCount pieces that float in the water, with even indices tagged SHAI_2 and odd ones
    /// SHAI_1, and returns the last piece.
    /// </summary>
    private GameObject createZhuPian()
    {
        GameObject zp = null;
        for (int i = 0; i < zpCount; i ++)
        {
            GameObject zpPian = Instantiate(zpPrfab);
            zpPian.name = Global.ZHU;
            if(i % 2 == 0)
            {
                zpPian.tag = Global.SHAI_2;
            }
            else
            {
                zpPian.tag = Global.SHAI_1;
            }
           
            zpPian.transform.parent = waterObj.transform;
            // The pieces are spread only along x, within ±0.5, at a fixed depth and height.
            zpPian.transform.localPosition = new Vector3(Random.Range(-0.5f, 0.5f), -0.48f, -3.84f);
            // With integer arguments, the maximum is exclusive, so each angle falls between 10 and
            // 89 degrees.
            zpPian.transform.localRotation = Quaternion.Euler(Random.Range(10, 90), Random.Range(10, 90), Random.Range(10, 90));
            zpPian.transform.localScale = Vector3.one * 1.5f;
            BuoyancyForce buoyancy = zpPian.AddComponent<BuoyancyForce>();
            buoyancy.WeightFactor = 2f;
            buoyancy.Quality = BuoyancyQuality.Medium;
            buoyancy.BuoyancyCollider = buoyancy.GetComponent<BoxCollider>();
            zp = zpPian;
            zpObjs[i] = zpPian;
        }
        // The prefab must carry GY_TurnColor, because only the last piece gets the status set
        // here.
        GY_TurnColor gc = zp.GetComponent<GY_TurnColor>();
        gc.setStatus((int)GYStatus.zhu);

        return zp;
    }

    /// <summary>
    /// Does nothing if the object has no GY_TurnColor.
    /// </summary>
    private void turnColor(GameObject tb,int status,float time,float delay = 1f)
    {
        GY_TurnColor gc = tb.GetComponent<GY_TurnColor>();
        if(gc != null)
        {

            gc.playAnimationFroStatus(status,time, delay);
        }
    }

    /// <summary>
    /// Returns to the state before initZhu: the water is lowered and the pieces are destroyed, then
    /// the children, particles and emission are restored before the object deactivates itself.
    /// </summary>
    public void reset()
    {
        zhu_progress_val = 0;
        GY_CameraManage.Instance.setWaterDragForce(false);
        waterObj.SetActive(true);
        waterObj.transform.localPosition = new Vector3(0, -3.5f, 14);
        for(int i = 0; i < zpCount; i ++)
        {
            Destroy(zpObjs[i]);
        }
        plane.SetActive(false);
        waterObj.transform.GetChild(0).gameObject.SetActive(true);
        waterObj.transform.GetChild(1).gameObject.SetActive(true);

        for (int i = 0; i < popPs.Length; i ++)
        {
            popPs[i].gameObject.SetActive(true);
            ParticleSystem.EmissionModule em = popPs[i].emission;
            em.enabled = true;
        }
        done = false;
        gameObject.SetActive(false);
        particleCollider.SetActive(false);
    }
}
