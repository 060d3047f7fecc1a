/*
 * Returns to the "xingzhi" scene from a button call or the Android back key, fading this object
 * and the texts object out, playing the exit sound and starting the load.
 */
using UnityEngine;
using DG.Tweening;

public class BackToMenu : MonoBehaviour {
  
	public GameObject texts;
	private bool tapEnable = true;

	void Start() {
	}

    void Update() {
		//android back
		if(Application.platform == RuntimePlatform.Android){
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				BackToMainMenu();
			}
		}
    }

	public void BackToMainMenu() {
		// Latch: only the first call proceeds, so repeated taps or back presses never start the
		// fade and load twice.
		if (tapEnable) {
			tapEnable = false;
		} else {
			return;
		}
		gameObject.GetComponent<CanvasGroup>().DOFade(0f, 1f);
		texts.GetComponent<CanvasGroup>().DOFade(0f, 1f);
		BGMController.PlaySoundEffect(BGMController.SoundEffect.Menu_Exit);
		LoadingScene.LoadScene("xingzhi");
	}
}
