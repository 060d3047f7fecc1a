/*
 * Pinch zoom that moves the object along its z axis. Update compares the distance between two
 * moving touches with the previous frame and steps scaleVal by 0.5 in the zoom direction, within
 * roughly plus or minus zommMax. LateUpdate then places the object at startZ plus scaleVal while a
 * pinch is active. An EasyTouch mouse-off event ends the pinch and clears the stored touches and
 * offset.
 */
using UnityEngine;

using HedgehogTeam.EasyTouch;

public class Zoom : MonoBehaviour {

    private bool bScale;
    public float zommMax = 5.0f;
    public float scaleVal;
    private Vector2 oldPosition1;   
    private Vector2 oldPosition2;

    private float startZ;

    void Start()
    {
        startZ = transform.position.z;
    }

    void LateUpdate ()
    {
        // Runs after Update has adjusted scaleVal for this frame.
        if(bScale)
            transform.position = new Vector3(transform.position.x, transform.position.y, startZ + scaleVal);
    }
	void Update ()
    {
        Gesture gesture = EasyTouch.current;

        if(gesture.type == EasyTouch.EvtType.On_MouseWheel) // Get mouse wheel value
        {
            // The base z is recaptured only when no pinch is in progress.
            if (!bScale)
                startZ = transform.position.z;
        }
        else if (gesture.type == EasyTouch.EvtType.On_MouseOff)  // mouse Off
        {
            oldPosition1 = Vector2.zero;
            oldPosition2 = Vector2.zero;
            bScale = false;
            scaleVal = 0;
        }

        if (Input.touchCount > 1) // if there is 2 touch on device
        {
            // If the two touches are moving           
            if (Input.GetTouch(0).phase == TouchPhase.Moved || Input.GetTouch(1).phase == TouchPhase.Moved)
            {                
                Vector2 tempPosition1 = Input.GetTouch(0).position;
                Vector2 tempPosition2 = Input.GetTouch(1).position;
                
                // Zero positions mark the first frame of a pinch. Positions are only recorded
                // then, so scaling starts on the next moving frame.
                if (oldPosition1 != Vector2.zero && oldPosition2 != Vector2.zero)
                {
                    bScale = true;
                    int istype = isEnlarge(oldPosition1, oldPosition2, tempPosition1, tempPosition2);
                    if (istype == 1 )
                    {
                        // The limit is checked before adding, so it can overshoot. With zommMax
                        // 4.8, a scaleVal of 4.5 still steps to 5.0.
                        if (scaleVal < zommMax)
                        {
                            scaleVal += 0.5f;
                        }
                    }
                    else if (istype == 0 )
                    {
                        if (scaleVal > -zommMax)
                            scaleVal -= 0.5f;
                    }                    
                }

                oldPosition1 = tempPosition1;
                oldPosition2 = tempPosition2;
            }
        }
    }

    private int isEnlarge(Vector2 oP1,Vector2 oP2,Vector2 nP1,Vector2 nP2){
		float length1=Mathf.Sqrt((oP1.x-oP2.x)*(oP1.x-oP2.x)+(oP1.y-oP2.y)*(oP1.y-oP2.y));
		float length2=Mathf.Sqrt((nP1.x-nP2.x)*(nP1.x-nP2.x)+(nP1.y-nP2.y)*(nP1.y-nP2.y));
		// Changes under 10 pixels count as no change (-1) and leave scaleVal alone. Otherwise 1
		// means the fingers spread and 0 means they closed.
		if(Mathf.Abs(length2-length1)<10){
			return -1;
		}else if(length1<length2){
			return 1;
		}else{
			return 0;
		}
	}
}
