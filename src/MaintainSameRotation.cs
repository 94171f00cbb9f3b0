/*
 * Forces the world rotation back to zero on every physics step.
 */
using UnityEngine;

public class MaintainSameRotation : MonoBehaviour {
	
	void FixedUpdate () {
		transform.eulerAngles = Vector3.zero;
	}
}
