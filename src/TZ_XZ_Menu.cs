/*
 * A menu whose four scene buttons each save the fan object state through interaction and then load
 * another scene. The back action instead clears the saved state and returns to the menu scene;
 * Escape triggers it only once, guarded by isLoading. Buttons can be faded out and disabled, faded
 * back in with a staggered delay, or set instantly. Both button methods assume buttons has at
 * least four entries.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TZ_XZ_Menu : MonoBehaviour {

    public GameObject backObj;
    public XZRotate objRotate;
    public Button[] buttons;
    public XZInteraction interaction;

    bool isLoading;
        
    // Update is called once per frame
    void Update () {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (!isLoading)
            {
                clickBackToMenu();
            }
        }
    }

    /// <summary>
    /// Showing fades the image to 1 and hiding fades it to 0. The Button's enabled flag is toggled
    /// at once, and a null object is ignored.
    /// </summary>
    void setButtonObjShow(GameObject btnobj , bool show , float time = 0.5f)
    {
        if (btnobj == null)
        {
            return;
        }
        bool enable = false;
        float to = 0;
        if (show)
        {
            enable = true;
            to = 1;
        }
        btnobj.GetComponent<Button>().enabled = enable;
        btnobj.GetComponent<Image>().DOFade(to, time);
    }

    public void clickShanTou()
    {
        // State is saved before the scene changes.
        interaction.saveFanObjData();
        BGMController.PlaySoundEffect(BGMController.SoundEffect.Other_Enter);
        LoadingScene.LoadScene("shantou");
    }

    public void clickShanGu()
    {
        interaction.saveFanObjData();
        BGMController.PlaySoundEffect(BGMController.SoundEffect.Other_Enter);
        LoadingScene.LoadScene("shanGu");
    }

    public void clickShanMian()
    {
        interaction.saveFanObjData();
        BGMController.PlaySoundEffect(BGMController.SoundEffect.Other_Enter);
        LoadingScene.LoadScene("shanMian");
    }

    public void clickShanDing()
    {
        interaction.saveFanObjData();
        BGMController.PlaySoundEffect(BGMController.SoundEffect.Other_Enter);
        LoadingScene.LoadScene("shanding");
    }



    public void clickBackToMenu()
    {
        if (isLoading)
            return;
        isLoading = true;
        // Clears the saved fan state, unlike the four scene buttons, which save it.
        Global.xz_fan_status_json = string.Empty;
        BGMController.PlaySoundEffect(BGMController.SoundEffect.Menu_Exit);
        LoadingScene.LoadScene("menu");
    }


    //隐藏按钮
    public void setMenuButtonHide(bool hide)
    {
        // Running fades are killed without completing, so a hide's OnComplete cannot disable
        // buttons that are being shown, nor a show fade bring back buttons being hidden.
        DOTween.Kill("xz_button_fade" , false);
        if (hide)
        {
            for (int i = 0; i < 4; i++)
            {
                // Copies the loop index so each completion callback disables its own button, not
                // the button at the final value of i.
                int index = i;
                buttons[i].image.DOFade(0, 0.5f).OnComplete(delegate () {
                    buttons[index].interactable = false;
                }).SetId("xz_button_fade");
            }
        }
        else
        {
            for (int i = 0; i < 4; i++)
            {
                // Each button starts 0.1 s after the previous one. interactable is restored
                // immediately, before its fade ends.
                buttons[i].image.DOFade(1, 0.5f).SetDelay(i*0.1f).SetId("xz_button_fade");
                buttons[i].interactable = true;
            }
        }
    }

    //隐藏按钮
    public void hideMenuButton(bool hide)
    {
        if (hide)
        {
            for (int i = 0; i < 4; i++)
            {
                // Unlike setMenuButtonHide, this sets colour and interactable at once, with no
                // tween.
                buttons[i].image.color = new Color(1, 1, 1, 0);
                buttons[i].interactable = false;
            }
        }
        else
        {
            for (int i = 0; i < 4; i++)
            {
                buttons[i].image.color = new Color(1, 1, 1, 1);
                buttons[i].interactable = true;
            }
        }
    }
}
