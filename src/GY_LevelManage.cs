using UnityEngine;
using NORNETO.Status;

/// <summary>
/// The craft scene's manager: status is the step now current (numbered as GYStatus); the step
/// entries start a step, next (the text panel's button) runs the finished step's hand-over, and
/// menuJump starts an unlocked step from the menu.
/// Each later step adds its object field, its entry, its next case and its menu case where marked.
/// </summary>
public class GY_LevelManage : MonoBehaviour {

	private static GY_LevelManage _instance;
	public static GY_LevelManage Instance {
		get {
			return _instance;
		}
	}

	public int status;

	public GY_KnifeLight KnifeLight;
	public GameObject qieMianObj;

	// The steps' objects.
	public GY_BambooGrove bambooGrove;
	public GY_KaiTong kaiTong;
	public GY_KaiPian kaiPian;
	public GY_Zhu zhu;
	public GY_Shai shai;
	public GY_Zuan zuanStep;

	void Awake () {
		_instance = this;
	}

	// Step entries, called by the steps: cuo() (GY_Cuo.initCuo(true)), kao() (GY_Kao.initKao), daMo()
	// (GY_DaMo active), sGu() (GY_XiaoGu.initXiaoGu), qieMian() (GY_QieMian.initQieMian): added with
	// those steps.

	public void zuan () {
		zuanStep.gameObject.SetActive (true);
		zuanStep.playAnimation ();
	}

	public void zaoXing () {
		status = (int)GYStatus.pang;
		// GY_Pang.initPang(true): added with GY_Pang.
	}

	/// <summary>
	/// The text panel's next button: runs the hand-over of the step just finished; at other
	/// statuses the step goes on by itself.
	/// </summary>
	public void next () {
		switch ((GYStatus)status) {
		case GYStatus.zhu:
			zhu.gameObject.SetActive (true);
			zhu.initZhu ();
			break;
		case GYStatus.zuan:
			shai.toZuan ();
			break;
		case GYStatus.zaoxing:
			zuanStep.toZaoXing ();
			break;
		case GYStatus.cuo:
			// GY_Pang.toCuo: added with GY_Pang.
			break;
		case GYStatus.kao:
			// GY_Cuo.toKao: added with GY_Cuo.
			break;
		case GYStatus.damo:
			// GY_Kao.toDaMo: added with GY_Kao.
			break;
		case GYStatus.xiaoshangu:
			// GY_DaMo.toSGu: added with GY_DaMo.
			break;
		case GYStatus.fanMian:
			// GY_XiaoGu.toQieMian: added with GY_XiaoGu.
			break;
		case GYStatus.liangmian:
			// GY_QieMian.toAirFace: added with GY_QieMian.
			break;
		case GYStatus.humian:
			// GY_QieMian.addJiaotiao: added with GY_QieMian.
			break;
		case GYStatus.shangmian:
			// GY_QieMian.toShangMian: added with GY_QieMian.
			break;
		case GYStatus.done:
			// GY_QieMian.openFan: added with GY_QieMian.
			break;
		}
	}

	/// <summary>
	/// A menu item of an unlocked step: resets the steps, hides the text, sets status and starts
	/// the chosen step.
	/// </summary>
	public void menuJump (GY_MENU.Level_B level) {
		reset ();
		GY_TextManage.Instance.canvas.gameObject.SetActive (false);
		switch (level) {
		case GY_MENU.Level_B.kai_tong:
			status = (int)GYStatus.kaitong;
			kaiTong.begin ();
			break;
		case GY_MENU.Level_B.kai_pian:
			status = (int)GYStatus.kaipian;
			kaiPian.gameObject.SetActive (true);
			kaiPian.begin ();
			break;
		case GY_MENU.Level_B.zhu:
			status = (int)GYStatus.zhu;
			zhu.gameObject.SetActive (true);
			zhu.initZhu ();
			break;
		case GY_MENU.Level_B.shai:
			status = (int)GYStatus.shai;
			zhu.gameObject.SetActive (true);
			zhu.initShai ();
			break;
		case GY_MENU.Level_B.zuan:
			status = (int)GYStatus.zuan;
			zuan ();
			break;
		case GY_MENU.Level_B.zao_xing:
			// status pang, GY_Pang.initPang(false): added with GY_Pang.
			break;
		case GY_MENU.Level_B.cuo:
			// status cuo, GY_Cuo.initCuo(false): added with GY_Cuo.
			break;
		case GY_MENU.Level_B.kao:
			// status kao, GY_Kao.initKao: added with GY_Kao.
			break;
		case GY_MENU.Level_B.damo:
			// status damo, GY_DaMo active: added with GY_DaMo.
			break;
		case GY_MENU.Level_B.xiao_shan_gu:
			// status xiaoshangu, GY_XiaoGu.initXiaoGu: added with GY_XiaoGu.
			break;
		case GY_MENU.Level_B.tang_ding:
			// status tangding, GY_XiaoGu.initTangDing: added with GY_XiaoGu.
			break;
		case GY_MENU.Level_B.qie_mian:
			// status fanMian, GY_QieMian.initQieMian: added with GY_QieMian.
			break;
		case GY_MENU.Level_B.liang_mian:
			// status liangmian, GY_QieMian.initAirFace: added with GY_QieMian.
			break;
		case GY_MENU.Level_B.hu_mian:
			// status humian, GY_QieMian.initHuMian: added with GY_QieMian.
			break;
		case GY_MENU.Level_B.shang_mian:
			// status shangmian, GY_QieMian.initShangMian: added with GY_QieMian.
			break;
		}
	}

	// Stops and hides every step that is showing (each reset() deactivates its object).
	private void reset () {
		if (bambooGrove.gameObject.activeSelf) {
			bambooGrove.reset ();
		}
		if (kaiTong.gameObject.activeSelf) {
			kaiTong.reset ();
		}
		if (kaiPian.gameObject.activeSelf) {
			kaiPian.reset ();
		}
		if (zhu.gameObject.activeSelf) {
			zhu.reset ();
		}
		if (zuanStep.gameObject.activeSelf) {
			zuanStep.reset ();
		}
		// Later steps' reset() here.
	}
}
