/*
 * Each frame, moves this object onto the body of the current player of the chosen team's
 * controller, and holds still while there is none.
 */
using UnityEngine;

public class CurrentPlayerIndicator : MonoBehaviour
{
	public PlayerTeam.eTeam team;
	
	Controls controls;
	
	void Start() {
		if(team == PlayerTeam.eTeam.TEAM_1) {
			controls = GameManager.instance.controller1;
		} else {
			controls = GameManager.instance.controller2;
		}
	}
		
	void Update () {
		if(controls.currentPlayer == null) {
			return;
		}
		
		transform.position = controls.currentPlayer.body.position;
	}
}
