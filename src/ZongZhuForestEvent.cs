using UnityEngine;

public class ZongZhuForestEvent : MonoBehaviour {

	private Vector2 effectArea;

	// Use this for initialization
	void Start () {
		effectArea = new Vector2 (88f, 100f);
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	//纵竹树林纵向移动
	public void ZongZhuVerticalMove(float camX){
		if (camX >= effectArea.x && camX <= effectArea.y) {
			// From camera x 88 to 100 the forest slides right 12 and down 11.5; at 94 it is at
			// (94, -5.75).
			float ratio = (camX - effectArea.x) / (effectArea.y - effectArea.x);
			float posY = -11.5f * ratio;
			float posX = 88f + 12f * ratio;
			transform.position = new Vector3 (posX, posY, 0f);
		}
	}
}
