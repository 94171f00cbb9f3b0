/*
 * Reads the stored detail level once in Awake and deactivates groups of objects to match, then
 * destroys its own GameObject in Start.
 */
using System.Collections.Generic;

using UnityEngine;

public class DetailsManager : MonoBehaviour {
	public List<GameObject> groupObj1;
	public List<GameObject> groupObj2;
	public List<GameObject> groupObj3;

	// Use this for initialization
	void Awake () {
		// Lower settings switch off more groups: LOW hides all three groups, MEDIUM hides groups 1
		// and 2, HIGH hides only group 1, and VERY_HIGH leaves everything active.
		switch (PlayerPrefs.GetDetails()) {
		case VideoSettingsManager.eDetails.LOW:
			for (int i = 0; i < groupObj1.Count; i++) {
				groupObj1 [i].SetActive (false);
			}
			for (int i = 0; i < groupObj2.Count; i++) {
				groupObj2 [i].SetActive (false);
			}
			for (int i = 0; i < groupObj3.Count; i++) {
				groupObj3 [i].SetActive (false);
			}
			break;
		case VideoSettingsManager.eDetails.MEDIUM:
			for (int i = 0; i < groupObj1.Count; i++) {
				groupObj1 [i].SetActive (false);
			}
			for (int i = 0; i < groupObj2.Count; i++) {
				groupObj2 [i].SetActive (false);
			}
			break;
		case VideoSettingsManager.eDetails.HIGH:
			for (int i = 0; i < groupObj1.Count; i++) {
				groupObj1 [i].SetActive (false);
			}
			break;
		case VideoSettingsManager.eDetails.VERY_HIGH:
			break;
		}
	}

	// Use this for initialization
	void Start () {
		GameObject.Destroy (gameObject);
	}

}
