/*
 * Drives a fan model made of bone child objects, using EasyTouch gestures read each frame. A
 * double tap or pinch either spreads the bones apart with DOTween moves or tweens them back to the
 * local poses recorded in Start. Every tween carries one shared id, so a new open or reset first
 * kills whatever is still running. saveFanObjData turns the seat transform, each bone's local
 * pose, the white fan's rotation and the open flag into a JSON string held in
 * Global.xz_fan_status_json. initFanData, called at the end of Start after the defaults are
 * captured, reads that string back to restore the pose.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using HedgehogTeam.EasyTouch;

public class XZInteraction : MonoBehaviour {

	/// <summary>
	/// Bones in child order of superFanBoneObj; index 0 and the last entry are the outer bones that
	/// breakFan moves first, and the same order indexes the default pose lists and the saved JSON
	/// array.
	/// </summary>
	private List<GameObject> fanBones = new List<GameObject>();
	public Transform shadow_Tran;
	public GameObject superFanBoneObj;
	public GameObject whiteFanObj;
	public Transform superFanTransform;
	public AudioClip bomb_audio;
	public AudioClip reset_audio;
	public TZ_XZ_Menu menu;
	/// <summary>
	/// Filled in Start before initFanData applies saved data, so a reset returns bones to the
	/// scene's authored layout, not to the restored one.
	/// </summary>
	private List<Vector3> bonesDefalutPosition = new List<Vector3>();
	private List<Vector3> bonesDefalutRotate = new List<Vector3>();
	public Transform gyroTran;
	string super_position = "s_pos_key";
	string super_rotation = "s_rot_key";
	string self_rotation = "self_rotation";
	string fan_status = "status_key";		//风扇开关状态
	string fan_bone = "bone_key";			//扇骨状态
	string bone_pos_key = "b_p_key";		//扇骨位置信息
	string bone_rot_key = "b_r_key";		//扇骨角度信息

	/// <summary>
	/// Shared DOTween id for every fan tween; killing it with complete set to false stops tweens
	/// where they are and skips their OnComplete callbacks.
	/// </summary>
	string XZAnimation_Fan_id = "move_fan_id";  //动画队列的ID


	enum FanStatus{					//扇子当前状态(开合)
		Open,
		Close,
	};
	FanStatus fanStatus = FanStatus.Close;

	enum PinchType{					//捏合手势的类型
		pinchIn,
		pinchOut,
		none
	};
	/// <summary>
	/// Keeps the last pinch direction until a later pinch overwrites it; nothing clears it, so a
	/// two-finger lift after any earlier pinch-in still counts.
	/// </summary>
	PinchType pinchType = PinchType.none;

	// Use this for initialization
	void Start () {
		foreach (Transform obj in superFanBoneObj.transform) {
			fanBones.Add (obj.gameObject);
			bonesDefalutPosition.Add (obj.localPosition);
			bonesDefalutRotate.Add (obj.localRotation.eulerAngles);
		}
		initFanData ();
	}
	
	// Update is called once per frame
	void Update () {

		if (Input.GetKeyDown (KeyCode.C)) {
			saveFanObjData ();
			Debug.Log (Global.xz_fan_status_json);
		}
		if (Input.GetKeyDown (KeyCode.S)) {
			resetBonesPosition ();
		}

		Gesture gesture = EasyTouch.current;
		if (gesture == null)
			return;

		//双击，打开或复原扇子
		if (gesture.type == EasyTouch.EvtType.On_DoubleTap) {
			if (fanStatus == FanStatus.Close)
				breakFan ();
			else if (fanStatus == FanStatus.Open)
				resetBonesPosition ();
		}
		//两指缩放手势判断
		else if (gesture.type == EasyTouch.EvtType.On_PinchIn)
			pinchType = PinchType.pinchIn;
		else if (gesture.type == EasyTouch.EvtType.On_PinchOut)
			pinchType = PinchType.pinchOut;

		//两指抬起时根据捏合手势复原
		if (gesture.type == EasyTouch.EvtType.On_TouchUp2Fingers && pinchType == PinchType.pinchIn && fanStatus == FanStatus.Open) {
			// Only a pinch-in followed by lifting both fingers closes an open fan; a pinch-out
			// changes nothing here.
			resetBonesPosition ();
		}
	}
	
	//开扇子之前
	private void breakFan(){
		//关闭上一风格
		DOTween.Kill (XZAnimation_Fan_id, false);
		//暗器一样展开

		superFanTransform.gameObject.GetComponent<XZRotate> ().setSpeedValZero ();

		//大骨头先动
		fanBones[0].transform.DOLocalMoveZ(-0.5f, 0.3f).OnComplete (breakUpFanBone).SetId(XZAnimation_Fan_id);
		//凭借动画表现其他骨头
		fanBones[fanBones.Count-1].transform.DOLocalMoveZ(-0.5f, 0.3f).SetId(XZAnimation_Fan_id);

		whiteFanObj.transform.DORotate(new Vector3(34.85f,6.67f,12.72f), 0.8f, RotateMode.Fast).SetId(XZAnimation_Fan_id);
		//座椅动效做完
		gyroTran.DOMove(new Vector3(0.18f,-4.56f,-13.96f),0.8f).OnComplete( () => {
			BGMController.PlaySoundEffect (bomb_audio, 1.0f, false);
		}).SetId(XZAnimation_Fan_id);

		// Status becomes Open at once, before the tweens finish, so a double tap during the
		// animation starts a reset.
		fanStatus = FanStatus.Open;
		StartCoroutine(Delay.run (() => {
			menu.setMenuButtonHide(false);
		}, 1));
	}

	private void breakUpFanBone(){
		//开始一片一片的扇骨打开
		for (int i=1; i<fanBones.Count-1; i++) {
			// Bone i moves to z = -(Count - i), so with 10 bones bone 1 goes to -9 and bone 8 to
			// -2; it starts 0.02·i s late and runs 0.5 - 0.01·i s, so each later bone ends 0.01 s
			// after the one before.
			fanBones[i].transform.DOLocalMoveZ(-1*(fanBones.Count-i), 0.5f - i*0.01f).SetDelay(0.02f*i).SetEase(Ease.OutBack).SetId(XZAnimation_Fan_id);
		}
		//最后
		fanBones[fanBones.Count-1].transform.DOLocalMoveZ(-1*fanBones.Count, 0.5f + 0.02f*fanBones.Count).SetEase(Ease.OutBack).SetId(XZAnimation_Fan_id).OnComplete (() => {
			setBonesColliderEnable(true);
		});
	}

	/// <summary>
	/// The flag only drives each BoxCollider; bodies are made non-kinematic in both cases, and
	/// resetBonesPosition sets them kinematic again after calling this.
	/// </summary>
	private void setBonesColliderEnable(bool enable){
		for(int i=0; i<fanBones.Count; i++){
			fanBones[i].GetComponent<BoxCollider>().enabled = enable;
			fanBones[i].GetComponent<Rigidbody>().isKinematic = false;
		}
	}

	private void resetBonesPosition(){

		// Killing first keeps the opening tween's OnComplete from re-enabling colliders after the
		// reset has begun.
		DOTween.Kill (XZAnimation_Fan_id, false);
		BGMController.PlaySoundEffect (reset_audio, 1.0f, false);
		setBonesColliderEnable (false);
		//坐标位姿归位复原
		for (int i=0; i<fanBones.Count; i++) {
			fanBones[i].transform.DOLocalMove(bonesDefalutPosition[i], 0.5f).SetId(XZAnimation_Fan_id);
			fanBones[i].transform.DOLocalRotate(bonesDefalutRotate[i], 0.5f, RotateMode.Fast).SetId(XZAnimation_Fan_id);
			// Kinematic bodies stop physics from pushing bones while they tween home.
			fanBones[i].GetComponent<Rigidbody>().isKinematic = true;
		}

		gyroTran.DOMove(Vector3.zero, 0.5f).SetId(XZAnimation_Fan_id);
		// Only the white fan's position is tweened; the rotation applied in breakFan is left as it
		// is.
		whiteFanObj.transform.DOLocalMove(Vector3.zero, 0.5f).SetId(XZAnimation_Fan_id);

		fanStatus = FanStatus.Close;
	}

	//保存网红风扇坐标位姿信息
	public void saveFanObjData(){
		// Resulting shape: position and rotation arrays of three numbers for the seat, a bone
		// array of objects each holding a position and a rotation array, the white fan rotation
		// array, and a boolean open flag.
		JSONObject jsObj = new JSONObject (JSONObject.Type.OBJECT);

		//座椅位置信息
		JSONObject positionArrayObj = new JSONObject(JSONObject.Type.ARRAY);
		positionArrayObj.Add (gyroTran.localPosition.x);
		positionArrayObj.Add (gyroTran.localPosition.y);
		positionArrayObj.Add (gyroTran.localPosition.z);
		
		//座椅旋转信息
		JSONObject rotationArrayObj = new JSONObject(JSONObject.Type.ARRAY);
		rotationArrayObj.Add (gyroTran.localRotation.eulerAngles.x);
		rotationArrayObj.Add (gyroTran.localRotation.eulerAngles.y);
		rotationArrayObj.Add (gyroTran.localRotation.eulerAngles.z);

		jsObj.AddField (super_position, positionArrayObj);
		jsObj.AddField (super_rotation, rotationArrayObj);

		//所有扇骨的局部坐标信息
		JSONObject bonesArray = new JSONObject (JSONObject.Type.ARRAY);
		// Child order here must match the order initFanData reads bones back by index.
		foreach (Transform bone in superFanBoneObj.transform) {
			JSONObject boneObj = new JSONObject(JSONObject.Type.OBJECT);

			JSONObject boneposArray = new JSONObject(JSONObject.Type.ARRAY);
			boneposArray.Add (bone.localPosition.x);
			boneposArray.Add (bone.localPosition.y);
			boneposArray.Add (bone.localPosition.z);

			JSONObject boneRotArray = new JSONObject(JSONObject.Type.ARRAY);
			boneRotArray.Add (bone.localRotation.eulerAngles.x);
			boneRotArray.Add (bone.localRotation.eulerAngles.y);
			boneRotArray.Add (bone.localRotation.eulerAngles.z);

			boneObj.AddField(bone_pos_key, boneposArray);
			boneObj.AddField(bone_rot_key, boneRotArray);
			bonesArray.Add(boneObj);
		}
		jsObj.AddField (fan_bone, bonesArray);

		//网红风扇自转的角度
		JSONObject selfRotaObj = new JSONObject (JSONObject.Type.ARRAY);
		selfRotaObj.Add (whiteFanObj.transform.localRotation.eulerAngles.x);
		selfRotaObj.Add (whiteFanObj.transform.localRotation.eulerAngles.y);
		selfRotaObj.Add (whiteFanObj.transform.localRotation.eulerAngles.z);
		jsObj.AddField (self_rotation, selfRotaObj);

		//风扇开关状态信息
		bool isFanOpen = true;
		if (fanStatus == FanStatus.Close)
			isFanOpen = false;
		jsObj.AddField (fan_status, isFanOpen);
		
		Global.xz_fan_status_json = jsObj.Print(false);

	}
	
	public void initFanData(){

		string fan_status_data = Global.xz_fan_status_json;
		// An empty string means nothing was saved, so the scene layout is kept and the menu button
		// is not shown.
		if(fan_status_data.Length == 0)
			return;

		JSONObject jsobj = new JSONObject (fan_status_data);

		//座椅位置初始化
		gyroTran.localPosition = arrayToVector(jsobj[super_position]);
		gyroTran.localRotation = Quaternion.Euler(arrayToVector(jsobj[super_rotation]));
		whiteFanObj.transform.localRotation = Quaternion.Euler (arrayToVector (jsobj[self_rotation]));

		//扇骨位置初始化
		JSONObject bonesObj = jsobj [fan_bone];
		int index = 0;

		foreach (Transform bone in superFanBoneObj.transform) {
			// The saved bone array needs at least as many entries as superFanBoneObj has children.
			bone.localPosition = arrayToVector(bonesObj.list[index][bone_pos_key]);
			bone.localRotation = Quaternion.Euler(arrayToVector(bonesObj.list[index][bone_rot_key]));
			index +=1;
		}

		//打开状态判断
		if (jsobj [fan_status].b) {
			setBonesColliderEnable (true);
			fanStatus = FanStatus.Open;
		}
		menu.setMenuButtonHide (false);
	}

	private Vector3 arrayToVector(JSONObject array){
		// Any array not exactly three elements long gives Vector3.zero, which places the object at
		// the origin or at zero rotation.
		if (array.list.Count == 3) {
			return new Vector3 (array.list[0].n, array.list[1].n, array.list[2].n);
		}else
			return Vector3.zero;
	}
}
