/*
 * Drives three child groups, taken from children 0, 1 and 2, on a scrolling page.
 * JinboRotateWithMove maps camera X to their yaw and to a sideways slide. PageCome resets the
 * groups or starts their looping bob and yaw tweens, all tagged animationTag, depending on the
 * page index. ControlJinboAnimation calls DisableJinBoRotate and EnableJinBoRotate around opening
 * a model, and sets isUnfolding so PageCome does not restart the tweens meanwhile.
 */
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;
using SJScroll;

public class JinBoEvent : MonoBehaviour {

	/// <summary>
	/// 金博大厦
	/// </summary>
	/// 空的GameObject控制
	/// 所属page是第10个，index是9

	public SMTextEffectManage textEffect;

	private float screenWidth = 8;
	private Vector3 originalAngle;
	private Vector2 effectArea1 ;
	private Vector2 effectArea2 ;

	//  因为是3D 模型 所以 position.y = 0

	private Transform dachiTR;
	private Transform fochiTR;
	private Transform tianchiTR;


	private string animationTag = "sj_jinboAnimation";		//旋转动画的tag;

	private float camPos;

	private int once;


	public bool isUnfolding;

	private bool isRotating;

	// Use this for initialization
	void Start () {
	
		// With screenWidth 8, area1 covers camera X 64..72 and area2 covers 72..80.
		effectArea1 = new Vector2(screenWidth * 8, screenWidth * 9);
		effectArea2 = new Vector2(screenWidth * 9, screenWidth * 10);

		dachiTR = transform.GetChild(0);
		fochiTR = transform.GetChild(1);
		tianchiTR = transform.GetChild(2);

		// Starting yaws for children 0, 1 and 2 respectively.
		originalAngle = new Vector3(-50,-40,-80);


		// Camera X of page index 9. cameraPosArr needs at least ten entries.
		camPos = Camera.main.GetComponent<PageScrollCamera>().cameraPosArr[9];
	}

	void JinBoRotate(){


		// Every tween loops forever as a yoyo. Each child gets its own height, yaw and period, so
		// the three drift out of step.
		dachiTR.DOLocalMoveY(0.25f,2.5f)
			.SetLoops(-1,LoopType.Yoyo)
			.SetEase(Ease.InOutQuad).SetId(animationTag); //大迟 栩栩如生，要活灵活现
		dachiTR.DOLocalRotate(Vector3.up * -20f,4)
			.SetLoops(-1,LoopType.Yoyo)
			.SetEase(Ease.InOutQuad).SetId(animationTag);
		
		fochiTR.DOLocalMoveY(0.2f,3)
			.SetLoops(-1,LoopType.Yoyo)
			.SetEase(Ease.InOutQuad).SetId(animationTag);
		fochiTR.DOLocalRotate(Vector3.up * 25f,5)
			.SetLoops(-1,LoopType.Yoyo)
			.SetEase(Ease.InOutQuad).SetId(animationTag);
		
		tianchiTR.DOLocalMoveY(0.25f,3.5f)
			.SetLoops(-1,LoopType.Yoyo)
			.SetEase(Ease.InOutQuad).SetId(animationTag);
		tianchiTR.DOLocalRotate(Vector3.up * -30f,6)
			.SetLoops(-1,LoopType.Yoyo)
			.SetEase(Ease.InOutQuad).SetId(animationTag);

	}

	//这个方法是金博大厦自身带有的一些动画，单纯围绕一个点上下移动 和 热潮一定角度 

