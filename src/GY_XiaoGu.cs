/*
 * Runs a hands-on stage in which sixteen floating pieces are gathered, clamped, squeezed and then
 * held under pressure until a fanned-out bone model replaces them. initXiaoGu spawns the pieces
 * with free rigidbodies. Two-finger pinch-ins read in Update then drive tangDing through the none,
 * begin and middle stages, while initTangDing jumps straight to the middle stage. In the middle
 * stage the player drags tangObj to its inner limit and holds it there while a progress bar fills,
 * after which fanBoneDone shows fanDoneObj. toQieMian ends the stage, and reset restores the
 * starting layout and deactivates this GameObject.
 */
using UnityEngine;
using HedgehogTeam.EasyTouch;
using DG.Tweening;
using UnityEngine.SceneManagement;
using System;
using NORNETO.Status;

public class GY_XiaoGu : MonoBehaviour {
	/// <summary>
	/// Direction of the most recent pinch, kept until a two-finger release consumes it.
	/// </summary>
	private enum PinchType
	{
		pinchIn,
		pinchOut,
        none

    }
    /// <summary>
    /// Stages advance none → begin (clamps closed, rigidbodies removed) → middle (pieces squeezed,
    /// drag enabled) → done (bone model shown).
    /// </summary>
    private enum TangDingStatus
    {
        none,
        begin,
        middle,
        done
    }

    public MouseForce mf;
    PinchType pinchType = PinchType.none;
    /// <summary>
    /// Only written on pinch-in events, so a release compares against the delta of the last
    /// pinch-in frame, not the total pinch distance.
    /// </summary>
    float deltaPinch;
    TangDingStatus tdStatus = TangDingStatus.none;


    /// <summary>
    /// Number of pieces; sizes sGuTrans and every loop over it.
    /// </summary>
    int count = 16;
    public GameObject sGu;
    /// <summary>
    /// Spacing unit: pieces float 2*dis apart, sit dis apart after a reset, and dis/8 apart once
    /// squeezed.
    /// </summary>
    float dis = 0.02f;

    public GameObject shanDingObj;
    public GameObject tangObj;

    Transform[] sGuTrans;

    public GameObject[] maxBones;

    public GameObject fanDoneObj;
    


    /// <summary>
    /// Progress target; Update adds deltaTime*doneTime*0.5 per frame, so filling always takes two
    /// seconds whatever this value is.
    /// </summary>
    float doneTime = 200f;
    float tangTime = 0f;

    string sGuAniamtionID = "startAniamtion";

    GameObject spuerSGuObj;

    bool playTangSound = false;

    public bool b_pickedUI = false;



    /// <summary>
    /// Idle timer for the swipe hint; any accepted pinch zeroes it.
    /// </summary>
    float keepTime = 0;
    float helpTime = 10f;
    public ParticleSystem pariticle;



    void Start () {
        mf.enabled = true;

        pinchType = PinchType.none;



    }

