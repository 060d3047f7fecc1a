/*
 * Plays a knife swipe by tweening moveObj between fixed local points with an accelerating 0.8s
 * move while knifeObj is shown. playKaiTong hides the knife afterwards and enables touch slicing
 * on moveObj. playKaiPian leaves the knife visible.
 */
using UnityEngine;
using DG.Tweening;

public class GY_KnifeLight : MonoBehaviour {

	public GameObject moveObj;
	public GameObject knifeObj;
	string showId = "showid";

	public void playKaiTong(float delay=0)
	{
		// The knife is hidden while moveObj jumps to its start point and shown again only once it
		// is there.
		knifeObj.SetActive (false);
		moveObj.transform.localPosition = new Vector3 (0.16f, 0.36f, moveObj.transform.localPosition.z);
		knifeObj.SetActive (true);
		moveObj.transform.DOLocalMove (new Vector3(-0.15f,-0.11f,moveObj.transform.localPosition.z), 0.8f, false).SetDelay(delay).SetEase (Ease.InQuart).SetId (showId).OnComplete (delegate() {
			moveObj.GetComponent<TZ_TouchSlicer>().bTouch=true;
			knifeObj.SetActive (false);
		});
		print ("播放开片动画");
	}

	public void playKaiPian(float delay=0)
	{
		knifeObj.SetActive (false);
		moveObj.transform.localPosition = new Vector3 (0, 0.304f, moveObj.transform.localPosition.z);
		knifeObj.SetActive (true);
		moveObj.transform.DOLocalMoveY (-0.456f, 0.8f, false).SetDelay(delay).SetEase (Ease.InQuart).SetId(showId);
	}
	// Use this for initialization
	void Start () {
		knifeObj.SetActive (false);
	}
	
	// Update is called once per frame
	void Update () {
		// The S key replays the downward swipe from the keyboard.
		if (Input.GetKeyDown (KeyCode.S)) {
			playKaiPian ();
		}
	}
}
