/*
 * Keeps LetsRotate enabled in step with this component and records the starting local position as
 * oriPos.
 */
using UnityEngine;
using Fan;

public class Shanding : MonoBehaviour {

	[HideInInspector]
	public Vector3 oriPos;

	LetsRotate rotScript;

	void Awake(){
		oriPos = transform.localPosition;
		rotScript = GetComponent<LetsRotate> ();
	}

	void OnEnable(){
		rotScript.enabled = true;
	}

	void OnDisable(){
		rotScript.enabled = false;
	}

}
