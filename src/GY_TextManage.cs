using UnityEngine;

/// <summary>
/// The explanation of the step just finished, one page per step, on a canvas whose next button
/// (wired to next) starts the following step.
/// </summary>
public class GY_TextManage : MonoBehaviour {

	public Canvas canvas;
	public GameObject[] texts;

	private static GY_TextManage _instance;
	public static GY_TextManage Instance {
		get {
			return _instance;
		}
	}

	void Awake () {
		_instance = this;
	}

	public void showNextText (int index) {
		for (int i = 0; i < texts.Length; i++) {
			texts [i].SetActive (i == index);
		}
		canvas.gameObject.SetActive (true);
	}

	public void next () {
		canvas.gameObject.SetActive (false);
		GY_MENU.Instance.setMainPageButtonHide (false);
		GY_LevelManage.Instance.next ();
	}
}
