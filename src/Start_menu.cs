using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The boot scene's script: marks the app as started, so the menu scene's LoadingScene and BGMController
/// may live, and loads the menu.
/// </summary>
public class Start_menu : MonoBehaviour {

	public static bool isLoaded;

	void Awake () {
		isLoaded = true;
		SceneManager.LoadScene ("menu");
	}
}
