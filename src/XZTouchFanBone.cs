using UnityEngine;

public class XZTouchFanBone : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	/// <summary>
	/// This only prints a log message; nothing else happens.
	/// </summary>
	public void touchStart(){
		print ("触摸开始");
	}
}
