/*
 * Returns to the menu scene when Escape or the bound button is pressed. isLoading ensures the exit
 * sound and scene load happen only once.
 */
using UnityEngine;

public class TZ_BackButton : MonoBehaviour {

    bool isLoading;

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (!isLoading)
            {
                clickBackToMenu();
            }
        }
    }



    public void clickBackToMenu()
    {
        if (isLoading)
            return;       
        isLoading = true;
        // Lowers the frame rate to 30 before the scene switch.
        Application.targetFrameRate = 30;
        BGMController.PlaySoundEffect(BGMController.SoundEffect.Menu_Exit);
        LoadingScene.LoadScene("menu");
    }

    
}
