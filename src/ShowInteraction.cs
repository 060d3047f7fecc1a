/*
 * Camera controller for the fan display. Awake lays out the fans and attaches their behaviours,
 * and Start opens the first fan. While a fan is open (set through setState), a one-finger double
 * tap closes it. A two-finger pinch moves the camera along Z, with damping near the limits and a
 * glide after release. SFanAction calls moveCameraToFar and moveCameraToNear to reposition the
 * camera, respace the fans and play sounds. The shadow's Z follows the camera.
 */
using UnityEngine;
using DG.Tweening;
using HedgehogTeam.EasyTouch;

public class ShowInteraction : MonoBehaviour
{
    public Transform shadowTran;
    public GameObject fanClassObjet;
    public AudioClip closeAud;

    private bool bScale = false;
    public float scaleVal = 0;
    private float moveY = 0;
    private float currentScale = 0;
    private float valZ;

    public float nearZ = -25.5f;
    private float camerazDefaultZ = -56;
    private float closeFanZ = -36;
    public int currentIndex;

    private float delayVal = 0;

	private string delayMoveID = "dmid";

    /// <summary>
    /// One slot per child of fanClassObjet, so its child count must not exceed Global.Fancount.
    /// </summary>
    private GameObject[] fanObjects = new GameObject[Global.Fancount];
    private FanState state = FanState.close;

    public AudioClip openAud; // 扇子打开，音效

    private string resetAnimationID = "aid";

    private Vector2 oldPosition1;
    private Vector2 oldPosition2;

    void Awake()
    {
        Application.targetFrameRate = 60;
        int index = 0;
        foreach (Transform tran in fanClassObjet.transform)
        {
            // Each fan root gets a disabled SFanRotate. Its first child gets SFanAction tagged
            // with the index, and its second gets a FanAction aimed at the first child.
            tran.localPosition = new Vector3(index * Global.miniDistance, -5.9f, -18.6f);
            tran.gameObject.AddComponent<SFanRotate>().enabled = false;
            fanObjects[index] = tran.GetChild(0).gameObject;
            fanObjects[index].AddComponent<SFanAction>()._tag = index;
            tran.GetChild(1).gameObject.AddComponent<FanAction>().targetTransform = tran.GetChild(0);
            tran.GetChild(1).GetComponent<MeshCollider>().enabled = false;
            index++;
        }

        //不同的手机需要使用不同的帧速率进行预览，帧率越高，预览越平整，对手机性能要求越高
        Application.targetFrameRate = 60;
    }

    // Use this for initialization
    void Start ()
    {
        // Z base that pinch offsets add to, refreshed at each pinch start.
        currentScale = transform.localPosition.z;
        refreshPositionForType(false, 0);
        // After 0.2 s, opens the first fan as though it had been double tapped.
        StartCoroutine(Delay.run(delegate()
        {
            fanClassObjet.transform.GetChild(0).GetChild(0).GetComponent<SFanAction>().doubleTapAction();
            Camera.main.gameObject.GetComponent<DragCameraFree>().enabled = false;
        }, 0.2f));
    }

    // LateUpdate is called after update
    void LateUpdate()
    {
        // While pinching, Z is clamped between -66 and -23.5, and X is locked to currentIndex *
        // maxDistance.
        if (bScale)
        {
            valZ = currentScale + scaleVal;
            if (valZ > nearZ + 2.0f)
                valZ = nearZ + 2.0f;
            else if (valZ < camerazDefaultZ - 10)
                valZ = camerazDefaultZ - 10;
            transform.localPosition = new Vector3(currentIndex * Global.maxDistance, moveY, valZ);
        }
    }

