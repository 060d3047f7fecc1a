/*
 * Switches a model between the stages of a process by crossfading pairs of child objects, which
 * are found by name. The alpha of "_MainTint" is faded on each child's shared material, so every
 * renderer using that material fades too. setStatus snaps to a stage: the previous stage's child
 * is opaque and the new one is transparent. playAnimationFroStatus then fades the previous child
 * out and the new one in.
 */
using UnityEngine;
using DG.Tweening;
using NORNETO.Status;

public class GY_TurnColor : MonoBehaviour {
	private string shaderColorName = "_MainTint";
	private string kaipian = "kaipian";
	private string zhu = "zhu";
	private string shai = "shai";
	private string kong = "kong";
	private string tuobian = "tuobian";
	
	/// <summary>
	/// Each stage pairs the child of the stage before it with the child of its own stage. A status
	/// without a case only hides every child.
	/// </summary>
	public void setStatus(int status){
		hideAllObj ();
		switch(status){
		case (int)GYStatus.zhu:
			setNowStatusFro(kaipian,zhu);
			break;
		case (int)GYStatus.shai:
			setNowStatusFro(zhu,shai);
			break;
		case (int)GYStatus.zuan:
			setNowStatusFro(shai,kong);
			break;
		case (int)GYStatus.tuobian:
			setNowStatusFro(kong,tuobian);
			break;
		}
	}
	
	public void playAnimationFroStatus(int status,float time = 5f,float delay=0f){
		switch(status){
		case (int)GYStatus.zhu:
			setStatus(status);
			animationStatusFor(kaipian,zhu,time,delay);
			break;
		case (int)GYStatus.shai:
			setStatus(status);
			animationStatusFor(zhu,shai,time,delay);
			break;
		case (int)GYStatus.zuan:
			setStatus(status);
			animationStatusFor(shai,kong,time,delay);
			break;
		case (int)GYStatus.tuobian:
			setStatus(status);
			animationStatusFor(kong,tuobian,time,delay);
			break;
		case (int)GYStatus.pang:
			// The pang stage has no pair. It fades the tuobian child to alpha 0 and deactivates it
			// when the fade completes.
			GameObject tuo = this.transform.Find(tuobian).gameObject;
			tuo.GetComponent<MeshRenderer>().sharedMaterial.DOFade(0f,shaderColorName,time).SetDelay(delay).SetEase(Ease.Linear).OnComplete(()=>{
				tuo.SetActive(false);
			});
			break;
		}
	}

	public void showObjStatus(int status,bool animation){
		hideAllObj ();
	}
	
	//把原本的模型藏起來
	private void hideAllObj(){
		// Each child is deactivated and its shared material gets a zero-length fade to alpha 0.
		foreach (Transform tran in this.transform) {
			tran.gameObject.SetActive(false);
			setObjDisplay(tran.gameObject,false);
		}
	}
	
	private void animationStatusFor(string name1,string name2,float time = 5f,float delay = 0f){
		GameObject obj1 = this.transform.Find (name1).gameObject;
		obj1.SetActive (true);
		setObjDisplay (obj1, false, time,delay);
		// The outgoing child is deactivated after time + delay seconds, which is when its fade-out
		// ends.
		StartCoroutine (Delay.run (() => {
			obj1.SetActive(false);
		}, time+delay));
		
		GameObject obj2 = this.transform.Find (name2).gameObject;
		obj2.SetActive (true);
		setObjDisplay (obj2, true, time,delay);
	}
	
	private void setNowStatusFro(string name1,string name2){
		GameObject obj1 = this.transform.Find (name1).gameObject;
		obj1.SetActive (true);
		setObjDisplay (obj1, true);
		
		GameObject obj2 = this.transform.Find (name2).gameObject;
		obj2.SetActive (true);
		setObjDisplay (obj2, false);
	}

	//true:show
	//false:dissppear
	private void setObjDisplay(GameObject obj,bool dis,float time=0f,float delay=0f){
		// With the default time of 0, the change happens instantly. Otherwise the alpha changes
		// linearly over time seconds, after the given delay.
		if (dis) {
			obj.GetComponent <MeshRenderer> ().sharedMaterial.DOFade (1f, shaderColorName, time).SetDelay(delay).SetEase(Ease.Linear);
		} else {
			obj.GetComponent <MeshRenderer> ().sharedMaterial.DOFade (0f, shaderColorName, time).SetDelay(delay).SetEase(Ease.Linear);
		}
	}
}