	//do anything on the page scrolling
	public void JinboRotateWithMove(float camX){
		
		//当动画播放的时候，点击屏幕会出bug，这个属性相当于开关，控制是否能够点击
		if (dachiTR.GetChild (0).GetComponent<ControlJinboAnimation>().tapJinBoEnable&&camX != camPos) {
			
			dachiTR.GetChild (0).GetComponent<ControlJinboAnimation>().tapJinBoEnable = false;
			fochiTR.GetChild (0).GetComponent<ControlJinboAnimation>().tapJinBoEnable = false;
			tianchiTR.GetChild (0).GetComponent<ControlJinboAnimation>().tapJinBoEnable = false;
		}

		if(camX >=  effectArea1.x && camX <= effectArea1.y){

			// Example at camX 68: progress 0.5 gives yaws -25, -20, -40 and x offset 1.5. At 72
			// all yaws are 0 and the offset is 0.
			float progressValue = (camX - effectArea1.x)/(effectArea1.y-effectArea1.x);
			// While the idle tweens run, yaw is left to them rather than overwritten here.
			if(isRotating){
				
			}else{
				dachiTR.rotation = Quaternion.Euler(new Vector3(0,originalAngle.x*(1-progressValue),0));

				fochiTR.rotation = Quaternion.Euler(new Vector3(0,originalAngle.y*(1-progressValue),0));
				
				tianchiTR.rotation = Quaternion.Euler(new Vector3(0,originalAngle.z*(1-progressValue),0));
			}
			transform.localPosition = Vector3.right * 3 * (1-progressValue);

		}


		if( camX >= effectArea2.x && camX <= effectArea2.y){
		
			// At 72 both ranges apply and agree on offset 0. By 80 the group has slid to x -3.
			float progressValue = (camX - effectArea2.x)/(effectArea2.y-effectArea2.x);
			transform.localPosition = Vector3.left * 3 * progressValue;

		}
	}

	public void PageCome(int index){

		if(index == 8){

			// Pages 8 and 10 stop the idle tweens and put each child back to zero rotation and its
			// fixed start position.
			if(DOTween.IsTweening(animationTag)){
				DOTween.Kill(animationTag);
			}

			textEffect.JinboNameHide();

			Quaternion mQua = Quaternion.Euler(new Vector3(0,0,0));
			dachiTR.rotation = mQua;
			fochiTR.rotation = mQua;
			tianchiTR.rotation = mQua;

			dachiTR.localPosition = new Vector3(-2f,0,1);
			fochiTR.localPosition = new Vector3(1.6f,0,-0.5f);
			tianchiTR.localPosition = new Vector3(1.4f,0,0);

			originalAngle = new Vector3(-50,-40,-80);

			isRotating = false;


		}
		if(index == 9){



			dachiTR.GetChild(0).GetComponent<ControlJinboAnimation>().tapJinBoEnable = true;
			fochiTR.GetChild(0).GetComponent<ControlJinboAnimation>().tapJinBoEnable = true;
			tianchiTR.GetChild(0).GetComponent<ControlJinboAnimation>().tapJinBoEnable = true;



			// Idle tweens start only if none are running and no model is open.
			if(!DOTween.IsTweening(animationTag)){

				if(!isUnfolding){
					JinBoRotate();


					isRotating = true;
				}
			}

			// The name text is shown only on the first call with index 9. Any other index resets
			// once to 0, so the text shows again on the next arrival.
			if(once == 0){
				once = 1;
			}else{
				return;
			}

			textEffect.JinboNameShow();


		}else{

			once = 0;

		}
		if(index == 10){

			if(DOTween.IsTweening(animationTag)){
				DOTween.Kill(animationTag);
			}

			textEffect.JinboNameHide();

			Quaternion mQua = Quaternion.Euler(new Vector3(0,0,0));
			dachiTR.rotation = mQua;
			fochiTR.rotation = mQua;
			tianchiTR.rotation = mQua;

			dachiTR.localPosition = new Vector3(-2f,0,1);
			fochiTR.localPosition = new Vector3(1.6f,0,-0.5f);
			tianchiTR.localPosition = new Vector3(1.4f,0,0);

			isRotating = false;
		}
	}

	public void DisableJinBoRotate(){

		DOTween.Kill(animationTag);
	}

	public void EnableJinBoRotate(){
		JinBoRotate ();
	}
}
