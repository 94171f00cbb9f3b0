/*
 * Makes this object follow target on each physics step outside GOAL. It eases toward target while
 * owner cannot interact, and jumps to target once it strays more than 5 units from owner's body.
 */
using UnityEngine;

public class SnapToPositionAfterDistance : MonoBehaviour {
	const float speed = 20;
	const float DISTANCE = 5;
	public Player owner;
	public Transform target;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void FixedUpdate () {
		if (GameManager.instance.state == GameManager.eState.GOAL)
			return;

		if (owner.canInteract) {
			if (Vector3.Distance (transform.position, owner.body.position) > DISTANCE) {
				transform.position = target.position;
			}
		} else {
			transform.position = Vector3.Lerp (transform.position, target.position, Time.deltaTime * speed);
		}
	}
}
