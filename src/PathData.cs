/*
 * Tags an object with a path role and hides its renderer on Start, so the marker is invisible in
 * play.
 */
using UnityEngine;

public class PathData : MonoBehaviour {

	public enum eType {
		GOAL_1,
		GOAL_2,
		ROAM_UPPER_1,
		ROAM_MID_1,
		ROAM_LOWER_1,
		ROAM_UPPER_2,
		ROAM_MID_2,
		ROAM_LOWER_2,
		PLAYER,
	}
	public eType type;
	// Use this for initialization
	private void Start() {
		GetComponent<Renderer>().enabled = false;
	}
}
