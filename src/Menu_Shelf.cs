/*
 * Animates a shelf whose children under fanTr rise into place. Awake stores each child's authored
 * position as its target and moves it down to y -.5 as its hidden start. Init snaps the children
 * to their targets, and Enter raises them one after another before enabling floating on fanTr.
 * Leave hides them again and turns the model toward the side it left.
 */
using UnityEngine;
using DG.Tweening;
public class Menu_Shelf : AMenuItem
{

    public Transform fanTr;
    public AudioClip fanClip;

    Transform[] fans;
    Vector3[] fanOriPos;
    Vector3[] fanTargetPos;

    Transform model;

    string enterTween = "shelfEntering";

    void Awake()
    {
        fans = new Transform[fanTr.childCount];
        fanOriPos = new Vector3[fanTr.childCount];
        fanTargetPos = new Vector3[fanTr.childCount];
        for (int i = 0; i < fanTr.childCount; i++)
        {
            fans[i] = fanTr.GetChild(i);
            fanTargetPos[i] = fanTr.GetChild(i).localPosition;
            fanOriPos[i] = fanTr.GetChild(i).localPosition;
            // Only y changes, so each fan rises straight up from under its own x and z.
            fanOriPos[i].y = -.5f;
            fans[i].localPosition = fanOriPos[i];
        }
        model = transform.GetChild(0);
    }

    public override Tween Init()
    {
        model.localEulerAngles = new Vector3(0, 200, 0);
        for (int i = 0; i < fans.Length; i++)
        {
            fans[i].localPosition = fanTargetPos[i];
        }
        fanTr.GetComponent<Menu_Floating>().enabled = true;
        return null;
    }

    public override void Enter(Menu_Camera.Direction dir)
    {
        if (!DOTween.IsTweening(enterTween))
        {
            ResetFansPositions();
            // This delayed sound has no id, so Leave does not cancel it.
            DOTween.Sequence().AppendInterval(.5f)
                .AppendCallback(() => BGMController.PlaySoundEffect(fanClip, callByController: false));
            Sequence s = DOTween.Sequence();
            s.id = enterTween;
            s.Append(model.DOLocalRotate(new Vector3(0, 200, 0), .5f));
            for (int i = 0; i < fans.Length; i++)
            {
                Sequence s2 = DOTween.Sequence();
                // Fan i starts 0.05 * i s after the 0.5 s turn and moves for .8 s. With ten fans,
                // floating starts at about 1.75 s.
                s2.AppendInterval(0.05f * i);
                s2.Append(fans[i].DOLocalMove(fanTargetPos[i], .8f)
                    .SetEase(Ease.InOutCubic));
                s.Join(s2);
            }
            s.AppendCallback(() =>
            {
                fanTr.GetComponent<Menu_Floating>().enabled = true;
            });
        }
    }

    public override void Leave(Menu_Camera.Direction dir)
    {
        DOTween.Kill(enterTween);
        // Disabling first restores fanTr's y, before the children are moved back down.
        fanTr.GetComponent<Menu_Floating>().enabled = false;
        ResetFansPositions();
        if (dir == Menu_Camera.Direction.left)
            model.localEulerAngles = new Vector3(0, 230, 0);
        else
            model.localEulerAngles = new Vector3(0, 140, 0);
    }

    public override void Loading()
    {
        if (DOTween.IsTweening(enterTween)) return;
        print("go loading");
        model.DOLocalRotate(new Vector3(0, 190), 1);
    }

    void ResetFansPositions()
    {
        for (int i = 0; i < fans.Length; i++)
        {
            fans[i].localPosition = fanOriPos[i];
        }
    }

}
