/*
 * Each frame this checks the scroll camera's x position. The first time it reaches trigerPoint,
 * the left clouds slide toward x 20 and the right clouds toward x 30, and all of them fade out
 * over three seconds.
 */
using UnityEngine;
using DG.Tweening;
using Fan;

public class CloudEvent : MonoBehaviour {

    public GameObject[] left;
    public GameObject[] right;
    public float trigerPoint;
    private float leftValue;
    private float rightValue;
    private ScrollCamera scrollScript;
    private int once;

    void Start() {
        leftValue = 20f;
        rightValue = 30f;
        once = 0;
        scrollScript = Camera.main.GetComponent<ScrollCamera>();
    }

    void Update () {
        // once goes to 1 at the first trigger, so the tweens start a single time even if the
        // camera scrolls back and crosses trigerPoint again.
        if (once == 0) {
            if (scrollScript.position.x >= trigerPoint) {
                once++;
                CloudSeparateAndDisappear();
            }
        }
    }

    void CloudSeparateAndDisappear() {
        for (var i = 0; i < left.Length; i++) {
            left[i].GetComponent<Transform>().DOMoveX(leftValue, 3.0f);
            left[i].GetComponent<SpriteRenderer>().DOFade(0f, 3.0f);
        }
        for (var j = 0; j < right.Length; j++) {
            right[j].GetComponent<Transform>().DOMoveX(rightValue, 3.0f);
            right[j].GetComponent<SpriteRenderer>().DOFade(0f, 3.0f);
        }
    }
}
