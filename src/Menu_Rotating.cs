/*
 * Swings the local z rotation in a sine around the angle captured on enable. Disabling it restores
 * that angle, so toggling it returns the object to its rest rotation.
 */
using UnityEngine;

public class Menu_Rotating : MonoBehaviour
{

    public bool backward;
    public float amplitude = 1;
    public float speed = 1;

    float time = 0;
    float oriZ;

    void OnEnable()
    {
        oriZ = transform.localEulerAngles.z;
        time = 0;
    }

    void OnDisable()
    {
        Vector3 v = transform.localEulerAngles;
        v.z = oriZ;
        transform.localEulerAngles = v;
    }

    // Update is called once per frame
    void Update()
    {
        time += Time.deltaTime;
        Vector3 v = transform.localEulerAngles;
        // Same formula as the vertical bobbing: amplitude * sin(speed * time), with the sign
        // flipped when backward is set.
        v.z = backward ?
            oriZ - amplitude * Mathf.Sin(speed * time) : oriZ + amplitude * Mathf.Sin(speed * time);
        transform.localEulerAngles = v;
    }
}
