/*
 * Runs the tap-to-open and fold-back sequence for one model in a group. A simple tap on this
 * object runs ClickAnimation, but only when tapJinBoEnable, isFold and clickEnabled are all true.
 * ClickAnimation locks and fades every object in jinboArr, stops camera scrolling and the parent
 * JinBoEvent's idle tweens, and tweens this transform and its parent toward the camera. Public
 * JinboUnfold marks the opened state, so the next new touch in Update starts closing. Public
 * Jinbofold tweens back to the poses saved in Start and at tap time, and its two callbacks restore
 * lighting, fades and click flags.
 */
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;
using HedgehogTeam.EasyTouch;
using SJScroll;

public class ControlJinboAnimation : MonoBehaviour {

	public GameObject mCamera;

	public GameObject directionLight;

	/// <summary>
	/// Each element must carry a ControlJinboAnimation, and its child(0).child(0) must have a
	/// MeshRenderer, whose material is faded out on open and back in on fold.
	/// </summary>
	public GameObject[] jinboArr;

	public SMTextEffectManage textEffect;

	public GameObject backToMenu;

	public AudioClip clickOpen;

	public AudioClip clickFold;

	private Transform ParentTR;

	private Animator myAnimator;

	private bool isFold;

	private bool isUnfold;

	/// <summary>
	/// Hash of the Animator's first parameter. It is set to 1 to play the open animation and to 0
	/// when folding.
	/// </summary>
	private int isPlayHash;

	public bool clickEnabled;

	private Vector3 originalPos;

	private Vector3 orignalRotation;

	private Vector3 parentOrignalPos;

	/// <summary>
	/// Captured at each tap rather than in Start, so folding returns the parent to whatever angle
	/// it had when tapped.
	/// </summary>
	private Vector3 parentOriginalRotation;

	/// <summary>
	/// Switched on and off by JinBoEvent as the page arrives or scrolls away.
	/// </summary>
	public bool tapJinBoEnable;



	// Use this for initialization
	void Start () {
	
		isFold = true;
		clickEnabled = true;

		myAnimator = GetComponent<Animator> ();

		// Needs the Animator controller to have at least one parameter, and the first one must be
		// the float driving the animation.
		isPlayHash = myAnimator.GetParameter (0).nameHash;


		originalPos = transform.localPosition;
		// Requires this object to have a parent. The parent is ParentTR, which the open and fold
		// tweens move.
		parentOrignalPos = transform.parent.localPosition;

		orignalRotation = transform.localRotation.eulerAngles;

		ParentTR = transform.parent;


	}
	
	// Update is called once per frame
	void Update () {

		if (Input.touchCount > 0) {

			if (Input.GetTouch(0).phase == TouchPhase.Began) {

				// isUnfold is cleared first, so later touches cannot queue a second close while
				// this one runs.
				if(isUnfold){
					
					isUnfold = false;


					BGMController.PlaySoundEffect(clickFold,1,false);

					ParentTR.GetComponent<GravitySensorForJinbo>().enabled = false;


					textEffect.JinboDesHide(gameObject.name);
					transform.GetChild(1).gameObject.SetActive(true);
					transform.GetChild(2).gameObject.SetActive(false);

					// Parent moves to z -4.3 while its rotation returns to zero over 0.5s, then
					// settles at z -4.0 over 1s. The animator, disabled by JinboUnfold, is
					// re-enabled to play on.
					Sequence mSeq = DOTween.Sequence();
					mSeq.Append(ParentTR.DOLocalMoveZ(-4.3f,0.5f));
					
					mSeq.Join(ParentTR.DOLocalRotate(Vector3.zero,0.5f));
					mSeq.Append(ParentTR.DOLocalMoveZ(-4.0f,1f));
					
					myAnimator.enabled = true;
					textEffect.JinboNameHide();
				}
			}

		}

		Gesture mGesture = EasyTouch.current;
		if(mGesture.type == EasyTouch.EvtType.On_SimpleTap){

			if(mGesture.pickedObject == gameObject){
				
				if(tapJinBoEnable && isFold && clickEnabled){

					clickEnabled = false;

					transform.GetChild(1).gameObject.SetActive(true);

					// Record the parent's rotation before ClickAnimation zeroes it.
					parentOriginalRotation = ParentTR.localRotation.eulerAngles;

					ClickAnimation();
				}
			}
		}

	}
	
