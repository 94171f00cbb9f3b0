/*
 * Returns the puck to its starting position with a whistle when it stays above height 0.01 for
 * more than 5 seconds, or strays more than 50 units from where it started. In both cases its
 * velocity and spin are cleared. The height timer restarts whenever the puck is back at or below
 * 0.01.
 */
using UnityEngine;

public class TutorialResetPuckIfStuck : MonoBehaviour {

	Vector3 origPos;
	float yTimer;

	void Start () {
		origPos = transform.position;
	}

	void Update () {
		if ( transform.position.y > 0.01f ) {   // PUCK POSITION - HEIGHT. TOO SEE IF ITS A INVALID POSITION.
			yTimer += Time.deltaTime;
			// Time builds up only over consecutive frames above the height limit; a single frame
			// on the floor resets it to zero.
			if ( yTimer > 5 ) { // SECONDS TO RESET PUCK
				Debug.Log( "PUCK IS STUCK" );
				SfxManager.instance.PlaySound(SfxManager.eSound.WHISTLE);
				transform.position = origPos;
				GetComponent<Rigidbody>().velocity = Vector3.zero;
				GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
			}
		} else {
			yTimer = 0;
		}

		// This is a full 3D distance, checked every frame regardless of the height timer, so
		// either condition can trigger a reset.
		if ( Vector3.Distance( origPos, transform.position ) > 50 ) {   // ITS OUT OF BOUNDS!
			Debug.Log( "OUT OF BOUNDS: " + Vector3.Distance( origPos, transform.position ) );
			SfxManager.instance.PlaySound(SfxManager.eSound.WHISTLE);
			transform.position = origPos;
			GetComponent<Rigidbody>().velocity = Vector3.zero;
			GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
		}
	}
}
