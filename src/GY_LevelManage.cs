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

	void Awake () {
		_instance = this;
	}

	// Step entries, called by the steps: zuan() (GY_Zuan.playAnimation), zaoXing() (status 8,
	// GY_Pang.initPang(true)), cuo() (GY_Cuo.initCuo(true)), kao() (GY_Kao.initKao), daMo() (GY_DaMo
	// active), sGu() (GY_XiaoGu.initXiaoGu), qieMian() (GY_QieMian.initQieMian): added with those steps.

	public void qieMian () {
		qieMianObj.SetActive (true);
		qieMianObj.GetComponent<GY_QieMian> ().initQieMian ();
	}

	/// <summary>
	/// The text panel's next button: runs the hand-over of the step just finished; at other
	/// statuses the step goes on by itself.
	/// </summary>
	public void next () {
		switch ((GYStatus)status) {
		case GYStatus.zhu:
			// GY_Zhu.initZhu: added with GY_Zhu.
			break;
		case GYStatus.zuan:
			// GY_Shai.toZuan: added with GY_Shai.
			break;
		case GYStatus.zaoxing:
			// GY_Zuan.toZaoXing: added with GY_Zuan.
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
			qieMianObj.GetComponent<GY_QieMian> ().toAirFace ();
			break;
		case GYStatus.humian:
			qieMianObj.GetComponent<GY_QieMian> ().addJiaotiao ();
			break;
		case GYStatus.shangmian:
			qieMianObj.GetComponent<GY_QieMian> ().toShangMian ();
			break;
		case GYStatus.done:
			qieMianObj.GetComponent<GY_QieMian> ().openFan ();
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
			// status zhu, GY_Zhu.initZhu: added with GY_Zhu.
			break;
		case GY_MENU.Level_B.shai:
			// status shai, GY_Zhu.initShai: added with GY_Zhu.
			break;
		case GY_MENU.Level_B.zuan:
			// status zuan, GY_Zuan.playAnimation: added with GY_Zuan.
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
			status = (int)GYStatus.fanMian;
			qieMian ();
			break;
		case GY_MENU.Level_B.liang_mian:
			status = (int)GYStatus.liangmian;
			qieMianObj.SetActive (true);
			qieMianObj.GetComponent<GY_QieMian> ().initAirFace ();
			break;
		case GY_MENU.Level_B.hu_mian:
			status = (int)GYStatus.humian;
			qieMianObj.SetActive (true);
			qieMianObj.GetComponent<GY_QieMian> ().initHuMian ();
			break;
		case GY_MENU.Level_B.shang_mian:
			status = (int)GYStatus.shangmian;
			qieMianObj.SetActive (true);
			qieMianObj.GetComponent<GY_QieMian> ().initShangMian ();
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
		// Later steps' reset() here.
		if (qieMianObj.activeSelf) {
			qieMianObj.GetComponent<GY_QieMian> ().reset ();
		}
	}
}
