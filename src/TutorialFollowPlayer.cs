/*
 * Moves the camera rig each physics step toward the puck, or toward the player holding it.
 * FixedUpdate picks the target and offsets its z by offSetZ, negated when isOppositeDay is set. It
 * clamps x to 12 through 28 and eases toward that point. AdjustOffset then recomputes offSetZ from
 * where the target sits along the rink's z range, for use on the next step.
 */
using UnityEngine;

public class TutorialFollowPlayer : MonoBehaviour {

	/// <summary>
	/// z range that the offset interpolation spans; a target outside it uses the end values.
	/// </summary>
	private const float MAX_POS_Z = 42.93485f;
	private const float MIN_POS_Z = -42.93489f;
	private const float MAX_OFFSET_Z = -15.97f;
	private const float MIN_OFFSET_Z = -8.65f;
	private const float ROTATE_SPEED = 5;
	
	

	private const float HORIZONTAL_DISTANCE_TO_EDGE_TO_MOVE_CAM = 3;
	private const float MIN_POS_X = 12;
	private const float MAX_POS_X = 28;
	private const float CAM_FOLLOW_SPEED = 5.5f;
	
	public float offSetZ;
	public Transform target;
	
	
	private bool isOppositeDay;

	private void Start()
	{
		//For knwoing the day
		if (MainManager.gameMode == MainManager.eGameMode.MULTIPLAYER && Steamworks.SteamUser.GetSteamID() != LobbyManager.instance.lobbyOwner)
		{
			isOppositeDay = true;
		}
		

		// Fixes the main camera's pitch at 45 degrees once at start.
		Camera.main.transform.eulerAngles = new Vector3(45,0,0);
	}

	private Vector3 AdjustX(Vector3 p_dest)
	{
		if (p_dest.x < MIN_POS_X)
		{
			p_dest.x = MIN_POS_X;
		}
		else if (p_dest.x > MAX_POS_X)
		{
			p_dest.x = MAX_POS_X;
		}

		return p_dest;
	}

	/// <summary>
	/// Maps target z linearly to an offset: z of -42.93 (percent 0) gives -8.65, 42.93 (percent 1)
	/// gives -15.97, and 0 gives about -12.31.
	/// </summary>
	private void AdjustOffset()
	{
		float tempZpos = target.position.z;

		tempZpos += -MIN_POS_Z;

		if (tempZpos == 0)
		{
			tempZpos = 0.001f;
		}
		
		float percent = tempZpos / (MAX_POS_Z - MIN_POS_Z);
		if (percent > 1)
				{
					percent = 1;
		}
		else if (percent < 0)
		{
			percent = 0;
		}

		float maxOffsetZ = MAX_OFFSET_Z;
		float minOffsetZ = MIN_OFFSET_Z;
		offSetZ = (maxOffsetZ - minOffsetZ) * percent + minOffsetZ;
	}

	private void FixedUpdate ()
	{
		if (TutorialPuckAI.instance.owner != null)
		{
			target = TutorialPuckAI.instance.owner.body.transform;
		}
		else
		{
			target = TutorialPuckAI.instance.body.transform;
		}
		
		Vector3 newPos = new Vector3(target.position.x, transform.position.y, target.position.z + (isOppositeDay ? -offSetZ : offSetZ));

		newPos = AdjustX(newPos);

		
		transform.position = Vector3.Lerp(transform.position, newPos, Time.deltaTime * CAM_FOLLOW_SPEED);
		// Because this runs after the move, each step uses the offset computed on the step before.
		AdjustOffset();
	}
}
