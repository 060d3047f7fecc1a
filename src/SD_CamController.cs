/*
 * Drives the camera and UI for a row of screens. Start plays an intro that brings dingArr[0]
 * forward and fades in the container, then hands scrolling to StuckCamController. dingTapped
 * enters a focus mode on currentDing, and CloseButtonClicked reverses it with matching values.
 * OnCamCome chooses currentDing from the arrived screen, and OnCamMove scrolls the container and
 * slides that item's title. BackButtonClicked, also reached by Escape, locks input and loads the
 * "xingzhi" scene.
 */
using DG.Tweening;
using UnityEngine;
using Fan;
using HedgehogTeam.EasyTouch;
using UnityEngine.UI;

public class SD_CamController : MonoBehaviour {

	string dingModeTween = "dingmodetween";
	string exitDingModeTween = "exitdingmodetween";
	public Shanding[] dingArr;
	public int[] dingScreenArr;
	public Transform niuJiaoGroup;

	public Image backButton;
	public Image closeButton;
	public Image maskBG;
	public float canvasRatio = 1f;
	public float screenInterval;

	public RectTransform container;
	public RectTransform titleContainer;

	public MeihuaOpen meihuaBranch;

	public CanvasGroup canvasGroup;

	public AudioClip openClip;
	public AudioClip closeClip;

	Vector2[] titleOriPos;

	/// <summary>
	/// Screen index last reported to OnCamCome; it decides which scenery moves in and out of focus
	/// mode.
	/// </summary>
	int cPos = 0;

	float lastCamPosX;

	/// <summary>
	/// Camera x from which the current title's slide is measured.
	/// </summary>
	float camBasePosX;

	StuckCamController sCam;



	Shanding currentDing;
	int currentDingIndex;
	RectTransform[] titleArr;

	/// <summary>
	/// Once BackButtonClicked sets this it stays true, blocking Escape, taps and repeat presses.
	/// </summary>
	bool isLoading = false;


	void Awake(){
		sCam = GetComponent<StuckCamController> ();
		// Scrolling stays off until the intro sequence in Start completes.
		sCam.enabled = false;
		transform.localPosition = new Vector3 (0f, 0f, -21f);
		currentDing = dingArr [0];
		currentDingIndex = 0;
		container.GetComponent<CanvasGroup> ().alpha = 0;
	}

	void Start(){
		titleOriPos = new Vector2[titleContainer.childCount];
		titleArr = new RectTransform[titleContainer.childCount];
		// Keeps the original title positions so OnCamMove can lerp from them.
		for (int i = 0; i < titleContainer.childCount; i++) {
			titleArr [i] = titleContainer.GetChild (i).GetComponent<RectTransform> ();
			titleOriPos [i] = titleArr [i].anchoredPosition;
		}

		Sequence sq = DOTween.Sequence ();
		sq.Append (dingArr[0].transform.DOLocalMoveZ (10f, 1f));
			sq.Join (dingArr[0].transform.DOLocalRotate( new Vector3(40f, -45f, -30f), 1f));
			sq.Join (container.GetComponent<CanvasGroup> ().DOFade (1f, 1f));
				sq.AppendCallback (()=>{
					sCam.enabled = true;
					// Records oriPos again after the intro, since Shanding.Awake captured the
					// position from before the intro.
					dingArr[0].oriPos = dingArr[0].transform.localPosition;
					currentDing.GetComponent<SD_SelfRotate>().enabled = true;
				});
	}

	void Update(){
		if (Input.GetKeyDown (KeyCode.Escape) && !isLoading) {
			print ("escape");
			BackButtonClicked ();
		}
	}


	public void OnIntroEnded(){
		enabled = true;
	}

	public void dingTapped(Gesture g){
		// Taps are ignored while loading or while any finger is still on screen.
		if (isLoading || Input.touchCount > 0)
			return;
		
		BGMController.PlaySoundEffect (openClip);

		sCam.enabled = false;
		currentDing.GetComponent<QuickTap> ().enabled = false;
		backButton.raycastTarget = false;
		currentDing.GetComponent<SD_SelfRotate> ().enabled = false;

		Sequence sq = DOTween.Sequence ().SetId (dingModeTween);
		sq.Append (currentDing.transform.DOLocalMove (new Vector3 (0f, -1f, 0f), 0.5f));
		sq.Join (container.GetComponent<CanvasGroup> ().DOFade (0f, 0.5f));
		sq.Join (maskBG.DOFade (1f, 0.5f));
		sq.Join (backButton.DOFade (0f, 0.5f));
		sq.Join (closeButton.DOFade (1f, 0.5f));

		// Screens 0 and 2 lower niuJiaoGroup, and screen 5 lowers the branch, by a relative 5
		// units. CloseButtonClicked raises them by the same 5, so the two amounts must stay equal.
		// DashRock is also switched off so taps don't launch rocks.
		if (cPos == 0 || cPos == 2) {
			sq.Join (niuJiaoGroup.DOLocalMoveY (-5f, 0.5f).SetRelative (true));
			niuJiaoGroup.GetComponent<DashRock>().enabled = false;
		}
		else if (cPos == 5) {
			sq.Join (meihuaBranch.transform.DOLocalMoveY (-5f, 0.5f).SetRelative (true));
		}
			sq.AppendCallback (()=>{
				closeButton.raycastTarget = true;
				// Enabling Shanding switches on its LetsRotate only after the move has finished.
				currentDing.enabled = true;
			});
	}