    void Update()
    {
      // The hint timer only runs before the pieces are squeezed; once the hold stage starts it is
      // idle.
      if(tdStatus != TangDingStatus.middle && tdStatus != TangDingStatus.done)
        {
            keepTime += Time.deltaTime;

            if (keepTime >= helpTime)
            {
                GY_PointView.Instance.showSwip();
                keepTime = 0;
            }
        }

      


        // Only before the clamps close, while the pieces still have their rigidbodies.
        if (Input.GetKeyDown(KeyCode.A) && tdStatus == TangDingStatus.none)
        {
            tangDing();
            resetSGuPositiono();
        }

        // A gesture over a UI element sets b_pickedUI and skips the rest of the frame, so a
        // two-finger release in that gesture is not taken as a pinch.
        Gesture gesture = EasyTouch.current;
       
        if (gesture.type == EasyTouch.EvtType.On_OverUIElement)
        {
            b_pickedUI = true;
            return;
        }

        if (gesture.type == EasyTouch.EvtType.On_PinchIn)
        {

            pinchType = PinchType.pinchIn;
            keepTime = 0;
            deltaPinch = gesture.deltaPinch;
        }
        else if (gesture.type == EasyTouch.EvtType.On_PinchOut)
        {
            pinchType = PinchType.pinchOut;
            keepTime = 0;
        }
        
        // A new two-finger touch stops the mouse force from pushing pieces and clears any earlier
        // UI flag.
        if (gesture.type == EasyTouch.EvtType.On_TouchDown2Fingers)
        {
            mf.enabled = false;
            b_pickedUI = false;
        }

      

        if (gesture.type == EasyTouch.EvtType.On_TouchUp2Fingers)
        {
            // Only a pinch-in whose last frame delta exceeded 30 counts; pinch-outs and small
            // pinches are dropped without changing the stage.
            if (!b_pickedUI && pinchType == PinchType.pinchIn && deltaPinch > 30 )
            {
                keepTime = 0;
                if (tdStatus == TangDingStatus.none)
                {
                    mf.enabled = true;
                    // If any piece is tilted, the pieces are first tweened into a straight row
                    // before the clamps move in.
                    if (isTrim())
                    {
                        tangDing();
                    }
                    else
                    {
                        resetSGuPositiono();
                        tangDing();
                    }
                    BGMController.PlaySoundEffect(GY_Sound.getAudio(GY_Sound.AudioEffect.Drag));
                }
                else if( tdStatus == TangDingStatus.begin)
                {
                    tangDing();
                    BGMController.PlaySoundEffect(GY_Sound.getAudio(GY_Sound.AudioEffect.Drag));
                }
                pinchType = PinchType.none;

                print("On_TouchUp2Fingers");
            }

            b_pickedUI = false;
        }



        // Exact float comparison: progress advances only while tangObj sits on exactly 0.13f, the
        // minVal given to its drag component.
        if(tdStatus == TangDingStatus.middle && tangObj.transform.localPosition.x == 0.13f)
        {
                
                pariticleEnabled(true);
                keepTime = 0;
                // With doneTime 200, each second adds 100, so tangTime reaches 200 after two
                // seconds of continuous holding.
                tangTime += Time.deltaTime * doneTime*0.5f;
                TZ_ProgressBar.Instance.setProgressValue(tangTime / doneTime);

                if (!playTangSound)
                {
                    playTangSound = true;
                    BGMController.PlaySoundEffect(GY_Sound.getAudio(GY_Sound.AudioEffect.LongTouch), 1, true);
                }
                if (tangTime >= doneTime)
                {
                    tdStatus = TangDingStatus.done;

                    // Removing the drag component freezes tangObj so fanBoneDone can animate it
                    // away.
                    Destroy(tangObj.GetComponent<GY_DragMove>());
                    fanBoneDone();
                    TZ_ProgressBar.Instance.show(false, 0);
                    BGMController.PlaySoundEffect(GY_Sound.getAudio(GY_Sound.AudioEffect.Done));
                }
        }
        else
        {

                // Runs every frame outside the hold position: letting go resets progress to zero,
                // so the two seconds must be held in one go.
                if (playTangSound)
                {
                    BGMController.StopSoudEffect(GY_Sound.getAudio(GY_Sound.AudioEffect.LongTouch));
                    playTangSound = false;
                }
                
                tangTime = 0;
                TZ_ProgressBar.Instance.setProgressValue(tangTime / doneTime);
                pariticleEnabled(false);
        }
    

    }
    /// <summary>
    /// Emission is a struct view onto the particle system, so writing enabled on a local copy still
    /// changes the system; the checks skip writes when the state already matches.
    /// </summary>
    void pariticleEnabled(bool enab)
    {
        if (enab)
        {
            if (!pariticle.emission.enabled)
            {
                var newEmission = pariticle.emission;
                newEmission.enabled = true;
            }
        }
        else
        {
            if (pariticle.emission.enabled)
            {
                var newEmission = pariticle.emission;
                newEmission.enabled = false;
            }
        }
     
    }

    
    /// <summary>
    /// Entry for the free-floating stage: spawns pieces and lets the camera's mouse force push
    /// them.
    /// </summary>
    public void initXiaoGu()
    {

        createObj();
        Camera.main.GetComponent<MouseForce>().enabled = true;
        GY_Background mBGManager = GY_Background.Instance;


        mBGManager.setbgHideFroName(Global.topName);

        mBGManager.setMaskColor("7ba4ae");
        mBGManager.setMaskPos(new Vector2(0, 528 * Global.ratio_h));
        mBGManager.setMaskHeight(1080 * Global.ratio_h, false, 1f);
    }

