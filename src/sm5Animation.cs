/*
 * Rolls this object about its z axis by seven degrees for each unit ScrollCamera moves in x, but
 * only while that x lies between RotateOrignalPos and RotateFinalPos.
 */
using UnityEngine;
using Fan;

public class sm5Animation : MonoBehaviour {

	//data
	private ScrollCamera scrollCam;
	private float posX;
	private Transform myTransform;
	
	public float RotateOrignalPos;
	public float RotateFinalPos;
	private float rotationRate = 7f;

	// Use this for initialization
	void Start () {
		myTransform = GetComponent<Transform>();
		scrollCam = Camera.main.GetComponent<ScrollCamera>();
	}
	
	// Update is called once per frame
	void Update () {
		if(scrollCam.position.x >= RotateOrignalPos && scrollCam.position.x <= RotateFinalPos)
		{
			// A posX of zero counts as unset, so the first frame in range only records x and does
			// not rotate.
			if(posX == 0)
			{
				posX = scrollCam.position.x;
			}
			
			if (scrollCam.position.x != posX)
			{
				myTransform.Rotate(Vector3.forward, (scrollCam.position.x - posX) * rotationRate);
				posX = scrollCam.position.x;
			}
		}
	}
}
