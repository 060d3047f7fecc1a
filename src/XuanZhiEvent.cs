/*
 * Shows and hides the xianwei overlay when xuanzhiModel is tapped through EasyTouch. ShowXianWei
 * turns off XuanZhiWaggle, tweens the camera and models, and fades in the canvas.
 * ShowXianWeiCallback then allows HideXianWei, which runs the reverse chain down to
 * HideXianWeiCallback. That last step restores the camera x and the model rotation and turns
 * XuanZhiWaggle back on. clickNum and returnEnabled keep either chain from starting twice and keep
 * a hide from starting before a show ends.
 */
using UnityEngine;
using UnityEngine.UI;
using HedgehogTeam.EasyTouch;
using DG.Tweening;

public class XuanZhiEvent : MonoBehaviour {

	//data
	public GameObject xianweiModels;//新的显微镜小球体
	public GameObject xuanzhiModel;
	/// <summary>
	/// Local rotation that xuanzhiModel tweens back to during the hide.
	/// </summary>
	public Vector3 origanlRotation;
	public GameObject xianwei;//上层新增cavos
	private GameObject xianweiImage1;
	private GameObject xianweiImage2;
	private GameObject xianweiImage3;
	private GameObject xianweiMicro;
	private GameObject xianweiBackbutton;
	
	private Transform mCameraTR;//玄貔貅上层相机
	private Transform xuanzhiModelTR;
	private float posX;
	private Vector3 mCameraOrignalPos;//玄貔貅上层相机原始位置
	private bool returnEnabled;
	private int clickNum;
	
	// Use this for initialization
	void Start () {
		mCameraTR = Camera.main.GetComponent<Transform>();
		xuanzhiModelTR = xuanzhiModel.GetComponent<Transform>();
		
		// xianwei needs at least five children in this order: three images, the micro panel, then
		// the back button.
		Transform xianweiTR = xianwei.GetComponent<Transform>();
		xianweiImage1 = xianweiTR.GetChild(0).gameObject;
		xianweiImage2 = xianweiTR.GetChild(1).gameObject;
		xianweiImage3 = xianweiTR.GetChild(2).gameObject;
		xianweiMicro = xianweiTR.GetChild(3).gameObject;
		xianweiBackbutton = xianweiTR.GetChild(4).gameObject;
	}
	
	void Update () {
		Gesture gesture = EasyTouch.current;
		
		// Tap
		if( gesture.type == EasyTouch.EvtType.On_SimpleTap){
			
			if (gesture.pickedObject == xuanzhiModel) {
				ShowXianWei();
			}
		}
	}
	
