/*
 * Coroutine that waits delaySeconds of scaled time, then calls action.
 */
using System;
using System.Collections;
using UnityEngine;

public class Delay {
	
	public static IEnumerator run(Action action, float delaySeconds)
	{
		yield return new WaitForSeconds(delaySeconds);
		action();
	}
}
