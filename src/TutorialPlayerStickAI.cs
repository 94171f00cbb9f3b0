/*
 * Holds a stick at its original local pose under its parent. When a fight starts that involves its
 * owner, the stick is detached and gets a Rigidbody so it falls freely. A later switch to PLAY
 * puts it back. Start must run first, because it records the pose, the parent and the target child
 * that Grab restores.
 */
using UnityEngine;

public class TutorialPlayerStickAI : MonoBehaviour {

	public Player owner;
	public Transform body;
	Vector3 origPos;
	Quaternion origRot;
	Transform origParent;
	Transform target;
	bool mustReturn;

	void Start () {
		origPos = transform.localPosition;
		origRot = transform.localRotation;
		origParent = transform.parent;
		// Requires the stick's first child to have a child of its own, or Start throws.
		target = transform.GetChild(0).GetChild(0);
		mustReturn = false;
	}

	void MaintainPositionAndRotation () {
		transform.localPosition = origPos;
		transform.localRotation = origRot;
	}

	void FixedUpdate () {
		// A dropped stick is left to its Rigidbody until Grab.
		if ( !mustReturn ) {
			MaintainPositionAndRotation();
		}
	}

	void LetGo () {
		// Setting mustReturn stops FixedUpdate from forcing the local pose, so physics can move
		// the stick.
		mustReturn = true;
		transform.SetParent( null );
		body.gameObject.AddComponent<Rigidbody>();
	}

	void Grab () {
		mustReturn = false;
		// After reparenting, the next FixedUpdate puts the stick back to its recorded local
		// position and rotation.
		transform.SetParent( origParent );
		Destroy( body.gameObject.GetComponent<Rigidbody>() );
		target.localPosition = Vector3.zero;
		target.localEulerAngles = Vector3.zero;
	}

	void ChangeStateListener ( GameManager.eState p_newState ) {
		if ( p_newState == GameManager.eState.FIGHT ) {
			// Only the two fighters drop their sticks; every other player keeps theirs.
			if ( GameManager.instance.fighter1 != owner && GameManager.instance.fighter2 != owner ) {
				return;
			}
			LetGo();
		} else if ( p_newState == GameManager.eState.PLAY && mustReturn ) {
			Grab();
		}
	}
}
