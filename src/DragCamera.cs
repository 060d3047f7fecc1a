/*
 * Moves this object along x with one-finger horizontal drags, then snaps it to a slot at
 * CurrentIndex times distance. While the finger moves, Update shifts the object 0.02 units per
 * pixel and damps the motion past either end. On release, moveToCurrentIndex picks an index from
 * the object's offset or from a quick swipe and tweens there under the id "movex". A new drag,
 * OnEnable and OnDisable all kill that tween. A second finger cancels the snap for that gesture.
 */
using UnityEngine;
using DG.Tweening;

public class DragCamera : MonoBehaviour {
	public float distance;
	private float axisX;
	private float touchBeginX;
	private float touchEndX;
	private float touchTime;
	public int _currentIndex;
	private TZ_BGParitcl_color _paritclColor;
	public bool multipleTouch;
	private ShowInteraction sInteraction;
	public int count = Global.Fancount;
	/// <summary>
	/// Setting this clamps the value to 0..count-1, so with count 5, setting 7 stores 4. It also
	/// recolors through TZ_BGParitcl_color, which is fetched on the first set.
	/// </summary>
	public int CurrentIndex    {
		get{return _currentIndex;}
		set{ 
			if (value < 0) {              
				_currentIndex = 0;
			} else if (value > count - 1) {              
				_currentIndex = count - 1;
			} else {              
				_currentIndex = value;
			}
          
			if (_paritclColor == null) {                   
				_paritclColor = gameObject.GetComponent<TZ_BGParitcl_color>();
			}
			_paritclColor.ChangeColor(_currentIndex);  

		}  
	}

	void Awake(){
		sInteraction = gameObject.GetComponent<ShowInteraction>();
	}
	
	void OnDisable(){
		DOTween.Kill("movex",false);
		multipleTouch = false;
	}
	void OnEnable(){
		touchTime = 0;
		touchBeginX = 0;
		touchEndX = 0;
		DOTween.Kill("movex",false);
		multipleTouch = true;
	}

	void Update(){
		if(Input.touchCount > 0){
			Touch finger = Input.GetTouch(0);
			
			if(finger.phase == TouchPhase.Began){
				touchBeginX = Input.GetTouch(0).position.x;
				
				multipleTouch = false;
			}
			
			if(finger.phase == TouchPhase.Moved){				
				DOTween.Kill("movex",false);
				axisX = -Input.GetTouch(0).deltaPosition.x*0.02f;
				touchTime += Time.deltaTime;
				// A second finger stops the drag and marks the gesture as multi-touch.
				if (Input.touchCount > 1) {
					touchTime = 0;
					multipleTouch = true;
					axisX = 0;
				}
				rangeDamping();
				transform.position = new Vector3(transform.position.x + axisX, transform.position.y, transform.position.z);
			}
			
			if(finger.phase == TouchPhase.Canceled || finger.phase == TouchPhase.Ended){
				touchEndX = Input.GetTouch(0).position.x;
				
				if (!multipleTouch) {
					moveToCurrentIndex();
				}
				touchTime = 0;
				multipleTouch = false;
			}
		}
	}
	//根据CurrentIndex来自动移动
	void moveToCurrentIndex(){
		// Moves to the next slot once the object sits more than a fifth of distance past its own;
		// with distance 10 and index 2, any x above 22 gives index 3.
		if(transform.position.x - _currentIndex * distance > distance*0.2f ){
			CurrentIndex ++;
		}else if(transform.position.x - _currentIndex * distance < -distance * 0.2f){
			CurrentIndex --;
		}else if (touchTime < 0.22f) {
			float deltaX = touchEndX-touchBeginX;
			if (Mathf.Abs(deltaX)>150) {
				if (deltaX<0) {
					CurrentIndex ++;
				}else{
					CurrentIndex --;
				}
			}
		}

		updateCurrentIndex();
		transform.DOMoveX(_currentIndex * distance, 0.5f).SetEase(Ease.OutQuart).SetId("movex");
	}

	void updateCurrentIndex(){
		if (_currentIndex >= count - 1) {
			CurrentIndex = count - 1;
		}

		if (_currentIndex < 0) {
			CurrentIndex = 0;
		}

		if (sInteraction != null) {
			sInteraction.currentIndex = _currentIndex;
		}
	}
	
	//超出边界时
	void rangeDamping(){
		float x = transform.position.x;
		if(x < 0){
			// The step shrinks from full at the edge to zero half a distance beyond it, and stays
			// zero past that point; with distance 10 and x at -2.5, the step is halved.
			axisX *= Mathf.Lerp(1, 0, Mathf.Abs(x)/(distance/2));
		}else if(x > (count - 1)*distance){
			axisX *= Mathf.Lerp(1, 0, Mathf.Abs((x-(count - 1)*distance)/(distance/2)));
		}
	}



}