    /// <summary>
    /// Reuses an existing sGuTrans array and overwrites its entries, but always makes a new parent,
    /// which reset destroys.
    /// </summary>
    void createObj()
    {

        if (sGuTrans == null)
        {
            sGuTrans = new Transform[count];
        }

        var spuer = new GameObject("SGu");
        spuer.transform.parent = transform;
        spuer.transform.localPosition = Vector3.zero;
        spuer.transform.localScale = Vector3.one;
        spuer.transform.localRotation = Quaternion.identity;
        spuerSGuObj = spuer;

        // count/2 is integer division: -8*0.02*2 = -0.32, so pieces start at x = -0.32 + 0.04*i,
        // from -0.32 to 0.28.
        float x = -count / 2 * dis * 2;
        for (int i = 0; i < count; i++)
        {
            var s_obj = Instantiate(sGu);
            s_obj.transform.parent = spuer.transform;
            s_obj.transform.localPosition = new Vector3(x + i * dis * 2, 1,UnityEngine.Random.Range(-5f,1f));
            s_obj.transform.localRotation = Quaternion.Euler(UnityEngine.Random.Range(0, 300), UnityEngine.Random.Range(0, 300), UnityEngine.Random.Range(0, 300));
            s_obj.transform.localScale = Vector3.one;
            sGuTrans[i] = s_obj.transform;
            // The float-in tweens share sGuAniamtionID so initTangDing can kill them all before
            // repositioning.
            s_obj.transform.DOLocalMoveY(UnityEngine.Random.Range(-0.4f, 0.4f), 0.5f + UnityEngine.Random.Range(0.05f, 1)).SetId(sGuAniamtionID);
            s_obj.AddComponent<BoxCollider>();
            var rb = s_obj.AddComponent<Rigidbody>();
            // No gravity, so pieces drift only under the mouse force and slow by their small drag.
            rb.useGravity = false;
            rb.angularDrag = 0.02f;
            rb.drag = 0.05f;

          
        }
        
    }


    /// <summary>
    /// Lines pieces up at x = -0.15 + 0.02*i (-0.15 to 0.15), with zero rotation, and moves their
    /// parent to z = -1.6.
    /// </summary>
    void resetSGuPositiono()
    {
        if (sGuTrans == null)
        {
            return;

        }

        // Changes the shared material, so every renderer using it turns white too.
        maxBones[0].GetComponent<MeshRenderer>().sharedMaterial.SetColor("_MainTint", new Color(1, 1, 1,1));

        float x = -count / 2 * dis + dis / 2;
        for (int i = 0; i < count; i++)
        {
            var rb = sGuTrans[i].GetComponent<Rigidbody>();
            // Kinematic during the tween so physics does not fight it; the OnComplete makes each
            // piece dynamic again.
            rb.isKinematic = true;
            sGuTrans[i].DOLocalMove(new Vector3(x + i * dis, 0, 0), 0.5f).OnComplete(() => {
                rb.isKinematic = false;
            } );
            sGuTrans[i].DOLocalRotate(Vector3.zero, 0.5f);
            

            

        }

        tdStatus = TangDingStatus.none;

        sGuTrans[0].parent.DOLocalMoveZ(-1.6F, 0.5f);
    }

    /// <summary>
    /// True only if every piece's Euler angles truncate to 0 on all axes; it stops at the first
    /// tilted piece. Truncation means 0.9° passes but 359.5° fails, since eulerAngles runs 0 to
    /// 360.
    /// </summary>
    bool isTrim()
    {
        bool t = false;
        for(int i = 0; i < count;i++)
        {
            var eu = sGuTrans[i].eulerAngles;
            if( (int)eu.x == 0 && (int)eu.y == 0 && (int)(eu.z) == 0)
            {
                t = true;
            }
            else
            {
                t = false;
                print(i + "false");
                break;
            }
            Debug.Log("i=" + i + "--------- v = " + sGuTrans[i].eulerAngles);
        }
        return t;
    }

   

