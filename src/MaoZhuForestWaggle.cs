/*
 * On the first Update, starts an endless yoyo sway on every object in bambooForest. Each uses the
 * duration at the same index of speeds, so speeds needs at least as many entries.
 */
using UnityEngine;
using DG.Tweening;

public class MaoZhuForestWaggle : MonoBehaviour {

    public GameObject[] bambooForest;
    public float[] speeds;
    private int once;

	void Start() {
        once = 0;
	}

    void Update() {
        if (once == 0) {
            once++;
            BambooForestWaggle();
        }
    }

    void BambooForestWaggle() {
        for (var i = 0; i < bambooForest.Length; i++) {
            bambooForest[i].GetComponent<Transform>().DORotate(new Vector3(-1, 0, -2), speeds[i]).SetEase(Ease.InOutQuad).SetLoops(-1, LoopType.Yoyo);
        }
    }
}
