/*
 * Shows short-lived hint images under this UI object, reached through the Instance set in Awake.
 * createImage maps a screen position to local coordinates using ratios from Start, and the image
 * it spawns fades and grows for 1 s before being destroyed. showSwip spawns two moving points
 * under the tween id swipe, and removeSwipePionts ends them early.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class GY_PointView : MonoBehaviour {
	public enum PointType{
		warning,
		point
	}
	public Sprite pointSp;
	public Sprite warningSp;

	private static GY_PointView _instance;
	public static GY_PointView Instance{
		get{ 
			return _instance;
		}
	}

	/// <summary>
	/// Holds only the latest showSwip's points; the entries are nulled when those tweens complete.
	/// </summary>
	private GameObject[] swipPoints=new GameObject[2];

	private	float r_w=1f;
	private	float r_h=1f;
	private float half_w=1f;
	private float half_h=1f;

	//初始化
	private void Awake(){
		_instance = this;
	}
	// Use this for initialization
	void Start () {
		// Until Start runs, all four values are 1, so an earlier createImage uses the screen
		// position minus 1.
		r_w = Global.TargetScreenWidth / Screen.width;
		r_h = Global.TargetScreenHeight / Screen.height;
		half_w = Global.TargetScreenWidth / 2;
		half_h = Global.TargetScreenHeight/ 2;
	}

	// 创建一个点出现后消失
	public void createImage(PointType pt,Vector2 pos){
		GameObject point = new GameObject ("image");

		Image image = point.AddComponent<Image> ();
		point.transform.parent = transform;



		point.transform.localScale = Vector3.one;
		// A target width of 1920 on a 960 px screen gives r_w 2 and half_w 960, so x 480 maps to
		// 0, the centre.
		point.transform.localPosition=new Vector2(pos.x*r_w-half_w,pos.y*r_h-half_h);
		point.transform.localRotation = Quaternion.identity;

		if (pt == PointType.point) {
			image.sprite = pointSp;
		}else{
			image.sprite = warningSp;
		}

		image.SetNativeSize();
	
		image.DOFade (0, 1f);
		point.transform.DOScale (Vector3.one * 1.2f, 1f).OnComplete (delegate {
			Destroy(point);

		});
		print ("w = "+Screen.width+"h ="+Screen.height+"x = "+pos.x);
		Debug.Log (pos);
	}



	/// <summary>
	/// 移动点提示
	/// </summary>
	public void showSwip(){
		// No hint while the select menu is visible or the text canvas is shown.
		if (GY_MENU.Instance.selectMenu.alpha != 0 || GY_TextManage.Instance.canvas.gameObject.activeSelf)
		{
			return;
		}
		GameObject[] points=new GameObject[2];
		for (int i = 0; i < points.Length; i++) {
			GameObject go=new GameObject("image");
			Image point=go.AddComponent<Image>();
			point.sprite = pointSp;
			go.transform.parent=transform;
			go.transform.localScale = Vector3.one ;
			go.transform.localRotation = Quaternion.identity;

			points [i] = go;
			swipPoints [i] = go;
		}
	
		points [0].transform.localPosition = new Vector2 ( -100, -100);
		points [1].transform.localPosition = new Vector2 (100, 100);

		// Each point moves 50 units diagonally toward the centre, restarting three times over
		// about 3 s; only the second tween carries the cleanup.
		points [0].transform.DOLocalMove (new Vector3(-50,-50,0), 1f).SetLoops (3).SetId("swipe");
		points [1].transform.DOLocalMove (new Vector3(50,50,0),1f).SetLoops(3).SetId("swipe").OnComplete(delegate {
			Destroy(points[1]);
			Destroy(points[0]);
			swipPoints [0] = null;
			swipPoints [1] = null;
		});
	}

	public void removeSwipePionts(){
		// Completing the tweens runs their cleanup, which destroys the hints of every showSwip.
		DOTween.Kill ("swipe", true);
		for (int i = 0; i < swipPoints.Length; i++) {
			if (swipPoints [i] != null) {
				Destroy (swipPoints [i]);
			}
		}
			}
}