    /// <summary>
    /// Advances one stage per call; calls in middle or done do nothing.
    /// </summary>
    void tangDing()
    {

        // The stage stays none until the 0.7 s clamp tween ends, then the rigidbodies go so
        // physics cannot scatter the pieces during the squeeze.
        if (tdStatus == TangDingStatus.none)
        {
            tangObj.transform.DOLocalMoveX(0.503f, 0.7f);
            shanDingObj.transform.DOLocalMoveX(-0.277f, 0.7f).OnComplete(() =>
            {
                tdStatus = TangDingStatus.begin;

                for (int i = 0; i < count; i++)
                {
                    Destroy(sGuTrans[i].GetComponent<Rigidbody>());
                }
            });

            mf.enabled = false;
            maxBones[0].transform.DOLocalMove(new Vector3(0.167f, 0, -1.6f), 0.7f);
            maxBones[1].transform.DOLocalMove(new Vector3(-0.167f, 0, -1.6f), 0.7f);
        }
        else if (tdStatus == TangDingStatus.begin)
        {
            // With dis 0.02, d = 0.0025; starting from xx = -0.15 the pieces pack into -0.15 …
            // -0.1125.
            float d = dis / 8;

            float xx = sGuTrans[0].localPosition.x;
            for (int i = 0; i < count; i++)
            {


                sGuTrans[i].DOLocalMoveX(xx + d * i, 0.5f);
            }
            shanDingObj.transform.DOLocalMoveX(-0.155f, 0.7f);
            // Only when the press finishes does the stage become middle, the drag get enabled
            // after a one-second delay and the hold stage start.
            tangObj.transform.DOLocalMoveX(0.189f, 0.7f).OnComplete(() =>
            {

                BGMController.PlaySoundEffect(GY_Sound.getAudio(GY_Sound.AudioEffect.Done));
                tdStatus = TangDingStatus.middle;

               
                GY_MENU.Instance.setMainPageButtonHide(true);
                GY_MENU.Instance.unlock(GY_MENU.Level_B.tang_ding);


              



                GY_ModelHighlighting.hieghtlightObj(shanDingObj);
                GY_ModelHighlighting.hieghtlightObj(tangObj);

                GY_ModelHighlighting.hieghtlightObj(maxBones[0]);
                GY_ModelHighlighting.hieghtlightObj(maxBones[1]);
                GY_ModelHighlighting.hieghtlightObj(spuerSGuObj);

                StartCoroutine(Delay.run(() =>
                {
                    GY_TextManage.Instance.showNextText(12);
                    GY_LevelManage.Instance.status = (int)GYStatus.tangding;
                    var drag = tangObj.AddComponent<GY_DragMove>();
                    // Limits the drag to x 0.13–0.189; 0.13 is the exact position Update checks
                    // for progress.
                    drag.minVal = 0.13f;
                    drag.maxVal = 0.189f;
                    drag.selectObjTag = "Tang";
                    drag.axes = GY_DragMove.AffectedAxes.x;

                }, 1));
                
            });
            // Bone ends bracket the packed stack: xx + d*count = -0.11 on one side, xx - d =
            // -0.1525 on the other.
            maxBones[0].transform.DOLocalMoveX(xx + d * count, 0.5f);
            maxBones[1].transform.DOLocalMoveX(xx - d, 0.5f);
        }

    }

    /// <summary>
    /// Swaps the clamped pieces for the finished model: the piece parent is destroyed, the clamps
    /// and bone ends are hidden, and tangObj slides out and is deactivated after two seconds.
    /// </summary>
    private void fanBoneDone()
    {
        GY_Background.Instance.setMaskShow(false,true);
     
        shanDingObj.SetActive(false);
        Destroy(sGuTrans[0].parent.gameObject);
        fanDoneObj.SetActive(true);
        maxBones[0].SetActive(false);
        maxBones[1].SetActive(false);
        GY_ModelHighlighting.hieghtlightObj(fanDoneObj);
        GY_MENU.Instance.setMainPageButtonHide(true);
     
        GY_MENU.Instance.unlock(GY_MENU.Level_B.qie_mian);

        tangObj.transform.DOLocalMoveX(1f, 2f).SetEase(Ease.OutQuad).OnComplete(()=> {

            tangObj.SetActive(false);
        });

        StartCoroutine(Delay.run(() =>
        {

            var bone = fanDoneObj.transform.Find("bone");
            // Fans the children out around x: child i turns to -45 + 5*i degrees, so child 0 is at
            // -45, child 9 at 0 and child 18 at 45.
            for (int i = 0; i < bone.childCount; i++)
            {
                bone.GetChild(i).DOLocalRotate(new Vector3(-45 + i * 5,0, 0), 1f).SetEase(Ease.OutBack);
            }
            
            fanDoneObj.transform.DOLocalMove(new Vector3(0,0,2), 0.5f);
            fanDoneObj.transform.DOLocalRotate(new Vector3(4.5f, 90, 0), 0.5f);
        
            GY_TextManage.Instance.showNextText(13);
            GY_LevelManage.Instance.status = (int)GYStatus.fanMian;

        }, 1));

       
    }

    /// <summary>
    /// Drops and tumbles the finished model over two seconds, then calls reset, which deactivates
    /// this object, before handing over to the next level.
    /// </summary>
    public void toQieMian()
    {
        fanDoneObj.transform.DOLocalMoveY(fanDoneObj.transform.localPosition.y - 1.5f, 2f);

        fanDoneObj.transform.DOLocalRotate(new Vector3(UnityEngine.Random.Range(0, 90), UnityEngine.Random.Range(0, 90), UnityEngine.Random.Range(0, 90)), 2f).OnComplete(() =>
        {
            reset();
            GY_LevelManage.Instance.qieMian();
        });
      
    }

