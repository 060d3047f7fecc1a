/*
 * Drives a press-and-hold step: initKao lays out the top and bottom background panels and zeroes
 * both bends. While a single touch is held, the two MegaBend angles tween together toward 10, the
 * bottom panel rises and a progress bar shows angle/10. Releasing early tweens everything back.
 * Reaching 10 calls hg, which sets done so Update ignores further touches, and after two seconds
 * advances the text and status. toDaMo then animates the fan bones, hands off to
 * GY_LevelManage.daMo and reset hides the object.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.EventSystems;
using NORNETO.Status;

public class GY_Kao : MonoBehaviour {

	public GameObject[] fanBones;
	public MegaBend[] bends;
	/// <summary>
	/// Bottom panel y positions before and after the press, multiplied by Global.ratio_h wherever
	/// they are applied.
	/// </summary>
	private float bottomBegin_y = -1865f;
	private float bottomMoveTo_y = -75f;
	bool done = false;
	public TZ_ProgressBar progressBar;
	/// <summary>
	/// Shared tween id so a press and a release can each kill the other's bend tween.
	/// </summary>
	string bendID = "kao_bend_id";
	AudioSource huoAudio;
	public ParticleSystem pariticle;
	// Use this for initialization
	void Start () {
		huoAudio = GetComponent<AudioSource>();
	}

	public void initKao()
	{
		GY_Background bg = GY_Background.Instance;
		bg.setbgHideFroName (Global.topName, false, true);
		bg.setColorFroName (Global.topName, "fff6dd", true);
		bg.setRectTransformObjName (Global.topName,new Vector2(0,160f*Global.ratio_h),new Vector2(Global.TargetScreenWidth,1010f*Global.ratio_h));

		bg.setMaskShow (false, true, 1f);

		bg.setbgHideFroName (Global.bottomName, false, true);
		bg.setColorFroName(Global.bottomName,"eb4715",true);
		bg.setRectTransformObjName (Global.bottomName, new Vector2 (0, bottomBegin_y*Global.ratio_h), new Vector2 (Global.TargetScreenWidth,1940f*Global.ratio_h));
		for (int i = 0; i < 2; i++) {
			bends [i].gameObject.SetActive (true);
			bends [i].angle = 0;
		}
		done = false;
	}

	// Update is called once per frame
	void Update () {
		// Only a lone touch starts a press, and nothing reacts once done is set.
		if (Input.touchCount==1 && done==false) {
			Touch touch = Input.GetTouch (0);
			if(touch.phase==TouchPhase.Began)
			{
				// Touches that land on UI are ignored so tapping a button does not start the
				// press.
				if (EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId))
				{
					Debug.Log("Touched the UI");
					return;
				}
				pariticleEnabled(true);
				if (SDK.IsSoundOn()) {
					huoAudio.Play ();
				}
				progressBar.show(true,0);
				progressBar.setPosition(new Vector2(Input.GetTouch(0).position.x,Input.GetTouch(0).position.y));
				BGMController.PlaySoundEffect (GY_Sound.getAudio(GY_Sound.AudioEffect.LongTouch), 1.0f, true);
				// Killing with complete false stops a running release tween without calling its
				// OnComplete.
				DOTween.Kill (bendID,false);
				GY_Background.Instance.setPosFroObjName (Global.bottomName, new Vector2 (0, bottomMoveTo_y*Global.ratio_h), true,10);
				// Duration is fixed at 10s whatever the start angle, so resuming from angle 4
				// covers the last 6 units in ten seconds; progress at angle 4 is 0.4. Copying
				// bends[0] into bends[1] on each update keeps both bends in step.
				DOTween.To(()=> bends[0].angle,x=> bends[0].angle=x,10,10f).SetEase(Ease.Linear).OnUpdate (delegate() {
					bends [1].angle = bends [0].angle;
					progressBar.setProgressValue(bends[0].angle/10f);
				}).SetId (bendID).OnComplete (hg);
			}
		}
		if (Input.touchCount >= 1 && done==false) {
			Touch touch2 = Input.GetTouch (0);
			// Reacts to the first touch ending or being cancelled, even if other fingers are still
			// down.
			if (touch2.phase == TouchPhase.Ended || Input.GetTouch (0).phase == TouchPhase.Canceled) {
				pariticleEnabled(false);
				if (huoAudio.isPlaying) {
					huoAudio.Stop ();
				}

				// Killing the press tween here is what keeps hg from running after an early
				// release.
				DOTween.Kill (bendID,false);
				GY_Background.Instance.setPosFroObjName (Global.bottomName, new Vector2 (0, bottomBegin_y*Global.ratio_h), true,5);
				// Returning always takes 5s, so an angle of 4 drops back to 0 over five seconds.
				DOTween.To (() => bends [0].angle, x => bends [0].angle = x, 0, 5f).OnUpdate (delegate() {
					bends [1].angle = bends [0].angle;
					progressBar.setProgressValue(bends[0].angle/10f);
				}).SetId (bendID);
				progressBar.show(false,0);
				BGMController.StopSoudEffect (GY_Sound.getAudio(GY_Sound.AudioEffect.LongTouch));
			}
		}
	}
	void pariticleEnabled(bool enab)
	{
		if (enab) {
			ParticleSystem.EmissionModule emi = pariticle.emission;
			if (!emi.enabled) {
				emi.enabled = true;
			}
		} else {
			ParticleSystem.EmissionModule emi = pariticle.emission;
			if (emi.enabled) {
				emi.enabled = false;
			}
		}
	}

	public void reset()
	{
		// Restores the rest poses that toDaMo changes; the second bone is mirrored by a 180° turn
		// about Y.
		fanBones [0].transform.localPosition=new Vector3(0.14f,0,0);
		fanBones [0].transform.localRotation = Quaternion.identity;


		fanBones [1].transform.localPosition = new Vector3(-0.14f,0,0.1f);
		fanBones [1].transform.localRotation = Quaternion.Euler (0,180,0);

		bends [0].angle = 0;
		bends [1].angle=0;
		gameObject.SetActive (false);
	}

	public void toDaMo()
	{
		GY_Background.Instance.setPosFroObjName (Global.bottomName, new Vector2 (0, bottomBegin_y*Global.ratio_h), true,2);
		fanBones [0].transform.DOLocalMove (new Vector3 (0, 0, 0.09f), 2, false);
		fanBones [0].transform.DOLocalRotate (new Vector3 (0, 90, 0), 2);
		fanBones [1].transform.DOLocalMove (new Vector3 (0, 0, 0.13f), 2, false);
		// All four tweens last 2s, so this last rotation's completion marks the end of the whole
		// animation.
		fanBones [1].transform.DOLocalRotate (new Vector3 (0, -90, 0), 2).OnComplete(delegate() {
			GY_LevelManage.Instance.daMo();
			reset();
		});
	}

	private void hg(){
		pariticleEnabled(false);
		GY_MENU.Instance.setMainPageButtonHide(true,0);
		GY_MENU.Instance.unlock(GY_MENU.Level_B.damo);
		GY_ModelHighlighting.hieghtlightObj (fanBones [0].transform.parent.gameObject);
		done = true;
		progressBar.show(false,0);
		BGMController.PlaySoundEffect (GY_Sound.getAudio(GY_Sound.AudioEffect.Done), 1f,false);
		BGMController.StopSoudEffect (GY_Sound.getAudio(GY_Sound.AudioEffect.LongTouch));
		if (huoAudio.isPlaying) {
			huoAudio.Stop ();
		}

		// Two-second pause before the next text and the switch of level status to damo.
		StartCoroutine(Delay.run(delegate() {
			GY_TextManage.Instance.showNextText (10);
			GY_LevelManage.Instance.status=(int)GYStatus.damo;
		},2.0f));
	}

}
