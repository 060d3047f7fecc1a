// Stand-in for MegaFiers' point-cache modifier (MegaPointCache): a plain playhead, no mesh.
using UnityEngine;

/// <summary>The cached animation's playhead: while animated, time advances by speed * deltaTime and wraps
/// within [0, maxtime].</summary>
public class MegaPointCache : MonoBehaviour
{
    public float time;
    public float maxtime = 1f;
    public bool animated;
    public float speed = 1f;

    void Update()
    {
        if (!animated) return;
        time += speed * Time.deltaTime;
        if (maxtime > 0f) time = Mathf.Repeat(time, maxtime);
    }
}
