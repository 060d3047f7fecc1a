using UnityEngine;

/// <summary>
/// The fan face's point-cache clips: "bend" curves the flat face over the ribs, "plane" lays it
/// flat again (its first frame is the flat pose).
/// </summary>
public class GY_FanFaceAnimation : MonoBehaviour {

	public MegaPointCacheAnimator ma;

	public void playBend () {
		ma.PlayClip ("bend");
	}

	public void playPlane () {
		ma.PlayClip ("plane");
	}

	public void setPlane () {
		ma.PlayClip ("plane");
		ma.SetTime (0);
	}
}
