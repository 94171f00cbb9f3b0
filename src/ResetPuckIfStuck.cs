/*
 * During PLAY or INTRO, sends the object back to its starting position with a whistle when it
 * stays above a height of 0.01 for over five seconds, or drifts more than 50 units from where it
 * began.
 */
using UnityEngine;

public class ResetPuckIfStuck : MonoBehaviour {
	Vector3 origPos;
	float yTimer;

	// Use this for initialization
	void Start () {
		origPos = transform.position;
	}
    
	// Update is called once per frame
	void Update () {
		if (GameManager.instance.state != GameManager.eState.PLAY && GameManager.instance.state != GameManager.eState.INTRO)
			return;
        
		// The timer only adds up while the object stays above 0.01; any frame at or below that
		// height resets it.
		if (transform.position.y > .01f) {
			yTimer += Time.deltaTime;
			if (yTimer > 5) {
				Debug.Log ("PUCK IS STUCK");
				SfxManager.instance.PlaySound (SfxManager.eSound.WHISTLE);
				transform.position = origPos;
				GetComponent<Rigidbody> ().velocity = Vector3.zero;
				GetComponent<Rigidbody> ().angularVelocity = Vector3.zero;
			}
		} else {
			yTimer = 0;
		}
		if (Vector3.Distance (origPos, transform.position) > 50) {
			Debug.Log ("OUT OF BOUNDS: " + Vector3.Distance (origPos, transform.position));
			SfxManager.instance.PlaySound (SfxManager.eSound.WHISTLE);
			transform.position = origPos;
			GetComponent<Rigidbody> ().velocity = Vector3.zero;
			GetComponent<Rigidbody> ().angularVelocity = Vector3.zero;
		}
	}
}
