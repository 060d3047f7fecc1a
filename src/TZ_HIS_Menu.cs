/*
 * clickBack loads the scene named "Menu", replacing the current one.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class TZ_HIS_Menu : MonoBehaviour {

	void Start () {
	
	}
	
	void Update () {
	
	}

    public void clickBack()
    {
        SceneManager.LoadScene("Menu");
    }
}
