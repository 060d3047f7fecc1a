/*
 * Drives a drag-to-move interaction on pangObj. initPang places the rig and starts playAnimation,
 * whose demo tween blocks touch input until it ends. In Update, a touch that begins on a collider
 * tagged Pang arms dragging, and vertical finger movement then moves pangObj within
 * minVal..maxVal, adding to sum until it reaches doneVal and completes the step once. Particles
 * emit only on frames where pangObj's height changed. toCuo animates the exit and calls reset,
 * which restores positions and flags so initPang can run again.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using System;
using NORNETO.Status;

public class GY_Pang : MonoBehaviour {

	public GameObject pangObj;
	private float doneVal=20;
	private float showX=0.13f;
	private float startX=1f;

	/// <summary>
	/// pangObj's height at the end of the previous Update; an unchanged height turns particles off
	/// and skips progress.
	/// </summary>
	private float lastY;
	private float sum;
	private bool done;
	private bool b_animation;
	/// <summary>
	/// Last drag sign (1, -1, or 0 when unset), so the drag sound plays only when the direction
	/// flips, not every frame.
	/// </summary>
	private int dragDirection = 0;

	public GameObject shanGuObj;
	/// <summary>
	/// Set only by a touch that begins on the Pang collider; without it, movement repositions the
	/// bar but not pangObj.
	/// </summary>
	private bool btouch;

	public float maxVal;
	public float minVal;
	public TZ_ProgressBar progressBar;
	public ParticleSystem[] pariticles;
	// Use this for initialization
	public void initPang(bool animation){
		shanGuObj.SetActive (false);

		// Only the direct path sets up the background; the animated path slides from startX to
		// showX over 2 s first.
		if(animation){
			transform.localPosition=new Vector3(startX,transform.localPosition.y,transform.localPosition.z);
			transform.DOLocalMoveX(showX,2f).OnComplete(delegate {
				//动画结束，闪过显示
				shanGuObj.SetActive (true);
				//开始摇动
				playAnimation();
			});
		}else{
			//直接显示
			transform.localPosition=new Vector3(showX,transform.localPosition.y,transform.localPosition.z);
			shanGuObj.SetActive (true);
			playAnimation();
			GY_Background bg = GY_Background.Instance;
			bg.setbgHideFroName (Global.topName, true, true);
			bg.setMaskColor ("7ba4ae", true);
			bg.setMaskPos (new Vector2 (0, 528 * Global.ratio_h), true,1f);
			bg.setMaskHeight (1080 * Global.ratio_h, false,1f);
		}
	}

	void Update() {

		// S runs an exit like toCuo, but it hides this object instead of calling reset, so done
		// and sum keep their values.
		if (Input.GetKeyDown (KeyCode.S)) {
			shanGuObj.transform.DOLocalMove (new Vector3 (-0.46f, 0.39f, -0.1f), 2f);

			shanGuObj.transform.DOLocalRotate (new Vector3 (0, 0, 90), 2f).OnComplete (delegate {
				gameObject.SetActive (false);
			});
			GY_LevelManage.Instance.cuo ();
			pangObj.transform.DOLocalMoveY (-1f, 2f);
		}

		if (Input.touchCount == 1 &&!b_animation&&!done)
		{
			// A finger lifted over UI still reaches the release below.
			if (EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId) && Input.GetTouch(0).phase != TouchPhase.Ended && Input.GetTouch(0).phase != TouchPhase.Canceled)
			{
				Debug.Log("Touched the UI");
			} else
			{
				if(Input.GetTouch(0).phase == TouchPhase.Began)
				{
					Ray ray = Camera.main.ScreenPointToRay(Input.GetTouch(0).position);
					RaycastHit hit;
					if (Physics.Raycast(ray, out hit))
					{
						if(hit.collider.tag.Equals("Pang")){
							btouch=true;
							progressBar.show(true);
							progressBar.setPosition(new Vector2(Input.GetTouch(0).position.x,Input.GetTouch(0).position.y));

						}
					}

				} else if (Input.GetTouch(0).phase == TouchPhase.Moved)
				{
					progressBar.setPosition(new Vector2(Input.GetTouch(0).position.x,Input.GetTouch(0).position.y));
					if(btouch){
						// A finger moving down 100 px gives a delta of -100 and a val of 0.5,
						// which lowers pangObj.
						float val= -Input.GetTouch(0).deltaPosition.y*0.005f;

						if(val>0){
							if(dragDirection!= 1){
								dragDirection = 1;
								BGMController.PlaySoundEffect(GY_Sound.getAudio(GY_Sound.AudioEffect.Drag),1f,false);
							}
						}else if(val<0){
							if(dragDirection!= -1){
								dragDirection = -1;
								BGMController.PlaySoundEffect(GY_Sound.getAudio(GY_Sound.AudioEffect.Drag),1f,false);
							}
						}

				
						// Caps val at ±2, which a drag of more than 400 px in one frame reaches.
						if(Mathf.Abs(val)>2f){
							 if(val>0){
								val=2f;
							}else{
								val=-2f;
							}
						}
						// At 60 fps, a val of 0.5 moves about 0.5*0.0167*1.2 ≈ 0.01 units per
						// frame before the clamp.
						float newPosY=pangObj.transform.localPosition.y-val*Time.deltaTime*1.2f;
											   
						if(newPosY>maxVal){
							newPosY=maxVal;
						}else if(newPosY<minVal){
							newPosY=minVal;
						}
						pangObj.transform.localPosition =new Vector3(pangObj.transform.localPosition.x,newPosY,pangObj.transform.localPosition.z);

						// The check runs before the increment, so completion is seen on the next
						// moving frame after sum passes doneVal.
						if(lastY!=pangObj.transform.localPosition.y){
							progressBar.setProgressValue(sum/doneVal);
						
							//判断进度
							if(sum>=doneVal){
								//发光
								GY_ModelHighlighting.hieghtlightObj(shanGuObj);
								GY_ModelHighlighting.hieghtlightObj(pangObj);

								GY_MENU.Instance.setMainPageButtonHide(true,0);
								GY_MENU.Instance.unlock(GY_MENU.Level_B.cuo);
								done=true;
								progressBar.show(false);
								BGMController.PlaySoundEffect(GY_Sound.getAudio(GY_Sound.AudioEffect.Done),1f,false);
								StartCoroutine(Delay.run(delegate {
									GY_TextManage.Instance.showNextText(8);
									GY_LevelManage.Instance.status=(int)GYStatus.cuo;
								},2));
							}
							// Adds the absolute height rather than the movement: at height 0.1,
							// each moving frame adds 0.1, so 200 such frames reach doneVal.
							sum+=Mathf.Abs(pangObj.transform.localPosition.y);
						}
					}
				}else if (Input.GetTouch(0).phase == TouchPhase.Ended ||Input.GetTouch(0).phase == TouchPhase.Canceled)
				{
					btouch=false;
					progressBar.show(false);
				}

		}
	}

		// Runs every frame regardless of touch, so tween-driven motion also toggles the particles.
		if (lastY == pangObj.transform.localPosition.y) {
			pariticleEnabled (false);
		} else if (lastY != pangObj.transform.localPosition.y) {
			pariticleEnabled (true);
		}

		lastY=pangObj.transform.localPosition.y;
			
	}

	private void pariticleEnabled(bool enab){
		// Index 1 follows index 0 and switches only when index 0's state differs, so repeated
		// calls each frame do nothing.
		if (pariticles.Length <= 0) {
			return;
		}

		if (enab) {
			ParticleSystem.EmissionModule first = pariticles [0].emission;
			if (first.enabled == false) {
				first.enabled = true;
				ParticleSystem.EmissionModule secondOn = pariticles [1].emission;
				secondOn.enabled = true;
			}
		} else {
			ParticleSystem.EmissionModule first = pariticles [0].emission;
			if (first.enabled == true) {
				first.enabled = false;
				ParticleSystem.EmissionModule secondOff = pariticles [1].emission;
				secondOff.enabled = false;
			}
		}
	}

	public void playAnimation(){
		// The yoyo runs four 1 s legs; the delayed Z tween also ends at 4 s, clearing the flag and
		// resyncing lastY.
		b_animation = true;
		pangObj.transform
			.DOLocalMoveY(0.2f, 1f)
			.SetLoops(4, LoopType.Yoyo).SetEase(Ease.InOutQuad);

		transform.DOLocalMoveZ (4.2f, 1f).SetDelay (3f).OnComplete (delegate {
			b_animation = false;
			lastY=pangObj.transform.localPosition.y;
		});

		transform.DOLocalRotate (new Vector3 (0, -12, 0), 1f).SetDelay (3f);
	}

	public void toCuo(){
		shanGuObj.transform.DOLocalMove (new Vector3(-0.5158f,0.4329f,-1.1554f), 2f);
		// reset runs only after the 2 s rotation, and it deactivates this object.
		shanGuObj.transform.DOLocalRotate (new Vector3 (0, 0, 90),2f).OnComplete(delegate {
			reset();
		});
		transform.DOLocalMoveZ (5.7f, 2f);
		transform.localRotation = Quaternion.identity;
		pangObj.transform.DOLocalMoveY (-1f, 1.5f);
		GY_LevelManage.Instance.cuo ();
	}

	public void reset(){
		transform.localRotation=Quaternion.identity;
		transform.localPosition = new Vector3 (showX, -0.41f, 5.7f);
		shanGuObj.transform.localPosition = new Vector3 (-0.21f, 0.4f, -0.08f);
		shanGuObj.transform.localRotation = Quaternion.identity;
		shanGuObj.SetActive (false);
		gameObject.SetActive (false);
		done = false;
		btouch = false;b_animation=false;
		sum = 0;
		pangObj.transform.localPosition = new Vector3 (-0.04f, 0.051f, -0.086f);
		dragDirection = 0;
	}
}
