/*
 * Shows a tip button while the scroll camera is inside one of showTextArea's x ranges with x speed
 * of at most 2. The button is hidden when the camera is outside every range. Pressing it fades in
 * a background and the text child for that range, and the next touch start fades them out again.
 * The position check runs in LateUpdate.
 */
using UnityEngine;
using Fan;
using UnityEngine.UI;
using DG.Tweening;

public class WhetherTrigerShowTextButton : MonoBehaviour {

    public Vector2[] showTextArea;
    private ScrollCamera scrollCam;
    public GameObject tipBtn;
    public GameObject textBg;
    public GameObject textParent;
    private Transform textTR;
    private bool btnIsShowing;
    private bool textIsShowing;
    private float setSpeed;
    private int index;
    private int outsideCount;

    void Start() {
        SetOrignalValue();
    }

    void SetOrignalValue() {
        setSpeed = 2f;
        scrollCam = Camera.main.GetComponent<ScrollCamera>();
        textTR = textParent.GetComponent<Transform>();
    }

    void Update() {
        if (Input.touchCount > 0) {
            // Any new first touch dismisses the text while it is shown.
            if (Input.GetTouch(0).phase == TouchPhase.Began && textIsShowing) {
                HideText();
            }
        }
    }

    void LateUpdate () {
        JugdePosAndShowBtn();
	}

    void JugdePosAndShowBtn() {
        for (var i = 0; i < showTextArea.Length; i++) {
            if (scrollCam.position.x >= showTextArea[i].x && scrollCam.position.x <= showTextArea[i].y) {
                // Passing through a range at higher speed does not show the button.
                if ((Mathf.Abs(scrollCam.speed.x) <= setSpeed)) {
                    if (!btnIsShowing) {
                        // index records which range triggered the button. ShowText and HideText
                        // use it to pick the child of textParent at the same position.
                        index = i;
                        ShowBtn();
                    }
                }
            }
            else
            {
                outsideCount++;
            }
        }     
        // outsideCount tallies the ranges the camera is outside in this frame. With 3 ranges,
        // being inside one gives 2, which equals Length-1 and resets the count. Being outside all
        // gives 3, which resets the count and hides the button. Other counts carry into the next
        // frame.
        if (outsideCount == showTextArea.Length - 1) {
            outsideCount = 0;
        }
        if (outsideCount == showTextArea.Length) {
            outsideCount = 0;
            if (btnIsShowing) {
                DisAppearBtn();
            }
        }
    }

    void ShowBtn() {
        btnIsShowing = true;
        tipBtn.GetComponent<TextButtonUtility>().Show(true);
        // The listener is added here and removed in DisAppearBtn, and btnIsShowing guards both
        // calls, so one ShowText handler is attached per appearance.
        tipBtn.GetComponent<Button>().onClick.AddListener(ShowText);
    }

    void DisAppearBtn() {
        btnIsShowing = false;
        tipBtn.GetComponent<Button>().onClick.RemoveListener(ShowText);
        tipBtn.GetComponent<TextButtonUtility>().Hide();
    }

    void ShowText() {
        print(index);
        textIsShowing = true;
        tipBtn.GetComponent<CanvasGroup>().DOFade(0f, 0.2f);
        textBg.GetComponent<CanvasGroup>().DOFade(1f, 0.2f);
        textTR.GetChild(index).gameObject.GetComponent<CanvasGroup>().DOFade(1f, 0.2f);
    }

    void HideText() {
        print(index);
        textIsShowing = false;
        tipBtn.GetComponent<CanvasGroup>().DOFade(1f, 0.2f);
        textBg.GetComponent<CanvasGroup>().DOFade(0f, 0.2f);
        textTR.GetChild(index).gameObject.GetComponent<CanvasGroup>().DOFade(0f, 0.2f);
    }


}
