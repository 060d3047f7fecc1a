/*
 * Runs the transition into and out of a selection view around xuanZhiParent, with each switch
 * hidden behind a fade of loadingImage. ShanMianEvent starts a chain of tween callbacks: fade in,
 * swap the scene objects and move the view in, fade out, then enable XuanZhiEvent and
 * XuanZhiWaggle and hook the back button. The back button runs the reverse chain and restores the
 * camera position saved at the start. isAnimation stays true, and ScrollCamera stays disabled,
 * from the start until the return chain ends.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class SM1Event : MonoBehaviour
{
 
    public GameObject backToMenu;
    private Transform mCameraTR;

    public GameObject xuanZhiParent;
    private Transform xuanZhiParentTR;
    private GameObject xuanzhi;

    public GameObject blurground;
    public GameObject backBtn;
    public GameObject loadingImage;

    private bool isAnimation;

    private Vector3 mCameraOrignalPos;

    private void Start()
    {
      
        mCameraTR = Camera.main.GetComponent<Transform>();
        xuanZhiParentTR = xuanZhiParent.GetComponent<Transform>();
        xuanzhi = xuanZhiParent.GetComponent<Transform>().GetChild(0).gameObject;
    }
    private void Update()
    {
     

    }

    /// <summary>
    /// Reached by name through SendMessage, e.g. SM1TapEvent's SendMessageUpwards; repeat calls are
    /// ignored until SetupAfterXuanzhiDisappear clears isAnimation.
    /// </summary>
    private void ShanMianEvent()
    {
        if (isAnimation == false)
        {
            isAnimation = true;
            backToMenu.SetActive(false);
            Camera.main.GetComponent<Fan.ScrollCamera>().enabled = false;

            mCameraOrignalPos = mCameraTR.position;

            loadingImage.SetActive(true);


            loadingImage.GetComponent<CanvasGroup>().DOFade(1, 0.5f).OnComplete(LoadingImageCallback);
        }
        

    }
    private void LoadingImageCallback()
    {
        // Camera x goes to 0 while y and z keep their saved values.
        mCameraTR.position = new Vector3(0, mCameraOrignalPos.y, mCameraOrignalPos.z);

        blurground.SetActive(true);
        backBtn.SetActive(true);


        gameObject.SetActive(false);
        xuanzhi.SetActive(true);
        xuanZhiParentTR.DOMoveZ(-1, 1);


        loadingImage.GetComponent<CanvasGroup>().DOFade(0, 1.5f).OnComplete(SetupAfterShowXuanzhi);
    }
    private void SetupAfterShowXuanzhi()
    {
        xuanZhiParent.GetComponent<XuanZhiEvent>().enabled = true;
        xuanZhiParent.GetComponent<XuanZhiWaggle>().enabled = true;
        // The listener is added only after the fade-out and removed in XuanZhiBackButtonEvent, so
        // each opening adds exactly one listener.
        backBtn.GetComponent<Button>().onClick.AddListener(XuanZhiBackButtonEvent);
    }

    private void XuanZhiBackButtonEvent()
    {
        xuanZhiParent.GetComponent<XuanZhiEvent>().enabled = false;
        xuanZhiParent.GetComponent<XuanZhiWaggle>().enabled = false;

        backBtn.GetComponent<Button>().onClick.RemoveListener(XuanZhiBackButtonEvent);

        loadingImage.GetComponent<CanvasGroup>().DOFade(1, 0.7f).OnComplete(LoadingImageCallbackForBackbutton);
    }

    private void LoadingImageCallbackForBackbutton()
    {
        backToMenu.SetActive(true);
        // Puts the parent back at z 30, turned 180 degrees, which is where the next opening's
        // DOMoveZ to -1 starts from.
        xuanZhiParentTR.position = Vector3.forward * 30;
        xuanZhiParentTR.rotation = Quaternion.Euler(0, 180, 0);
        xuanzhi.GetComponent<Transform>().rotation = Quaternion.Euler(-35, -187, -10);
        // Restores all three saved camera coordinates, undoing the x reset made on entry.
        mCameraTR.position = new Vector3(mCameraOrignalPos.x,mCameraOrignalPos.y,mCameraOrignalPos.z);
        backBtn.SetActive(false);
        blurground.SetActive(false);


        gameObject.SetActive(true);
        xuanzhi.SetActive(false);
  
        loadingImage.GetComponent<CanvasGroup>().DOFade(0, 1f).OnComplete(SetupAfterXuanzhiDisappear);


   
    }
    private void SetupAfterXuanzhiDisappear()
    {
        loadingImage.SetActive(false);
        isAnimation = false;
        Camera.main.GetComponent<Fan.ScrollCamera>().enabled = true;
    }
}
