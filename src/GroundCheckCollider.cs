/*
 * Counts collisions on this object and, once enough have happened, takes gravity over from the
 * PersimmonDrop on persimmonParents. While it holds control, world gravity tilts along x with the
 * device accelerometer. When that component sets its gravitySensorEnabled back on, control returns
 * and the default gravity is restored.
 */
using UnityEngine;

public class GroundCheckCollider : MonoBehaviour {

    public GameObject persimmonParents;

    private int countOfEnter;
    private int countOfExit;
    private bool isGravitySensor;
    private int persimonSettingNum;
    private Vector3 defualtGravity;


    void Start()
    {
        persimonSettingNum = persimmonParents.GetComponent<PersimmonDrop>().num;
        defualtGravity = Physics.gravity;

    }


    void Update()
    {
        GravitySensor();
    }


    void OnCollisionEnter(Collision collision)
    {
        countOfEnter++;  
        // With num of 5, the fourth collision switches to tilt gravity, and every later collision
        // repeats the hand-off.
        if (countOfEnter >= persimonSettingNum - 1)
        {
            persimmonParents.GetComponent<PersimmonDrop>().gravitySensorEnabled = false;
            isGravitySensor = true; ;
             
        }  
    }


    private void GravitySensor()
    {
        // When the parent turns its flag back on, control goes back to it and the collision count
        // starts again from zero.
        if (isGravitySensor && persimmonParents.GetComponent<PersimmonDrop>().gravitySensorEnabled)
        {
            isGravitySensor = false;
            countOfEnter = 0;
        }

        if (isGravitySensor)
        {
            // Only x follows the tilt: y stays fixed at -9.81 and z is zeroed.
            Vector3 gravity = Input.acceleration * 9.81f;
            gravity.z = 0;
            gravity.y = -9.81f;
            Physics.gravity = gravity;
        }
        else
        {
            if (Physics.gravity != defualtGravity)
            {
                Physics.gravity = defualtGravity;
            }
        }
    }
}
