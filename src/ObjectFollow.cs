using UnityEngine;

public class ObjectFollow : MonoBehaviour {

	public Transform target;
	public float smoothing = 5f;
	public bool ignoreGameTime;

	Vector3 offset;
	float lastRealTime;

	void Start(){
		lastRealTime = Time.realtimeSinceStartup;
	}

	// Each frame, as FixedUpdate stops while timeScale is zero.
	void Update () {
		float de = Time.deltaTime;
		if (ignoreGameTime) {
			// Real elapsed time keeps following even when timeScale is zero.
			de = Time.realtimeSinceStartup - lastRealTime;
			lastRealTime = Time.realtimeSinceStartup;
		}
		Vector3 targetCamPos = target.position + offset;
		// With smoothing 5 and a 0.02 s frame, it closes 10% of the gap.
		transform.position = Vector3.Lerp (transform.position, targetCamPos, smoothing * de);
	}
}