    // Update is called once per frame
    void Update ()
    {
        Gesture gesture = EasyTouch.current;
        if (gesture.type == EasyTouch.EvtType.On_DoubleTap && state == FanState.open)
        {
            // A one-finger double tap closes the current fan and disables its pressing and
            // rotation.
            if (gesture.touchCount == 1) {
                fanObjects[currentIndex].transform.parent.DOLocalRotate(new Vector3(0, 270), 0.5f);
                SFanAction fa = fanObjects[currentIndex].GetComponent<SFanAction>();
                fa.closeAnimation();
                fa.pressEnabled(false);
                SFanRotate fr = fanObjects[currentIndex].transform.parent.GetComponent<SFanRotate>();
                fr.speedValZero();
                fr.enabled = false;
            }
        }
        if (state == FanState.open)
        {
            pinchMovePositionZ(gesture);

            if (transform.localPosition.z > closeFanZ)
            {
                // Example: z = -26 gives (10) / 4.883 ≈ 2.05. moveY is applied only in LateUpdate
                // during a pinch.
                moveY = (transform.localPosition.z - closeFanZ) / 4.883f;
            }
            else {
                moveY = 0;
            }
        }
        shadowTran.localPosition = new Vector3(
            shadowTran.localPosition.x,
            shadowTran.localPosition.y,
            -transform.localPosition.z);
    }

    void pinchMovePositionZ(Gesture current)
    {
		if (Input.touchCount > 1) {
			if (Input.GetTouch (0).phase == TouchPhase.Moved
                || Input.GetTouch (1).phase == TouchPhase.Moved) {
				
				Vector2 nowPosition1 = Input.GetTouch (0).position;
				Vector2 nowPosition2 = Input.GetTouch (1).position;

				// The first moved frame of a pinch freezes drag, rotation and pressing, and
				// records the start Z.
				if (!bScale) {
					currentScale = transform.localPosition.z;
					setDragType (false, false);
					fanObjects[currentIndex].transform.parent.GetComponent<SFanRotate>().speedValZero();
					fanObjects[currentIndex].transform.parent.GetComponent<SFanRotate>().enabled = false;
					fanObjects [currentIndex].GetComponent<SFanAction> ().pressEnabled(false);
				}
				bScale = true;

				// The old positions are zero on the first frame, so that frame only records them.
				if (oldPosition1 != Vector2.zero && oldPosition2 != Vector2.zero) {
					float __offset = distance (oldPosition1, oldPosition2, nowPosition1, nowPosition2);
					float offsetRate = 1;

                    // Past nearZ the effect drops to 0.05 at 1 unit and 0 at 2 units. Past
                    // camerazDefaultZ it falls linearly to 0 over 10 units.
                    if (transform.position.z > nearZ)
                    {
                        offsetRate = 1 - (transform.position.z - nearZ) / 2.0f;
                        offsetRate *= 0.1f;
                        if (offsetRate < 0) {
                            offsetRate = 0;
                        }
                    }
                    else if (transform.position.z < camerazDefaultZ) {
                        offsetRate = 1 - (camerazDefaultZ - transform.position.z) / 10.0f;
                        if (offsetRate < 0) {
                            offsetRate = 0;
                        }
                    }

                    // Remembers the last pinch direction for the glide on release.
                    if (__offset > 0) {
                        delayVal = 1;
                    }
                    else
                    {
                        delayVal = -1;
                    }

					// Example: at local Z -56 the factor is 1, and at -28 it is 1.5, so a closer
					// camera moves further per pixel.
					scaleVal += __offset * Time.deltaTime * 1.8f * (1 + (transform.localPosition.z - camerazDefaultZ) / Mathf.Abs(camerazDefaultZ)) * offsetRate;
				}
				oldPosition1 = nowPosition1;
				oldPosition2 = nowPosition2;
			}
            if (Input.GetTouch(0).phase == TouchPhase.Ended || Input.GetTouch(1).phase == TouchPhase.Ended)
            {
                // rate is 1 at -56 and 0 at nearZ. Example: z -40.75 gives rate 0.5, so the glide
                // is ±1 unit over 0.3 s.
                float rate = 1 - (transform.localPosition.z - camerazDefaultZ) / Mathf.Abs(camerazDefaultZ - nearZ);
                delayVal = delayVal * 2 * rate;
                transform.DOLocalMoveZ(transform.localPosition.z + delayVal, 0.3f).SetId(delayMoveID);
                
                bScale = false;
                oldPosition1 = Vector2.zero;
                oldPosition2 = Vector2.zero;
				scaleVal = 0;
				resetPosition ();
                // Below -45 the fan is pressable again and DragCamera is on. Otherwise rotation
                // resumes, with limits refreshed if the pinch moved the camera back.
                if (transform.position.z < -45)
                {
                    if (fanObjects[currentIndex].transform.parent.localRotation.z != 0)
                    {
                        fanObjects[currentIndex].transform.parent.DOLocalRotate(new Vector3(0, 270), 0.5f);
                    }
                    fanObjects[currentIndex].GetComponent<SFanAction>().pressEnabled(true);
                    setDragType(true, false);
                }
                else
                {
                    SFanRotate fr = fanObjects[currentIndex].transform.parent.GetComponent<SFanRotate>();
                    fr.enabled = true;
                    if (transform.localPosition.z < currentScale) {
                        fr.updateAngle();
                    }
                }
            }
        }
    }
		
