/*
 * Activates the bird particles the first time the camera is about to reach page 21. After
 * delayTime seconds, it plays the fly sound through BGMController.
 */
using UnityEngine;
using DG.Tweening;

public class Particle_birds : MonoBehaviour {

    public AudioClip fly_sound;

    public GameObject birdsParticle;

    public float delayTime;
    private bool isFlyed;

    void Start() {
        birdsParticle.SetActive(false);
    }

    public void OnCamWillCome(int index) {
        if(index == 21) {
            if (isFlyed == false) {
                birdsParticle.SetActive(true);
                isFlyed = true;
                // This tween counts delayTime itself down to 0 over delayTime seconds, serving as
                // a timer. The field ends at 0, and only the completion callback matters.
                DOTween.To(() => delayTime, (x) => delayTime = x, 0, delayTime).OnComplete(PlaySound);
            }
        }
    }

    void PlaySound() {
        // isFlyed was set when the timer started, so later arrivals never fire again.
        isFlyed = true;
        BGMController.PlaySoundEffect(fly_sound, 1f, false);
    }
}
