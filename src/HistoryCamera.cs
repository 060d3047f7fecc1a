/*
 * Shows the language-specific child of the container and remembers the building's starting local
 * position and parent. Each frame, while the camera's x is between 518.8 and 553.8, the building
 * is attached to the camera inside the 538.8–542.8 band, and its scale grows as the camera moves.
 * Escape or the back button starts a single exit that fades and locks the UI and loads the menu
 * scene.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Events;
using Newtonsoft.Json;

public class HistoryCamera : MonoBehaviour
{
    public Transform container;
    public Transform building;

    CanvasGroup _canvasGroup;

    Vector3 _oriPos;
    float lastX;
    Transform oldParent;
    private const float start = 538.8f;

    private bool isLoading;

    private void Awake()
    {
        _canvasGroup = container.GetComponent<CanvasGroup>();
        container.Find(SDK.GetLanguage().ToString()).gameObject.SetActive(true);

        _oriPos = building.localPosition;

        oldParent = building.parent;

        Application.targetFrameRate = 60;

        var pos = transform.position;
        pos.x = 0f;
        transform.position = pos;
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && !isLoading)
        {
            BackButtonClicked();
        }

        if (transform.position.x >= 518.8f && transform.position.x <= 553.8f)
        {
            // Entering the 538.8–542.8 band from either side parents the building to the camera so
            // it travels with it; leaving the band from either side restores the original parent.
            if (lastX < start && transform.position.x >= start
                || lastX > 542.8f && transform.position.x <= 542.8f)
            {
                building.SetParent(transform);
            }
            else if (lastX > start && transform.position.x <= start
                || lastX <= 542.8f && transform.position.x > 542.8f)
            {
                building.SetParent(oldParent);
            }
            else if (lastX > 522f && transform.position.x < 522f)
            {
                building.localPosition = _oriPos;
            }
            else if (lastX < 552f && transform.position.x > 552f)
            {
                building.localPosition = _oriPos + Vector3.right * 4f;
            }

            // Lerp clamps t to 0–1, so scale stays 1 below 538.8 and 3.5 above 542.8; for example,
            // x = 540.8 gives t = 0.5 and a scale of 2.25.
            building.localScale = Vector3.Lerp(Vector3.one, new Vector3(3.5f, 3.5f, 1), ((transform.position.x - start) / 4f));
            // lastX is updated only inside the window, so crossings compare against the last
            // in-window position.
            lastX = transform.position.x;
        }
    }

    public void BackButtonClicked()
    {
        // The flag blocks repeated clicks or Escape presses from starting a second scene load.
        if (isLoading)
            return;

        isLoading = true;

        print(" go back ");
        Application.targetFrameRate = 30;
        BGMController.PlaySoundEffect(BGMController.SoundEffect.Menu_Exit);

        _canvasGroup.DOFade(0f, 1);

        _canvasGroup.interactable = false;
        _canvasGroup.blocksRaycasts = false;
        GetComponent<ScrollCam>().enabled = false;

        LoadingScene.LoadScene("menu");

    }
}
