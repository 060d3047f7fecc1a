using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// The craft menu: one item per step (items, in Level_B order, each wired to selectLevel with its
/// index), selectable once the step is unlocked; the button back to the main page and the share
/// button.
/// </summary>
public class GY_MENU : MonoBehaviour {

	public enum Level_B {
		kai_tong,
		kai_pian,
		zhu,
		shai,
		zuan,
		zao_xing,
		cuo,
		kao,
		damo,
		xiao_shan_gu,
		tang_ding,
		qie_mian,
		liang_mian,
		hu_mian,
		shang_mian
	}

	public CanvasGroup selectMenu;
	public Button[] items;
	public GameObject mainPageButton;
	public GameObject shareButton;

	private static GY_MENU _instance;
	public static GY_MENU Instance {
		get {
			return _instance;
		}
	}

	void Awake () {
		_instance = this;
		for (int i = 0; i < items.Length; i++) {
			items [i].interactable = false;
		}
	}

	public void unlock (Level_B level) {
		items [(int)level].interactable = true;
	}

	// Menu button: opens or closes the step menu.
	public void switchMenu () {
		showMenu (selectMenu.alpha == 0);
	}

	public void showMenu (bool show) {
		selectMenu.blocksRaycasts = show;
		selectMenu.DOFade (show ? 1 : 0, 0.3f);
	}

	// A locked item does nothing; an unlocked one closes the menu and starts its step.
	public void selectLevel (int index) {
		if (!items [index].interactable) {
			return;
		}
		showMenu (false);
		GY_LevelManage.Instance.menuJump ((Level_B)index);
	}

	public void setMainPageButtonHide (bool hide = true, float delay = 0) {
		if (delay == 0) {
			mainPageButton.SetActive (!hide);
		} else {
			StartCoroutine (Delay.run (() => {
				mainPageButton.SetActive (!hide);
			}, delay));
		}
	}

	public void shareButtonShow (bool show) {
		shareButton.SetActive (show);
	}

	// Share button, wired with the share type.
	public void share (int type) {
		SDK.GongYiShare (type);
	}
}
