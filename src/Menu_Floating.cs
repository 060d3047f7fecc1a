/*
 * Bobs the local y in a sine around the height captured on enable. Disabling it restores that
 * height, so toggling it returns the object to its rest y.
 */
using UnityEngine;

public class Menu_Floating : MonoBehaviour {

    public bool backward;
    public float amplitude = 1;
    public float speed = 1;
    float time = 0;

    float oriY;
    void OnEnable()
    {
        oriY = transform.localPosition.y;
        time = 0;
    }

    void OnDisable()
    {
        Vector3 v = transform.localPosition;
        v.y = oriY;
        transform.localPosition = v;
    }

    // Update is called once per frame
    void Update () {
        time += Time.deltaTime;
        Vector3 v = transform.localPosition;
        // The offset is amplitude * sin(speed * time), and backward flips its sign. With speed 1 a
        // full cycle takes about 6.28 s.
        v.y = backward ? 
            oriY - amplitude * Mathf.Sin(speed * time) : oriY + amplitude*Mathf.Sin(speed * time);
        transform.localPosition = v;
	}
}
