/*
 * On each physics step outside GOAL, scales the x and z velocity by drag and zeroes the y
 * velocity.
 */
using UnityEngine;

public class MinimizeMovementRigidbody : MonoBehaviour {
	public Rigidbody body;
	public Vector3 drag = Vector3.one;

	void FixedUpdate() {
		if (GameManager.instance.state == GameManager.eState.GOAL)
			return;
		Vector3 vel = body.velocity;
		vel.x *= drag.x;
		vel.y *= 0;
		vel.z *= drag.z;
		body.velocity = vel;
	}
}
