/*
 * Takes the puck for its player in two ways: when the puck enters its trigger, and by pulling a
 * free puck that stays close for over a second. The loop runs only while this object is active, so
 * turning the object off, as PlayerActions does after passes, shots and knockdowns, stops both.
 */
using UnityEngine;
using System.Collections;

public class PlayerPuckGrabber : MonoBehaviour
{
	const float SUCKIN_IN_TIMER       = 1f;
	const float DISTANCE_SUCK_IN_PUCK = 2f;
    const float SUCK_FORCE            = 1f;
    const float PUCK_BACK_PUCK_FORCE  = 10f;

	public Player player      = null;
	public Transform transHolder = null;

	/// <summary>
	/// Each physics step, a free puck within 2 units of transHolder adds to a timer. Once that
	/// passes 1 s, the puck is set onto the holder every step, about 50 steps at a 0.02 s fixed
	/// step.
	/// </summary>
	IEnumerator SuckInPuck()
    {
		float timer = 0;

		while(true)
		{
			yield return new WaitForFixedUpdate();

			if(GameManager.instance.state != GameManager.eState.PLAY &&
               GameManager.instance.state != GameManager.eState.INTRO)
			{
				// Outside PLAY and INTRO, and while the player can't interact, the timer is left
				// as is rather than reset.
				continue;
			}

			if(!player.canInteract)
			{
				continue;
			}

			if(PuckAI.instance.owner == null)
			{
				if(Vector3.Distance(transHolder.position, PuckAI.instance.body.position) < DISTANCE_SUCK_IN_PUCK)
				{
					timer += Time.deltaTime;

					if(timer > SUCKIN_IN_TIMER)
					{
						PuckAI.instance.body.position = transHolder.position;
					}
				}
				else
				{
					timer = 0;
				}
			}
			else
			{
				timer = 0;
			}
		}
	}

	/// <summary>
	/// Each enable starts a new loop with its timer at 0, and OnDisable stops it.
	/// </summary>
	void OnEnable()
	{
		StartCoroutine(SuckInPuck());
	}

	void OnDisable()
	{
		StopAllCoroutines();
	}

	/// <summary>
	/// True when no dot check is asked for, or when dot is zero or negative.
	/// </summary>
	bool Condition(bool doWeCheckForDot, float dot)
    {
        return !doWeCheckForDot || dot <= 0;
    }
    
    void OnTriggerEnter(Collider other)
    {
		if(GameManager.instance.state != GameManager.eState.PLAY &&
		   GameManager.instance.state != GameManager.eState.INTRO)
		{
			return;
		}

        // Only a free puck is taken. A puck someone holds passes through.
        if(other.gameObject.layer == Layers.PUCK &&
           PuckAI.instance.owner == null)
        {
            // A puck still flagged as shot is never taken by a goalie's grabber here. A skater
            // takes it unless the shot came from the other team.
            if(PuckAI.instance.isShooting)
            {
				if(player.playerStats.type != PlayerStats.eType.GOALIE)
				{
					if(PuckAI.instance.prevOwner != null)
					{
						if(player.playerTeam.team != PuckAI.instance.prevOwner.playerTeam.team)
						{
                            // An opponent's shot faster than 10 units/s (squared speed over 100)
                            // knocks this skater down through the shooter's actions. The puck
                            // bounces straight away from them at speed 10 and stops counting as a
                            // shot.
                            if(PuckAI.instance.body.velocity.sqrMagnitude > 100f)
                            {
                                SfxManager.instance.PlaySound(SfxManager.eSound.HIT_METAL, PuckAI.instance.body.position);
                                PuckAI.instance.prevOwner.playerActions.ShootKnockOutPlayer(player);
                                PuckAI.instance.body.velocity = (PuckAI.instance.body.position - player.body.position).normalized * PUCK_BACK_PUCK_FORCE;
                                PuckAI.instance.isShooting = false;
                                PuckAI.instance.shootEffectObj.SetActive(false);
                                PuckAI.instance.chargeEffectObj.SetActive(false);
                            }
                            else
                            {
                                SfxManager.instance.PlaySound(SfxManager.eSound.GET_PUCK, PuckAI.instance.body.position);
                                GameStats.instance.ReceivePlayer(player);
                                PuckAI.instance.Hold(player);
                            }
						}
						else
						{
							SfxManager.instance.PlaySound(SfxManager.eSound.GET_PUCK, PuckAI.instance.body.position);
							GameStats.instance.ReceivePlayer(player);
							PuckAI.instance.Hold(player);
						}
					}
					else
					{
						SfxManager.instance.PlaySound(SfxManager.eSound.GET_PUCK, PuckAI.instance.body.position);
						GameStats.instance.ReceivePlayer(player);
						PuckAI.instance.Hold(player);
					}
				}
            }
            else
            {
                SfxManager.instance.PlaySound(SfxManager.eSound.GET_PUCK, PuckAI.instance.body.position);
                GameStats.instance.ReceivePlayer(player);
                PuckAI.instance.Hold(player);
			}
        }
    }
}
