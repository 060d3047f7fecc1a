/*
 * Animates a rock item built from an Animation clip, a set of figure transforms and a material's
 * _OcclusionStrength. Init jumps to the finished state: it samples the clip's last frame, stands
 * the figures at x 71.5 and starts spinning the stones. Enter replays the clip from frame 0, fades
 * occlusion toward .7 and stands the figures near the clip's end. Leave returns everything to
 * frame 0, occlusion 0 and the original figure rotations captured in Awake.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
public class Menu_Rock : AMenuItem {

    public Transform[] manArr;
    public Transform stoneTr;
    public float rotateSpeed;

    public AudioClip mergeClip;

    public Material rockMat;

    Transform model;
    Animation anim;
    Vector3[] oriRot;

    string enterTween = "rockEntering";

    void Awake()
    {
        model = transform.GetChild(0);
        anim = model.GetComponent<Animation>();
        oriRot = new Vector3[manArr.Length];
        for (int i = 0; i < manArr.Length; i++)
            oriRot[i] = manArr[i].localEulerAngles;
        rockMat.SetFloat("_OcclusionStrength", 0);
    }

    public override Tween Init()
    {
        model.localEulerAngles = new Vector3(-15, 230, 0);
        // Samples the clip at its end so the model shows its final frame without playing.
        anim.clip.SampleAnimation(model.gameObject, anim.clip.length);
        model.localEulerAngles = new Vector3(-50, 210);
        for (int i = 0; i < oriRot.Length; i++)
        {
            Vector3 v = oriRot[i];
            v.x = 71.5f;
            manArr[i].localEulerAngles = v;
        }

        StartCoroutine(StoneRotate());
        return null;

    }

    public override void Enter(Menu_Camera.Direction dir)
    {
        if (!DOTween.IsTweening(enterTween))
        {
            anim.clip.SampleAnimation(model.gameObject, 0);
            DOTween.Sequence().AppendInterval(.6f)
                .AppendCallback(() => BGMController.PlaySoundEffect(mergeClip, callByController: false));
            Sequence s = DOTween.Sequence();
            s.id = enterTween;
            s.Append(model.DOLocalRotate(new Vector3(-15, 210), .5f));
            anim.Play();
            s.Join(rockMat.DOFloat(.7f, "_OcclusionStrength", 1).SetEase(Ease.InQuart));
            // The first part of the sequence lasts 1 s, so this interval ends at clip length minus
            // 0.2 s. With a 3 s clip, the stone rotation and ManStand start 2.8 s after Enter.
            s.AppendInterval(anim.clip.length - 1.2f);
            s.AppendCallback(() =>
            {
                StartCoroutine(StoneRotate());
            });
            s.Join(ManStand());
        }
    }

    public override void Leave(Menu_Camera.Direction dir)
    {
        anim.Stop();
        // Stops and rewinds the clip, then samples frame 0, so a later Enter or Init starts from a
        // known frame.
        anim.Rewind();
        ManDown();
        anim.clip.SampleAnimation(model.gameObject, 0);
        rockMat.SetFloat("_OcclusionStrength", 0);
        StopAllCoroutines();
        DOTween.Kill(enterTween);
        if (dir == Menu_Camera.Direction.left)
            model.localEulerAngles = new Vector3(-15, 290, 0);
        else
            model.localEulerAngles = new Vector3(-15, 140, 0);
    }

    public override void Loading()
    {
        if (DOTween.IsTweening(enterTween)) return;
        print("go loading");
        StopAllCoroutines();
        Sequence s = DOTween.Sequence();
        s.Append(model.DOLocalRotate(new Vector3(-25, 190), 1));
        for (int i = 0; i < manArr.Length; i++)
        {
            s.Join(manArr[i].DOLocalRotate(Vector3.zero, 1));
        }
    }

    IEnumerator StoneRotate()
    {
        while (true)
        {
            for (int i = 0; i < stoneTr.childCount; i++)
            {
                // Turns each stone by rotateSpeed degrees every frame, so the spin rate depends on
                // the frame rate.
                stoneTr.GetChild(i).Rotate(Vector3.up * rotateSpeed, Space.Self);
            }
            yield return null;
        }
    }

    Tween ManStand()
    {
        Sequence s = DOTween.Sequence();
        // Uses world-space rotation, unlike the local rotations set elsewhere.
        s.Append(model.DORotate(new Vector3(-50, 210), 1));
        for (int i = 0; i < oriRot.Length; i++)
        {
            Sequence s1 = DOTween.Sequence();
            // Figure i starts 0.1 * i s later. With four figures the last starts at .3 s and ends
            // at 1.3 s.
            s1.AppendInterval(0.1f * i);
            Vector3 v = oriRot[i];
            v.x = 71.5f;
            s1.Append(manArr[i].DOLocalRotate(v, 1).SetEase(Ease.InOutCubic));
            s.Join(s1);
        }
        return s;
    }

    void ManDown()
    {
        for(int i = 0; i < oriRot.Length; i++)
            manArr[i].localEulerAngles = oriRot[i];
    }
}