	public void refreshPositionForType (bool open, int index)
    {
		float offsetX = Global.miniDistance;
		if (open)
			offsetX = Global.maxDistance;
		
        for (int i = 0; i < fanObjects.Length; i++)
        {
            GameObject ob = fanObjects[i];
            if (open)
            {
                // ob is declared inside the loop, so each callback sees its own fan. Opening waits
                // for the 0.5 s move to end, while closing snaps at once.
                ob.transform.parent.DOMoveX(i * offsetX, 0.5f).OnComplete(delegate()
                {
                    ob.GetComponent<SFanAction>().setFanOpen(open);
                });
            }
            else {
                ob.transform.parent.DOMoveX(i * offsetX, 0.5f);
                ob.GetComponent<SFanAction>().setFanOpen(open);
            }
		}
		transform.DOMoveX(index * offsetX, 0.5f);
	}
		
	private void resetPosition ()
    {
        // Past either bound, the camera tweens back and any release glide is cancelled so they do
        // not conflict.
        DOTween.Kill(resetAnimationID, false);
        if (transform.position.z < camerazDefaultZ)
        {
            transform.DOMoveZ(camerazDefaultZ, 0.5f).SetId(resetAnimationID);
            DOTween.Kill(delayMoveID, false);
        }
        else if (transform.position.z > nearZ)
        {
            transform.DOMove(new Vector3(transform.position.x, 2.4f, nearZ), 0.5f).SetId(resetAnimationID);
            DOTween.Kill(delayMoveID, false);
        }
    }

    public void moveCameraToFar (int index)
    {
        // Called by SFanAction 0.4 s into its open sequence.
        transform.DOMoveZ(camerazDefaultZ, 0.5f);
        refreshPositionForType(true, index);
        currentIndex = index;
        shadowTran.gameObject.SetActive(true);
        BGMController.PlaySoundEffect(openAud);
    }

    public void moveCameraToNear (int index)
    {
        // The shadow is hidden once the move ends.
        transform.DOMove(new Vector3(transform.position.x, 0, closeFanZ), 0.5f).OnComplete(delegate() {
            shadowTran.gameObject.SetActive(false);
        });
        refreshPositionForType(false, index);
        currentIndex = index;
        BGMController.PlaySoundEffect(closeAud, 0.5f);
    }

	public void setDragType (bool drag, bool dragFree)
    {
        // Both DragCamera and DragCameraFree must be on this object. currentIndex is passed only
        // when DragCamera is enabled.
        gameObject.GetComponent<DragCamera>().enabled = drag;
        gameObject.GetComponent<DragCameraFree>().enabled = dragFree;
        if (drag)
        {
            gameObject.GetComponent<DragCamera>().CurrentIndex = currentIndex;
        }
    }

    //相机当前的 zoom值
    public float rate ()
    {
        // Example: Z -44 gives 0, -34.75 gives 0.5, and -25.5 gives 1.
        float rate = (44 + transform.localPosition.z) / 18.5f;
        if (rate > 1)
            rate = 1;
        else if (rate < 0)
            rate = 0;
        return rate;
    }

    float distance(Vector2 oP1, Vector2 oP2, Vector2 nP1, Vector2 nP2)
    {
        var leng1 = Mathf.Sqrt((oP1.x - oP2.x) * (oP1.x - oP2.x) + (oP1.y - oP2.y) * (oP1.y - oP2.y));
        var leng2 = Mathf.Sqrt((nP1.x - nP2.x) * (nP1.x - nP2.x) + (nP1.y - nP2.y) * (nP1.y - nP2.y));
        // Positive when the fingers spread apart.
        return leng2 - leng1;
    }

    public void setState (bool open)
    {
        // SFanAction sets this to true when opening finishes and to false when closing starts.
        if (open)
            state = FanState.open;
        else
            state = FanState.close;
    }
}
