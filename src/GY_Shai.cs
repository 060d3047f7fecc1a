/*
 * Runs a stacking puzzle in which twelve child pieces are dragged into a grid of four rows of
 * three slots. initData records each child's starting local position as the target for the slot
 * with the same index. EasyTouch drag events lift a piece and show the guide objects for its side.
 * On release, the slot index is decoded from GY_ZPColliderEvent.Index, and the piece snaps into
 * place only if the slot is free and the row below it is full. When all twelve slots are filled,
 * the pieces are recoloured and highlighted, and the level status advances. toZuan then plays the
 * closing animation.
 */
using UnityEngine;
using DG.Tweening;
using HedgehogTeam.EasyTouch;
using System;
using NORNETO.Status;

public class GY_Shai : MonoBehaviour {
	public AudioClip fault_sound;
	public AudioClip fine_sound;

	public GameObject[] leftObj;
	public GameObject[] rightObj;

	public GameObject[] leftColliderObjs;
	public GameObject[] rightColliderObjs;
	public GameObject cubeCollider;

	/// <summary>
	/// posVec3, status and putObjs share one index layout, slot = (row-1)*3 + (column-1), which is
	/// also the child order read in initData.
	/// </summary>
	private Vector3[] posVec3;
	private bool[] status;
	private int zpCount = 12;
	private bool b_done = false;
	private GameObject[] putObjs;
	private bool b_drag = false;

	/// <summary>
	/// These arrays are reallocated here, so any values set in the Inspector for leftObj and
	/// rightObj are replaced. Each side gets zpCount/2 = 6 entries.
	/// </summary>
	void Awake(){
		leftObj = new GameObject[zpCount/2];
		rightObj = new GameObject[zpCount/2];
		posVec3 = new Vector3[zpCount];
		status = new bool[zpCount];
		putObjs = new GameObject[zpCount];
	}

	// Use this for initialization
	void Start () {
		initData ();
	}

	public void initData(){
		b_done = false;
		b_drag = false;
		int leftCount = 0;
		int rightCount = 0;
		// Only the first zpCount children are read. Children tagged SHAI_1 fill leftObj and
		// children tagged SHAI_2 fill rightObj, in child order.
		for (int i = 0; i < zpCount; i++) {
			Transform tran = this.transform.GetChild (i);
			if (tran.tag.Equals ("SHAI_1")) {
				leftObj [leftCount] = tran.gameObject;
				leftCount++;
			} else if (tran.tag.Equals ("SHAI_2")) {
				rightObj [rightCount] = tran.gameObject;
				rightCount++;
			}

			posVec3 [i] = tran.localPosition;
			status [i] = false;
		}
		SetColliderObjs(leftObj,false,true);
		SetColliderObjs(rightObj,false,true);

		SetColliderObjs(leftColliderObjs,false,false);
		SetColliderObjs(rightColliderObjs,false,false);
		// This runs after the SetColliderObjs calls because each of those calls switches
		// cubeCollider on.
		cubeCollider.SetActive (false);
	}
	
	// Update is called once per frame
	void Update () {
		// With the D key, every child named "shai" loses its Rigidbody and is moved back to a
		// stored position. The count of matched children, not the child index, selects the
		// position. One second later, the next text is shown and the level status is set.
		if (Input.GetKeyDown (KeyCode.D)) {
			int count = 0;
			foreach(Transform tran in this.transform){
				if (tran.name.Equals ("shai")) {
					putObjs [count] = tran.gameObject;
					Destroy (putObjs [count].GetComponent<Rigidbody> ());
					putObjs [count].transform.localPosition = posVec3 [count];
					count++;
				}
			}
			StartCoroutine(Delay.run (()=> {
				GY_TextManage.Instance.showNextText(4);
				GY_LevelManage.Instance.status=(int)GYStatus.zuan;
			},1f));
		}
	}


	void OnEnable(){
		EasyTouch.On_DragStart += On_DragStart;
		EasyTouch.On_DragEnd += On_DragEnd;
	}

	void OnDisable(){
		EasyTouch.On_DragStart -= On_DragStart;
		EasyTouch.On_DragEnd -= On_DragEnd;
	}

