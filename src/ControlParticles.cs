/*
 * Activates the particle object while the scroll camera's x lies in particleEffectArea, read as an
 * inclusive range from its x to its y, and deactivates it outside that range.
 */
using UnityEngine;
using Fan;

public class ControlParticles : MonoBehaviour {

    public Vector2 particleEffectArea;
    public GameObject particle;
    private ScrollCamera mCamreSC;
    private bool isEnable;

	void Start () {
        isEnable = false;
        mCamreSC = Camera.main.GetComponent<ScrollCamera>();
	}

	
	void Update () {
        if (mCamreSC.position.x >= particleEffectArea.x && mCamreSC.position.x <= particleEffectArea.y) {
            // isEnable mirrors the last SetActive call, so the object is switched only when the
            // camera crosses an edge of the range, not every frame.
            if (!isEnable) {
                particle.SetActive(true);
                isEnable = true;
            }
        }
        else {
            if (isEnable) {
                particle.SetActive(false);
                isEnable = false;
            }
        }
	}
}
