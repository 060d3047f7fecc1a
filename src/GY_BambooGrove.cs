/*
 * Runs a long-press selection among this object's child stalks. A press on a collider tagged with
 * select_tag starts a linear tween that carries select_val toward 1 over doneTime seconds and
 * mirrors it on progressBar; releasing the touch kills that tween and zeroes the value. When the
 * tween completes, the stalk is highlighted and the menu unlocked. One second later GY_KaiTong
 * starts on it while the grove fades out and the camera parent turns toward it. reset restores
 * tints, stalks and particles and deactivates this object, and initXuanZhu (which Start calls
 * once) shows the grove again and lays out GY_Background.
 */
using DG.Tweening;
using HedgehogTeam.EasyTouch;
using UnityEngine;
using UnityEngine.EventSystems;
using NORNETO.Status;

public class GY_BambooGrove : MonoBehaviour
{
    public GY_KaiTong kaitong;

    /// <summary>
    /// Materials whose _MainTint bambooGroveHide fades and reset restores; the fade on the last one
    /// is the one that deactivates the stalks.
    /// </summary>
    public Material[] maters;

    /// <summary>
    /// Filled in Start from the direct children of this transform, in hierarchy order;
    /// bambooGroveHide and reset toggle these objects.
    /// </summary>
    private GameObject[] bamboos;

    public GameObject superCameraObj;

    /// <summary>
    /// DOTween id given to the hold tween, so a new press or a release can stop it with
    /// DOTween.Kill(select_ani_id).
    /// </summary>
    private string select_ani_id = "select_ani_id";
    private string select_tag = "XUAN_ZHU";

    /// <summary>
    /// The stalk being held; set in touch and cleared on release, when its sway animation restarts.
    /// </summary>
    private GameObject selectObj;

    public MeshRenderer bgRender;

    public ParticleSystemRenderer[] particles;

    /// <summary>
    /// Seconds of continued hold, counted after the 0.2 s delay, that select_val takes to reach 1.
    /// </summary>
    private float doneTime = 4F;

    public AudioClip faultAudio;
    public AudioClip fineAudio;

    /// <summary>
    /// Hold progress from 0 to 1, written by the tween and shown on progressBar; zeroed on release
    /// and in initXuanZhu.
    /// </summary>
    private float select_val;

    public TZ_ProgressBar progressBar;
    /// <summary>
    /// Set when a hold completes; it blocks further presses and release handling until reset clears
    /// it.
    /// </summary>
    private bool done;

    private void Start()
    {
        // The array is allocated only on the first Start and sized to the child count at that
        // moment.
        if (bamboos == null)
        {
            bamboos = new GameObject[transform.childCount];
        }
        int i = 0;
        foreach (Transform child in transform)
        {
            bamboos[i] = child.gameObject;
            i++;
        }
        initXuanZhu();
    }

    /// <summary>
    /// Prepares a new round: zeroes progress, reactivates the particle parent and stalks with a 0.1
    /// s fade to full tint, makes the background material opaque, re-enables drag rotation and
    /// positions GY_Background for this scene.
    /// </summary>
    public void initXuanZhu()
    {
        select_val = 0;
        particles[0].transform.parent.gameObject.SetActive(true);
        bambooGroveHide(false);
        bgRender.sharedMaterial.color = new Color(1, 1, 1, 1);
        GetComponent<DragRoation>().enabled = true;
        var back = GY_Background.Instance;
        back.setbgHideFroName(Global.topName, false, false);
        back.setColorFroName(Global.topName, "fff6dd", false);
        back.setRectTransformObjName(Global.topName, new Vector2(0, 630), new Vector2(Global.TargetScreenWidth, 1010 * Global.ratio_h));
        back.setMaskColor("00394e", false);
        back.setMaskPos(new Vector2(0, 348 * Global.ratio_h), false, 1);
        back.setMaskHeight(560 * Global.ratio_h, false, 1);
    }