	//显示显微镜
	void ShowXianWei(){
		// clickNum stays 1 until ShowXianWeiCallback or HideXianWeiCallback, so taps made while
		// either chain runs are ignored.
		if(clickNum == 1) return;
		clickNum ++;
		
		GetComponent<XuanZhiWaggle>().enabled = false;
		xianwei.SetActive(true);
		xianweiBackbutton.SetActive(true);
		mCameraOrignalPos = mCameraTR.position;
		
		xuanzhiModel.GetComponent<MegaPointCache>().animated = true;
		
		//求夹角
		float cosY;
		// These are the cosines of the angles to back and left. When forward lies within 90
		// degrees of back, a negative cosX picks the target with z at -180.
		cosY = Vector3.Dot (transform.forward.normalized, Vector3.back);
		float cosX;
		cosX = Vector3.Dot (transform.right.normalized, Vector3.left);
		
		// Join runs the camera move and both rotations together for 2 s, and the later Append
		// starts the z move only after them.
		Sequence seq = DOTween.Sequence();
		seq.Append(mCameraTR.DOMoveX(xuanzhiModelTR.position.x, 2));
		seq.Join(xuanzhiModelTR.DOLocalRotate(new Vector3(0f, 0f, 0f), 2, RotateMode.Fast));
		if(cosY >=0){
			if(cosX >=0){
				seq.Join(transform.DOLocalRotate(new Vector3(0f, 180f, 0f), 2, RotateMode.Fast));
			}else {
				seq.Join(transform.DOLocalRotate(new Vector3(0f, 180f, -180f), 2, RotateMode.Fast));
			}			
		} else {
		    seq.Join(transform.DOLocalRotate(new Vector3(0f, 180f, 0f), 2, RotateMode.Fast));
		}
		
		seq.Append(transform.DOMoveZ(-4.5f, 3));
		// This fade sits outside the sequence: it starts at 2.5 s, overlaps the z move, and hands
		// over to ShowMicroscope at 4.5 s.
		xianwei.GetComponent<CanvasGroup>().DOFade(1f, 2f).SetDelay(2.5f).OnComplete(ShowMicroscope);
	}
	//显示显微镜镜头
	void ShowMicroscope () {
		xianweiModels.SetActive(true);
		xuanzhiModel.GetComponent<MegaPointCache>().animated = false;
		xuanzhiModel.SetActive(false);
		
		xianweiImage1.GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
        xianweiImage3.GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
		// HideMicroscope reverses both tweens, fading image2 back in and shrinking image3 to 1000.
		xianweiImage2.GetComponent<Image>().DOFade(0f, 1);
		xianweiImage3.GetComponent<RectTransform>().DOSizeDelta(new Vector2(13000f, 13000f), 1f);
		
		xianweiMicro.GetComponent<CanvasGroup>().DOFade(1f, 1f).SetDelay(1f).OnComplete(ShowXianWeiCallback);
	}
	//回调
	void ShowXianWeiCallback () {
		returnEnabled = true;
		clickNum = 0;
	}
	//返回按钮调用
	public void HideXianWei(){
		// Ignored until the show chain has finished and while a hide is already running.
		if(!returnEnabled) return;
		if(clickNum == 1) return;
		clickNum ++;
		
		xianweiMicro.GetComponent<CanvasGroup>().DOFade(0f, 0.5f).OnComplete(HideMicroscope);
	}
	//隐藏显微镜功能
	void HideMicroscope () {
		ResetMicroStatus();//还原小球体状态
		xianweiImage3.GetComponent<RectTransform>().DOSizeDelta(new Vector2(1000f, 1000f), 1f)
		.OnComplete(HideMicroscopeCallback);
		xianweiImage2.GetComponent<Image>().DOFade(1f, 1f);
	}
	//隐藏显微镜功能回调
	void HideMicroscopeCallback(){
		ResetXianWeiModelsStatus();//还原4大玄貔貅静置状态
		xuanzhiModel.SetActive(true);
		
		// The camera jumps to the model's x at y 0 and z -5, then the sequence tweens its x back
		// to the value saved in ShowXianWei.
		mCameraTR.position = new Vector3(xuanzhiModelTR.position.x, 0, -5);
		xianweiImage1.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0f);
        xianweiImage3.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0f);
		
		// MegaPointCache plays from time 4 during the hide; HideXianWeiCallback stops it and sets
		// the time back to 0.
		xuanzhiModel.GetComponent<MegaPointCache>().time = 4.0f;
		xuanzhiModel.GetComponent<MegaPointCache>().animated = true;
		
		Sequence seq = DOTween.Sequence();
		seq.Append(xianwei.GetComponent<CanvasGroup>().DOFade(0f, 2f));
		seq.Join(xuanzhiModelTR.DOLocalRotate(origanlRotation, 3, RotateMode.Fast));
		seq.Join(transform.DOMoveZ(-1, 2));
		seq.Join(mCameraTR.DOMoveX(mCameraOrignalPos.x, 2));
		seq.OnComplete(HideXianWeiCallback);
	}
	//隐藏显微镜回调
	void HideXianWeiCallback(){
		GetComponent<XuanZhiWaggle>().enabled = true;
		
		xuanzhiModel.GetComponent<MegaPointCache>().animated = false;
		xuanzhiModel.GetComponent<MegaPointCache>().time = 0;
		
		xianwei.SetActive(false);	
		xianweiBackbutton.SetActive(false);
		
		returnEnabled = false;
		clickNum = 0;
	}
	//还原新4大神兽状态
	void ResetXianWeiModelsStatus () {
		// Leaves only the first of the three children active with XianWeiMovement enabled, then
		// hides the parent.
		Transform xianweiModelsTR = xianweiModels.GetComponent<Transform>();

		xianweiModelsTR.GetChild(0).gameObject.SetActive(true);
		xianweiModelsTR.GetChild(0).gameObject.GetComponent<XianWeiMovement>().enabled = true;
		
		xianweiModelsTR.GetChild(1).gameObject.SetActive(false);
		xianweiModelsTR.GetChild(1).gameObject.GetComponent<XianWeiMovement>().enabled = false;
		
		xianweiModelsTR.GetChild(2).gameObject.SetActive(false);
		xianweiModelsTR.GetChild(2).gameObject.GetComponent<XianWeiMovement>().enabled = false;
		
		xianweiModels.SetActive(false);
	}
	//还原小球体状态
	void ResetMicroStatus () {
		// Zeroes the world rotation of the micro panel's first four children.
		RectTransform microRT = xianweiMicro.GetComponent<RectTransform>();
		microRT.GetChild(0).rotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
		microRT.GetChild(1).rotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
		microRT.GetChild(2).rotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
		microRT.GetChild(3).rotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
	}
}
