/*
 * Runs a timed tap-the-bug round: startAttack schedules three spawn waves using tweens on timeTran
 * as timers and ends the round after gameTime via done. Each wave creates per-bug timer objects
 * under superTimerTran that, after a random delay, instantiate a bug at a spawn point and set it
 * walking left or right in endless 0.1-unit steps. Update knocks tapped bugs away and drops them
 * from bugList. Every tween carries one of three ids so Pause, Play, gameOver and reset can act on
 * whole groups.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using HedgehogTeam.EasyTouch;
using UnityEngine.UI;

public class GY_LMBug : MonoBehaviour {
	public GameObject bugObj;
	List<GameObject> bugList = new List<GameObject>();
	public Transform posTran;
	bool bGameOver=false;
	string bugMoveID="bugID";
	string bugTimerID="bugTimer";
	public Image whiteMask;
	/// <summary>
	/// Seconds each wave waits before its 1s timer tween; gameTime is the round length.
	/// </summary>
	private float attackTime = 7;
	private float gameTime = 20;
	public AudioClip clickBug;
	public Transform timeTran;
	public Transform superTimerTran;
	// Use this for initialization
	public void startGame () {
		startAttack();

	}

	void startAttack()
	{
		startGame (6,1.0f,1.0f);
		// Waves start at 0s, 8s (7s delay plus the 1s tween) and 16s, each larger and faster; the
		// 20s rotation below fires done.
		timeTran.DOMoveX (10,1).SetDelay (attackTime).OnComplete (delegate() {
			startGame (10,0.7f,1.3f);
			timeTran.DOMoveX (10,1).SetDelay (attackTime).OnComplete (delegate() {
				startGame (10,0.5f,1.5f);
			}).SetId("bug_game");
		}).SetId("bug_game");

		timeTran.DOLocalRotate (Vector3.one,gameTime).OnComplete (delegate() {
			done ();
		}).SetId ("bug_game");
	}
	public void Pause()
	{
		DOTween.Pause ("bug_game");
		DOTween.Pause (bugMoveID);
		bugAnimation (false);
		DOTween.Pause (bugTimerID);
	}
	public void Play(float delay=0)
	{
		StartCoroutine (Delay.run(delegate() {
			DOTween.Play ("bug_game");
			DOTween.Play (bugMoveID);
			bugAnimation (true);
			DOTween.Play (bugTimerID);
		},delay));
	}
	void bugAnimation(bool ani)
	{
		if (bugList.Count > 0) {
			for (int i = 0; i < bugList.Count; i++) {
				Animation anima = bugList [i].GetComponent<Animation> ();
				if (anima != null) {
					if (ani) {
						anima.Play ();
					} else {
						anima.Stop ();
					}
				}
			}
		}
	}

	void leftMove(GameObject obj,float time)
	{
		// Each step tweens 0.1 units in time seconds and then recurses, so with time 0.5 a bug
		// moves 0.2 units per second until its tween id is killed.
		obj.transform.DOLocalMoveX (obj.transform.localPosition.x - 0.1f, time).OnComplete (delegate() {
			leftMove(obj,time);
		}).SetId(bugMoveID);
	}
	void rightMove(GameObject obj,float time)
	{
		obj.transform.DOLocalMoveX (obj.transform.localPosition.x + 0.1f, time).OnComplete (delegate() {
			rightMove(obj,time);
		}).SetId(bugMoveID);
	}

	void startGame(int count,float time,float speed)
	{
		if (bGameOver) {
			return;
		}
		// Each bug gets its own timer GameObject, so pending spawns can be paused, resumed or
		// destroyed along with superTimerTran's children.
		for (int i = 0; i < count; i++) {
			float d= moveDelay ();
			GameObject timeObj = new GameObject ("bugTimer");
			timeObj.transform.parent = superTimerTran;
			timeObj.transform.DOMoveX (1,d).OnComplete(delegate() {
				GameObject obj= Instantiate(bugObj);
				obj.transform.parent = transform;
				// Integer Random.Range excludes 6, so only the first six children of posTran are
				// used.
				Transform pos = posTran.GetChild (UnityEngine.Random.Range (0, 6));
				obj.transform.localPosition=pos.localPosition;
				obj.transform.localScale = Vector3.one;
				obj.transform.localRotation = pos.localRotation;

				Rigidbody rig = obj.AddComponent<Rigidbody> ();
				rig.isKinematic = true;
				Animation ani = obj.GetComponent<Animation>();
				ani ["move"].speed = speed;
				if (UnityEngine.Random.Range (0, 2) == 0) {
					GameObject to = new GameObject ("bugTimer");
					to.transform.parent = superTimerTran;
					// Walking starts after 0.2/speed seconds, about 0.15s at speed 1.3.
					to.transform.DOMoveX (1,0.2f*(1/speed)).OnComplete (delegate() {
						leftMove (obj, time);
						Destroy (to);
					}).SetId(bugTimerID);

				} else {
					// Right-walking bugs start from x -1.2 and are turned 180° about Y.
					obj.transform.localPosition = new Vector3 (-1.2f, obj.transform.localPosition.y, obj.transform.localPosition.z);
					obj.transform.localRotation = Quaternion.Euler(new Vector3(obj.transform.eulerAngles.z,180,0));

					GameObject to = new GameObject ("bugTimer");
					to.transform.parent = superTimerTran;
					to.transform.DOMoveX (1,0.2f*(1/speed)).OnComplete (delegate() {
						rightMove (obj, time);
						Destroy (to);
					}).SetId(bugTimerID);

				}
				bugList.Add(obj);
				Destroy(timeObj);
			}).SetId(bugTimerID);

		}
	}

	// Update is called once per frame
	void Update () {
		if (!bGameOver) {
			Gesture gesture = EasyTouch.current;
			if (gesture.type == EasyTouch.EvtType.On_TouchUp) {
				if (gesture.pickedObject != null)
				if (gesture.pickedObject.tag.Equals ("Bug")) {
					BGMController.PlaySoundEffect (clickBug, 1.0f,false);
					// Untagging stops a second tap on the same falling bug from counting again.
					gesture.pickedObject.tag = "Untagged";
					Rigidbody rig = gesture.pickedObject.GetComponent<Rigidbody> ();
					rig.isKinematic = false;
					rig.AddForce (Vector3.up *3,ForceMode.Impulse);
					gesture.pickedObject.GetComponent<SphereCollider> ().enabled = false;
					Animation ani = gesture.pickedObject.GetComponent<Animation> ();
					if (ani != null) {
						ani.Play ("die");
					}
					Destroy (gesture.pickedObject, 2);
					bugList.Remove (gesture.pickedObject);
				}
			}
		}
	}
	float currentDelay;
	float moveDelay()
	{
		float d= UnityEngine.Random.Range (0.1f, 5.0f);
		// Rerolls until the delay differs from the previous one by at least 0.5s, spreading
		// consecutive spawns; the first call compares against 0, so it cannot return less than
		// 0.5.
		while (Mathf.Abs(currentDelay-d)<0.5f) {
			d = UnityEngine.Random.Range (0.1f, 5.0f);
		}
		currentDelay = d;
		return d;
	}

	public void gameOver(bool over)
	{
		DOTween.Kill ("bug_game",false);
		DOTween.Kill (bugTimerID,false);
		GY_MENU.Instance.setMainPageButtonHide(true,0);
		DOTween.Kill (bugMoveID,false);
		bGameOver = over;
		bugAnimation (false);
		// After 2s the bugs are destroyed while the mask is still transparent, the mask fades to
		// white over 2s, then resetGame runs as it fades back out over 1s.
		StartCoroutine(Delay.run(delegate() {
			whiteMask.color=new Color(1,1,1,0);
			whiteMask.gameObject.SetActive(true);
			for(int i=0;i<bugList.Count;i++)
			{
				Destroy(bugList[i]);
			}
			bugList.Clear();
			
			whiteMask.DOFade(1,2).SetEase(Ease.Linear).OnComplete(delegate() {
				whiteMask.DOFade(0,1).OnComplete(delegate() {
					whiteMask.gameObject.SetActive(false);
				});
				resetGame();
			});
		},2.0f));
	}
	public void resetGame()
	{
		foreach(Transform timer in superTimerTran)
		{
			Destroy(timer.gameObject);
		}
		// The parent must carry GY_QieMian; its resetLM runs before the waves restart.
		transform.parent.GetComponent<GY_QieMian> ().resetLM ();
		bGameOver=false;
		GY_MENU.Instance.setMainPageButtonHide(false,0);
		startAttack ();
	}
	public void done()
	{
		DOTween.Kill (bugMoveID,false);
		// Setting bGameOver stops later startGame calls and tap handling; remaining bugs are
		// launched upward, faded through _MainTint and destroyed after 2s.
		bGameOver = true;
		for(int i=0;i<bugList.Count;i++)
		{
			Rigidbody rig = bugList [i].GetComponent<Rigidbody> ();
			rig.isKinematic = false;
			rig.AddForce (Vector3.up *3,ForceMode.Impulse);
			bugList[i].GetComponent<SphereCollider> ().enabled = false;
			bugList [i].transform.GetChild(0).GetComponent<SkinnedMeshRenderer> ().material.DOFade (0, "_MainTint", 1.0f);
			Destroy (bugList[i], 2);
		}
		bugList.Clear ();
		foreach(Transform timer in superTimerTran)
		{
			Destroy(timer.gameObject);
		}
		transform.parent.GetComponent<GY_QieMian> ().doneAirFace();
	}
	public void reset()
	{
		// Unlike gameOver there is no delay or fade: bugs and pending spawn timers are removed at
		// once.
		DOTween.Kill (bugMoveID,false);
		DOTween.Kill ("bug_game",false);
		bGameOver = false;
		for(int i=0;i<bugList.Count;i++)
		{
			Destroy (bugList[i]);
		}
		foreach(Transform timer in superTimerTran)
		{
			Destroy(timer.gameObject);
		}
		bugList.Clear ();
	}
}
