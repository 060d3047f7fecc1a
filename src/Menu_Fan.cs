/*
 * Animates a fan item whose two MegaPointCache components are tweened between time 0 (closed) and
 * maxtime (open), followed by a breathing loop between .5 and .6. A static flag makes the first
 * Init play a fly-in sequence, while later Inits snap straight to the open pose. The tweens carry
 * string ids, so Leave can kill them and Enter and Loading can check whether an entrance is still
 * running.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class Menu_Fan : AMenuItem
{
    /// <summary>
    /// Static, so it stays false after the first Init even across scene loads. Leave snaps the
    /// position to zero only once it is false, which keeps the authored start position for the
    /// fly-in.
    /// </summary>
    static bool isFirst = true;

    public AudioClip openFanSound;
    public ParticleSystem openParticle;

    public float speed = 1;

    MegaPointCache shanziPC, shanmianPC;
    Transform model;

    string enterTween = "fanEntering";
    string breathTween = "fanBreathing";

    void Awake()
    {
        model = transform.GetChild(0);
        shanmianPC = model.GetChild(0).GetComponent<MegaPointCache>();
        shanziPC = model.GetChild(1).GetComponent<MegaPointCache>();
        if (openParticle.isPlaying)
            openParticle.Stop();
    }

    public override Tween Init()
    {
        if (isFirst)
        {
            Sequence s = DOTween.Sequence();
            s.id = enterTween;
            s.Append(transform.DOLocalMove(Vector3.zero, 1.5f).SetEase(Ease.OutCubic));
            s.Join(model.DOLocalRotate(new Vector3(-25, -180, 10), 1.5f));
            // Open and the sound, particle and collider callback both start 1 s in, so the fan
            // unfolds while it is still flying. With speed 1 the sequence lasts 2 s, and the final
            // callback then starts floating and breathing.
            s.Join(DOTween.Sequence()
                .AppendInterval(1).Append(Open()));
            s.Join(DOTween.Sequence()
                .AppendInterval(1).AppendCallback(() =>
                {
                    BGMController.PlaySoundEffect(openFanSound, callByController: false);
                    if (!openParticle.isPlaying)
                        openParticle.Play();
                    GetComponent<BoxCollider>().enabled = true;
                })
            );
            s.AppendCallback(() =>
            {
                GetComponent<Menu_Floating>().enabled = true;
                StartCoroutine(BreathAnimation());
            });
            isFirst = false;
            return s;
        }
        else
        {
            transform.localPosition = Vector3.zero;
            // Snaps to the pose the fly-in ends on, with both caches at maxtime. A y of 180 gives
            // the same angle as -180.
            model.localEulerAngles = new Vector3(-25, 180, 10);
            GetComponent<Menu_Floating>().enabled = true;
            GetComponent<BoxCollider>().enabled = true;
            shanziPC.time = shanziPC.maxtime;
            shanmianPC.time = shanmianPC.maxtime;
            StartCoroutine(BreathAnimation());
        }
        return null;
    }

    public override void Enter(Menu_Camera.Direction dir)
    {
        // Skips when an entrance is still running, so repeated calls do not stack sequences.
        if (!DOTween.IsTweening(enterTween))
        {
            GetComponent<BoxCollider>().enabled = true;
            Sequence s = DOTween.Sequence();
            s.id = enterTween;
            s.Append(transform.DOLocalRotate(Vector3.zero, .5f));
            s.Append(Open());
            // Join places the callback at the start of Open, so the sound and particle fire 0.5 s
            // in, as the fan begins to unfold.
            s.Join(DOTween.Sequence().AppendCallback(() =>
            {
                BGMController.PlaySoundEffect(openFanSound, callByController: false);
                if (!openParticle.isPlaying)
                    openParticle.Play();
            }));
            s.AppendCallback(() =>
            {
                GetComponent<Menu_Floating>().enabled = true;
                StartCoroutine(BreathAnimation());
            });
        }
    }

    public override void Leave(Menu_Camera.Direction dir)
    {
        DOTween.Kill(enterTween);
        DOTween.Kill(breathTween);
        // Stops the BreathAnimation coroutine. Killing breathTween alone would let the coroutine
        // start new tweens on its next pass.
        StopAllCoroutines();
        if (openParticle.isPlaying)
        {
            openParticle.Stop();
            openParticle.Clear();
        }
        // Disabling floating puts y back to where it was when floating was enabled.
        GetComponent<Menu_Floating>().enabled = false;
        model.localEulerAngles = new Vector3(-25, 180, 10);
        transform.localEulerAngles = dir == Menu_Camera.Direction.left ? new Vector3(0, 30) : new Vector3(0, -30);
        shanmianPC.time = 0;
        shanziPC.time = 0;
        if (!isFirst)
            transform.localPosition = Vector3.zero;
    }

    public override void Loading()
    {
        if (DOTween.IsTweening(enterTween)) return;
        print("go loading");
        StopAllCoroutines();
        DOTween.Kill(breathTween);
        Sequence s = DOTween.Sequence();
        // This sequence has no id, so Leave cannot kill it. The caches close to .5 over 1 s while
        // the model turns for 1.5 s.
        s.Append(model.DOLocalRotate(new Vector3(0, -180), 1.5f));
        s.Join(DOTween.To(()=>shanmianPC.time, (float x) => shanmianPC.time = x,.5f,1));
        s.Join(DOTween.To(()=>shanziPC.time,(float x) => shanziPC.time = x,.5f,1));
    }

    Tween Open()
    {
        // Both caches move together from their current time to maxtime, each over speed seconds.
        Sequence s = DOTween.Sequence();
        s.Append(
            DOTween.To(() => shanmianPC.time,
                (float x) => shanmianPC.time = x,
                shanmianPC.maxtime, speed));
        s.Join(
            DOTween.To(() => shanziPC.time,
                (float x) => shanziPC.time = x,
                shanziPC.maxtime, speed));
        return s;
    }

    IEnumerator BreathAnimation()
    {
        // Each half tweens both caches over speed * 2 seconds and then waits the same time. With
        // speed 1 the fan eases to .5 and then to .6 in a 4 s cycle.
        while (true)
        {
            DOTween.To(() => shanmianPC.time,
                (float x) => shanmianPC.time = x,
                .5f, speed * 2).SetId(breathTween);
            DOTween.To(() => shanziPC.time,
                (float x) => shanziPC.time = x,
                .5f, speed * 2).SetId(breathTween);
            yield return new WaitForSeconds(speed * 2);
            DOTween.To(() => shanmianPC.time,
                (float x) => shanmianPC.time = x,
                .6f, speed * 2).SetId(breathTween);
            DOTween.To(() => shanziPC.time,
                (float x) => shanziPC.time = x,
                .6f, speed * 2).SetId(breathTween);
            yield return new WaitForSeconds(speed * 2);
        }
    }

}
