/*
 * Runs a skater's actions: passing, shooting with an aim marker, body checks and knockdowns. Each
 * action pushes the shared puck through PuckAI and sets the receiving player's state. A knockdown
 * starts up to three coroutines on this component at once, each with its own timer. One turns off
 * the victim's puck grabber, one blocks the victim's input and shows a HUD panel, and one tips the
 * victim's model over and back. Pass, Shoot and BodyCheck read the puck owner, team lists and
 * controller assignments from managers, so calls only make sense while those singletons exist.
 */
using XInputDotNetPure;
using System.Collections;
using UnityEngine;

public class PlayerActions : MonoBehaviour
{
	/// <summary>
	/// The forces are impulse magnitudes that get multiplied by the attacker's power stat. The
	/// times are in seconds, and the body check reach is in world units between rigidbody
	/// positions.
	/// </summary>
	const float BODY_CHECK_MIN_FORCE          = 10f;
    const float BODY_CHECK_MAX_FORCE          = 20f;
    const float PUSH_FACE_TOWARDS_FORCE       = 2.75f;
    const float PASS_DISABLE_TIME             = 1f;
    const float BODY_CHECK_DISABLE_TIME       = 3f;
    const float CAN_BODY_CHECK_DISTANCE       = 3.3f;

	/// <summary>
	/// The player this component acts for: the passer, the shooter or the attacker in every public
	/// method.
	/// </summary>
	public Player player = null;
	
	/// <summary>
	/// Tips the body over on its X axis, to 90 or 270 degrees at random, holds it there, then lifts
	/// it back. Each phase eases over 30 physics steps and stops early once the game leaves PLAY or
	/// INTRO. It always ends upright with the heading from before the fall, also when the body is
	/// still down from an earlier fall.
	/// </summary>
	IEnumerator FallDownBody(Transform p_trans)
	{
		// Each physics step lerps 10 × Time.deltaTime of the remaining gap. With a 0.02 s fixed
		// step that is 20%, so after 30 steps 0.8^30 ≈ 0.1% of the turn is left.
		float speed = 10f;
		
		Quaternion origRot = Quaternion.Euler(0, p_trans.eulerAngles.y, 0);

		float angle = 0;

		// Range(0, 2) on ints returns 0 or 1, so each side is equally likely.
		if(UnityEngine.Random.Range(0, 2) == 0)
		{
			angle = 90;
		}
		else
		{
			angle = 270;
		}

		SfxManager.instance.PlaySound(SfxManager.eSound.KNOCK_DOWN, player.body.position);

		// Only the X angle changes; the current yaw and roll are kept as the goal.
		Vector3 dest = new Vector3(angle, p_trans.eulerAngles.y, p_trans.eulerAngles.z);

		for(int i = 0; i < 30; i++)
		{
			yield return new WaitForFixedUpdate();
			p_trans.rotation = Quaternion.Lerp(p_trans.rotation, 
												Quaternion.Euler(dest), 
												Time.deltaTime * speed);

			if(GameManager.instance.state != GameManager.eState.PLAY &&
			   GameManager.instance.state != GameManager.eState.INTRO)
			{
				break;
			}
		}
			
		// The body stays down for this wait even after the first loop broke early.
		yield return new WaitForSeconds(2.6999998f);
		// The upright goal uses the yaw and roll as they read after tipping, and the final line
		// below replaces the result anyway.
		dest = new Vector3(0, p_trans.eulerAngles.y, p_trans.eulerAngles.z);

		for(int i = 0; i < 30; i++)
		{
			yield return new WaitForFixedUpdate();
			p_trans.rotation = Quaternion.Lerp(p_trans.rotation, 
                                        Quaternion.Euler(dest), 
                                        Time.deltaTime * speed);

			if(GameManager.instance.state != GameManager.eState.PLAY &&
			   GameManager.instance.state != GameManager.eState.INTRO)
			{
				break;
			}
		}

		// Snaps back upright, in case the easing or an early break left it short.
		p_trans.rotation = origRot;
	}

	/// <summary>
	/// Turning the grabber object off runs PlayerPuckGrabber.OnDisable, which stops its pull-in
	/// loop; turning it back on starts a fresh loop with a zeroed timer. Overlapping calls don't
	/// add up: the first one to finish turns the grabber back on.
	/// </summary>
	IEnumerator DisableHoldingPuckForSeconds(Player p_player, float p_time)
	{
		p_player.grabber.gameObject.SetActive(false);
		
        yield return new WaitForSeconds(p_time);
		
		p_player.grabber.gameObject.SetActive(true);
	}