	private void SetColliderObjs(GameObject[] objs, bool enabled, bool animation = true)
	{
		// cubeCollider is activated on every call, whether the objects are being shown or hidden.
		cubeCollider.SetActive (true);
		// Only the first object's shared material is faded, so the whole array fades together only
		// through that shared material. When showing with animation, the alpha is raised to 0.67
		// over 0.5 s.
		Material mater = objs [0].transform.GetComponent<MeshRenderer> ().sharedMaterial;
		if (enabled) 
		{
			foreach (GameObject colldierObj in objs) 
			{
				colldierObj.SetActive(true);
			}
			if (animation) 
			{
				mater.DOFade (0.67f, 0.5f);
			}
		}
		else 
		{
			if (animation) 
			{
				// When hiding with animation, the objects stay active until the 0.5 s fade to 0
				// finishes.
				mater.DOFade (0f, 0.5f).OnComplete (() => 
					                                   {
					foreach (GameObject colldierObj in objs) 
					{
						colldierObj.SetActive (false);
					}
				});
			} else 
			{
				foreach (GameObject colldierObj in objs) 
				{
					colldierObj.SetActive(false);
				}
			}
		}
	}


	private void On_DragStart(Gesture gesture){
		// Drags are ignored once the puzzle is complete, and for pieces already placed, which
		// isPut detects by their missing QuickDragSelf.
		if (b_done) {
			return;
		}
		GameObject picked = gesture.pickedObject;
		if (isPut(picked)) {
			return;
		}

		if (picked.name.Equals ("shai")) {
			// The piece is made kinematic so physics does not fight the drag. It is then turned to
			// a fixed orientation for its side and tweened to local z = 0.
			picked.GetComponent<Rigidbody> ().isKinematic = true;
			b_drag = true;
			if (picked.tag.Equals ("SHAI_1")) {
				picked.transform.DOLocalRotate (new Vector3 (12.903f, 132.636f, 79.872f), 0.5f);
				SetColliderObjs(leftObj,true);
				SetColliderObjs(leftColliderObjs,true,false);
			} else {
				picked.transform.DOLocalRotate (new Vector3 (9.87f, -135.08f, 103.1f), 0.5f);
				SetColliderObjs(rightObj,true);
				SetColliderObjs(rightColliderObjs,true,false);
			}
			picked.transform.DOLocalMoveZ (0f, 0.5f);

			GY_ZPColliderEvent colliderEv = picked.GetComponent<GY_ZPColliderEvent> ();
			//add colider script
			if (colliderEv == null) {
				colliderEv = picked.AddComponent<GY_ZPColliderEvent> ();
			}
			// touch marks the piece as being dragged for GY_ZPColliderEvent. It is cleared again
			// at the end of On_DragEnd.
			colliderEv.touch = true;

			//show上移觀察整齊
			GY_CameraManage.Instance.SetCameraPositionZ(0,-6f,10,true);
		}
	}

