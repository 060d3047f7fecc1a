/*
 * Animates a box item whose upper and lower parts slide along local z. Awake records their
 * authored positions, which Leave restores as the closed pose, while Init and Enter bring them to
 * z 1.9 and 2.44. Enter first turns the model in from the side the item left toward.
 */
using UnityEngine;
using DG.Tweening;

public class Menu_FanBox : AMenuItem
{

    public Transform upper;
    public Transform lower;

    public AudioClip openClip;


    Transform model;
    Vector3[] oriPos;

    string enterTween = "fanBoxEntering";

    void Awake()
    {
        model = transform.GetChild(0);
        oriPos = new Vector3[2]{
            upper.localPosition, lower.localPosition
        };
    }

    public override Tween Init()
    {
        transform.GetChild(0).localEulerAngles = new Vector3(25, 195, 0);
        Vector3 v = upper.localPosition;
        v.z = 1.9f;
        upper.localPosition = v;
        v = lower.localPosition;
        v.z = 2.44f;
        lower.localPosition = v;
        GetComponent<Menu_Floating>().enabled = true;
        return null;
    }

    public override void Enter(Menu_Camera.Direction dir)
    {

        if (!DOTween.IsTweening(enterTween))
        {
            model.localEulerAngles = dir == Menu_Camera.Direction.left ?
                new Vector3(25, 230) : new Vector3(25, 140);
            // This sound sequence has no id, so Kill(enterTween) in Leave does not stop it.
            DOTween.Sequence().AppendInterval(.5f)
                .AppendCallback(() => BGMController.PlaySoundEffect(openClip, callByController: false));
            Sequence s = DOTween.Sequence();
            s.id = enterTween;
            s.Append(model.DOLocalRotate(new Vector3(25, 195), .5f));
            s.Append(upper.DOLocalMoveZ(1.9f, 1).SetEase(Ease.InOutCubic));
            // The lower part starts .2 s after the upper and runs 1.2 s, so the slide ends 1.4 s
            // after the 0.5 s turn, 1.9 s in all.
            s.Join(DOTween.Sequence().AppendInterval(.2f)
                .Append(lower.DOLocalMoveZ(2.44f, 1.2f).SetEase(Ease.InOutCubic)));
        }
    }

    public override void Leave(Menu_Camera.Direction dir)
    {
        DOTween.Kill(enterTween);
        model.localEulerAngles = dir == Menu_Camera.Direction.left ?
                    new Vector3(25, 230) : new Vector3(25, 140);

        upper.localPosition = oriPos[0];
        lower.localPosition = oriPos[1];
    }

    public override void Loading()
    {
        if (DOTween.IsTweening(enterTween)) return;
        print("go loading");
        model.DOLocalRotate(new Vector3(35, 190), 1);
    }

}
