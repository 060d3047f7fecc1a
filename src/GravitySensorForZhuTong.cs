/*
 * Tilts the object to follow the device's gravity vector, read from the gyroscope on each physics
 * step. FixedUpdate turns gravity into two angles and waits until either drifts more than 5
 * degrees from a stored baseline (gx, gy). It then eases the rotation toward the difference from
 * that baseline, clamped to ±60 degrees. DetachGyro keeps the baseline equal to the live angles
 * and stops rotating. After AttachGyro, the 5-degree test must pass again.
 */
using UnityEngine;

public class GravitySensorForZhuTong : MonoBehaviour {

    public float rotateSpeed = 10f;
    private float x;
    private float y;
    private float gx; //Gameobject rotation angle X            
    private float gy; //Gameobject rotation angle Y       
    private bool gyroEnabled = true; //Can i use gyro?   
    private bool b_gyro_Rotation = true; //Does the object rotated by gyro    
    private Vector3 g; //Vector for smooth   
    private const float lowPassFilterFactor = 0.2f;

    void Start () {
        b_gyro_Rotation = false;
        if (Application.platform == RuntimePlatform.Android) {
            Input.gyro.enabled = true;
        }
	}   

    /// <summary>
    /// Wraps the angle by at most one turn and then clamps it to ±60. For example, 75 becomes 60,
    /// and -400 becomes -40.
    /// </summary>
    float ClampAngle(float angle) {
        if (angle < -360)
            angle += 360;

        if (angle > 360)
            angle -= 360;

        if (angle > 60)
            angle = 60;
        else if (angle < -60)
            angle = -60;
        return angle;
    }

    void FixedUpdate() {
        Vector3 v;
        v = new Vector3(Input.gyro.gravity.x, Input.gyro.gravity.y, -Input.gyro.gravity.z);
        // A new reading replaces g only when it differs by more than 1 degree, which filters out
        // small jitter.
        if (Vector3.Angle(g, v) > 1)
            g = v;
        // If any component is zero, both angles fall back to 0. This also avoids dividing by a
        // zero length.
        if (g.x != 0 && g.y != 0 && g.z != 0) {
            x = Mathf.Asin(g.y / Mathf.Sqrt(g.x * g.x + g.y * g.y + g.z * g.z)) * 180 / Mathf.PI;//Angle between xz-plane and vector g
            y = -Mathf.Asin(g.x / Mathf.Sqrt(g.x * g.x + g.y * g.y + g.z * g.z)) * 180 / Mathf.PI;//Angle between yz-plane and vector g
        }
        else {
            x = 0;
            y = 0;
        }
        if (!gyroEnabled) {
            gx = x;
            gy = y;
            return;
        }
        if (b_gyro_Rotation) {
            var quaternion = Quaternion.Euler(ClampAngle((x - gx)), ClampAngle(y - gy), transform.rotation.eulerAngles.z);
            // Slerp with factor 0.2 covers a fifth of the remaining turn on each fixed step, which
            // acts as a low-pass filter.
            transform.rotation = Quaternion.Slerp(transform.rotation, quaternion, lowPassFilterFactor);
        }
        else {
            b_gyro_Rotation = GyroRotation();
        }
    }
    bool GyroRotation() {
        // Rotation latches on only after either angle moves more than 5 degrees from the baseline,
        // and the baseline is reset to the current angles at that moment.
        if (Mathf.Abs(x - gx) > 5 || Mathf.Abs(y - gy) > 5) {
            gx = x;
            gy = y;
            return true;
        }
        else {
            return false;
        }
    }
    public void AttachGyro() {
        gyroEnabled = true;
    }
    public void DetachGyro() {
        gyroEnabled = false;
        b_gyro_Rotation = false;
    }
}