	private void On_DragEnd(Gesture gesture){
		// b_drag ensures that only a drag started by On_DragStart is handled here.
		if (b_done || !b_drag) {
			return;
		}
		GameObject picked = gesture.pickedObject;
		if (picked != null) {
			if (picked.name.Equals ("shai")) {
				b_drag = false;
				GY_CameraManage.Instance.SetCameraPositionZ(0,-12f,10,true);
				GY_ZPColliderEvent colliderEv = picked.GetComponent<GY_ZPColliderEvent> ();
				if (colliderEv == null) {
					return;
				}
				// Index stores the row in its tens digit and the column in its units digit. For
				// example, 23 gives top 2 and bot 3, so newIndex = 1*3 + 2 = 5.
				if (colliderEv.Index > 0) {
					int top = colliderEv.Index / 10;
					int bot = colliderEv.Index % 10;

					int newIndex = (top - 1) * 3 + (bot - 1);

					// A slot is accepted only if its row is supported and it is still empty.
					// Removing QuickDragSelf locks the piece, because isPut then reports it as
					// placed.
					if (isPutIndex (top) && !status [newIndex]) {
						BGMController.PlaySoundEffect (fine_sound);
						picked.transform.DOLocalMove (posVec3 [newIndex], 0.5f);
						status [newIndex] = true;
						putObjs [newIndex] = picked;
						Destroy (picked.GetComponent<QuickDragSelf> ());
					
						b_done = done ();
						if (b_done) {

							GY_MENU.Instance.setMainPageButtonHide(true, 0f);

							GY_MENU.Instance.unlock (GY_MENU.Level_B.zuan);
						
							colorChange ();
							// After 7 s, every placed piece gets a GY_ModelHighlighting glow and
							// the done sound plays. One second after that, the next text is shown
							// and the status switches to zuan.
							StartCoroutine(Delay.run(()=>{
								for(int i=0;i<putObjs.Length;i++){

									if(putObjs[i] != null){
										GY_ModelHighlighting glow = putObjs[i].GetComponent<GY_ModelHighlighting>();
										if(glow == null){
											glow = putObjs[i].AddComponent<GY_ModelHighlighting>();
										}
										glow.heightlight();
									}
								}
								BGMController.PlaySoundEffect(GY_Sound.getAudio (GY_Sound.AudioEffect.Done));
								StartCoroutine(Delay.run(()=>{
									GY_TextManage.Instance.showNextText(4);
									GY_LevelManage.Instance.status=(int)GYStatus.zuan;
								},1f));
							},7f));

							GY_Background.Instance.setPosFroObjName(Global.topName,new Vector2(0,0),true,7f);

						}
					} else {
						// A rejected drop makes the piece non-kinematic again so it falls, and the
						// fault sound plays. An Index of 0 or less also releases the piece, but
						// without a sound.
						picked.GetComponent<Rigidbody> ().isKinematic = false;
						BGMController.PlaySoundEffect (fault_sound);
						b_done = false;
					}
				} else {
					picked.GetComponent<Rigidbody> ().isKinematic = false;
					b_done = false;
				}

				// The guides for the piece's side are hidden whether the drop succeeded or not.
				if (picked.tag.Equals ("SHAI_1")) {
					SetColliderObjs (leftObj, false, true);
					SetColliderObjs(leftColliderObjs,false,false);
				} else {
					SetColliderObjs (rightObj, false, true);
					SetColliderObjs(rightColliderObjs,false, false);
				}

				//控制快速碰撞單純為了判定正確與否
				colliderEv.touch = false;
			}
		}
	}

	/// <summary>
	/// Rows are numbered 1 to 4. Row 1 rests on the base and is always allowed, while row n is
	/// allowed only when all three slots of row n-1 are filled. For example, row 3 checks status[3]
	/// to status[5].
	/// </summary>
	private bool isPutIndex(int index){
		if (index < 1 || index > 4) {
			return false;
		}

		if (index == 1) {
			return true;
		}

		bool result = true;
		for (int i = 0; i < 3; i++) {
			if (!status[i+(index-2)*3]) {
				return false;
			}
		}
		return result;
	}

	/// <summary>
	/// This uses the same two-digit encoding as On_DragEnd. For example, 42 clears or sets
	/// status[10]. Negative values are ignored.
	/// </summary>
	public void setStatusIndex(int index,bool sta){
		if (index < 0) {
			return;
		}
		int top = index / 10;
		int bot = index % 10;

		int newIndex = (top - 1) * 3 + (bot - 1);

		status [newIndex] = sta;
	}

	public void dropDown(){
		// Walks from the bottom slot up, so a row released here leaves the rows above it
		// unsupported too. Any placed piece whose row is no longer supported is released to fall.
		for (int i = 0; i < putObjs.Length; i++) {
			if(status[i]){
				// Slot i belongs to row i/3+1. For example, slot 7 is in row 3, which needs slots
				// 3 to 5 to be filled.
				int row = i/3+1;
				if (!isPutIndex (row)) {
					putObjs[i].GetComponent<Rigidbody>().isKinematic = false;
					status[i] = false;
				}
			}
		}
	}

	private void colorChange(){

		//讓已經黏上牆壁的顏色改變
		for(int i=1;i<zpCount;i++){
			if(putObjs[i] != null){
				GY_TurnColor ct = putObjs[i].GetComponent<GY_TurnColor>();
				if(ct != null){
					ct.setStatus((int)GYStatus.shai);
				}
			}
		}

		GY_TurnColor ct1 = putObjs[0].GetComponent<GY_TurnColor>();
		if(ct1 != null){
			ct1.setStatus((int)GYStatus.shai);
		}
		ct1.playAnimationFroStatus((int)GYStatus.shai,5f,1f);
	}

