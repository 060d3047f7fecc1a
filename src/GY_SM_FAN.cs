/*
 * Switches a point-cache animation between its "open" and "close" clips. Start forces the closed
 * state, and in Update the A key opens and the D key sets the closed state again.
 */
using UnityEngine;

public class GY_SM_FAN : MonoBehaviour {

    public MegaPointCacheAnimator mp;

	void Start () {
        setStatusClose();
    }

    /// <summary>
    /// 打开
    /// </summary>
    public void open() {
        mp.PlayClip("open");
        mp.SetTime(0.667f);
    }

    /// <summary>
    /// 关闭
    /// </summary>
    public void close() {
        mp.PlayClip("close");
    }

    /// <summary>
    /// 关闭状态
    /// </summary>
    public void setStatusClose()
    {
        mp.PlayClip("close");
        mp.SetTime(0.667f);
    }
	
	void Update () {
		if (Input.GetKeyDown(KeyCode.A))
        {
            open();
        }
        if (Input.GetKeyDown(KeyCode.D))
        {
            setStatusClose();
        }
	}
}
