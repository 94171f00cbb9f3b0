/*
 * Loops the renderer through three aim sprites while enabled, showing them for 0.2, 0.2 and 0.5
 * seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AnimateAim : MonoBehaviour {
	public Sprite spriteAim1;
	public Sprite spriteAim2;
	public Sprite spriteAim3;
	public SpriteRenderer sRenderer;

	IEnumerator AnimateMe() {
		while(true) {
			yield return new WaitForFixedUpdate();
			sRenderer.sprite = spriteAim1;
			yield return new WaitForSeconds(.2f);
			sRenderer.sprite = spriteAim2;
			yield return new WaitForSeconds(.2f);
			sRenderer.sprite = spriteAim3;
			yield return new WaitForSeconds(.5f);
		}
	}
	// Use this for initialization
	void OnEnable () {
		StartCoroutine (AnimateMe ());
	}

	void OnDisable () {
		// Ends the loop so that a later enable starts one fresh cycle instead of running a second
		// loop alongside it.
		StopAllCoroutines ();
	}
}
