/*
 * Switches between three groups of objects by fading the alpha of the "_MainTint" colour on the
 * shared material of each group's first object. showObjs1 sets the starting state. fadeToObjs2
 * crossfades group 1 into group 2, and fadeToObjs3 crossfades group 2 into group 3. Each crossfade
 * switches the incoming objects on before the tween starts, and switches the outgoing ones off
 * when their fade completes.
 */
using UnityEngine;
using DG.Tweening;

public class GY_ReplaceObject : MonoBehaviour {

	public GameObject[] objs1;
	public GameObject[] objs2;
	public GameObject[] objs3;

	// Use this for initialization
	void Start () {
		showObjs1 ();
	}

	/// <summary>
	/// Only the first two entries of objs1 and objs2 are toggled, while every entry of objs3 is
	/// hidden. Because the material is shared, the tint also reaches every other renderer that uses
	/// it.
	/// </summary>
	public void showObjs1(){
		if (objs1.Length > 0 && objs2.Length>0) {
			Material mater = objs1 [0].GetComponent<MeshRenderer> ().sharedMaterial;
			mater.SetColor ("_MainTint", new Color (1f,1f,1f,1f));

			Material mater2 = objs2 [0].GetComponent<MeshRenderer> ().sharedMaterial;
			mater2.SetColor ("_MainTint", new Color (1f,1f,1f,0f));

			for (int i = 0; i < 2; i++) {
				objs2 [i].SetActive (false);
				objs1 [i].SetActive (true);
			}
		}

		if (objs3.Length > 0) {
			for (int i = 0; i < objs3.Length; i++) {
				objs3[i].SetActive(false);
			}
		}
	}

	public void fadeToObjs2(float time=1f){
		if (objs1.Length > 0 && objs2.Length>0) {
			for (int i = 0; i < 2; i++) {
				objs2 [i].SetActive (true);
			}
			Material mater = objs1 [0].GetComponent<MeshRenderer> ().sharedMaterial;
			mater.DOFade (0f, "_MainTint", time);

			Material mater2 = objs2 [0].GetComponent<MeshRenderer> ().sharedMaterial;
			// Group 1 is switched off only in the completion callback, so it stays visible while
			// its alpha drops from 1 to 0.
			mater2.DOFade (1f, "_MainTint", time).OnComplete (() => {
				for(int i=0;i<2;i++){
					objs1[i].SetActive(false);
				}
			});
		}
	}

	public void fadeToObjs3(float time = 1f){
		if (objs2.Length > 0 && objs3.Length>0) {
			for (int i = 0; i < 2; i++) {
				objs3 [i].SetActive (true);
			}
			Material mater = objs2 [0].GetComponent<MeshRenderer> ().sharedMaterial;
			// Here the outgoing group 2 is switched off when its own fade-out completes, rather
			// than when the incoming fade finishes.
			mater.DOFade (0f, "_MainTint", time).OnComplete (() => {
				for(int i=0;i<2;i++){
					objs2[i].SetActive(false);
				}
			});

			Material mater2 = objs3 [0].GetComponent<MeshRenderer> ().sharedMaterial;
			mater2.DOFade (1f, "_MainTint", time);
		}
	}

	public void setChildObjTransfrom(int index,Vector3 pos,Vector3 rota){
		Debug.Log (this.transform.childCount+"ff");
		// Indexes at or above the child count are ignored. The rota argument is treated as Euler
		// angles in degrees.
		if (index < this.transform.childCount) {
			this.transform.GetChild (index).localPosition = pos;
			this.transform.GetChild (index).localRotation = Quaternion.Euler(rota);
		}
	}
}
