// Stand-in for the LetsRotate touch-rotate component (LetsRotate): turns its object with a one-finger drag while enabled.
using UnityEngine;

public class LetsRotate : MonoBehaviour
{
    /// <summary>Degrees per pixel of finger movement.</summary>
    public float rate = 0.3f;

    void Update()
    {
        if (Input.touchCount != 1) return;
        var t = Input.GetTouch(0);
        if (t.phase != TouchPhase.Moved) return;
        transform.Rotate(Vector3.up, -t.deltaPosition.x * rate, Space.World);
        transform.Rotate(Vector3.right, t.deltaPosition.y * rate, Space.World);
    }
}
