/*
 * Responds to bodies hitting this plane. A piece named ZHU that lands after the parent GY_Zhu is
 * done is converted into a draggable, non-kinematic object under zhuObj and plays a collision
 * sound, while before done such pieces are ignored. Any other body plays collisionSound1 if sound
 * is on, and an AudioSource is added to it the first time.
 */
using UnityEngine;

public class GY_ZhuPlane : MonoBehaviour
{
    public AudioClip  collisionSound;
    public AudioClip collisionSound1;
    public void dd()
    {

    }
    public GameObject zhuObj;
    void OnCollisionEnter(Collision collision)
    {
        var destroyObj = collision.gameObject;
        if (destroyObj != null)
        {
            if (destroyObj.name.Equals(Global.ZHU))
            {
                // The parent must have GY_Zhu; until it is done, pieces keep floating untouched.
                if (!transform.parent.GetComponent<GY_Zhu>().done)
                {
                    return;
                }
                destroyObj.name = Global.SHAI;
                Destroy(destroyObj.GetComponent<BuoyancyForce>());
                destroyObj.transform.parent = zhuObj.transform;
                destroyObj.AddComponent<HedgehogTeam.EasyTouch.QuickDragSelf>();
                destroyObj.GetComponent<Rigidbody>().isKinematic = false;


                if (SDK.IsSoundOn())
                {
                    // An existing source keeps its current clip, unlike the branch below, which
                    // switches it to collisionSound1.
                    AudioSource source = destroyObj.GetComponent<AudioSource>();
                    if (source)
                    {
                        source.Play();
                    }
                    else
                    {

                        source = destroyObj.AddComponent<AudioSource>();
                        source.playOnAwake = false;
                        source.loop = false;
                        source.volume = 0.2f;
                        source.clip = collisionSound;
                        source.Play();
                    }
                }

            }
            else
            {
                // Silent mode skips adding a source, so other bodies get one only when sound is
                // on.
                if (!SDK.IsSoundOn())
                {
                    return;
                }
                AudioSource source = destroyObj.GetComponent<AudioSource>();
                if (source)
                {
                    source.clip = collisionSound1;
                    source.Play();
                }
                else
                {
                    source = destroyObj.AddComponent<AudioSource>();
                    source.playOnAwake = false;
                    source.loop = false;
                    source.volume = 0.2f;
                    source.clip = collisionSound1;
                    source.Play();
                }
            }


        }
    }
}
