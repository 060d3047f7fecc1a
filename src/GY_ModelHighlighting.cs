using UnityEngine;
using DG.Tweening;

/// <summary>
/// A short glow on the object's renderers in the highlight colour: the glow colour rises and falls
/// back to clear.
/// </summary>
public class GY_ModelHighlighting : MonoBehaviour {

	private Color color = new Color (1, 1, 1, 0.5f);
	private string glowName = "_RimColor";

	public void setColor (Color c) {
		color = c;
	}

	public void heightlight () {
		foreach (Renderer r in GetComponentsInChildren<Renderer> ()) {
			Material mater = r.material;
			mater.SetColor (glowName, new Color (color.r, color.g, color.b, 0));
			mater.DOColor (color, glowName, 0.5f).SetLoops (2, LoopType.Yoyo);
		}
	}

	public static void hieghtlightObj (GameObject obj) {
		GY_ModelHighlighting model = obj.GetComponent<GY_ModelHighlighting> ();
		if (model == null) {
			model = obj.AddComponent<GY_ModelHighlighting> ();
		}
		model.heightlight ();
	}
}
