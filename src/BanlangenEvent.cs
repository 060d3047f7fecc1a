/*
 * Shows the blanlangens object while the scroll camera's x position is past triggerPoint and hides
 * it otherwise. The isActive flag makes sure SetActive is called only when the camera crosses the
 * point.
 */
using UnityEngine;

public class BanlangenEvent : MonoBehaviour
{

    public float triggerPoint;
    public GameObject blanlangens;
    private Fan.ScrollCamera mCameraSC;
    private bool isActive;

    void Start()
    {
        mCameraSC = Camera.main.GetComponent<Fan.ScrollCamera>();

    }


    void Update()
    {
        // A camera exactly at triggerPoint counts as the hidden side.
        if (mCameraSC.position.x > triggerPoint)
        {
            if (!isActive)
            {
                blanlangens.SetActive(true);
                isActive = true;
            }
        }
        else
        {
            if (isActive)
            {
                blanlangens.SetActive(false);
                isActive = false; 
            }
        }
    }
}
