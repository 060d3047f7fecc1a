using UnityEngine;
using NORNETO.Status;

/// <summary>
/// The craft scene's manager: status is the step now current (numbered as GYStatus); the step
/// entries start a step, next (the text panel's button) runs the finished step's hand-over, and
/// menuJump starts an unlocked step from the menu.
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
	public GY_Pang pangStep;
	public GY_Cuo cuoStep;
	public GY_Kao kaoStep;
	public GY_DaMo daMoStep;
	public GY_XiaoGu xiaoGuStep;

	void Awake () {
		_instance = this;
	}

	// Step entries, called by the steps.

	public void zuan () {
		zuanStep.gameObject.SetActive (true);
		zuanStep.playAnimation ();
	}

	// No shaping script exists: shaping hands on to planing.
	public void zaoXing () {
		status = (int)GYStatus.pang;
		pangStep.gameObject.SetActive (true);
		pangStep.initPang (true);
	}

	public void cuo () {
		cuoStep.gameObject.SetActive (true);
		cuoStep.initCuo (true);
	}

	public void kao () {
		kaoStep.gameObject.SetActive (true);
		kaoStep.initKao ();
	}

	// GY_DaMo starts in OnEnable.
	public void daMo () {
		daMoStep.gameObject.SetActive (true);
	}

	public void sGu () {
		xiaoGuStep.gameObject.SetActive (true);
		xiaoGuStep.initXiaoGu ();
	}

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
			pangStep.toCuo ();
			break;
		case GYStatus.kao:
			cuoStep.toKao ();
			break;
		case GYStatus.damo:
			kaoStep.toDaMo ();
			break;
		case GYStatus.xiaoshangu:
			daMoStep.toSGu ();
			break;
		case GYStatus.fanMian:
			xiaoGuStep.toQieMian ();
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
			status = (int)GYStatus.pang;
			pangStep.gameObject.SetActive (true);
			pangStep.initPang (false);
			break;
		case GY_MENU.Level_B.cuo:
			status = (int)GYStatus.cuo;
			cuoStep.gameObject.SetActive (true);
			cuoStep.initCuo (false);
			break;
		case GY_MENU.Level_B.kao:
			status = (int)GYStatus.kao;
			kaoStep.gameObject.SetActive (true);
			kaoStep.initKao ();
			break;
		case GY_MENU.Level_B.damo:
			status = (int)GYStatus.damo;
			daMoStep.gameObject.SetActive (true);
			break;
		case GY_MENU.Level_B.xiao_shan_gu:
			status = (int)GYStatus.xiaoshangu;
			xiaoGuStep.gameObject.SetActive (true);
			xiaoGuStep.initXiaoGu ();
			break;
		case GY_MENU.Level_B.tang_ding:
			status = (int)GYStatus.tangding;
			xiaoGuStep.gameObject.SetActive (true);
			xiaoGuStep.initTangDing ();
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
		if (zhu.gameObject.activeSelf) {
			zhu.reset ();
		}
		if (zuanStep.gameObject.activeSelf) {
			zuanStep.reset ();
		}
		if (pangStep.gameObject.activeSelf) {
			pangStep.reset ();
		}
		if (cuoStep.gameObject.activeSelf) {
			cuoStep.reset ();
		}
		if (kaoStep.gameObject.activeSelf) {
			kaoStep.reset ();
		}
		if (daMoStep.gameObject.activeSelf) {
			daMoStep.reset ();
		}
		if (xiaoGuStep.gameObject.activeSelf) {
			xiaoGuStep.reset ();
		}
		if (qieMianObj.activeSelf) {
			qieMianObj.GetComponent<GY_QieMian> ().reset ();
		}
	}
}