	/// <summary>
	/// Spawns the knockdown effect at the body and blocks all interaction for p_time seconds. A HUD
	/// failure panel shows only if the victim is the player its own controls drive at that moment.
	/// </summary>
	IEnumerator DisablePlayerControls(Player p_player, float p_time)
	{
		GameObject go = Instantiate(GameManager.instance.knockdownEffect);
        go.transform.position = p_player.body.position;

		bool isShowingSystemFail = false;

		// In modes other than MULTIPLAYER the panel is chosen by team: TEAM_1 uses P1 and every
		// other team uses P2. MULTIPLAYER has a single shared panel.
		if(p_player.controls.currentPlayer == p_player)
		{
			if(MainManager.gameMode != MainManager.eGameMode.MULTIPLAYER)
			{
				if(p_player.playerTeam.team == PlayerTeam.eTeam.TEAM_1)
				{
					GameHudManager.instance.systemFailP1.SetActive(true);
				}
				else
				{
					GameHudManager.instance.systemFailP2.SetActive(true);
				}
			}
			else
			{
				GameHudManager.instance.systemFailP.SetActive(true);
			}
			// The flag ensures only a panel this call showed gets hidden, even if control moves to
			// another player during the wait.
			isShowingSystemFail = true;
		}

		// Many checks read canInteract: Pass skips such teammates, the grabber stops pulling the
		// puck and rotation toward velocity halts.
		p_player.canInteract = false;
        yield return new WaitForSeconds(p_time);
		p_player.canInteract = true;

		if(isShowingSystemFail)
		{
			if(MainManager.gameMode != MainManager.eGameMode.MULTIPLAYER)
			{
				if(p_player.playerTeam.team == PlayerTeam.eTeam.TEAM_1)
				{
					GameHudManager.instance.systemFailP1.SetActive(false);
				}
				else
				{
					GameHudManager.instance.systemFailP2.SetActive(false);
				}
			}
			else
			{
				GameHudManager.instance.systemFailP.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Picks a teammate and hands both the puck and control to them. p_isNearPuck picks the
	/// eligible teammate nearest the puck, otherwise the farthest. With no eligible teammate
	/// nothing moves, but the puck effects are still turned off.
	/// </summary>
	public void Pass(bool p_isNearPuck)
	{
		PuckAI.instance.chargeEffectObj.SetActive(false);
		PuckAI.instance.shootEffectObj.SetActive(false);

		Vector3 puckPos = PuckAI.instance.body.position;
		Player receiver = null;

		// A teammate qualifies only if they can interact, aren't currently driven by their
		// controls, aren't a goalie and aren't the passer.
		foreach(Player p in player.playerTeam.teamList)
		{
			if(!p.canInteract)
			{
				continue;
			}

			if(p.controls.currentPlayer == p)
			{
				continue;
			}

			if(p.playerStats.type == PlayerStats.eType.GOALIE)
			{
				continue;
			}

			if(p == player)
			{
				continue;
			}

			// Comparisons are strict, so ties keep the earlier list entry. Example: with teammates
			// at 4 and 9 units from the puck, a near pass picks 4 and a far pass picks 9.
			if(receiver == null)
			{
				receiver = p;
			}
			else
			{
				if(p_isNearPuck)
				{
					if(Vector3.Distance(p.body.position, puckPos) < Vector3.Distance(receiver.body.position, puckPos))
					{
						receiver = p;
					}
				}
				else
				{
					if(Vector3.Distance(p.body.position, puckPos) > Vector3.Distance(receiver.body.position, puckPos))
					{
						receiver = p;
					}
				}
			}
		}		

		if(receiver != null)
		{
			// A skater's grabber goes off for 1 s so the passer can't take the puck right back as
			// it leaves.
			if(player.playerStats.type != PlayerStats.eType.GOALIE)
			{
				StartCoroutine(DisableHoldingPuckForSeconds(player, PASS_DISABLE_TIME));
			}

			// Only a passer who holds the puck releases it, plays sounds and counts a pass in the
			// stats.
			if(player.isHoldingPuck)
			{
				SfxManager.instance.PlaySound(SfxManager.eSound.STICK_WOOSH, PuckAI.instance.body.position);
				if(UnityEngine.Random.Range(0, 2) == 0)
				{
					SfxManager.instance.PlaySound(SfxManager.eSound.PUCK_SLAP, PuckAI.instance.body.position);
				}
				else
				{
					SfxManager.instance.PlaySound(SfxManager.eSound.PUCK_SLAP2, PuckAI.instance.body.position);
				}

				PuckAI.instance.Release();
				PuckAI.instance.PushToPlayer(receiver);	
				player.rotateForwardBody.LookAtTarget(PuckAI.instance.transform);
				player.leftHand.SwooshStick();
				player.rightHand.SwooshStick();

				GameStats.instance.Pass(player, receiver);
			}
			else
			{
				// A goalie not holding the puck still sends it to the receiver, without a Release
				// call.
				if(player.playerStats.type == PlayerStats.eType.GOALIE)
				{
					PuckAI.instance.PushToPlayer(receiver);
				}
			}

			// Control moves to the receiver whenever one was found, even if no puck was sent.
			player.controls.currentPlayer = receiver;
		}
	}

	/// <summary>
	/// Knocks down p_pushPlayer for 3 s with a fixed maximum impulse, with no reach, team or
	/// difficulty checks. The puck is freed only if that player owns it.
	/// </summary>
	public void GoalieBodyCheck(Player p_pushPlayer)
	{
		StartCoroutine(DisableHoldingPuckForSeconds(p_pushPlayer, BODY_CHECK_DISABLE_TIME));
		StartCoroutine(DisablePlayerControls(p_pushPlayer, BODY_CHECK_DISABLE_TIME));
		StartCoroutine(FallDownBody(p_pushPlayer.rotateForwardBody.target));
		
		SfxManager.instance.PlaySound(SfxManager.eSound.PUNCH, player.body.position);

		float MULTIPLY_POWER = BODY_CHECK_MAX_FORCE;
		
		// The impulse points away from the attacker with size 20 × power. A goalie at base power
		// 0.2 gives 4, before any difficulty scaling from PlayerStats.
		p_pushPlayer.body.AddForce((p_pushPlayer.body.position - player.body.position).normalized * MULTIPLY_POWER * player.playerStats.power, ForceMode.Impulse);

		if(PuckAI.instance.owner != null)
		{
			if(PuckAI.instance.owner == p_pushPlayer)
			{
				// Whichever team the owner is on, every gamepad in use rumbles; only the order of
				// the calls differs.
				if(PuckAI.instance.owner.playerTeam.team == PlayerTeam.eTeam.TEAM_1)
				{
					if(CustomControlsManager.instance.deviceP1 == CustomControlsManager.eDevice.GAMEPAD)
					{
						ControllerDetector.instance.VibrateController(PlayerIndex.One, 0.5f, 0.5f);
					}

					if(CustomControlsManager.instance.deviceP2 == CustomControlsManager.eDevice.GAMEPAD)
					{
						ControllerDetector.instance.VibrateController(PlayerIndex.Two, 0.5f, 0.5f);
					}
				}
				else if(PuckAI.instance.owner.playerTeam.team == PlayerTeam.eTeam.TEAM_2)
				{
					if(CustomControlsManager.instance.deviceP2 == CustomControlsManager.eDevice.GAMEPAD)
					{
						ControllerDetector.instance.VibrateController(PlayerIndex.Two, 0.5f, 0.5f);
					}

					if(CustomControlsManager.instance.deviceP1 == CustomControlsManager.eDevice.GAMEPAD)
					{
						ControllerDetector.instance.VibrateController(PlayerIndex.One, 0.5f, 0.5f);
					}
				}

				PuckAI.instance.Release();
			}
		}
	}

	/// <summary>
	/// Same knockdown as the goalie check, but with no sound, no rumble and no puck release.
	/// </summary>
	public void KnockOutPlayer(Player p_otherPlayer)
	{
		StartCoroutine(DisableHoldingPuckForSeconds(p_otherPlayer, BODY_CHECK_DISABLE_TIME));
		StartCoroutine(DisablePlayerControls(p_otherPlayer, BODY_CHECK_DISABLE_TIME));
		StartCoroutine(FallDownBody(p_otherPlayer.rotateForwardBody.target));
		
		p_otherPlayer.body.AddForce((p_otherPlayer.body.position - player.body.position).normalized * BODY_CHECK_MAX_FORCE * player.playerStats.power, ForceMode.Impulse);
	}

    /// <summary>
    /// Knockdown caused by a fast shot puck, called from PlayerPuckGrabber on the shooter's
    /// actions. The force is doubled: 20 × power × 2, so 40 for a center at base power.
    /// </summary>
    public void ShootKnockOutPlayer(Player p_otherPlayer)
	{
		StartCoroutine(DisableHoldingPuckForSeconds(p_otherPlayer, BODY_CHECK_DISABLE_TIME));
		StartCoroutine(DisablePlayerControls(p_otherPlayer, BODY_CHECK_DISABLE_TIME));
		StartCoroutine(FallDownBody(p_otherPlayer.rotateForwardBody.target));

		p_otherPlayer.body.AddForce((p_otherPlayer.body.position - player.body.position).normalized * BODY_CHECK_MAX_FORCE * player.playerStats.power * 2f, ForceMode.Impulse);
    }

	/// <summary>
	/// Body-checks the current puck owner if it is an opponent skater within reach. A check either
	/// starts a fight or knocks the owner down, and both outcomes free the puck.
	/// </summary>
	public void BodyCheck()
	{
        Player pOtherPlayer = PuckAI.instance.owner;

		// On EASY, auto-controlled players never check, and neither do players that neither
		// controller is currently driving.
		if(player.controls.isAutoControlled)
		{
			if(AIDifficulty.difficulty == AIDifficulty.eDifficulty.EASY)
			{
				return;
			}
		}

		if(player != GameManager.instance.controller1.currentPlayer &&
		   player != GameManager.instance.controller2.currentPlayer)
		{
			if(AIDifficulty.difficulty == AIDifficulty.eDifficulty.EASY)
			{
				return;
			}
		}

        if(pOtherPlayer == null)
        {
            return;
        }

        if(pOtherPlayer.playerTeam.team == player.playerTeam.team)
        {
            return;
        }

		if(pOtherPlayer.playerStats.type == PlayerStats.eType.GOALIE)
		{
			return;
		}

        // Reach is strict: at exactly 3.3 units apart no check happens.
        if(Vector3.Distance(pOtherPlayer.body.position, player.body.position) >= CAN_BODY_CHECK_DISTANCE)
        {
            return;
		}
		
		SfxManager.instance.PlaySound(SfxManager.eSound.PUNCH, player.body.position);

		// Both disable coroutines start before the fight branch, so even a fight target loses puck
		// and input for 3 s.
		StartCoroutine(DisableHoldingPuckForSeconds(pOtherPlayer, BODY_CHECK_DISABLE_TIME));
		StartCoroutine(DisablePlayerControls(pOtherPlayer, BODY_CHECK_DISABLE_TIME));
		
		// The force grows with the square of the attacker's speed and is clamped to 10–20.
		// Examples: speed 5 gives 25 × 0.25 = 6.25, raised to 10; speed 8 gives 16; speed 10 gives
		// 25, cut to 20.
		float MULTIPLY_POWER = player.body.velocity.sqrMagnitude;
		MULTIPLY_POWER *= 0.25f;
		
		if(MULTIPLY_POWER < BODY_CHECK_MIN_FORCE)
		{
			MULTIPLY_POWER = BODY_CHECK_MIN_FORCE;
		}
		else if(MULTIPLY_POWER > BODY_CHECK_MAX_FORCE)
		{
			MULTIPLY_POWER = BODY_CHECK_MAX_FORCE;
		}

        // A target that was aiming loses its aim marker and its shot.
        if(pOtherPlayer.canShoot)
        {
            pOtherPlayer.playerActions.StopAim();
            pOtherPlayer.canShoot = false;
        }
        
		// Heat counts earlier checks taken. Starting from 0, ten checks outside INTRO bring it to
		// 10, and the next check starts a fight instead of a knockdown. In a fight the target is
		// pushed at full force but does not fall over.
		if(pOtherPlayer.playerStats.currentHeat >= PlayerStats.HEAT_TO_START_FIGHT)
		{
			GameManager.instance.EnterFightMode(pOtherPlayer, player);
			
			player.rotateForwardBody.LookAtTarget(pOtherPlayer.body.transform);
			player.leftHand.PushHands();
			player.rightHand.PushHands();

			pOtherPlayer.body.AddForce((pOtherPlayer.body.position - player.body.position).normalized * BODY_CHECK_MAX_FORCE * player.playerStats.power, ForceMode.Impulse);
		}
		else
		{
			player.rotateForwardBody.LookAtTarget(pOtherPlayer.body.transform);
			player.leftHand.PushHands();
			player.rightHand.PushHands();

			// During INTRO a check neither rumbles pads nor adds heat.
			if(GameManager.instance.state != GameManager.eState.INTRO)
			{
                if(PuckAI.instance.owner.playerTeam.team == PlayerTeam.eTeam.TEAM_1)
                {
                    if(CustomControlsManager.instance.deviceP1 == CustomControlsManager.eDevice.GAMEPAD)
                    {
                        ControllerDetector.instance.VibrateController(PlayerIndex.One, 0.5f, 0.5f);
                    }

                    if(CustomControlsManager.instance.deviceP2 == CustomControlsManager.eDevice.GAMEPAD)
                    {
                        ControllerDetector.instance.VibrateController(PlayerIndex.Two, 0.5f, 0.5f);
                    }
				}
				else if(PuckAI.instance.owner.playerTeam.team == PlayerTeam.eTeam.TEAM_2)
                {
                    if(CustomControlsManager.instance.deviceP2 == CustomControlsManager.eDevice.GAMEPAD)
                    {
                        ControllerDetector.instance.VibrateController(PlayerIndex.Two, 0.5f, 0.5f);
                    }

                    if(CustomControlsManager.instance.deviceP1 == CustomControlsManager.eDevice.GAMEPAD)
                    {
                        ControllerDetector.instance.VibrateController(PlayerIndex.One, 0.5f, 0.5f);
                    }
                }
				
				pOtherPlayer.playerStats.currentHeat++;
			}
			
			pOtherPlayer.body.AddForce((pOtherPlayer.body.position - player.body.position).normalized * MULTIPLY_POWER * player.playerStats.power, ForceMode.Impulse);
			StartCoroutine(FallDownBody(pOtherPlayer.rotateForwardBody.target));
		}

		// Both branches end by freeing the puck from the target.
		PuckAI.instance.Release();
	}

    /// <summary>
    /// Shows the aim marker on the player's goal and returns true only when the player holds the
    /// puck.
    /// </summary>
    public bool StartAim()
    {
        if(!player.isHoldingPuck)
        {
            return false;
        }

		player.goal.ShowAim();
        
        return true;
    }

    public void StopAim()
    {
        player.goal.HideAim();
    }

    public void ChangeAim(GoalShootAreaManager.ePositions p_pos)
    {
        player.goal.ChangeAimLocation(p_pos);
    }

    /// <summary>
    /// Fires the held puck at the goal's current aim point. It does nothing unless the player holds
    /// the puck.
    /// </summary>
    public void Shoot()
    {
        if(!player.isHoldingPuck)
        {
            return;
        }

		SfxManager.instance.PlaySound(SfxManager.eSound.STICK_WOOSH, PuckAI.instance.body.position);
		if(UnityEngine.Random.Range(0, 2) == 0)
		{
			SfxManager.instance.PlaySound(SfxManager.eSound.PUCK_SLAP, PuckAI.instance.body.position);
		}
		else
		{
			SfxManager.instance.PlaySound(SfxManager.eSound.PUCK_SLAP2, PuckAI.instance.body.position);
		}
		// The shooter's own grabber goes off for 1 s so it doesn't catch the puck it just shot.
		StartCoroutine(DisableHoldingPuckForSeconds(player, PASS_DISABLE_TIME));
		
		// The aim marker is hidden before Release. Shoot then reads goal.aim, which is not reset
		// here.
		StopAim();
		PuckAI.instance.Release();
		PuckAI.instance.Shoot(player.goal.aim, player);
        PuckAI.instance.shootEffectObj.SetActive(true);
        player.rotateForwardBody.LookAtTarget(PuckAI.instance.transform);
        player.leftHand.SwooshStick();
        player.rightHand.SwooshStick();

        GameObject go = Instantiate(GameManager.instance.shootEffect);
        go.transform.position = PuckAI.instance.body.position;
        
        GameStats.instance.Shoot(player);

        // A TEAM_1 shooter credits a save to the goalie in the team of controller2's current
        // player, and any other shooter to the one in controller1's. List.Find gives null if that
        // team has no goalie.
        if(player.playerTeam.team == PlayerTeam.eTeam.TEAM_1)
        {
            GameStats.instance.Save(GameManager.instance.controller2.currentPlayer.playerTeam.teamList.Find(x=>x.playerStats.type == PlayerStats.eType.GOALIE));
        }
        else
        {
            GameStats.instance.Save(GameManager.instance.controller1.currentPlayer.playerTeam.teamList.Find(x=>x.playerStats.type == PlayerStats.eType.GOALIE));       
        }
    }
}
