/*
 * Start spawns Global.Fancount copies of prefadObj at the scene root, spaced Global.maxDistance
 * apart along x from the origin.
 */
using UnityEngine;

public class SFan : MonoBehaviour {

    public GameObject prefadObj;

    void Start () {
	    for(int i = 0; i < Global.Fancount; i++)
        {
            GameObject obj = Instantiate(prefadObj);
            obj.transform.localPosition = new Vector3(i * Global.maxDistance, 0, 0);
        }
    }

    void Update () {

    }
}
