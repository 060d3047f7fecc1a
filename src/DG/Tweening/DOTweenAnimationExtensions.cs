/*
 * Extension method: true when the component is a T, false on null.
 */
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
	public static class DOTweenAnimationExtensions
	{
		 public static bool IsSameOrSubclassOf<T>(this Component t)
		 {
		   return t is T;
		 }
    }
}
