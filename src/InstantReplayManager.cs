/*
 * Records the local pose of every target transform, one fixed step at a time, into a ring of 250
 * preallocated slots, and after a goal plays the ring back from camera mounts before play resumes.
 * Record writes slot idx % MAX_FRAMES and, once the ring has wrapped, moves startIdx forward so it
 * always names the oldest slot. Recording continues for 20 fixed steps after the state turns GOAL,
 * and then DoReplay starts. DoReplay makes the bodies kinematic, eases the targets through the
 * ring from startIdx, puts the camera back, resets positions and calls ButtonStartRecord, which
 * builds a fresh ring. GoalReached has to set teamWinner before the replay picks its camera set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class InstantReplayManager : MonoBehaviour
{
	//Max is 5 seconds
	const int MAX_FRAMES = 250; //50 FPS
	
	/// <summary>
	/// One ring slot. The transforms and rigidbodies are captured once, when the ring is built.
	/// Positions and rotations are rewritten on each pass, in the same order as trans. frameIdx is
	/// the absolute step count at the time of writing.
	/// </summary>
	class RecordData {
		public int frameIdx;
		public List<Rigidbody> bodies;
		public List<Transform> trans;
		public List<Vector3> positions;
		public List<Quaternion> rotations;
		
		public RecordData() {
			bodies = new List<Rigidbody>();
			trans = new List<Transform>();
			positions = new List<Vector3>();
			rotations = new List<Quaternion>();
		}
	}

	public GameObject camObj;
	public GameObject cameraPositions1;
	public GameObject cameraPositions2;
	public List<Transform> targets;
	
	Vector3 camOrigPos;
	Vector3 camOrigEul;
	
	List<RecordData> dataList;
	int startIdx;
	
	PlayerTeam.eTeam teamWinner;
	
	/// <summary>
	/// Waits 6 seconds, then makes up to three passes over the ring. Pass k mounts the camera on
	/// child k of the winning team's mount object, so each mount needs at least three children.
	/// </summary>
	IEnumerator DoReplay() {
		yield return new WaitForSeconds(6);
		GameHudManager.instance.ShowInstantReplay();
		
		for(int k=0; k<3; k++) {
		if(teamWinner == PlayerTeam.eTeam.TEAM_1) {
			camObj.transform.SetParent(cameraPositions1.transform.GetChild(k));
		} else {
			camObj.transform.SetParent(cameraPositions2.transform.GetChild(k));
		}
		
			camObj.transform.localPosition = Vector3.zero;
			camObj.transform.localEulerAngles = Vector3.zero;
		
			// Kinematic bodies stop physics from fighting the poses set by script. Slot 0 is used
			// because every slot was filled from the same targets.
			foreach(Rigidbody b in dataList[0].bodies) {
				if(b != null) {
					b.isKinematic = true;
				}
			}
		
			// Starts from the oldest recorded slot.
			for(int i=0; i<dataList[startIdx % MAX_FRAMES].positions.Count; i++)
			{
				// The targets snap to the oldest pose first, so the eased playback below starts
				// from that pose and not from the live scene.
				dataList[startIdx % MAX_FRAMES].trans[i].localPosition = dataList[startIdx % MAX_FRAMES].positions[i];
				dataList[startIdx % MAX_FRAMES].trans[i].localRotation = dataList[startIdx % MAX_FRAMES].rotations[i];
			}
		
			int heldSteps = 0;
			for(int i=0; i<dataList.Count; i++) {
				// Repeat wraps the index around the ring. For example, after 260 writes startIdx
				// is 10, so i = 0 reads slot 10 and i = 240 reads slot 0, which holds the newest
				// pose.
				int sIdx = (int)Mathf.Repeat(startIdx + i, dataList.Count);
			
				RecordData data = dataList[sIdx];
				// A recording shorter than the ring ends at its first unfilled slot.
				if(data.positions.Count == 0) {
					break;
				}
			
				for(int j=0; j<data.trans.Count; j++)
				{
					// The step of Time.deltaTime * 30 caps movement at 30 units per second, which
					// smooths large jumps between slots. At 50 FPS the rotation lerp factor is
					// 0.6.
					data.trans[j].localPosition = Vector3.MoveTowards(data.trans[j].localPosition, data.positions[j], Time.deltaTime * 30);
					data.trans[j].localRotation = Quaternion.Lerp(data.trans[j].localRotation, data.rotations[j], Time.deltaTime * 30);
				}
		
				yield return new WaitForFixedUpdate();
				
				// Past 95% of the ring (i from 238 when there are 250 slots), each slot is played
				// three times: i-- repeats it twice, and on the third hold i++ lets the loop
				// advance. This slows the end of the replay.
				if(i > dataList.Count * (0.95f)) {
					i--;
					heldSteps++;
					if(heldSteps > 2) {
						heldSteps = 0;
						i++;
					}
				}
				
				// When both players are ready, the rest of this pass is skipped. The check at the
				// end of the outer loop then ends the whole replay.
				if(GameHudManager.instance.isP1Ready && GameHudManager.instance.isP2Ready) {				
					break;
				}
			}
			
			foreach(Rigidbody b in dataList[0].bodies) {
				if(b != null) {
					b.isKinematic = false;
				}
			}
			
			yield return new WaitForFixedUpdate();
			
			if(GameHudManager.instance.isP1Ready && GameHudManager.instance.isP2Ready) {				
				break;
			}
		}
		
		Debug.Log("RESET");
		// The camera is unparented and put back at its start position, with the fixed orientation
		// stored in Start.
		camObj.transform.SetParent(null);
		camObj.transform.position = camOrigPos;
		camObj.transform.eulerAngles = camOrigEul;
		
		GameManager.instance.ResetPositions();
		
		yield return new WaitForSeconds(1);
		
		GameHudManager.instance.ShowGame();

		GameManager.instance.state = GameManager.eState.PLAY;

		Debug.Log("RESET STATE: " + GameManager.instance.state);

		// Restarting rebuilds the ring and resets startIdx, so the next replay shows only frames
		// from the new play.
		ButtonStartRecord();
	}
	
	//FORMAT time, position, rotations
	IEnumerator Record() {
		// Each slot's trans and bodies lists are filled from the targets list as it stands when
		// the ring is built.
		dataList = new List<RecordData>();
		int idx = 0;
		// Recording goes on for 20 fixed steps (0.4 s at 50 FPS) after the state becomes GOAL, so
		// the replay includes what happens just after the goal.
		int lastFrames = 20;
		
		startIdx = 0;
		
		for(int i=0; i<MAX_FRAMES; i++)
		{
			RecordData data = new RecordData();
			
			foreach(Transform t in targets)
			{
				data.trans.Add(t);
				
				Rigidbody b = t.GetComponent<Rigidbody>();
				if(b != null) {
					data.bodies.Add(b);
				}
			}
			
			dataList.Add(data);
		}
		

		while(true)
		{
			RecordData data = dataList[idx % MAX_FRAMES];

			data.frameIdx = idx;
			
			data.positions.Clear();
			data.rotations.Clear();
			
			foreach(Transform t in targets)
			{
				data.positions.Add(t.transform.localPosition);
				data.rotations.Add(t.transform.localRotation);
			}
			
			// From write 250 onward, each write overwrites the oldest slot, so startIdx moves
			// forward with it and always equals the number of overwritten frames.
			if(idx >= MAX_FRAMES) {
				startIdx++;
			}
			
			dataList[idx % MAX_FRAMES] = data;
			
			idx++;
			
			yield return new WaitForFixedUpdate();
			
			if(GameManager.instance.state == GameManager.eState.GOAL) {
				lastFrames--;
				if(lastFrames <= 0) {
					break;
				}
			}			
		}
		
		yield return new WaitForFixedUpdate();
		
		Debug.Log("STOP RECORDING");
		
		StartCoroutine(DoReplay());
	}
		
	public void ButtonStartRecord() {
		// The coroutine is started by name so that the name-based StopCoroutine in
		// ButtonStopRecord can stop it.
		StartCoroutine("Record");
	}
	
	public void ButtonStopRecord() {
		StopCoroutine("Record");
	}
	
	/// <summary>
	/// Steps once through the ring from the oldest slot and snaps each pose directly, with no
	/// easing, camera work or slowed ending.
	/// </summary>
	IEnumerator PlayRecord() {
		foreach(Rigidbody b in dataList[0].bodies) {
			b.isKinematic = true;
		}
		
		for(int i=0; i<dataList.Count; i++) {
			int sIdx = (int)Mathf.Repeat(startIdx + i, dataList.Count);
			
			RecordData data = dataList[sIdx];
			
			// Poses are recorded per target, in local space.
			for(int j=0; j<data.positions.Count; j++)
			{
				data.trans[j].localPosition = data.positions[j];
				data.trans[j].localRotation = data.rotations[j];
			}
		
			yield return new WaitForFixedUpdate();
		}
			
		foreach(Rigidbody b in dataList[0].bodies) {
			b.isKinematic = false;
		}
	}
	
	public void ButtonPlay() {
		// This also stops Record, so nothing is recorded during or after this playback until
		// ButtonStartRecord is called again.
		StopAllCoroutines();
		StartCoroutine(PlayRecord());
	}
	
	// Use this for initialization
	void Start()
	{
		camOrigPos = camObj.transform.position;
		// The orientation restored after a replay is this fixed Euler angle, not one read from the
		// camera.
		camOrigEul = new Vector3(50.52f, 0.0f, 0.0f);
		
		ButtonStartRecord();
	}
	
	/// <summary>
	/// DoReplay reads this to choose between cameraPositions1 and cameraPositions2.
	/// </summary>
	public void GoalReached(PlayerTeam.eTeam p_team) {
		teamWinner = p_team;
	}
}
