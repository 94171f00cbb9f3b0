/*
 * Spins the indicator about its local up axis at 100 degrees per second.
 */
using UnityEngine;

public class RotateCurrentPlayerIndicator : MonoBehaviour {
	const float SPEED = 100f;

	void FixedUpdate () {
		transform.localEulerAngles += Vector3.up * Time.deltaTime * SPEED;
	}
}
