/*
 * Once the scroll camera's x position passes 50, this object spins about its local z axis by
 * rotateSpeed degrees every frame.
 */
using UnityEngine;

public class FlowersRotate : MonoBehaviour
{
    public float rotateSpeed;
    private Transform myTR;
    private Fan.ScrollCamera scrollCam;
    private float trigerPoint = 50;

    void Start()
    {
        myTR = GetComponent<Transform>();
        scrollCam = Camera.main.GetComponent<Fan.ScrollCamera>();

    }
    // Update is called once per frame
    void Update()
    {
        if (scrollCam.position.x > trigerPoint)
        {
            // The step is applied once per frame and is not scaled by frame time, so the spin
            // speed follows the frame rate.
            myTR.Rotate(Vector3.forward, rotateSpeed);
        }
    }
}
