/*
 * Plays the sprite array once on the attached SpriteRenderer, one sprite per frame, forward or
 * reversed.
 */
using UnityEngine;
using System.Collections;

public class SpriteAnimation : MonoBehaviour {

	public Sprite[] spriteArr;

	public bool backward;

	SpriteRenderer sr ;

	void Awake () {

		sr = GetComponent<SpriteRenderer>();
	}

	public void Play (){

		StartCoroutine(Anim());
	}

	IEnumerator Anim () {

		int i = (backward) ? (spriteArr.Length -1) : 0;
		// An empty array ends at once in either direction.
		while ((i >= 0) && (i < spriteArr.Length)) {

			sr.sprite = spriteArr[i];
			i = (backward) ? (i-1) : (i+1);
			yield return null;
		}
	}
}
