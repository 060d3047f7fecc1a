/*
 * Runs a looping menu of AMenuItem objects whose indices are kept in static fields, so they
 * outlive a scene load and the menu reopens on the last entered item. OnCamCome and
 * OnCamWillChange take an item index and call the items' Leave and Enter. A tap on an item locks
 * input, plays that item's Loading animation, pushes the camera forward and loads the scene at the
 * same index in sceneNames.
 */
using UnityEngine;
using Fan;
using UnityEngine.UI;
using DG.Tweening;

public class Menu_Camera : MonoBehaviour
{
    public enum Direction
    {
        left,
        right
    }

    public AMenuItem[] items;
    public string[] sceneNames;

    public Transform shadowGroup;
    public Image settingImg;

    private bool isLoading;
    private static int enteredIndex;
    private static int oldPos, currentPos;
    private static Vector3 shadowDeltaPos;
    LoopCamController sCam;

    void Awake()
    {
        Application.targetFrameRate = 30;
        // The camera is placed before the shadow offset is measured below, so that offset is
        // relative to this starting pose.
        transform.localPosition = new Vector3(0, 3, -12);
        sCam = GetComponent<LoopCamController>();
        oldPos = currentPos = enteredIndex;
        // Statics outlive the scene, so the offset is measured on the first load and reused on
        // later loads.
        if (shadowDeltaPos == Vector3.zero)
        {
            shadowDeltaPos = transform.position - shadowGroup.position;
        }
    }

    void Start()
    {
        sCam.SetCurrentPos(enteredIndex);
        OnCamCome(enteredIndex);
        items[currentPos].Init();
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            print("escape");
            Application.Quit();
        }
        if (isLoading)
            return;
        HedgehogTeam.EasyTouch.Gesture gesture = HedgehogTeam.EasyTouch.EasyTouch.current;
        if (gesture.type == HedgehogTeam.EasyTouch.EasyTouch.EvtType.On_SimpleTap)
        {
            // Acts only when something was picked and no touch is active; the picked object is
            // matched against items to get the index into sceneNames.
            if (gesture.pickedObject != null && Input.touchCount == 0)
            {
                for (int i = 0; i < items.Length; i++)
                {
                    if (gesture.pickedObject == items[i].gameObject)
                    {
                        enteredIndex = i;
                        BGMController.PlaySoundEffect(BGMController.SoundEffect.Menu_Enter);
                        // Later Update calls return early once this is set, so a second tap cannot
                        // start another load.
                        isLoading = true;
                        sCam.enabled = false;
                        items[currentPos].Loading();
                        transform.DOLocalMove(new Vector3(0, -.5f, 3), 1, false).SetRelative(true);
                        settingImg.DOFade(0, 1);
                        LoadingScene.LoadScene(sceneNames[i]);
                        break;
                    }
                }
            }

        }
    }

    public void OnCamCome(int x)
    {
        oldPos = currentPos;
        currentPos = x;
        // Resets both neighbours to their side poses and wraps at the ends. With three items, x =
        // 0 sends items[2] left and items[1] right, and x = 2 sends items[1] left and items[0]
        // right.
        if (x > 0)
            items[x - 1].Leave(Direction.left);
        else
            items[items.Length - 1].Leave(Direction.left);
        if (x < items.Length - 1)
            items[x + 1].Leave(Direction.right);
        else
            items[0].Leave(Direction.right);
        shadowGroup.position = transform.position - shadowDeltaPos;
    }

    public void OnCamWillChange(int x)
    {
        BGMController.PlaySoundEffect(BGMController.SoundEffect.Swipe);
        // Direction comes only from comparing indices, so a move from currentPos 2 to x 0 enters
        // from the left.
        if (x > currentPos)
            items[x].Enter(Direction.right);
        else
            items[x].Enter(Direction.left);
    }
    public void SettingButtonClicked()
    {
        SDK.ShowMenu();
    }
}