    /// <summary>
    /// Alternate entry that skips the pinch stages: the pieces are spawned, straightened and
    /// squeezed automatically, and the stage is set straight to middle without the highlights or
    /// unlock used by tangDing.
    /// </summary>
    public void initTangDing()
    {
        

        createObj();
        Camera.main.GetComponent<MouseForce>().enabled = false;
        // Kills the float-in tweens so they do not fight the reset tween on the same pieces.
        DOTween.Kill(sGuAniamtionID);
        resetSGuPositiono();
        // The 0.5 s delay matches the reset tween, so xx is read once the row has settled.
        StartCoroutine(Delay.run(() =>
        {
            float d = dis / 8;

            float xx = sGuTrans[0].localPosition.x;
            for (int i = 0; i < count; i++)
            {
                Destroy(sGuTrans[i].GetComponent<Rigidbody>());
                sGuTrans[i].DOLocalMoveX(xx + d * i, 0.5f);
            }
            shanDingObj.transform.DOLocalMoveX(-0.155f, 0.5f);
            tangObj.transform.DOLocalMoveX(0.189f, 0.5f).OnComplete(() =>
            {

              
               tdStatus = TangDingStatus.middle;
                GY_LevelManage.Instance.status = (int)GYStatus.tangding;
                var drag = tangObj.AddComponent<GY_DragMove>();
                drag.minVal = 0.13f;
                drag.maxVal = 0.189f;
                drag.selectObjTag = "Tang";
                drag.axes = GY_DragMove.AffectedAxes.x;

            });
            maxBones[0].transform.DOLocalMove(new Vector3(xx + d * count, 0, -1.6f), 0.5f);
            maxBones[1].transform.DOLocalMove(new Vector3(xx - d, 0, -1.6f), 0.5f);

            
        }, 0.5f));




        GY_Background mBGManager = GY_Background.Instance;
      
        mBGManager.setbgHideFroName(Global.topName);

        mBGManager.setMaskColor("7ba4ae");
        mBGManager.setMaskPos(new Vector2(0, 528 * Global.ratio_h));
        mBGManager.setMaskHeight(1080 * Global.ratio_h, false, 1f);
    }

    /// <summary>
    /// Puts every clamp, bone and the finished model back in its start pose and clears timers and
    /// flags; deactivating the GameObject stops Update until the stage is entered again.
    /// </summary>
    public void reset()
    {


        b_pickedUI = false;
        playTangSound = false;

        tdStatus = TangDingStatus.none;
        GY_CameraManage.Instance.setWaterDragForce(false);
        // sGuTrans keeps references to the destroyed pieces until createObj overwrites them.
        if (spuerSGuObj != null)
        {
            Destroy(spuerSGuObj);
        }

        shanDingObj.transform.localPosition = new Vector3(-0.49f, -0.282f, -1.6f);
        shanDingObj.transform.localRotation = Quaternion.Euler(0, 180, 0);
        mf.enabled = true;
        tangObj.transform.localPosition = new Vector3(0.681f, -0.282f, -1.6f);
        var drag = tangObj.GetComponent<GY_DragMove>();
        if(drag != null)
        {
            Destroy(drag);
        }
        maxBones[0].transform.localPosition = new Vector3(0.8f, 0, 0f);
        maxBones[0].transform.localRotation = Quaternion.identity;
        maxBones[1].transform.localPosition = new Vector3(-0.8f, 0, 0f);
        maxBones[1].transform.localRotation = Quaternion.Euler(0, 180, 0);
        maxBones[0].SetActive(true);
        maxBones[1].SetActive(true);
        tangObj.SetActive(true);
        shanDingObj.SetActive(true);

        fanDoneObj.transform.localPosition = new Vector3(-0.13f, 0, -1.6f);
        fanDoneObj.transform.localRotation = Quaternion.identity;
        fanDoneObj.SetActive(false);
        var bone = fanDoneObj.transform.Find("bone");
        for (int i = 0; i < bone.childCount; i++)
        {
            bone.GetChild(i).localRotation = Quaternion.identity;
        }

        tangTime = 0;
        keepTime = 0;
        // Restores the hint interval, so the swipe hint again waits ten seconds.
        helpTime = 10;
		pinchType = PinchType.none;

		gameObject.SetActive(false);
    }
}
