/*
 * Handles a tappable bamboo tube. Touching it while tapping is enabled brings it forward with
 * fades, sound and a back button, then lets one finger rotate it with tweened inertia until the
 * back button restores everything. Show and hide tweens share animationTag, and neither transition
 * starts while any of them runs. The objects named MLZhuTong and FYZhuTong each fade out the other
 * while shown. Camera callbacks disable tapping away from three stored camera positions and
 * re-enable it when a page is reached.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using HedgehogTeam.EasyTouch;
using DG.Tweening;
using SJScroll;


public class ZhuTongEvent : MonoBehaviour
{
	#region 竹筒事件变量
	private float camPos0, camPos1, camPos2;

	string animationTag = "sj_zhutong";
	//点击出现竹筒
	public AudioClip enterSound, exitSound;
	public GameObject Blurground;
	public GameObject[] bambooForest;
	public GameObject backToMenu, backBtn;
	public GameObject meilu , fengyan;
	public TextEffectManage textAndImage;

	//旋转相关
	private float axisX, axisY;
	private bool isShowing,isInertia;
	private Vector3 originalRotation, parentOriginalPos;
	string yoyoTag;
	private bool isMeiLu, isFengYan , tapZhuTongEnable;
	#endregion

	/// <summary>
	/// Use this for initialization
	/// </summary>
	void Start(){
		tapZhuTongEnable = true;
		// The idle bob gets its own id per object, so killing it on one tube leaves the others
		// bobbing.
		yoyoTag = "sj_yoyo" + gameObject.name;
		ZhuTongWaggle ();
		// ResetZhuTongState tweens back to this rotation and parent position.
		originalRotation = transform.rotation.eulerAngles;
		parentOriginalPos = transform.parent.localPosition;
		
		if (gameObject.name.Equals("MLZhuTong")) {
			isMeiLu = true;
		}

		if (gameObject.name.Equals("FYZhuTong")) {
			isFengYan = true;
		}

		// The camera x values at indices 13, 16 and 17 are the only ones at which OnCameraMove
		// leaves tapping enabled.
		camPos0 = Camera.main.GetComponent<PageScrollCamera>().cameraPosArr [13];
		camPos1 = Camera.main.GetComponent<PageScrollCamera>().cameraPosArr [16];
		camPos2 = Camera.main.GetComponent<PageScrollCamera>().cameraPosArr [17];
	}




	void Update()
	{
		if (EasyTouch.current.type == EasyTouch.EvtType.On_TouchDown) {
			if (EasyTouch.current.pickedObject == gameObject) {
				// Showing is blocked while the tube is already shown or while any tagged
				// transition is still running.
				if (tapZhuTongEnable && !isShowing && !DOTween.IsTweening (animationTag)) {
					ShowZhuTong ();
				}
			}
		}

		#region 旋转
		if (!isShowing)
			return;

		if (Input.touchCount == 1) {
			var touch = Input.GetTouch (0);

			// A new touch stops any coasting along with every tween carrying animationTag.
			if (touch.phase == TouchPhase.Began) {
				isInertia = false;
				DOTween.Kill(animationTag);
			}

			if (touch.phase == TouchPhase.Moved) {

				// Drag deltas are scaled by 0.2: horizontal drag turns the tube about world Y and
				// vertical drag about world X.
				axisX = touch.deltaPosition.x * 0.2f;
				axisY = touch.deltaPosition.y * 0.2f;
				transform.Rotate (new Vector3 (axisY, -axisX, 0f), Space.World);
			}

			if (touch.phase == TouchPhase.Stationary) {
				axisX = 0f;
				axisY = 0f;
			}

			if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) {

				// Coasting happens only after a release that directly follows movement. Both axes
				// ease to zero over 3 seconds, and only the second tween clears isInertia.
				if (axisX != 0f || axisY != 0f) {
					isInertia = true;
					DOTween.To (() => axisX, x => axisX = x, 0f, 3f).SetId (animationTag);
					DOTween.To (() => axisY, x => axisY = x, 0f, 3f).SetId (animationTag).OnComplete(InertiaCallback);
				}
			}
		}
		#endregion
	}

	void LateUpdate(){

		if (isInertia) {

			// Keeps applying the tweened axes while coasting, so the tube slows to a stop.
			transform.Rotate (new Vector3 (axisY, -axisX, 0f), Space.World);
		}
	}





	#region 竹筒状态
	//--------------------------------------------------------------竹筒状态
	/// <summary>
	/// 展示竹筒
	/// </summary>
	void ShowZhuTong()
	{
		BGMController.PlaySoundEffect (enterSound , 1.0F , false);
		DOTween.Kill (yoyoTag);

		//交换对方位置和自己的位置
		if (isMeiLu) {
			// For MLZhuTong, the grandparent moves and the other tube fades only when the
			// grandparent is away from x 0. The check also sets the pinch camX.
			if (!JudgeMeiLuZhuTongPos ()) {   // 不是平缓位置
				textAndImage.HideMLAndFYText ();
				transform.parent.parent.DOLocalMove (new Vector3 (12f, 0f, 0f), 0.5f).SetId (animationTag);
				Color color = new Color (0f, 0f, 0f, 0f);
				fengyan.GetComponent<MeshRenderer> ().material.DOColor (color, "_MainTint", 0.5f).SetId (animationTag).OnComplete (FanYanFadeCallback);
			}
		}

		if (isFengYan) {
			textAndImage.HideMLAndFYText ();
			Color color = new Color (0f, 0f, 0f, 0f);
			meilu.GetComponent<MeshRenderer> ().material.DOColor (color, "_MainTint", 0.5f).SetId (animationTag).OnComplete (MeiLuFadeCallback);
			transform.DOLocalMoveY (1.3f, 0.5f).SetId (animationTag);
		}


		transform.parent.DOLocalMove (Vector3.zero, 0.5f).SetId (animationTag);

		HideForest();


		// Page scrolling stays off while the tube is shown and comes back only in
		// BackBtnEventCallback, after the exit fade.
		Camera.main.GetComponent<PageScrollCamera> ().enabled = false;

		transform.parent.GetComponent<GravitySensorForZhuTong> ().enabled = true;
		backBtn.SetActive (true);

		backBtn.GetComponent<CanvasGroup> ().DOFade (1, 0.5f).SetId (animationTag);
		// Added on each show and removed in BackBtnEvent, so the listener is registered once per
		// visit.
		backBtn.GetComponent<Button>().onClick.AddListener (BackBtnEvent);

		backToMenu.SetActive (false);
		// The blur fade's completion sets isShowing, so rotation and pinch begin only after the
		// entry transition ends.
		Blurground.GetComponent<SpriteRenderer> ().material.DOFade (1, 0.5f).SetId (animationTag).OnComplete (ShowZhuTongCallback);
	}

	//展示竹筒回调
	void ShowZhuTongCallback()
	{
		gameObject.GetComponent<PinchZhuTong> ().enabled = true;		//打开缩放
		isShowing = true;
	}

	void FanYanFadeCallback()
	{
		fengyan.SetActive (false);
	}
		
	void MeiLuFadeCallback()
	{
		meilu.SetActive (false);
	}

	//点击返回按钮
	void BackBtnEvent()
	{
		// Ignored while any tagged tween runs, which includes the entry transition and rotation
		// inertia.
		if (DOTween.IsTweening (animationTag))
			return;
		
		BGMController.PlaySoundEffect (exitSound, 1.0F, false);

		// Cleared first so Update stops rotating the tube during the exit.
		isShowing = false;

		//在这里关闭 pinch
		gameObject.GetComponent<PinchZhuTong> ().enabled = false;

		//交换对方位置和自己的位置
		if (isMeiLu) {
			if (!JudgeMeiLuZhuTongPos ()) {  // 不是平缓位置
				transform.parent.parent.DOLocalMove (new Vector3 (9.5f, 2f, 2f), 0.5f).SetId (animationTag);
				fengyan.SetActive (true);

				Color color = new Color (0.6f, 0.6f, 0.6f, 1f);
				fengyan.GetComponent<MeshRenderer> ().material.DOColor (color, "_MainTint", 0.5f).SetId (animationTag);
			}
		}

		if (isFengYan) {
			meilu.SetActive (true);

			Color color = new Color (0.58f, 0.58f, 0.58f, 1f);
			meilu.GetComponent<MeshRenderer> ().material.DOColor (color, "_MainTint", 0.5f).SetId (animationTag);
			transform.DOLocalMoveY (0f, 0.5f).SetId (animationTag);
		}

		ShowForest ();

		transform.parent.GetComponent<GravitySensorForZhuTong> ().enabled = false;

		// Ends by restarting the idle bob once the tube's rotation has returned.
		ResetZhuTongState ();
		backBtn.GetComponent<Button>().onClick.RemoveListener(BackBtnEvent);
		backBtn.GetComponent<CanvasGroup> ().DOFade (0, 0.5f).SetId (animationTag);

		Blurground.GetComponent<SpriteRenderer> ().material.DOFade (0, 0.5f).SetId (animationTag).OnComplete (BackBtnEventCallback);
	}

	void BackBtnEventCallback()
	{
		textAndImage.ShowMLAndFYText ();
		backBtn.SetActive (false);
		backToMenu.SetActive (true);

		Camera.main.GetComponent<PageScrollCamera> ().enabled = true;

	}


	void InertiaCallback()
	{
		isInertia = false;
	}


	void ResetZhuTongState()
	{
		// These reset tweens last 1 second while the fades last 0.5, so BackBtnEventCallback can
		// run before the tube has settled.
		transform.DOScale (1f, 1f).SetId (animationTag);
		transform.parent.DORotate (new Vector3 (0, 0, 0), 1f).SetId (animationTag);
		transform.parent.DOLocalMove (parentOriginalPos, 1f).SetId (animationTag);

		transform.DORotate (originalRotation, 1f).SetId (animationTag).OnComplete (ZhuTongWaggle);
	}

	//隐藏竹林
	void HideForest()
	{
		for (int i = 0; i < bambooForest.Length; i++) {
			bambooForest [i].GetComponent<SpriteRenderer> ().material.DOFade (0, 0.5f).SetId (animationTag);
		}
	}

	//展示竹林
	void ShowForest()
	{
		for (int i = 0; i < bambooForest.Length; i++) {
			bambooForest [i].GetComponent<SpriteRenderer> ().material.DOFade (1, 0.5f).SetId (animationTag);
		}
	}


	//竹筒晃动
	void ZhuTongWaggle()
	{		
		// Loops forever, easing the parent's local y to 0.3 and back over 3 seconds each way.
		transform.parent.DOLocalMoveY (0.3f, 3f).SetEase (Ease.InOutQuad).SetLoops (-1, LoopType.Yoyo).SetId (yoyoTag);
	}


	//StartDecision
	//判断竹筒是否在平缓位置
	bool JudgeMeiLuZhuTongPos()
	{
		// Uses an exact float comparison: only a local x of exactly 0 counts as level and sets the
		// pinch camX to 160; any other value sets 172.
		if (transform.parent.parent.localPosition.x == 0f) {
			GetComponent<PinchZhuTong> ().camX = 160f;
			return true;
		} else {
			GetComponent<PinchZhuTong> ().camX = 172f;
			return false;
		}
	}
	//-----EndDecision
	#endregion

	public void OnCameraMove(float camX){
		// Any camera x other than the three stored positions disables tapping until OnCameraCome
		// runs.
		if (tapZhuTongEnable && camX != camPos0 && camX != camPos1 && camX != camPos2) {
			tapZhuTongEnable = false;
		}
	}

	public void OnCameraCome(int index)
	{
		tapZhuTongEnable = true;
	}
}