    private void Update()
    {
        Gesture gesture = EasyTouch.current;
        // A simple tap on a tagged stalk only flashes the progress bar and plays the fine clip. A
        // tap on anything else plays the fault clip and drops a point image where the tap landed.
        if (gesture.type == EasyTouch.EvtType.On_SimpleTap)
        {
            GameObject recipient = EasyTouch.GetGameObjectAt(gesture.position);
            if (recipient != null)
            {
                if (recipient.tag.Equals(select_tag))
                {
                    BGMController.PlaySoundEffect(fineAudio);
                    progressBar.show(true, 0);
                    progressBar.setProgressValue(0.02F);
                    progressBar.show(false, 0);
                }
                else
                {
                    BGMController.PlaySoundEffect(faultAudio);
                    GY_PointView.Instance.createImage(GY_PointView.PointType.point, gesture.position);
                }
            }
        }
        // A new single-finger press starts a hold only when it is not over UI and the physics ray
        // hits a collider tagged with select_tag.
        if (Input.touchCount == 1 && !done)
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
                    if (hit.collider.tag.Equals(select_tag))
                    {
                        this.touch(hit.collider.gameObject);
                    }
                }
            }
        }

        // Only the first touch is checked, and only while done is false, so the release that
        // follows a completed hold leaves the finished state alone.
        if (Input.touchCount >= 1 && !done)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Ended || Input.GetTouch(0).phase == TouchPhase.Canceled)
            {
                // Only the stalk this press stopped sways again, once.
                if (selectObj != null)
                {
                    selectObj.GetComponent<GY_BamBooAnimation>().playAnimation();
                    selectObj = null;
                }
                GetComponent<DragRoation>().enabled = true;
                progressBar.show(false, 0);
                // Killing by id stops the hold tween before its OnComplete can fire, so any press
                // shorter than the delay plus doneTime never completes.
                DOTween.Kill(select_ani_id);
                progressBar.setProgressValue(0);
                select_val = 0;
                BGMController.StopSoudEffect(GY_Sound.getAudio(GY_Sound.AudioEffect.LongTouch));
                Debug.Log("抬起");
            }
        }
    }

    private void touch(GameObject ob)
    {
        selectObj = ob;
        ob.GetComponent<GY_BamBooAnimation>().stopAnimation();
        BGMController.PlaySoundEffect(GY_Sound.getAudio(GY_Sound.AudioEffect.LongTouch));
        DOTween.Kill(select_ani_id);
        progressBar.show(true, 0.5F);
        progressBar.setPosition(new Vector2(Input.GetTouch(0).position.x,Input.GetTouch(0).position.y));
        // The value climbs linearly to 1 after a 0.2 s delay. Drag rotation is switched off only
        // once that delay has passed, so a brief touch still lets the grove rotate. Example: with
        // doneTime 4 the bar fills after about 4.2 s of holding.
        DOTween.To(delegate () { return select_val; }, delegate (float x) { select_val = x; }, 1, doneTime)
            .SetDelay(0.2F)
            .OnStart(delegate () {
                GetComponent<DragRoation>().enabled = false;
            })
            .OnUpdate(delegate () {
                progressBar.setProgressValue(select_val);
            })
            .SetId(select_ani_id)
            .SetEase(Ease.Linear)
            .OnComplete(delegate () {
                // The menu unlock and done flag take effect at once. The highlight and done sound
                // follow, and the hand-off to GY_KaiTong waits one second in the Delay coroutine.
                GY_MENU.Instance.setMainPageButtonHide(true,0);
                GY_MENU.Instance.unlock(GY_MENU.Level_B.kai_tong);
                done = true;
                // The highlighting component is added on this stalk's first completion and reused
                // on later ones.
                GY_ModelHighlighting model = ob.GetComponent<GY_ModelHighlighting>();
                if (model == null)
                {
                    model = ob.AddComponent<GY_ModelHighlighting>();
                }
                model.setColor(new Color(1, 1, 1,0.3F));
                model.heightlight();
                BGMController.PlaySoundEffect(GY_Sound.getAudio(GY_Sound.AudioEffect.Done));
                StartCoroutine(Delay.run(delegate () {
                    kaitong.gameObject.SetActive(true);
                    kaitong.begin(ob);
                    GetComponent<DragRoation>().enabled = false;
                    // Turns the camera parent about Y toward the stalk over one second. When the
                    // turn ends, the next text is shown, the level status changes, reset
                    // deactivates the grove, and ob is set active again.
                    superCameraObj.transform.DOLookAt(ob.transform.position, 1, AxisConstraint.Y).OnComplete(delegate () {
                        GY_TextManage.Instance.showNextText(0);
                        GY_LevelManage.Instance.status = (int)GYStatus.kaitong;
                        reset();
                        ob.SetActive(true);
                    });
                    // The stalks and particles fade over two seconds, while the background fades
                    // over one and is then deactivated.
                    bambooGroveHide(true);
                    bgRender.sharedMaterial.DOFade(0, 1).OnComplete(delegate () { bgRender.gameObject.SetActive(false); });
                }, 1));
                BGMController.StopSoudEffect(GY_Sound.getAudio(GY_Sound.AudioEffect.LongTouch));
                progressBar.show(false,0);
            });
    }

    /// <summary>
    /// Puts the grove back to its starting look and then deactivates this object. The particle
    /// parent stays inactive until initXuanZhu turns it on.
    /// </summary>
    public void reset()
    {
        done = false;
        bgRender.sharedMaterial.color = new Color(1, 1, 1, 1);
        GetComponent<DragRoation>().enabled = true;
        // A hide fade still running is killed first, so it neither overrides these tints nor
        // deactivates the stalks afterwards.
        for (int i = 0; i < maters.Length; i++)
        {
            DOTween.Kill(maters[i]);
            maters[i].SetColor("_MainTint", new Color(1, 1, 1, 1));
        }
        foreach (GameObject ob in bamboos)
        {
            ob.SetActive(true);
        }
        for (int i = 0; i < particles.Length; i++)
        {
            DOTween.Kill(particles[i].sharedMaterial);
            particles[i].sharedMaterial.SetColor("_TintColor",new Color(1,1,1));
        }
        particles[0].transform.parent.gameObject.SetActive(false);
        gameObject.SetActive(false);
    }


    /// <summary>
    /// With hide true, each stalk material and each particle material fades to 0 over two seconds.
    /// Only the last material's tween deactivates the stalks and particle parent, so with an empty
    /// maters array they stay active. With hide false, all of them fade back in over 0.1 s and are
    /// reactivated at once.
    /// </summary>
    public void bambooGroveHide(bool hide)
    {
        if (hide)
        {
            for (int i = 0; i < maters.Length; i++)
            {
                if (i == maters.Length - 1)
                {
                    maters[i].DOFade(0, "_MainTint", 2).OnComplete(delegate ()
                    {
                        foreach (GameObject ob in bamboos)
                        {
                            ob.SetActive(false);
                        }
                        particles[0].transform.parent.gameObject.SetActive(false);
                    });
                    continue;
                }
                maters[i].DOFade(0, "_MainTint", 2);
            }
            for (int i = 0; i < particles.Length; i++)
            {
                // These are shared materials, so the fade reaches every renderer that uses them
                // and lasts until reset or the show branch sets them back.
                particles[i].sharedMaterial.DOFade(0, "_TintColor", 2);
            }

        }
        else
        {
            for (int i = 0; i < maters.Length; i++)
            {
                maters[i].DOFade(1, "_MainTint", 0.1F);
            }
            foreach (GameObject ob in bamboos)
            {
                ob.SetActive(true);
            }
            particles[0].transform.parent.gameObject.SetActive(true);
            for (int i = 0; i < particles.Length; i++)
            {
                particles[i].sharedMaterial.DOFade(1, "_TintColor", 0.1F);
            }
        }
    }

}
