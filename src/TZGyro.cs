/*
 * Tilts the object to follow device tilt, turning the gyroscope's gravity vector into pitch and
 * yaw angles each physics step. Rotation stays off until the angles move more than 5 degrees from
 * a stored baseline (gx, gy). After that, the object is eased toward the angle difference from
 * that baseline. DetachGyro freezes the baseline at the current angles and rearms the 5-degree
 * threshold.
 */
using UnityEngine;
using DG.Tweening;

public class TZGyro : MonoBehaviour {

    private float x;
    private float y;
    private float gx;
    private float gy;

    public float rotateSpeed = 10.0f;
    private Vector3 g;
    private bool gyroEnabled = true;

    private const float lowPassFilterFactor = 0.2f; // Adjust this for smoother reverse transition

    bool b_gyro_Rotation = true;
    void Start () {
        b_gyro_Rotation = false;
        Input.gyro.enabled = true;

    }

    void FixedUpdate () {
        Vector3 gravity = Input.gyro.gravity;
        Vector3 c = new Vector3(gravity.x, Input.gyro.gravity.y, -Input.gyro.gravity.z);
        
        // g changes only when the new gravity direction differs by more than 1 degree, which
        // filters out small jitter.
        if (Vector3.Angle(g, c) > 1)
        {
            g = c;
        }  

        // Any zero component, not just the zero vector, resets both angles to 0; this also avoids
        // dividing by a zero length.
        if (g.x != 0 && g.y != 0 && g.z != 0)
        {
            // Arcsine of the normalised component, in degrees; for example, g = (0.5, 0.5, 0.707)
            // has length 1, so x = asin(0.5) = 30.
            x = Mathf.Asin(g.y / Mathf.Sqrt(g.x * g.x + g.y * g.y + g.z * g.z)) * 180 / Mathf.PI;
            y = -Mathf.Asin(g.x / Mathf.Sqrt(g.x * g.x + g.y * g.y + g.z * g.z)) * 180 / Mathf.PI;
        }
        else
        {
            x = 0;
            y = 0;
        }
        if (!gyroEnabled)
        {
            gx = x;
            gy = y;
            return;
        }
        if (b_gyro_Rotation)
        {
            Quaternion target = Quaternion.Euler(ClampAngle(x - gx), ClampAngle(y - gy), transform.rotation.eulerAngles.z);
            // Each step moves a fifth of the remaining way to the target, keeping the current
            // roll.
            transform.rotation = Quaternion.Slerp(transform.rotation, target, lowPassFilterFactor);
        }
        else
        {
            b_gyro_Rotation = GyroRotation();
        }
    }

    public void AttachGyro()
    {
        gyroEnabled = true;
    }

    public void DetachGyro()
    {
        gyroEnabled = false;
        b_gyro_Rotation = false;
    }

    private bool GyroRotation()
    {
        // Example: with the baseline at 0, x reaching 6 starts rotation and moves the baseline to
        // 6.
        if (Mathf.Abs(x - gx) > 5 || Mathf.Abs(y - gy) > 5)
        {
            gx = x;
            gy = y;
            return true;
        }
        return false;
    }

    private float ClampAngle(float angle)
    {
        // Shifts by only one turn: -370 becomes -10, but -800 becomes -440.
        if (angle < -360)
            angle += 360;
        if (angle > 360)
            angle -= 360;
        return angle;
    }
}
