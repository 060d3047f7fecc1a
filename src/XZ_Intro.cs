/*
 * Intro overlay that fades in the textContainer child named after the current language and waits
 * for a press followed by a release. It then disables itself, fades the background and text out,
 * lets raycasts pass the background and invokes onClick.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class XZ_Intro : MonoBehaviour {

    public Image bg;
    public Transform textContainer;
    public UnityEvent onClick;
    bool isPressed;

	void Awake () {
        // The background catches raycasts while shown, so taps do not reach UI beneath it.
        bg.raycastTarget = true;
	}

    void Start() {
        SDK.Language lang = SDK.GetLanguage();
        // The matching child needs a CanvasGroup for the fade.
        textContainer.Find(lang.ToString()).gameObject.GetComponent<CanvasGroup>().DOFade(1f, 0.5f);
    }
	
	void Update () {
        if (Input.GetMouseButtonDown(0) || ((Input.touchCount > 0) && Input.GetTouch(0).phase == TouchPhase.Began)) {
            isPressed = true;
            // Press and release are handled in separate frames; a release only counts after a
            // press has been seen.
            return;
        }
        if (!isPressed) {
            return;
        }
        if (Input.GetMouseButtonUp(0) || ((Input.touchCount > 0) && Input.GetTouch(0).phase == TouchPhase.Ended)) {
            // Disabling stops Update, so onClick fires only once.
            enabled = false;
            bg.DOFade(0f, 0.5f);
            bg.raycastTarget = false;
            textContainer.GetComponent<CanvasGroup>().DOFade(0f, 0.5f);
            onClick.Invoke();
        }
    }
}
