/*
 * Moves this object each frame onto the current player's body, doing nothing while none is set.
 */
using UnityEngine;

public class TutorialCurrentPlayerIndicator : MonoBehaviour {

	public TutorialControls controls;
	
	private void Update () {
		if (controls.currentPlayer == null)
		{
			return;
		}
		transform.position = controls.currentPlayer.body.position;
	}
}
