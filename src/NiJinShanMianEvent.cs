/*
 * Animates a mountain object through four camera X ranges, and animates the child blocks when
 * moving between pages 5 and 6. Start records every child of blocks, its local position and a
 * random per-frame spin. PageWillGone must run before PageWillCome so the old index is known.
 * Going from 5 to 6 lifts the blocks to random heights and angles and then sets them bobbing.
 * Going from 6 to 5 lands them on the recorded positions. While rotatable is true, Update spins
 * each block by its vector every frame.
 */
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;
using System;

public class NiJinShanMianEvent : MonoBehaviour {
	/// <summary>
	/// 尼金山场景动画
	/// </summary>
	
	public GameObject blocks ;

	private int oldPage;
	private float screenWidth = 8;
	private Vector2 effectArea0 ;
	private Vector2 effectArea1 ;
	private Vector2 effectArea2 ;
	private Vector2 effectArea3 ;

	string animationTag = "sj_nijinshanmain";

	private Transform[] jinboRTArr;

	private Vector3[] jinboOriginalPosArr;

	private Vector3[] randomRotateValues;

	private bool isAnimating;

	private bool rotatable;

	private string waggleTag = "jinbo_waggle";

	void Start(){

		// Camera X ranges 24..32, 32..40, 40..48 and 48..56.
		effectArea0 = new Vector2(screenWidth * 3 , screenWidth * 4);
		effectArea1 = new Vector2(screenWidth * 4 , screenWidth * 5);
		effectArea2 = new Vector2(screenWidth * 5 , screenWidth * 6);
		effectArea3 = new Vector2(screenWidth * 6 , screenWidth * 7);

		RecordJinBoOriginalPos ();
		CaculateJinBoRotateValues ();

	}

	//金砖大厦初始状态
	void RecordJinBoOriginalPos(){
	
		Transform jinboParent = blocks.GetComponent<Transform>();
		jinboRTArr = new Transform[jinboParent.childCount];
		jinboOriginalPosArr = new Vector3[jinboParent.childCount];
		for(int i = 0; i < jinboRTArr.Length; i++){
			
			jinboRTArr[i] = jinboParent.GetChild(i);
			jinboOriginalPosArr[i] = jinboRTArr[i].localPosition;
		}


	}

	//计算每个金砖每帧移动的幅度
	void CaculateJinBoRotateValues(){
		
		randomRotateValues = new Vector3[jinboRTArr.Length];
		for( int i = 0; i < jinboRTArr.Length; i++){
			
			// Up to 0.2 degrees per axis per frame, so the spin speed depends on frame rate.
			Vector3 value = new Vector3(UnityEngine.Random.Range(-0.2f,0.2f),
			                            UnityEngine.Random.Range(-0.2f,0.2f),
			                            UnityEngine.Random.Range(-0.2f,0.2f));
			randomRotateValues[i] = value;
		}
		
	}


	void Update(){
	
		if(rotatable){
			
			JinBoRatate();
		}
	}

	//尼金山本体移动，并且更改动画属性
	public void ShanMianTranlate(float camX){

		if( camX >= effectArea0.x && camX <= effectArea0.y ){

			float progressValue = (camX - effectArea0.x)/(effectArea0.y-effectArea0.x);

			// Example at camX 28: progress 0.5 gives roll -25 and x 30.5. The range ends at x 32,
			// y -5 and roll 0, which is where area1 starts.
			transform.rotation = Quaternion.Euler(new Vector3(0,7,-50 * (1 - progressValue)));
			
			float posX = 29 + 3*progressValue;
			transform.position = new Vector3(posX,-5,0);

		}


		
		if( camX >= effectArea1.x && camX <= effectArea1.y){
			
			float progressValue = (camX - effectArea1.x)/(effectArea1.y-effectArea1.x);

			// Area1 ends at x 35, y -13.5, scale 5 and rotation (81.5, 32, 0). Area2 starts from
			// exactly that pose.
			float posX = screenWidth * 4 + 3*progressValue;
			float posY = -5 - 8.5f * progressValue;
			
			transform.position = new Vector3(posX,posY,0);
			transform.localScale = Vector3.one * (1.2f + 3.8f * progressValue);
			
			transform.rotation = Quaternion.Euler(new Vector3(81.5f * progressValue,7 + 25*progressValue,0));

		}
		
		if( camX >= effectArea2.x && camX <= effectArea2.y){
			
			float progressValue = (camX - effectArea2.x)/(effectArea2.y-effectArea2.x);

			float posX = screenWidth * progressValue;
			transform.position = new Vector3(35 + posX,-5 - 8.5f,0);
			
			transform.rotation = Quaternion.Euler(new Vector3(81.5f , 32 - 30 * progressValue,0));

		}

		if( camX >= effectArea3.x && camX <= effectArea3.y){
			
			float progressValue = (camX - effectArea3.x)/(effectArea3.y-effectArea3.x);
			// Area2 ends at yaw 2, and area3 continues from 2 down to -78.
			transform.rotation = Quaternion.Euler(new Vector3(81.5f , 2 - 80 * progressValue,0));

		}
	}

