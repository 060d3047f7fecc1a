/*
 * Base for menu items, each providing an intro tween plus enter, leave and loading behaviour.
 */
using UnityEngine;
using DG.Tweening;

public abstract class AMenuItem : MonoBehaviour{

	public abstract Tween Init ();
	public abstract void Enter (Menu_Camera.Direction dir);
	public abstract void Leave (Menu_Camera.Direction dir);
	public abstract void Loading ();
}
