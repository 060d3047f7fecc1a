/*
 * Tilts this object with device gravity. OnEnable records gravity's angles to the world axes and
 * the starting rotation. Update acts only after gravity has turned more than one degree since the
 * last applied reading.
 */
using UnityEngine;

public class Gyro : MonoBehaviour {

	private Vector3 startAngles = Vector3.zero;
	private Vector3 startRotation;
	private Vector3 lastG;

	void OnEnable () {
		var gravity = Input.gyro.gravity;
		startAngles.x = Vector3.Angle(gravity, Vector3.right);
		startAngles.y = Vector3.Angle(gravity, Vector3.up);
		startAngles.z = Vector3.Angle(gravity, Vector3.forward);
		lastG = gravity;

		startRotation = transform.rotation.eulerAngles;
	}

	void Update()
	{
		var gravity = Input.gyro.gravity;
		if (Vector3.Angle(gravity, lastG) > 1)
		{
			var v = new Vector3(Vector3.Angle(gravity, Vector3.right), 
							Vector3.Angle(gravity, Vector3.up),
							Vector3.Angle(gravity, Vector3.forward));
				
			// A fifth of each angle change is applied and clamped to ±10 degrees. For example, a
			// 30 degree change toward up gives 6 degrees, while 60 degrees is capped at 10.
			var angles = (v - startAngles) * .2f;
			
			transform.eulerAngles = startRotation + 
				new Vector3(-Mathf.Clamp(angles.y, -10, 10),
				Mathf.Clamp(angles.x, -10, 10));				

			
			lastG = gravity;
		}

	}
}