	/// <summary>
	/// The method returns true only when every slot is filled, and it stops at the first empty
	/// slot.
	/// </summary>
	private bool done(){
		bool result = false;
		for (int i = 0; i < status.Length; i++) {
			if(!status[i]){
				result = false;
				break;
			}else{
				result = true;
			}
		}
		return result;
	}

	/// <summary>
	/// Places obj into slot index as if it had been dropped there, unless the slot is already
	/// filled. The left-side orientation and guides are used. SetDelay(index * 0.1) staggers the
	/// tweens when several pieces are moved in sequence.
	/// </summary>
	public void moveObjUp(GameObject obj,int index){
		if (!status [index]) {
			obj.transform.DOLocalRotate (new Vector3 (12.903f, 132.636f, 79.872f), 0.5f);
			
			SetColliderObjs (leftObj, true, true);
			SetColliderObjs(leftColliderObjs,true,false);
			
			obj.transform.DOLocalMove (posVec3 [index], 1f).OnComplete (()=>{
				SetColliderObjs (leftObj, false, true);
				SetColliderObjs(leftColliderObjs,false, false);
			}).SetDelay (index * 0.1f);
			
			obj.GetComponent<Rigidbody> ().isKinematic = true;
			status [index] = true;
			putObjs [index] = obj;
			Destroy (obj.GetComponent<QuickDragSelf> ());
			
			GY_ZPColliderEvent colliderEv = obj.GetComponent<GY_ZPColliderEvent> ();
			//add colider script
			if (colliderEv == null) {
				colliderEv = obj.AddComponent<GY_ZPColliderEvent> ();
			}
		}
	}

	public void toZuan(){
		// This compares the allocated array length with zpCount, not the number of placed pieces.
		if (putObjs.Length == zpCount) {
			for (int i = 1; i < zpCount-1; i++) {
				// Range(-1,2) yields -1, 0 or 1. Only 1 becomes -2; the other two values become 2.
				// Each middle piece is then tweened to its up vector times that amount after a
				// random 0.1 to 1 s delay, and destroyed.
				int plus = UnityEngine.Random.Range(-1,2);
				float time = UnityEngine.Random.Range(0.1f,1f);
				if(plus>0){
					plus = -2;
				}else{
					plus = 2;
				}
				Transform tran = putObjs[i].transform;
				tran.DOLocalMove(tran.up * plus,0.5f).SetDelay(time).SetEase(Ease.InQuart).OnComplete(()=>{
					Destroy(tran.gameObject);
				});
			}
			// The two end pieces, slots 0 and 11, are moved together, turned ±90° about z and
			// scaled to 0.67 over 2 s. Once those tweens end, the zuan step begins, the end pieces
			// are destroyed and the parent object is deactivated.
			putObjs[0].transform.DOLocalMove(new Vector3(-0.143f,-0.303f,-1.035f),2f);
			putObjs[zpCount-1].transform.DOLocalMove(new Vector3(-0.143f,-0.322f,-1.035f),2f);

			putObjs[0].transform.DOLocalRotate(new Vector3(0,0,90),2f);
			putObjs[zpCount-1].transform.DOLocalRotate(new Vector3(0,0,-90),2f);

			putObjs[zpCount-1].transform.DOScale(Vector3.one*0.67f,2f);
			putObjs[0].transform.DOScale(Vector3.one*0.67f,2f);

			StartCoroutine(Delay.run(()=>{
				GY_LevelManage.Instance.zuan();
				Destroy(putObjs[0]);
				Destroy(putObjs[zpCount-1]);
				transform.parent.gameObject.SetActive(false);
			},2f));


			GY_CameraManage.Instance.SetCameraPositionZ(0,7.25f,60,true);
			GY_CameraManage.Instance.setFieldOfViewVaule(60,true,3f,0f);

			GY_CameraManage.Instance.setPosition(new Vector3(0.07f,0.42f,5.5f),true,3f);

			GY_Background.Instance.setMaskShow(false,true,1f);
		}
	}

	/// <summary>
	/// Null counts as not placed. Any object without QuickDragSelf counts as placed.
	/// </summary>
	private bool isPut(GameObject obj){
		if (obj == null) {
			return false;
		}
		if (obj.GetComponent<QuickDragSelf> () == null) {
			return true;
		}
		return false;
	}

}
