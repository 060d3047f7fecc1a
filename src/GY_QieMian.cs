/*
 * Runs a staged, touch-driven sequence over a set of scene objects, advancing the integer status
 * held by GY_LevelManage.Instance. In the fanMian stage, single-finger drags raycast against
 * numbered children of LineCollider, and each lift runs drawLine, which turns a dotted sprite
 * solid for every pair of adjacent touched colliders (the last pairs with the first); once every
 * segment is solid, the face fades in and status becomes liangmian two seconds later. In the
 * humian, zhemian and shangmian stages, a two-finger pinch-in released while _animation is false
 * runs zheMian, the break animation, or shangMian. The public init* methods set up one stage
 * directly, and reset restores poses and colors, then deactivates this object. While b_keep is
 * set, a hint appears after helpTime seconds.
 */
using UnityEngine;
using System;
using DG.Tweening;
using UnityEngine.EventSystems;
using HedgehogTeam.EasyTouch;
using NORNETO.Status;

public class GY_QieMian : MonoBehaviour {
	/// <summary>
	/// Direction of the most recent pinch; Update clears it to none on every two-finger lift.
	/// </summary>
	enum PinchType
	{
		pinchIn,
		pinchOut,
		none,
	}
	public GameObject LineCollider;
	/// <summary>
	/// One flag per child of LineCollider, indexed by the collider's name minus one; touchCollider
	/// sets flags and drawLine consumes them.
	/// </summary>
	private bool[] lineColliderTouch;
	/// <summary>
	/// One flag per traced segment, same length as lineColliderTouch; a flag stays true until
	/// reset, and done needs all of them true.
	/// </summary>
	private bool[] linesShow;
	public SpriteRenderer backSp;
	public GameObject superDottedLine;
	public GameObject superLine;
	public GameObject fanFaceObj;
	public GameObject face_mid;
	public GameObject face_up;
	public GameObject[] zhuGanOBjs;
	public GameObject bugObj;

	/// <summary>
	/// Set once every segment is shown; it stops Update from tracing further until reset clears it.
	/// </summary>
	private bool bdone;

	public Transform zheMianFanTransform;

	public GameObject zheMianObj;

	public GameObject fanBone;
	public GameObject fan;

	/// <summary>
	/// True while a stage transition's tweens run; Update ignores pinch releases while it is set.
	/// </summary>
	public bool _animation;
	private PinchType pinchType;
	/// <summary>
	/// Delta of the last pinch event; a release only triggers a step when this exceeds 30.
	/// </summary>
	private float deltaPinch;

	/// <summary>
	/// Two instantiated copies created by initHuMian or addJiaotiao, destroyed by zheMian or reset.
	/// </summary>
	private GameObject[] fanFaces = new GameObject[2];
	/// <summary>
	/// Fifteen instances, one per child 0 to 14 of fanFaceObj, so fanFaceObj needs at least fifteen
	/// children of its own.
	/// </summary>
	private GameObject[] jiaTiao = new GameObject[15];

	private Color dottedColor = new Color(0.8f,0.8f,0.8f,1);
	private Color faceColor = new Color(0.91764706f,0.9098039f,0.8784314f,1);

	/// <summary>
	/// Seconds of waiting before the swipe hint shows; keepTime accumulates toward it only while
	/// b_keep is true.
	/// </summary>
	private float helpTime = 10f;
	private float keepTime;
	private bool b_keep;
	/// <summary>
	/// The arrays are built only when null, so their length is fixed by LineCollider's child count
	/// at the first Start. Using .material gives each renderer its own material copy, and setting
	/// alpha 0 here lets the later DOFade(1) calls fade these objects in.
	/// </summary>
	void Start () {
		if(lineColliderTouch == null)
		{
			lineColliderTouch = new bool[LineCollider.transform.childCount];
			for(int i=0;i<lineColliderTouch.Length;i++)
			{
				lineColliderTouch[i]=false;
			}
		}
		if(linesShow == null)
		{
			linesShow = new bool[lineColliderTouch.Length];
			for(int i=0;i<lineColliderTouch.Length;i++)
			{
				linesShow[i]=false;
			}
		}
		face_up.GetComponent<MeshRenderer>().material.SetColor("_MainTint",new Color(faceColor.r,faceColor.g,faceColor.b,0));
		face_mid.GetComponent<MeshRenderer>().material.SetColor("_MainTint",new Color(faceColor.r,faceColor.g,faceColor.b,0));
		zhuGanOBjs[0].GetComponent<MeshRenderer>().material.SetColor("_MainTint",new Color(1,1,1,0));
		zhuGanOBjs[1].GetComponent<MeshRenderer>().material.SetColor("_MainTint",new Color(1,1,1,0));


	}
	/// <summary>
	/// Re-enables the camera's line drawer each time this object is activated; most init methods
	/// turn it off again.
	/// </summary>
	void OnEnable () {
		DrawLinesMouse lineDrawer = (DrawLinesMouse)Camera.main.GetComponent ("DrawLinesMouse");
		lineDrawer.enabled = true;
	}

