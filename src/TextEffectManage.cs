/*
 * Handles caption fades under the first child. Start hides the children at indexes 12 and 13, and
 * StartTextEffect fades the whole group in after one second. Arriving at page 17 fades those two
 * captions in once per visit, and any other page hides them instantly.
 */
using UnityEngine;
using DG.Tweening;

public class TextEffectManage : MonoBehaviour {

    private Transform TextMove;
    private GameObject meiluText;
    private GameObject fengyanText;
    private int once;

    void Start() {
        SetTextsOriginalState();
    }

    void SetTextsOriginalState() {
        // The other methods depend on these fields, so this must run before any of them.
        TextMove = transform.GetChild(0);
        meiluText = TextMove.GetChild(12).gameObject;
        meiluText.GetComponent<CanvasGroup>().alpha = 0;
        fengyanText = TextMove.GetChild(13).gameObject;
        fengyanText.GetComponent<CanvasGroup>().alpha = 0;
    }

    public void StartTextEffect() {
        TextMove.GetComponent<CanvasGroup>().DOFade(1f, 1f).SetDelay(1f);
    }

    public void OnCamCome(int page) {
        if (page == 17) {
            // once lets the fade run only on the first page-17 call. Any other page clears it, so
            // a later return to 17 fades the captions in again.
            if (once == 0) {
                once = 1;
            }
            else {
                return;
            }
            meiluText.GetComponent<CanvasGroup>().DOFade(1f, 0.5f);
            fengyanText.GetComponent<CanvasGroup>().DOFade(1f, 0.5f);
        }
        else {
            once = 0;
            meiluText.GetComponent<CanvasGroup>().alpha = 0;
            fengyanText.GetComponent<CanvasGroup>().alpha = 0;
        }
    }

    public void ShowMLAndFYText() {
        meiluText.GetComponent<CanvasGroup>().DOFade(1f, 0.5f);
        fengyanText.GetComponent<CanvasGroup>().DOFade(1f, 0.5f);
    }

    public void HideMLAndFYText() {
        meiluText.GetComponent<CanvasGroup>().DOFade(0f, 0.5f);
        fengyanText.GetComponent<CanvasGroup>().DOFade(0f, 0.5f);
    }
}