	public void PageWillGone(int oldIndex){
		oldPage = oldIndex;
	}

	//控制动画状态
	public void PageWillCome(int newIndx){
		
		if(oldPage == 5 && newIndx == 6){

			// If a lift or landing is still running, its sequence is killed and the new one starts
			// from the blocks' current pose.
			if(!isAnimating){
				rotatable = true;
				isAnimating = true;
				JinBoFloat();
			}else{
				rotatable = true;
				DOTween.Kill(animationTag);
				JinBoFloat();
			}
		}
		
		if(oldPage == 6 && newIndx == 5){

			if(!isAnimating){
				rotatable = false;
				isAnimating = true;
				JinBoLanding();
			}else{

				rotatable = false;
				DOTween.Kill(animationTag);
				JinBoLanding();
				
			}
		}
	}

	void JinBoFloat(){
	
		Sequence upSeq = DOTween.Sequence();
		upSeq.SetId(animationTag);
		for(int i = 0; i < jinboRTArr.Length; i++){

			// The height is an absolute local Y. Because every tween is joined, the blocks move
			// together and the sequence lasts as long as the longest duration.
			float height = UnityEngine.Random.Range(0.5f,5);
			float duration = UnityEngine.Random.Range(0.6f,0.8f);

			upSeq.Join(jinboRTArr[i].DOLocalMoveY(height,duration).SetEase(Ease.OutQuart));
			
			Vector3 rotateValue = new Vector3(UnityEngine.Random.Range(-50f,50f),
			                                  UnityEngine.Random.Range(-50f,50f),
			                                  UnityEngine.Random.Range(-50f,50f));
			upSeq.Join(jinboRTArr[i].DOLocalRotate(rotateValue,duration));
		}

		// Once lifted, the blocks bob indefinitely within ±0.2 of the reached height.
		upSeq.OnComplete(JinBoFloatCallback);

	}

	void JinBoLanding(){

		// The bobbing tweens are killed first so they do not fight the landing moves.
		DOTween.Kill(waggleTag);

		Sequence downSeq = DOTween.Sequence();
		downSeq.SetId(animationTag);
		for(int i = 0; i < jinboRTArr.Length; i++){
			//降落
			downSeq.Join(jinboRTArr[i].DOLocalMove(jinboOriginalPosArr[i],0.5f));

			downSeq.Join(jinboRTArr[i].DOLocalRotate(new Vector3(0,0,0),0.5f));
		}
		downSeq.OnComplete(JinBoLandingCallback);
	}

	void JinBoRatate(){
		//正常旋转
		for( int i = 0; i < jinboRTArr.Length; i++){
			// Rotate is relative, so the spin accumulates each frame.
			jinboRTArr[i].Rotate(randomRotateValues[i]);
		}
	}

	void JinBoFloatCallback(){

		isAnimating = false;

		for(int i = 0; i < jinboRTArr.Length; i++){
			float height = jinboRTArr[i].localPosition.y + UnityEngine.Random.Range(-0.2f,0.2f);
			
			jinboRTArr[i].DOLocalMoveY(height,3.5f)
				.SetLoops(-1,LoopType.Yoyo)
				.SetEase(Ease.InOutQuad).SetId(waggleTag);
		}
	}

	void JinBoLandingCallback(){
	
		isAnimating = false;
	}


}
