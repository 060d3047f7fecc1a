using UnityEngine;

public class SD_SelfRotate : MonoBehaviour {

	public float speed = 1f;
	
	// Update is called once per frame
	void Update () {
		// Speed 1 turns 0.5 degrees/s about x, 1 about y, locally.
		transform.Rotate(new Vector3(0.5f, 1f, 0f)* speed * Time.deltaTime);
	}
}
