/*
 * Slides this object along local X with a DOTween tween. On each tween update it moves a UI
 * container the opposite way, so the canvas shifts canvasWidth for every screenInterval the camera
 * moves.
 */
using UnityEngine;
using DG.Tweening;

public class CameraSlideController : MonoBehaviour
{

	public RectTransform canvasContainer;

	public float canvasWidth;

	public float screenInterval = 10f;

	public int screenCount;
	int caPosI = 0;
	int caOldPosI = 0;

	float screenW;
	float camInitPos;

	float canvasInitPos;

	void Start ()
	{
		screenW = Screen.width;
	
		camInitPos = this.transform.localPosition.x;

		if (canvasContainer != null) {
			canvasInitPos = canvasContainer.anchoredPosition.x;
		}
	}

	private void moveCamera (int oldPos, int newPos) {
		
		this.transform.DOLocalMoveX (newPos * screenInterval, 0.3f)
			.OnUpdate (() => {
				moveCanvas ();
			});

	}

	private void moveCanvas()
	{
		// For example, with screenInterval 10 and canvasWidth 800, a camera that is 10 units right
		// of its start puts the container 800 left of its start position.
		if (canvasContainer != null)
			canvasContainer.anchoredPosition = new Vector2(canvasInitPos - (this.transform.localPosition.x - camInitPos) / screenInterval * canvasWidth, 0);
	}

}