	void ClickAnimation(){

		BGMController.PlaySoundEffect(clickOpen,1,false);

		backToMenu.SetActive(false);

		textEffect.JinboNameHide();


		// Sets clickEnabled false on every listed object, so none can be tapped until
		// JinbofoldCallback2 sets it back.
		foreach (GameObject jinbo in jinboArr) {

			jinbo.GetComponent<ControlJinboAnimation>().clickEnabled = false;
			
			Transform fatherTR = jinbo.GetComponent<Transform>();
			fatherTR.GetChild(0).GetChild(0).gameObject.GetComponent<MeshRenderer>().material.DOFade(0,0.5f);

		}
		mCamera.GetComponent<PageScrollCamera>().enabled = false;

		// isUnfolding stops JinBoEvent.PageCome from restarting the idle tweens while this model
		// is open.
		ParentTR.parent.gameObject.GetComponent<JinBoEvent>().isUnfolding = true;
		ParentTR.parent.gameObject.GetComponent<JinBoEvent>().DisableJinBoRotate();
		myAnimator.SetFloat(isPlayHash, 1f);				//根绝属性野开始执行动画
		Sequence mSeq = DOTween.Sequence();
		// For 1s this model turns to -90 on X and moves to its local origin while the parent goes
		// to zero rotation and (0,0,1). Then the parent moves to z -4 in 0.5s and the description
		// text is shown.
		mSeq.Append(transform.DOLocalRotate(new Vector3(-90,0,0),1));

		mSeq.Join(ParentTR.DOLocalRotate(new Vector3(0,0,0),1));
		mSeq.Join(transform.DOLocalMove(new Vector3(0,0,0),1));
		mSeq.Join(ParentTR.DOLocalMove(new Vector3(0,0,1),1));
		
		mSeq.Append(ParentTR.DOLocalMoveZ(-4,0.5f).OnComplete(ShowText));

		// The light is switched off while it rotates to zero over 0.5s. It comes back on in
		// DirectionLightMoveCallback.
		directionLight.GetComponent<Light>().intensity = 0;
		directionLight.GetComponent<Light>().enabled = false;
		directionLight.GetComponent<Transform>().DORotate(Vector3.zero,0.5f).OnComplete(DirectionLightMoveCallback);
	}

	void ShowText(){

		textEffect.JinboDesShow(gameObject.name);
	}

	void DirectionLightMoveCallback(){

		directionLight.GetComponent<Light>().enabled = true;

		directionLight.GetComponent<GravitySensorForJinbo>().enabled = true;
		ParentTR.GetComponent<GravitySensorForJinbo>().enabled = true;

		directionLight.GetComponent<Light>().DOIntensity(0.1f,1);
		// Each listed object's parent is put back to y 0 and zero rotation, removing the bob and
		// yaw left behind by the killed idle tweens.
		foreach (GameObject jinbo in jinboArr) {

			Vector3 pos = jinbo.GetComponent<Transform>().parent.localPosition;
			pos.y = 0;
			jinbo.GetComponent<Transform>().parent.localPosition = pos;

			jinbo.GetComponent<Transform>().parent.localRotation = Quaternion.Euler(Vector3.zero);
		}
	}


	public void JinboUnfold(){
		
		myAnimator.enabled = false;
		isUnfold = true;
		isFold = false;

		transform.GetChild (1).gameObject.SetActive (false);
		transform.GetChild (2).gameObject.SetActive (true);
	}

	public void Jinbofold(){

		isFold = true;

		// Restart the "jinboAnimation" state from time 0 on layer 0.
		myAnimator.Play("jinboAnimation",0,0);
		
		myAnimator.SetFloat(isPlayHash, 0f);

		directionLight.GetComponent<GravitySensorForJinbo>().enabled = false;

		// Rotations take 0.6s and moves take 1s. Callback1 restores the light and fades after the
		// rotation, and callback2 re-enables clicks only after the 1s move finishes.
		ParentTR.DOLocalRotate (parentOriginalRotation, 0.6f).SetId ("jinboFold");
		transform.DOLocalRotate (orignalRotation, 0.6f).SetId ("jinboFold").OnComplete(JinbofoldCallback1);

		transform.DOLocalMove(originalPos, 1).SetId ("jinboFold");
		ParentTR.DOLocalMove (parentOrignalPos, 1).SetId ("jinboFold").OnComplete(JinbofoldCallback2);


		mCamera.GetComponent<PageScrollCamera>().enabled = true;


		ParentTR.parent.gameObject.GetComponent<JinBoEvent>().isUnfolding = false;
		ParentTR.parent.gameObject.GetComponent<JinBoEvent>().EnableJinBoRotate();

		transform.GetChild(1).gameObject.SetActive(false);

	}


	void JinbofoldCallback1(){


		// Light goes back to (30,-40,0) at intensity 0.78, and every listed model fades back to
		// full opacity.
		directionLight.GetComponent<Transform>().DORotate(new Vector3(30,-40,0),0.5f);
		directionLight.GetComponent<Light>().DOIntensity(0.78f,0.5f);
		foreach (GameObject jinbo in jinboArr) {
			Transform fatherTR = jinbo.GetComponent<Transform>();

			fatherTR.GetChild(0).GetChild(0).gameObject.GetComponent<MeshRenderer>().material.DOFade(1,0.5f);
		}
	}


	void JinbofoldCallback2(){

		clickEnabled = true;
		foreach (GameObject jinbo in jinboArr) {

			jinbo.GetComponent<ControlJinboAnimation>().clickEnabled = true;
		}


		textEffect.JinboNameShow();

		backToMenu.SetActive(true);
	}
}
