/*
 * While the game is in the FIGHT state, the follow camera targets an empty object kept at the
 * midpoint of both fighters' bodies. When the state changes, the camera goes back to the target it
 * had before the fight.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FightCamera : MonoBehaviour {
	public FollowPlayer followPlayer;
	Transform fighterTarget, prevTarget;

	// Use this for initialization
	void Start () {
		GameManager.instance.AddListenerToChangeState (ChangeStateListener);
		GameObject go = new GameObject ();
		go.name = "FighterTarget";
		fighterTarget = go.transform;
	}

	IEnumerator MoveFighterTarget() {
		while(GameManager.instance.state == GameManager.eState.FIGHT) {
			Vector3 fighterPos1 = GameManager.instance.fighter1.body.position;
			Vector3 fighterPos2 = GameManager.instance.fighter2.body.position;
			// For example, fighters at x=2 and x=6 put the target at x=4.
			fighterTarget.transform.position = (fighterPos1 + fighterPos2) * .5f;
			yield return new WaitForFixedUpdate();
		}
		followPlayer.target = prevTarget;
	}

	void ChangeStateListener(GameManager.eState p_newState) {
		if (p_newState == GameManager.eState.FIGHT) {
			prevTarget = followPlayer.target;
			followPlayer.target = fighterTarget;
			StartCoroutine (MoveFighterTarget ());
		}
	}
}
