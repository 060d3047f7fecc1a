/*
 * Each frame, tints the UI Image on this object from the main camera's x position, with colours
 * given as 0–255 components. Each Pos entry holds three x marks (x, y, z). Between x and y the
 * colour blends from RGBForPoint[i] to RGBForPos[i]. Between y and z it blends from RGBForPos[i]
 * to RGBForPoint[i+1]. Within 0.5 outside either end it holds that end's colour, so RGBForPoint
 * needs one more entry than Pos.
 */
using UnityEngine;

public class BKChangeForShanMian : MonoBehaviour {
	public Vector3[] Pos;
	public Vector3[] RGBForPos;
	public Vector3[] RGBForPoint;
    private Transform MCameraTransform;

    // Use this for initialization
    void Start () {
		MCameraTransform = Camera.main.transform;
    }
	
	// Update is called once per frame
	void Update () {

        // Entries are checked in order and later matches overwrite earlier ones within the same
        // frame.
        for (int i = 0; i < Pos.Length; i++) {
            // Camera up to 0.5 left of the segment start: shows the start colour unblended.
            if (MCameraTransform.position.x < Pos[i].x && MCameraTransform.position.x > (Pos[i].x - 0.5)) {
                GetComponent<UnityEngine.UI.Image>().color = new Color(RGBForPoint[i].x / 255, RGBForPoint[i].y / 255, RGBForPoint[i].z / 255);
            }
			if (MCameraTransform.position.x >= Pos[i].x && MCameraTransform.position.x <= Pos[i].y) {
				// Example: Pos (0,2,4) with camera at x 1 gives a fraction of 0.5; a point
				// component of 255 and a target of 0 give 1 − (1 − 0) × 0.5 = 0.5.
				GetComponent<UnityEngine.UI.Image> ().color = new Color (getRGB(getPercentDis(MCameraTransform, 0, i), RGBForPos[i].x, RGBForPoint[i].x), getRGB(getPercentDis(MCameraTransform, 0, i), RGBForPos[i].y, RGBForPoint[i].y), getRGB(getPercentDis(MCameraTransform, 0, i), RGBForPos[i].z, RGBForPoint[i].z));
			}
			if (MCameraTransform.position.x > Pos[i].y && MCameraTransform.position.x <= Pos[i].z) {
				GetComponent<UnityEngine.UI.Image> ().color = new Color (getRGB(getPercentDis(MCameraTransform, 1, i), RGBForPos[i].x, RGBForPoint[i + 1].x), getRGB(getPercentDis(MCameraTransform, 1, i), RGBForPos[i].y, RGBForPoint[i + 1].y), getRGB(getPercentDis(MCameraTransform, 1, i), RGBForPos[i].z, RGBForPoint[i + 1].z));
			}
            // Camera up to 0.5 past the segment end: shows the next point colour unblended.
            if (MCameraTransform.position.x > Pos[i].z && MCameraTransform.position.x < (Pos[i].z + 0.5)) {
                GetComponent<UnityEngine.UI.Image>().color = new Color(RGBForPoint[i + 1].x / 255, RGBForPoint[i + 1].y / 255, RGBForPoint[i + 1].z / 255);
            }
        }

	}

    /// <summary>
    /// Fraction along a half-segment. With isDecrease 0 it is 0 at Pos[i].x and 1 at Pos[i].y;
    /// otherwise it is 1 at Pos[i].y and 0 at Pos[i].z, so both halves reach RGBForPos[i] at y.
    /// </summary>
    private float getPercentDis(Transform nowPos, float isDecrease, int i) {
        if ( isDecrease == 0) {
			return (nowPos.position.x - Pos [i].x) / (Pos [i].y - Pos [i].x);
        } else {
			return (Pos [i].z - nowPos.position.x) / (Pos [i].z - Pos [i].y);
        }
    }

	/// <summary>
	/// Linear blend scaled to 0–1: percentDistance 0 gives pointRGB/255 and 1 gives targetRGB/255.
	/// </summary>
	private float getRGB(float percentDistance, float targetRGB, float pointRGB) {
		return (pointRGB / 255) - ((pointRGB / 255) - (targetRGB / 255)) * percentDistance;
	}
}
