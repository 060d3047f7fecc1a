/*
 * Drives two point-cache animators, ma and breakMa, through an intro and six break stages, and
 * ignores calls while a step runs. playPrefab and playBreak set bAnimation, and a DOTween
 * OnComplete clears it. Stages play the clips break1 to break6 on both animators, and the sixth
 * also advances the level, text, menu, sound and highlight. setPlane, also run from OnEnable, puts
 * both animators on frame 0 of "plane" and resets the counter.
 */
using UnityEngine;
using DG.Tweening;
using NORNETO.Status;
public class GY_ZheMianAnimation : MonoBehaviour
{
    public MegaPointCache mp;
    public MegaPointCacheAnimator ma;

    public MegaPointCacheAnimator breakMa;
    public MegaPointCache breakMp;

    bool bAnimation;

    int breakIndex;

    void Awake()
    {
        mp.time = 0;
        breakMp.time = 0;
    }

    private void Start()
    {
        mp.time = 0;
        breakMp.time = 0;
    }

    private void OnEnable()
    {
        setPlane();
    }

    public void playPrefab()
    {
        bAnimation = true;

        Transform breakParent = breakMa.transform.parent;
        // The break piece starts offset and slides to its parent's origin over 2 s before the
        // clips play.
        breakParent.localPosition = new Vector3(1f,0.5f,-1);
        breakParent.gameObject.SetActive(true);

        ma.transform.parent.gameObject.SetActive(true);

        breakParent.DOLocalMove(Vector3.zero, 2f).OnComplete(() =>
          {
              ma.PlayClip("prefab");
              breakMa.PlayClip("prefab");
              transform.DOLocalMoveY(transform.localPosition.y + 0.1f, 2).OnComplete(() =>
                {
                    bAnimation = false;
                });
              
          });
    }

    public void playBreak()
    {
        if (bAnimation)
            return;

        // The counter rises before the check, so once it passes 6 every call returns until
        // setPlane or the delayed reset sets it back to 0.
        breakIndex++;

        if (breakIndex > 6)
        {
            return;
        }

        string breakAnimationName = string.Format("break{0}", breakIndex);
        ma.PlayClip(breakAnimationName);
        breakMa.PlayClip(breakAnimationName);

        bAnimation = true;

        // Each stage raises the object 0.02 in local y, and input reopens when this 1 s move
        // completes.
        transform.DOLocalMoveY(transform.localPosition.y + 0.02f, 1).OnComplete(()=> {
            bAnimation = false;
        });

        if (breakIndex == 6)
        {
            GY_LevelManage.Instance.qieMianObj.GetComponent<GY_QieMian>()._animation = true;
            // After 1 s, shows text 16, sets the level status to shangmian and resets the counter.
            StartCoroutine(Delay.run(()=> {
                GY_TextManage.Instance.showNextText(16);
                GY_LevelManage.Instance.status = (int)GYStatus.shangmian;

                breakIndex = 0;
            },1));

            GY_ModelHighlighting.hieghtlightObj(this.gameObject);
            BGMController.PlaySoundEffect(GY_Sound.getAudio(GY_Sound.AudioEffect.Done), 1f, false);
            GY_MENU.Instance.unlock(GY_MENU.Level_B.shang_mian);
            GY_MENU.Instance.setMainPageButtonHide(true, 0);
        }
    }

    public void setFaceClose()
    {
        ma.PlayClip("close");
        ma.SetTime(0);
    }

    public void setPlane()
    {

        Transform breakParent = breakMa.transform.parent;
        breakParent.localPosition = new Vector3(1f, 0.5f, -1);
        breakParent.gameObject.SetActive(true);

        breakMa.PlayClip("plane");
        breakMa.SetTime(0);
        ma.PlayClip("plane");
        ma.SetTime(0);

        breakIndex = 0;

    }
}