	// Update is called once per frame
	void Update () {
		// The hint fires once: at keepTime 10 it shows, keepTime returns to 0 and b_keep is
		// cleared until a stage sets it again.
		if(b_keep)
		{
			keepTime+=Time.deltaTime;
			if(keepTime>=helpTime)
			{
				GY_PointView.Instance.showSwip();
				keepTime=0;
				b_keep=false;
			}
		}
		// Pinch events only record direction and delta; the step itself waits for the two-finger
		// lift below.
		Gesture gesture =EasyTouch.current;

		if (gesture.type == EasyTouch.EvtType.On_PinchIn) {
			pinchType = PinchType.pinchIn;
			deltaPinch = gesture.deltaPinch;
		}
		else if (gesture.type == EasyTouch.EvtType.On_PinchOut) {
			pinchType = PinchType.pinchOut;
			deltaPinch = gesture.deltaPinch;
		}
		// Clearing deltaPinch means a later lift with no new pinch cannot pass the > 30 test and
		// repeat the step.
		if(gesture.type == EasyTouch.EvtType.On_TouchUp2Fingers && pinchType == PinchType.pinchIn && !_animation && deltaPinch > 30)
		{
			deltaPinch = 0;
				// The same gesture means a different step in each stage, chosen by the current
				// status.
				if(GY_LevelManage.Instance.status == (int)GYStatus.humian)
				{
					GY_PointView.Instance.removeSwipePionts();
					keepTime=0;
					BGMController.PlaySoundEffect(GY_Sound.getAudio(GY_Sound.AudioEffect.Drag));
					zheMian();
					
				}
				else if(GY_LevelManage.Instance.status == (int)GYStatus.zhemian)
				{
					GY_PointView.Instance.removeSwipePionts();
					keepTime=0;
					BGMController.PlaySoundEffect(GY_Sound.getAudio(GY_Sound.AudioEffect.Drag));
					zheMianObj.GetComponent<GY_ZheMianAnimation>().playBreak();
				}
				else if(GY_LevelManage.Instance.status == (int)GYStatus.shangmian)
				{
					GY_PointView.Instance.removeSwipePionts();
					keepTime=0;
					b_keep=false;
					shangMian();
					BGMController.PlaySoundEffect(GY_Sound.getAudio(GY_Sound.AudioEffect.Drag));
				}
		}
		// The lift ends the pinch, also one that took no step while an animation ran.
		if(gesture.type == EasyTouch.EvtType.On_TouchUp2Fingers)
		{
			pinchType = PinchType.none;
		}

		// Tracing only happens in fanMian, with exactly one finger, and any touch over a UI
		// element is ignored for the whole frame.
		if(GY_LevelManage.Instance.status == (int)GYStatus.fanMian)
		{
			if(Input.touchCount == 1)
			{
				if(EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId))
				{      
					Debug.Log("Touched the UI");
					return;         
				}
				Touch touchZero = Input.GetTouch(0);
				// Moving the finger records colliders as they are crossed; lifting or cancelling
				// the touch turns the recorded pairs into segments.
				if(touchZero.phase == TouchPhase.Moved && !bdone)
				{
					touchCollider();
				}
				else if(Input.GetTouch(0).phase == TouchPhase.Ended || Input.GetTouch(0).phase == TouchPhase.Canceled)
				{
					if(!bdone)
						drawLine();
				}
			}
		}
	}
	/// <summary>
	/// Casts from Input.mousePosition. Every collider the ray can hit must be named with an integer
	/// from 1 to the LineCollider child count, because the name minus one is used as the index; for
	/// example, a collider named "3" sets flag 2.
	/// </summary>
	void touchCollider()
	{
		Ray ray=Camera.main.ScreenPointToRay(Input.mousePosition);
		RaycastHit hit;
		if(Physics.Raycast(ray,out hit)){
			int i = int.Parse(hit.collider.name)-1;
			if(!lineColliderTouch[i] )
				lineColliderTouch[i] = true;
			Debug.Log(hit.collider.name+"碰撞/"+i);
		}
	}

	/// <summary>
	/// Segment i joins collider i and collider i+1, and the last segment joins the last collider
	/// and collider 0. For example, with flags 0, 1 and 2 set, i=0 draws segment 0 and keeps flag
	/// 0. Then i=1 sees flag 2 still set and draws segment 1, while i=2 finds flag 3 unset and only
	/// clears flag 2. Flag 0 is never cleared in the else branch, so the wrap-around test at the
	/// last index can still find it; it is cleared only there.
	/// </summary>
	void drawLine()
	{
		bool b = false;
		for(int i=0;i<lineColliderTouch.Length;i++)
		{
			if(lineColliderTouch[i])
			{
				bool isDrawLine = false;
				if(i == lineColliderTouch.Length-1)
				{
					if(lineColliderTouch[i] && lineColliderTouch[0])
					{
						isDrawLine = true;
						lineColliderTouch[i] = false;
						lineColliderTouch[0] = false;
						b = true;
					}
					else
					{
						lineColliderTouch[i] = false;
						lineColliderTouch[0] = false;
					}
				}
				else
				{
					if(lineColliderTouch[i] && lineColliderTouch[i+1])
					{
						b = true;
						isDrawLine = true;
						if(i!=0)
							lineColliderTouch[i] = false;
					}
					else
					{
						if(i!=0)
							lineColliderTouch[i] = false;
					}
				}
				// superDottedLine and superLine need a child at every index i, in the same order
				// as the colliders.
				if(isDrawLine)
				{
					superDottedLine.transform.GetChild(i).GetComponent<SpriteRenderer>().DOFade(0,0.5f);
					superLine.transform.GetChild(i).GetComponent<SpriteRenderer>().DOFade(1,0.5f);
					linesShow[i]=true;
				}
			}
		}
		// The drawn stroke is cleared only when at least one segment was added, so a stroke that
		// completed nothing stays visible.
		if(b)
		{
			DrawLinesMouse lineDrawer = (DrawLinesMouse)Camera.main.GetComponent ("DrawLinesMouse");
			lineDrawer.Clear ();
		}

		// Once done is true, Update stops calling touchCollider and drawLine.
		bdone = done();
		if(bdone)
		{
			GY_MENU.Instance.unlock(GY_MENU.Level_B.liang_mian);
			GY_MENU.Instance.setMainPageButtonHide(true,0f);
			DrawLinesMouse lineDrawer = (DrawLinesMouse)Camera.main.GetComponent ("DrawLinesMouse");
			lineDrawer.Clear ();
			lineDrawer.enabled = false;
			backSp.DOFade(0,1f);
			for(int i=0;i<superLine.transform.childCount;i++)
			{
				superLine.transform.GetChild(i).GetComponent<SpriteRenderer>().DOFade(0,1f);
				superDottedLine.transform.GetChild(i).GetComponent<SpriteRenderer>().DOFade(0,1f);
			}
			fanFaceObj.SetActive(true);
			MeshRenderer mr = fanFaceObj.GetComponent<MeshRenderer>();
			// sharedMaterial changes the material asset itself, so every renderer that shares it
			// fades as well. Alpha restarts at 0 and reaches 1 after one second; status changes on
			// a separate two-second delay.
			mr.sharedMaterial.SetColor("_MainTint",new Color(faceColor.r,faceColor.g,faceColor.b,0));
			mr.sharedMaterial.DOFade(1,"_MainTint",1).OnComplete(()=>{
				GY_ModelHighlighting.hieghtlightObj(fanFaceObj);
				BGMController.PlaySoundEffect(GY_Sound.getAudio(GY_Sound.AudioEffect.Done));
			});
			StartCoroutine (Delay.run (() =>{
				GY_TextManage.Instance.showNextText(14);
				GY_LevelManage.Instance.status=(int)GYStatus.liangmian;
			}, 2f));

		}

	}

	/// <summary>
	/// Hides both faces and adjusts the background for the tracing stage.
	/// </summary>
	public void initQieMian()
	{
		face_up.SetActive(false);
		face_mid.SetActive(false);

		GY_Background ins = GY_Background.Instance;
		ins.setbgHideFroName (Global.topName, true, true);
		ins.setMaskShow (false, true, 1);
	}
	/// <summary>
	/// Enters the stage that follows tracing without it: the tracing objects are hidden, the face
	/// fades in over one second, and the same animation as toAirFace runs.
	/// </summary>
	public void initAirFace()
	{
		LineCollider.SetActive(false);
		DrawLinesMouse lineDrawer = (DrawLinesMouse)Camera.main.GetComponent ("DrawLinesMouse");
		lineDrawer.enabled = false;
		backSp.DOFade(0,0.1f);
		superDottedLine.SetActive(false);
		superLine.SetActive(false);
		fanFaceObj.SetActive(true);
		MeshRenderer mr = fanFaceObj.GetComponent<MeshRenderer>();
		mr.sharedMaterial.SetColor("_MainTint",new Color(faceColor.r,faceColor.g,faceColor.b,0));
		mr.sharedMaterial.DOFade(1,"_MainTint",1);

		toAirFaceAnimtion();


	}
	/// <summary>
	/// Rebuilds the humian layout directly. Each copy starts at y 2 and drops to 0.43*i (0 and
	/// 0.43) over two seconds; status is set to humian only when these tweens complete, so a pinch
	/// before then does not match the humian branch.
	/// </summary>
	public void initHuMian()
	{
		GY_Background ins = GY_Background.Instance;
		ins.setbgHideFroName (Global.topName, true, false);
		ins.setMaskColor("7ba4ae",true);
		ins.setMaskPos(new Vector2(0,528f*Global.ratio_h),true,1f);
		ins.setMaskHeight(1080*Global.ratio_h,false,1f);

		LineCollider.SetActive(false);
		DrawLinesMouse lineDrawer = (DrawLinesMouse)Camera.main.GetComponent ("DrawLinesMouse");
		lineDrawer.enabled = false;
		backSp.DOFade(0,0.1f);
		superDottedLine.SetActive(false);
		superLine.SetActive(false);
		face_up.SetActive(false);
		face_mid.SetActive(false);
		fanFaceObj.SetActive(true);
		fanFaceObj.transform.localRotation = Quaternion.Euler(new Vector3(0,150,0));
		fanFaceObj.transform.localPosition = new Vector3(0,-0.43f,10);
		fanFaceObj.GetComponent<MeshRenderer>().sharedMaterial.SetColor("_MainTint",faceColor);
		for(int i=0;i<2;++i)
		{
			GameObject obj = (GameObject)Instantiate(Resources.Load("GongYi/jiaotiao/ShanMian_no_ani"));
			// Each copy is parented next to fanFaceObj, not under it, so zheMian can later tween
			// the copies by themselves.
			obj.transform.parent = fanFaceObj.transform.parent;

			obj.transform.localPosition = new Vector3(fanFaceObj.transform.localPosition.x,2f,fanFaceObj.transform.localPosition.z);
			obj.transform.localRotation = Quaternion.Euler(0, 150, 0);
			obj.transform.localScale = Vector3.one;
			obj.transform.DOLocalMoveY(0.43f*i,2).OnComplete(()=>{
				GY_LevelManage.Instance.status=(int)GYStatus.humian;
			});
			obj.GetComponent<MeshRenderer>().sharedMaterial.DOFade(1,"_MainTint",0.1f);
			fanFaces[i] = obj;
		}
		b_keep = true;
		// Each new instance is appended after fanFaceObj's existing children, so GetChild(i) keeps
		// pointing at the original children while the loop runs. Each piece starts at y 3, with a
		// random x offset of up to 0.9, and settles 0.1 above its child. The last one (i=14) waits
		// 0.78 s and moves for 1.28 s.
		for(int i=0;i<15;i++)
		{
			GameObject obj = (GameObject)Instantiate(Resources.Load("GongYi/jiaotiao/jiatiao"));
			obj.transform.parent = fanFaceObj.transform;
			obj.transform.localPosition = new Vector3(fanFaceObj.transform.GetChild(i).localPosition.x + UnityEngine.Random.Range(-0.9f,0.9f),3f,fanFaceObj.transform.GetChild(i).localPosition.z);
			obj.transform.localRotation = fanFaceObj.transform.GetChild(i).localRotation;
			jiaTiao[i]=obj;
			Vector3 anchor = fanFaceObj.transform.GetChild(i).localPosition;
			obj.transform.DOLocalMove(new Vector3(anchor.x,anchor.y+0.1f,anchor.z),1+i*0.02f).SetDelay(0.5f+i*0.02f);

		}
	}
	/// <summary>
	/// Sets up the shangmian stage directly. If zheMianObj lacks GY_ZheMianAnimation, it returns
	/// before moving anything else, and status keeps its old value.
	/// </summary>
	public void initShangMian()
	{
		fan.GetComponent<GY_SM_FAN>().setStatusClose();
		GY_Background ins = GY_Background.Instance;
		ins.setbgHideFroName (Global.topName, true, true);
		ins.setMaskShow (false, false, 1);

		b_keep = true;
		face_up.SetActive(false);
		face_mid.SetActive(false);

		LineCollider.SetActive(false);
		// The camera position is set both through the camera manager and directly on the main
		// camera transform.
		GY_CameraManage.Instance.SetCameraPositionZ(0,7.25f,60,false);
		Camera.main.transform.localPosition = new Vector3(0,0,7.25f);
		Camera.main.transform.localRotation = Quaternion.Euler(new Vector3(0,0,0));
		DrawLinesMouse lineDrawer = (DrawLinesMouse)Camera.main.GetComponent ("DrawLinesMouse");
		lineDrawer.enabled = false;
		backSp.DOFade(0,0.1f);
		superDottedLine.SetActive(false);
		superLine.SetActive(false);
		zheMianObj.SetActive(true);

		GY_ZheMianAnimation zheMianAnimation = zheMianObj.GetComponent<GY_ZheMianAnimation>();
		if(zheMianAnimation == null)
		{
			return;
		}
		zheMianAnimation.breakMa.transform.parent.gameObject.SetActive(false);
		zheMianAnimation.ma.transform.parent.gameObject.SetActive(true);

		// These calls wait 0.01 s and run after zheMianObj and its children were activated above.
		StartCoroutine(Delay.run(()=>{
			zheMianAnimation.setFaceClose();
			zheMianAnimation.ma.GetComponent<MeshRenderer>().sharedMaterial.SetColor("_MainTint",new Color(1,1,1,1));
		},0.01f));

		Transform zheTransform = zheMianObj.transform.parent;
		zheTransform.localRotation = Quaternion.Euler (new Vector3 (-14.16f, -90.94f, -95.6f));
		zheTransform.localPosition=new Vector3(0.002f,0.3f,8.04f);
		zheTransform.DOLocalMoveY(0.022f,1);

		zheMianObj.transform.DOLocalMoveY(0.220f,1);

		fanBone.SetActive(true);
		fanBone.GetComponent<GY_SM_ShanGu>().close();

		fanBone.transform.localPosition = new Vector3(0,-0.5f,7.89f);

		

		GY_LevelManage.Instance.status=(int)GYStatus.shangmian;
	}
	public void toAirFace()
	{
		toAirFaceAnimtion();
	}
	/// <summary>
	/// Timeline: for 0–2 s the face moves to z 10.41 and turns to y 90; it drops to y -0.333
	/// between 1.5 s and 3.5 s. At 3.3 s the camera moves and the bend plays; at 4 s the other
	/// parts appear and fade in over 3 s, the bug game starts and pinches are accepted again.
	/// </summary>
	public void toAirFaceAnimtion()
	{
		GY_Background ins = GY_Background.Instance;
		ins.setbgHideFroName (Global.topName, false, true);
		ins.setColorFroName (Global.topName, "fff6dd",true);
		ins.setRectTransformObjName(Global.topName,new Vector2(0, 160*Global.ratio_h),new Vector2(Global.TargetScreenWidth, 1010*Global.ratio_h));
		ins.setMaskColor("7ba4ae",true);
		ins.setMaskPos(new Vector2(0,528f*Global.ratio_h),true,1f);
		ins.setMaskHeight(1080*Global.ratio_h,false,1f);
		_animation = true;
		fanFaceObj.transform.DOLocalMoveZ(10.41f,2).OnComplete(()=>{
		});
		fanFaceObj.transform.DOLocalMoveY(-0.333f,2f).SetEase(Ease.InQuad).SetDelay(1.5f);
		fanFaceObj.transform.DOLocalRotate(new Vector3(0,90,0),2).SetEase(Ease.Linear);

		StartCoroutine(Delay.run(()=>{
			Camera.main.transform.DOLocalMoveZ(8.01f,2).SetEase(Ease.Linear);
			fanFaceObj.GetComponent<GY_FanFaceAnimation>().playBend();
		},3.3f));
		StartCoroutine(Delay.run(()=>{
			face_up.SetActive(true);
			face_mid.SetActive(true);
			zhuGanOBjs[0].SetActive(true);
			zhuGanOBjs[1].SetActive(true);
			face_up.GetComponent<MeshRenderer>().material.DOFade(1,"_MainTint",3);
			face_mid.GetComponent<MeshRenderer>().material.DOFade(1,"_MainTint",3);
			zhuGanOBjs[0].GetComponent<MeshRenderer>().material.DOFade(1,"_MainTint",3);
			zhuGanOBjs[1].GetComponent<MeshRenderer>().material.DOFade(1,"_MainTint",3);
			bugObj.SetActive(true);
			bugObj.GetComponent<GY_LMBug>().startGame();
			face_up.GetComponent<BoxCollider>().isTrigger = true;
			face_mid.GetComponent <BoxCollider>().isTrigger = true;
			fanFaceObj.GetComponent<BoxCollider>().isTrigger = true;
			_animation = false;
		},4));
		// zhuGanOBjs[2] is shown fully opaque at once and slides from x 3, the value reset gives
		// it, to x 0.
		zhuGanOBjs[2].GetComponent<MeshRenderer>().material.SetColor("_MainTint",Color.white);
		zhuGanOBjs[2].SetActive(true);
		zhuGanOBjs[2].transform.DOLocalMoveX(0,2);
	}
	/// <summary>
	/// Returns true only when every segment flag is set; an empty array also yields true.
	/// </summary>
	private bool done()
	{
		bool b = true;
		for(int i=0;i<linesShow.Length;i++)
		{
			if(linesShow[i] == false)
			{
				b = false;
				break;
			}
		}
		return b;
	}
	/// <summary>
	/// Restores the three bodies to kinematic with colliders enabled, at the same poses reset uses.
	/// </summary>
	public void resetLM()
	{
		face_up.GetComponent<Rigidbody>().isKinematic = true;
		face_up.GetComponent<BoxCollider>().enabled = true;
		face_up.transform.localPosition = new Vector3(-0.213f,0.609f,10.585f);
		face_up.transform.localRotation = Quaternion.Euler(new Vector3(0,90,0));

		face_mid.GetComponent<Rigidbody>().isKinematic = true;
		face_mid.GetComponent<BoxCollider>().enabled = true;
		face_mid.transform.localPosition = new Vector3(-0.224f,0.108f,10.491f);
		face_mid.transform.localRotation = Quaternion.Euler(new Vector3(0,90,0));

		fanFaceObj.GetComponent<BoxCollider>().enabled = true;
		fanFaceObj.GetComponent<Rigidbody>().isKinematic = true;
		fanFaceObj.transform.localPosition = new Vector3(0,-0.333f,10.41f);
		fanFaceObj.transform.localRotation = Quaternion.Euler(new Vector3(0,90,0));
	}

	/// <summary>
	/// Goes back from the finished stage to the humian layout: the parts fade out and are hidden
	/// when zhuGanOBjs[1]'s fade ends, and new copies and pieces are built as in initHuMian. Unlike
	/// initHuMian, status becomes humian at once.
	/// </summary>
	public void addJiaotiao()
	{
		GY_Background ins = GY_Background.Instance;
		ins.setbgHideFroName (Global.topName, true, true);
		ins.setMaskColor("7ba4ae",true);
		ins.setMaskPos(new Vector2(0,528f*Global.ratio_h),true,1f);
		ins.setMaskHeight(1080*Global.ratio_h,false,1f);
		GY_CameraManage.Instance.mainCamera.transform.DOLocalMoveY(0.49f,1f);
		GY_CameraManage.Instance.mainCamera.transform.DOLocalRotate(new Vector3(13f,0,0),1);
		_animation = true;
		face_up.GetComponent<MeshRenderer>().material.DOFade(0,"_MainTint",1);
		face_mid.GetComponent<MeshRenderer>().material.DOFade(0,"_MainTint",1);
		zhuGanOBjs[0].GetComponent<MeshRenderer>().material.DOFade(0,"_MainTint",1);
		zhuGanOBjs[2].GetComponent<MeshRenderer>().material.DOFade(0,"_MainTint",1);
		zhuGanOBjs[1].GetComponent<MeshRenderer>().material.DOFade(0,"_MainTint",1).OnComplete(()=>{
			face_up.SetActive(false);
			face_mid.SetActive(false);
			zhuGanOBjs[0].SetActive(false);
			zhuGanOBjs[1].SetActive(false);
			zhuGanOBjs[2].SetActive(false);
			_animation = false;
		});
		float zx = 10f;
		fanFaceObj.transform.DOLocalRotate(new Vector3(0,150,0),2);
		fanFaceObj.transform.DOLocalMove(new Vector3(0,-0.43f,zx),2);
		fanFaceObj.GetComponent<GY_FanFaceAnimation>().playPlane();
		for(int i=0;i<2;++i)
		{
			GameObject obj = (GameObject)Instantiate(Resources.Load("GongYi/jiaotiao/ShanMian_no_ani"));
			obj.transform.parent = fanFaceObj.transform.parent;
			obj.transform.localPosition = new Vector3(fanFaceObj.transform.localPosition.x,2f,zx);
			obj.transform.localRotation = Quaternion.Euler(0, 150, 0);
			obj.transform.localScale = Vector3.one;
			obj.transform.DOLocalMoveY(0.43f*i,2);
			fanFaces[i] = obj;
		}
		for(int i=0;i<15;i++)
		{
			GameObject obj = (GameObject)Instantiate(Resources.Load("GongYi/jiaotiao/jiatiao"));
			obj.transform.parent = fanFaceObj.transform;
			obj.transform.localPosition = new Vector3(fanFaceObj.transform.GetChild(i).localPosition.x + UnityEngine.Random.Range(-0.9f,0.9f),3f,fanFaceObj.transform.GetChild(i).localPosition.z);
			obj.transform.localRotation = fanFaceObj.transform.GetChild(i).localRotation;
			jiaTiao[i]=obj;
			Vector3 anchor = fanFaceObj.transform.GetChild(i).localPosition;
			obj.transform.DOLocalMove(new Vector3(anchor.x,anchor.y+0.1f,anchor.z),1+i*0.02f).SetDelay(0.5f+i*0.02f);
		}
		GY_LevelManage.Instance.status=(int)GYStatus.humian;
		b_keep = true;
	}
	/// <summary>
	/// Expects fanFaces and jiaTiao to have been filled by initHuMian or addJiaotiao; it tweens
	/// them down to the face's height. Child 1 of zheMianObj is shifted +2 in x for the transition
	/// and is put back to t_pos when the face's rotation completes, two seconds later.
	/// </summary>
	public void zheMian()
	{	
		b_keep = true;
		GY_Background ins = GY_Background.Instance;
		ins.setbgHideFroName (Global.topName, true, true);
		ins.setMaskColor("7ba4ae",true);
		ins.setMaskPos(new Vector2(0,528f*Global.ratio_h),true,1f);
		ins.setMaskHeight(1080*Global.ratio_h,false,1f);
		_animation = true;
		for(int i=0;i<2;++i)
		{
			fanFaces[i].transform.DOLocalMoveY(fanFaceObj.transform.localPosition.y,2);
		}
		for(int i=0;i<15;++i)
		{
			jiaTiao[i].transform.DOLocalMoveY(fanFaceObj.transform.GetChild(i).localPosition.y,2);
		}
		zheMianObj.SetActive(true);
		Transform zhemian_face_transf = zheMianObj.transform.GetChild(1);
		zhemian_face_transf.gameObject.SetActive(true);
		Vector3 t_pos = zhemian_face_transf.localPosition;
		zhemian_face_transf.localPosition = new Vector3(t_pos.x+2,t_pos.y,t_pos.z);
		zheMianObj.GetComponent<GY_ZheMianAnimation>().setPlane();
		
		// After two seconds the copies and pieces are destroyed and the face moves to
		// zheMianFanTransform's pose. When it arrives it is hidden, the prefab animation plays and
		// status becomes zhemian.
		StartCoroutine(Delay.run(delegate() {
			BGMController.PlaySoundEffect(GY_Sound.getAudio(GY_Sound.AudioEffect.Done1));
			destoryObjs(fanFaces);
			destoryObjs(jiaTiao);
			fanFaceObj.transform.DOLocalMove(zheMianFanTransform.localPosition,2);
			fanFaceObj.transform.DOLocalRotate(zheMianFanTransform.localRotation.eulerAngles,2).OnComplete(()=>{
				fanFaceObj.SetActive(false);
				zhemian_face_transf.localPosition = t_pos;
				zheMianObj.GetComponent<GY_ZheMianAnimation>().playPrefab();
				GY_LevelManage.Instance.status=(int)GYStatus.zhemian;
				_animation = false;
			});
			Camera.main.transform.DOLocalMove(new Vector3(0,0f,7.25f),1.5f).SetEase(Ease.Linear);
			Camera.main.transform.DOLocalRotate(new Vector3(0,0,0),1.5f).SetEase(Ease.Linear);

		},2));


	}
	/// <summary>
	/// Entries are set to null after Destroy, so calling it again on the same array does nothing.
	/// </summary>
	void destoryObjs(GameObject[] objs)
	{
		for(int i=0;i<objs.Length;++i)
		{
			if(objs[i] != null)
			{
				GameObject.Destroy(objs[i]);
				objs[i]=null;
			}
		}
	}
	/// <summary>
	/// Slides the broken part away and poses zheMianObj's parent over two seconds, then raises
	/// fanBone over two more; status becomes shangmian only after about four seconds, and
	/// _animation is cleared then as well.
	/// </summary>
	public void toShangMian()
	{
		fan.GetComponent<GY_SM_FAN>().setStatusClose();
		GY_ZheMianAnimation zheMianAnimation = zheMianObj.GetComponent<GY_ZheMianAnimation>();
		if(zheMianAnimation == null)
		{
			return;
		}
		zheMianAnimation.breakMa.transform.parent.DOLocalMoveX(0.5f,2).OnComplete(()=>
		    {
				zheMianAnimation.breakMa.transform.parent.gameObject.SetActive(false);
				zheMianAnimation.ma.PlayClip("close");
			}
		);
		zheMianObj.transform.parent.DOLocalRotate (new Vector3 (-14.16f, -90.94f, -95.6f), 2);
		zheMianObj.transform.parent.DOLocalMove(new Vector3(0.002f,0.022f,8.04f),2f).OnComplete(()=>{
		fanBone.SetActive(true);
		fanBone.GetComponent<GY_SM_ShanGu>().close();

			fanBone.transform.DOLocalMove(new Vector3(0,-0.5f,7.89f),2).OnComplete(()=>{
				GY_LevelManage.Instance.status=(int)GYStatus.shangmian;
				_animation = false;
			});

		});
	}
	/// <summary>
	/// Raises fanBone over two seconds, then highlights it. After one more second, text 18 shows
	/// and status becomes done.
	/// </summary>
	void shangMian()
	{
		_animation = true;
		fanBone.SetActive(true);
		fanBone.transform.DOLocalMoveY(-0.033f,2).OnComplete(()=>
				{
			GY_ModelHighlighting.hieghtlightObj(fanBone);
			GY_MENU.Instance.setMainPageButtonHide(true,0f);
			StartCoroutine (Delay.run (() =>{
				GY_TextManage.Instance.showNextText(18);
				GY_LevelManage.Instance.status=(int)GYStatus.done;
			}, 1f));
			BGMController.PlaySoundEffect(GY_Sound.getAudio(GY_Sound.AudioEffect.Done));
		});
	}
	/// <summary>
	/// Completes the stage that toAirFaceAnimtion started: it unlocks the next menu level,
	/// highlights the six parts and, one second later, shows text 15 and sets status to humian.
	/// </summary>
	public void doneAirFace()
	{

		BGMController.PlaySoundEffect(GY_Sound.getAudio(GY_Sound.AudioEffect.Done));
		GY_MENU.Instance.setMainPageButtonHide(true,0f);
		GY_MENU.Instance.unlock(GY_MENU.Level_B.hu_mian);
		GY_ModelHighlighting.hieghtlightObj(fanFaceObj);
		GY_ModelHighlighting.hieghtlightObj(face_up);
		GY_ModelHighlighting.hieghtlightObj(face_mid);
		GY_ModelHighlighting.hieghtlightObj(zhuGanOBjs[0]);
		GY_ModelHighlighting.hieghtlightObj(zhuGanOBjs[1]);
		GY_ModelHighlighting.hieghtlightObj(zhuGanOBjs[2]);
		StartCoroutine (Delay.run (() =>{
			GY_TextManage.Instance.showNextText(15);
			GY_LevelManage.Instance.status=(int)GYStatus.humian;
		}, 1f));
	}

	/// <summary>
	/// Returns everything to the tracing start and then deactivates this object, which stops
	/// Update; enabling it again runs OnEnable, which turns the line drawer back on.
	/// </summary>
	public void reset()
	{
		if(lineColliderTouch != null)
		{
			for(int i=0;i<lineColliderTouch.Length;i++)
			{
				lineColliderTouch[i]=false;
			}
		}
		if(linesShow != null)
		{
			// The bound is lineColliderTouch.Length; Start gives both arrays the same length.
			for(int i=0;i<lineColliderTouch.Length;i++)
			{
				linesShow[i]=false;
			}
		}
		bdone = false;
		_animation = false;
		LineCollider.SetActive(true);
		backSp.color = new Color(0.9137255f, 0.9137255f, 0.9137255f,1);
		superDottedLine.SetActive(true);
		superLine.SetActive(true);
		for(int i=0;i<superDottedLine.transform.childCount;i++)
		{
			superDottedLine.transform.GetChild(i).GetComponent<SpriteRenderer>().color = dottedColor;
			superLine.transform.GetChild(i).GetComponent<SpriteRenderer>().color = new Color(1,1,1,0);
		}
		zhuGanOBjs[0].SetActive(false);
		zhuGanOBjs[1].SetActive(false);
		zhuGanOBjs[2].SetActive(false);
		// x 3 is the start point that toAirFaceAnimtion slides this object from.
		zhuGanOBjs[2].transform.localPosition = new Vector3(3,-0.393f,10.41f);
		zheMianObj.transform.localPosition = Vector3.zero;
		zheMianObj.transform.localRotation = Quaternion.Euler(new Vector3(49.02f,104.23f,-89.63f));
		// The parent's position is assigned again below, and that second value is the one that
		// stays.
		zheMianObj.transform.parent.localPosition = new Vector3(0.124f,0.064f,7.77f);
		zheMianObj.transform.GetChild(0).gameObject.SetActive(false);
		zheMianObj.transform.GetChild(1).gameObject.SetActive(false);
		zheMianObj.transform.parent.localRotation = Quaternion.identity ;
		zheMianObj.transform.parent.localPosition = new Vector3(0.124f,0.064f,7.771f);
		face_up.GetComponent<MeshRenderer>().material.SetColor("_MainTint",new Color(faceColor.r,faceColor.g,faceColor.b,0));
		face_mid.GetComponent<MeshRenderer>().material.SetColor("_MainTint",new Color(faceColor.r,faceColor.g,faceColor.b,0));
		zhuGanOBjs[0].GetComponent<MeshRenderer>().material.SetColor("_MainTint",new Color(1,1,1,0));
		zhuGanOBjs[1].GetComponent<MeshRenderer>().material.SetColor("_MainTint",new Color(1,1,1,0));
		zhuGanOBjs[2].GetComponent<MeshRenderer>().material.SetColor("_MainTint",new Color(1,1,1,0));
		face_up.SetActive(false);
		face_mid.SetActive(false);
		face_up.GetComponent<Rigidbody>().isKinematic = true;
		face_up.GetComponent<BoxCollider>().enabled = true;
		face_up.transform.localPosition = new Vector3(-0.213f,0.609f,10.585f);
		face_up.transform.localRotation = Quaternion.Euler(new Vector3(0,90,0));
		face_mid.GetComponent<Rigidbody>().isKinematic = true;
		face_mid.GetComponent<BoxCollider>().enabled = true;
		face_mid.transform.localPosition = new Vector3(-0.224f,0.108f,10.491f);
		face_mid.transform.localRotation = Quaternion.Euler(new Vector3(0,90,0));
		fanFaceObj.GetComponent<BoxCollider>().enabled = true;
		fanFaceObj.GetComponent<Rigidbody>().isKinematic = true;
		MeshRenderer mr = fanFaceObj.GetComponent<MeshRenderer>();
		mr.sharedMaterial.SetColor("_MainTint",new Color(faceColor.r,faceColor.g,faceColor.b,0));
		fanFaceObj.transform.localPosition = new Vector3(0,0.09f,9.2f);
		fanFaceObj.transform.localRotation = Quaternion.Euler(new Vector3(90,0,0));
		fanFaceObj.GetComponent<GY_FanFaceAnimation>().setPlane();
		// fanFaceObj stays hidden until drawLine finishes, or until initAirFace or initHuMian
		// activates it.
		fanFaceObj.SetActive(false);
		destoryObjs(fanFaces);
		destoryObjs(jiaTiao);

	
		bugObj.GetComponent<GY_LMBug>().reset();
		bugObj.SetActive(false);
		// fanBone starts below the y -0.5 that the shangmian setups use, and open, while those
		// call close.
		fanBone.transform.localPosition = new Vector3(0,-0.851f,7.89f);
		fanBone.transform.localRotation =Quaternion.identity;
		fanBone.GetComponent<GY_SM_ShanGu>().setOpen();
		fanBone.SetActive(false);
		fan.transform.localPosition = new Vector3(0,-8f,7.89f);
		fan.transform.localRotation = Quaternion.Euler(new Vector3(0,180,0));
		DrawLinesMouse lineDrawer = (DrawLinesMouse)Camera.main.GetComponent ("DrawLinesMouse");
		lineDrawer.enabled = false;
		keepTime = 0;
		helpTime = 10;
		b_keep = false;
		GY_MENU.Instance.shareButtonShow(false);
		this.gameObject.SetActive(false);
	}
	/// <summary>
	/// Puts the fan where fanBone currently is and moves it to z 8.8 over two seconds, hiding
	/// fanBone and zheMianObj at once. One second later, the fan opens and the share button shows.
	/// </summary>
	public void openFan()
	{
		fan.SetActive(true);
		fan.transform.localPosition = fanBone.transform.localPosition;

		fan.transform.DOLocalMoveZ(8.8f,2);
		fanBone.SetActive(false);

		StartCoroutine (Delay.run (() =>
			{
			    fan.GetComponent<GY_SM_FAN>().open();
			GY_MENU.Instance.shareButtonShow(true);
		}, 1f));
		zheMianObj.SetActive (false);
	}
}
