/*
 * Plays the single "Open" clip of a legacy Animation in either direction. close runs it forward
 * from time 0, open runs it backward from its end, and setOpen starts it backward at time 0.
 */
using UnityEngine;

public class GY_SM_ShanGu : MonoBehaviour {

    public Animation am;


    public void open()
    {
        AnimationState state = am["Open"];
        state.time = state.length;
        state.speed = -1;
        am.Play();
    }

    /// <summary>
    /// 关闭
    /// </summary>
    public void close()
    {
        AnimationState state = am["Open"];
        state.time = 0;
        state.speed = 1;
        am.Play();
    }

    public void setOpen()
    {
        AnimationState state = am["Open"];
        state.time = 0;
        state.speed = -1;
        am.Play();
    }

}
