/*
 * Coroutine helper that waits the given number of seconds, then calls the action once.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 延时调用
/// </summary>
public class DelayToInvoke : MonoBehaviour {

	public static IEnumerator DelayToInvokeDo(System.Action action, float delaySeconds) {  
		yield return new WaitForSeconds(delaySeconds);  
		action();  
	}  
}