	public void CloseButtonClicked(){
		BGMController.PlaySoundEffect (closeClip);
		currentDing.enabled = false;
		closeButton.raycastTarget = false;
		Sequence sq = DOTween.Sequence ().SetId (exitDingModeTween);
		sq.Append (backButton.DOFade (1f, 0.5f));
		sq.Join (closeButton.DOFade (0f, 0.5f));
		sq.Join (container.GetComponent<CanvasGroup> ().DOFade (1f, 0.5f));
		sq.Join (maskBG.DOFade (0f, 0.5f));
		// Returns the item to the same pose the intro used.
		sq.Join (currentDing.transform.DOLocalMove (new Vector3(0f, 0f, 10f), 0.5f));
		sq.Join (currentDing.transform.DOLocalRotate(new Vector3(40f, -45f, -30f), 0.5f));

		if (cPos == 0 || cPos == 2) 
			sq.Join (niuJiaoGroup.DOLocalMoveY (5f, 0.5f).SetRelative (true));
		else if (cPos == 5) 
			sq.Join (meihuaBranch.transform.DOLocalMoveY (5f, 0.5f).SetRelative (true));

		sq.AppendCallback (()=>{
			sCam.enabled = true;
			backButton.raycastTarget = true;
			currentDing.GetComponent<QuickTap>().enabled = true;
			// DashRock is re-enabled here whatever the screen.
			niuJiaoGroup.GetComponent<DashRock>().enabled = true;
			currentDing.GetComponent<SD_SelfRotate>().enabled = true;
		});
	}

	public void BackButtonClicked(){
	
		if (isLoading)
			return;
		
		isLoading = true;

		print (" go back ");
		

		BGMController.PlaySoundEffect (BGMController.SoundEffect.Other_Exit);

		// Disabling input and scrolling before the load prevents further taps during the fade.
		canvasGroup.DOFade (0f, 1f);
		canvasGroup.interactable = false;
		canvasGroup.blocksRaycasts = false;
		sCam.enabled = false;
		niuJiaoGroup.GetComponent<DashRock> ().enabled = false;

		LoadingScene.LoadScene ("xingzhi");

	}


	public void OnCamMove( float x ){
		Vector2 v = container.anchoredPosition;
		// Moves the container opposite to the camera by the scaled delta. For example, the camera
		// going from 2.0 to 2.5 with canvasRatio 100 shifts it 50 left.
		v.x -= (x - lastCamPosX) * canvasRatio;
		container.anchoredPosition = v;

		if (currentDing) {
			RectTransform t = titleArr [currentDingIndex];
			v = t.anchoredPosition;
			// Slides the title 1242 to the right over one screenInterval of camera travel past
			// camBasePosX, so halfway gives +621. Lerp clamps beyond that range.
			v.x = Mathf.Lerp (titleOriPos [currentDingIndex].x, titleOriPos [currentDingIndex].x + 1242, 
				(x - camBasePosX)/screenInterval);
			t.anchoredPosition = v;
		}

		lastCamPosX = x;
	}


	public void OnCamCome( int x ){
		cPos = x;

		// If the next screen is listed, the item belongs ahead and the base is this screen.
		// Otherwise, if this screen is listed, the base is the previous screen. For example, with
		// {1,3}, arriving at screen 2 finds 3 at index 1 with base 2*screenInterval, and arriving
		// at 1 finds 1 at index 0 with base 0.
		int index = System.Array.IndexOf (dingScreenArr, cPos + 1);
		if (index >= 0) {
			camBasePosX = x * screenInterval;
			currentDing = dingArr[index];
			currentDingIndex = index;
		} else {
			index = System.Array.IndexOf (dingScreenArr, cPos);
			if (index >= 0) {
				currentDing = dingArr[index];
				currentDingIndex = index;
				camBasePosX = (x-1) * screenInterval;
			} else {
				// A null currentDing skips the title update in OnCamMove.
				currentDing = null;
			}
		}

		// The branch is first enabled on reaching screen 5, which is when its random opening runs.
		if(x == 5){
			meihuaBranch.enabled = true;
		}
	}

	public void OnCamWillChange(int x){
		BGMController.PlaySoundEffect (BGMController.SoundEffect.Swipe);
	}
}
