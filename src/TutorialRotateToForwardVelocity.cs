/*
 * Eases the target transform each physics step toward the player's horizontal movement heading,
 * skipping while rotation is off, the player cannot interact or it barely moves. LookAtTarget
 * turns it to face a transform and restarts CanRotateAgain, which repeats that LookAt for about
 * half a second. In multiplayer, TEAM_2 players lose this component at Start.
 */
using UnityEngine;
using System.Collections;

public class TutorialRotateToForwardVelocity : MonoBehaviour
{
	const float TURN_SPEED = 6f;
	
	public TutorialPlayer player      = null;
	public Transform target   = null;
	public bool doNotRotate   = false;
	bool stopRotate           = false;

	Transform newTarget = null;

	void Start()
	{
		stopRotate = false;

		if(MainManager.gameMode == MainManager.eGameMode.MULTIPLAYER)
		{
			if(player.playerTeam.team == TutorialPlayerTeam.eTeam.TEAM_2)
			{
				Destroy(this);
			}
		}
	}

	void FixedUpdate()
	{
		if(doNotRotate)
		{
			return;
		}

		if(stopRotate)
		{
			return;
		}

		if(!player.canInteract)
		{
			return;
        }

		Vector3 vel = player.GetVelocity().normalized;

		if(Mathf.Abs(vel.x) < 0.01f &&
		   Mathf.Abs(vel.z) < 0.01f)
		{
			return;
		}

		if(Vector3.Distance(vel, Vector3.zero) < 0.1f)
		{
			return;
		}

		// Yaw measured from +z toward +x: moving along +x gives 90 degrees.
		float angle = Mathf.Atan2(vel.x, vel.z) * Mathf.Rad2Deg;

		target.rotation = Quaternion.Lerp(target.rotation,
											Quaternion.AngleAxis(angle, Vector3.up),
                                            Time.deltaTime * TURN_SPEED);
	}

	IEnumerator CanRotateAgain()
	{
		float timer = 0f;

		while(true)
		{
			yield return new WaitForFixedUpdate();

			target.LookAt(newTarget);

			timer += Time.deltaTime;

			if(timer > 0.5f)
			{
				break;
			}
		}

		stopRotate = false;
	}

	public void LookAtTarget(Transform p_target)
	{
		newTarget = p_target;

		target.LookAt(newTarget);

		StopCoroutine("CanRotateAgain");
		StartCoroutine("CanRotateAgain");
	}
}
