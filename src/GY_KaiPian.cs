/*
 * Runs a one-swipe cut. Start records the local pose of each child of sub except the last two,
 * plus the collider's position; begin tweens the object into view and sets tzTouc.bTouch. While
 * bCut is true, a moving single touch whose ray hits a collider tagged "KAI_PIAN" swaps zheng for
 * sub and gives each piece a Rigidbody so it falls. After a 2 s tween of timeTran, the Done sound
 * plays, the object resets and the status advances. reset removes those Rigidbodies, restores the
 * recorded poses and deactivates the object.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using NORNETO.Status;

public class GY_KaiPian : MonoBehaviour
{
    public GameObject zheng;
    public GameObject sub;
    public GameObject _collider;
    public Transform timeTran;
    public TZ_TouchSlicer tzTouc;

    private Vector3   colliderDefaultPosition;
    private Vector3[] zhupianPos;
    private Vector3[] zhupianAngle;

    private bool bCut = true;

    // Use this for initialization
    void Start()
    {
        // The last two children of sub are excluded here and in every loop below. sub needs at
        // least two children, or the array size is negative, which throws.
        int count = sub.transform.childCount - 2;

        if (zhupianPos == null) zhupianPos = new Vector3[count];
        if (zhupianAngle == null) zhupianAngle = new Vector3[count];

        for (int i = 0; i < count; i++)
        {
            Transform child = sub.transform.GetChild(i);
            zhupianPos[i] = child.localPosition;
            zhupianAngle[i] = child.localRotation.eulerAngles;
        }

        colliderDefaultPosition = _collider.transform.localPosition;
    }

    // Update is called once per frame
    void Update()
    {
        if (bCut)
        {
            if(Input.touchCount == 1)
            {
                if (EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId))
                {
                    Debug.Log("Touched the UI");
                    return;
                }

                // 手指滑动
                // 判断射线碰撞检测
                if (Input.GetTouch(0).phase == TouchPhase.Moved)
                { //手指滑动
                    Ray ray = Camera.main.ScreenPointToRay(Input.GetTouch(0).position);
                    RaycastHit hit;

                    if (Physics.Raycast(ray, out hit))
                    {
                        // Plays on every moving frame whose ray hits any collider, tagged or not.
                        BGMController.PlaySoundEffect(GY_Sound.getAudio(GY_Sound.AudioEffect.Swip));
                        if (hit.collider.tag.Equals("KAI_PIAN"))
                        {
                            startAniamtion();
                            // Cleared so only one cut starts; reset sets it back.
                            bCut = false;
                        }
                    }

                }
            }
        }
    }

    public void begin()
    {
        transform.DOLocalMoveY(0, 0.5f).SetDelay(1).SetEase(Ease.OutBack).OnComplete(()=> {
            GY_LevelManage.Instance.status = (int)GYStatus.kaipian;
            tzTouc.bTouch = true;
            GY_LevelManage.Instance.KnifeLight.playKaiPian(1f);
        });
    }

    public void startAniamtion()
    {
        zheng.SetActive(false);
        sub.SetActive(true);
        
        for (int i = 0; i < sub.transform.childCount - 2; i++)
        {
            //物理特性
            Rigidbody body = sub.transform.GetChild(i).gameObject.AddComponent<Rigidbody>();
            // Each piece gets a new Rigidbody, so reset must remove it first, since Unity refuses
            // a second Rigidbody on the same object.
            body.drag = 5;
        }

        GY_MENU.Instance.setMainPageButtonHide(true);
        GY_MENU.Instance.unlock(GY_MENU.Level_B.zhu);

        _collider.transform.DOLocalMoveY(-0.1f, 0.4f);
        _collider.transform.DOScale(Vector3.one * 2, 0.3f).SetEase(Ease.Linear);

        // Only the 2 s duration matters for what follows; the completion callback runs reset
        // before showing text 1.
        timeTran.DOMoveX(1, 2).OnComplete(() => {
            BGMController.PlaySoundEffect(GY_Sound.getAudio(GY_Sound.AudioEffect.Done));

            reset();
            GY_TextManage.Instance.showNextText(1);
            GY_LevelManage.Instance.status = (int)GYStatus.zhu;

            tzTouc.bTouch = false;
        });
        
    }

    public void reset()
    {
        for (int i = 0; i < sub.transform.childCount - 2; i++)
        {
            Destroy(sub.transform.GetChild(i).GetComponent<Rigidbody>());
            Transform child = sub.transform.GetChild(i);
            // Index i matches the snapshot taken in Start, so child order must not change in
            // between.
            child.localPosition = zhupianPos[i];
            child.localRotation = Quaternion.Euler(zhupianAngle[i]);
        }
        zheng.SetActive(true);
        sub.SetActive(false);
        _collider.transform.localPosition = colliderDefaultPosition;
        _collider.transform.localScale = Vector3.one;
        bCut = true;
        gameObject.SetActive(false);
    }
}
