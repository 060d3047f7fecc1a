using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Step 1, open the tube: the knife light shows the cut, then a swipe across the tube (a collider
/// tagged KAI_TONG) opens it and hands on to the split (GY_KaiPian).
/// </summary>
public class GY_KaiTong : MonoBehaviour {

	public GY_KaiPian kaiPian;
	public TZ_TouchSlicer tzTouc;

	/// <summary>
	/// stalk is the chosen stalk, which the camera turns to; the tube cut here is this step's own
	/// model. The swipe counts once the knife light has turned the slicer on.
	/// </summary>
	public void begin (GameObject stalk = null) {
		gameObject.SetActive (true);
		GY_LevelManage.Instance.KnifeLight.playKaiTong ();
	}

	void Update () {
		if (tzTouc.bTouch && Input.touchCount == 1 && Input.GetTouch (0).phase == TouchPhase.Moved) {
			if (EventSystem.current.IsPointerOverGameObject (Input.GetTouch (0).fingerId)) {
				return;
			}
			Ray ray = Camera.main.ScreenPointToRay (Input.GetTouch (0).position);
			RaycastHit hit;
			if (Physics.Raycast (ray, out hit) && hit.collider.tag.Equals ("KAI_TONG")) {
				cut ();
			}
		}
	}

	private void cut () {
		tzTouc.bTouch = false;
		BGMController.PlaySoundEffect (GY_Sound.getAudio (GY_Sound.AudioEffect.Swip));
		GY_MENU.Instance.unlock (GY_MENU.Level_B.kai_pian);
		kaiPian.gameObject.SetActive (true);
		kaiPian.begin ();
		reset ();
	}

	public void reset () {
		gameObject.SetActive (false);
	}
}
