/*
 * StartSiren shows the first child and spins this object about the world y axis at 950 degrees per
 * second for about seven seconds, then hides the child again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RotateSiren : MonoBehaviour {
	const float speed = 950f;

	IEnumerator AnimateMe() {
		transform.GetChild(0).gameObject.SetActive(true);
		float timer = 7f;
		while(true) {
			yield return new WaitForFixedUpdate();
			transform.eulerAngles += new Vector3(0, Time.fixedDeltaTime * speed, 0);
			timer -= Time.deltaTime;
			if(timer < 0)
				break;
		}
		transform.GetChild(0).gameObject.SetActive(false);
	}

	public void StartSiren() {
		StartCoroutine(AnimateMe());
	}
}
