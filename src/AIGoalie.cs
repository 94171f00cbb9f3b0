using UnityEngine;

/// <summary>
/// Drives a goalie (on the goalie prefab, both teams): keeps on its slot line between the puck and its goal,
/// knocks down an opposing skater carrying the puck close to it, and passes out a puck it picks up.
/// </summary>
public class AIGoalie : AIPlayer
{
	const float SLOT_Z         = 36f;
	const float HALF_MOUTH     = 2.5f;
	const float CHECK_DISTANCE = 3.3f;
	const float FOLLOW_SPEED   = 4f;

	protected override void Act(Player p_owner)
	{
		if(p_owner == player)
		{
			player.playerActions.Pass(true);
			return;
		}

		if(p_owner != null && p_owner.playerTeam.team != player.playerTeam.team && p_owner.playerStats.type != PlayerStats.eType.GOALIE &&
		   Vector3.Distance(p_owner.body.position, player.body.position) < CHECK_DISTANCE)
		{
			player.playerActions.GoalieBodyCheck(p_owner);
		}

		// player.goal is the goal this team attacks; its own goal is the mirror one.
		Vector3 goal = player.goal.transform.position;
		float x = Mathf.Clamp(PuckAI.instance.body.position.x, goal.x - HALF_MOUTH, goal.x + HALF_MOUTH);
		Vector3 spot = new Vector3(x, 0, -Mathf.Sign(goal.z) * SLOT_Z);
		Skate((spot - player.body.position) * FOLLOW_SPEED);
	}
}
