/*
 * Swaps a hand driven by TutorialHandAI for a punching fight hand during the FIGHT state. When
 * this hand's owner is a fighter, ChangeStateListener starts WaitUntilFightersAreReady. That
 * coroutine waits for both fighters to nearly stop, then hides the AI hand and starts
 * MaintainPosition. On PLAY the wait stops and the AI hand returns. MaintainPosition eases the
 * fight hand back between punches, Punch pushes it forward once it is back, and OnCollisionEnter
 * allows one hit per punch on an enemy fighter, with effects and a head bob from PopHead.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TutorialFightHands : MonoBehaviour
{
	/// <summary>
	/// Range for the random force chosen on each Punch call.
	/// </summary>
	private const float PUNCH_FORCE_MAX = 0.0005f;
	private const float PUNCH_FORCE_MIN = 0.0004f;

	/// <summary>
	/// Countdown after a punch before the hand eases back; with a 0.02 s step a single step drives
	/// it below zero, so the return starts on the next step.
	/// </summary>
	private const float PUNCH_TIME = 0.005f;
	private const float HAND_BACK_SPEED = 10.5f;

	public TutorialHandAI handAI;
	public Transform fightTarget;
	
	private Transform origTarget;
	public Rigidbody body;

	/// <summary>
	/// isReadyToPunch is set once the hand is back at its target, isPunching lasts while a punch
	/// runs, and canHit allows one hit per punch.
	/// </summary>
	private bool isReadyToPunch;
	private bool isPunching;
	private bool canHit;
	
	
	private void Start()
	{
		origTarget = handAI.target;
		body = GetComponent<Rigidbody>();
		transform.GetChild(0).gameObject.SetActive(false);

		canHit = false;
	}

	/// <summary>
	/// Runs every fixed step until ShowHandAndHideFightHand stops it by name.
	/// </summary>
	private IEnumerator MaintainPosition()
	{
		float timer = 0;
		while (true)
		{
			yield return new WaitForFixedUpdate();
			if (isPunching)
			{
				if (timer == 0)
				{
					timer = PUNCH_TIME;
				}

				timer -= Time.deltaTime;
				if (timer < 0)
				{
					timer = 0;
					isPunching = false;
				}
				
				continue;
			}
			// Moves 10.5 times deltaTime of the remaining distance per step while facing the
			// opponent; within 0.1 units it snaps to the target and allows the next punch.
			transform.position = Vector3.Lerp(transform.position, handAI.target.position, Time.deltaTime * HAND_BACK_SPEED);
			transform.LookAt(fightTarget);

			if (Vector3.Distance(transform.position,handAI.target.position) < 0.1f)
			{
				transform.position = handAI.target.position;
				isReadyToPunch = true;
			}
		}
	}

	/// <summary>
	/// Both fighters must be below a sqrMagnitude of 3, a speed of about 1.73, in the same fixed
	/// step before the fight hand appears.
	/// </summary>
	private IEnumerator WaitUntilFightersAreReady()
	{
		while (true)
		{
			yield return new  WaitForFixedUpdate();
			bool canExit = true;
			if (GameManager.instance.fighter1.body.velocity.sqrMagnitude > 3f)
			{
				canExit = false;
			}
			else if (GameManager.instance.fighter2.body.velocity.sqrMagnitude > 3f)
			{
				canExit = false;
			}
			
			if (canExit)
			{
				break;
			}
		}

		HideHandAndShowFightHand();
	}

	private void HideHandAndShowFightHand()
	{
		// Turns off the AI hand's collider and visible child and turns on this hand's, starting at
		// the AI hand's position so the swap does not jump.
		handAI.GetComponent<Collider>().enabled = false;
		handAI.transform.GetChild(0).gameObject.SetActive(false);
		
		GetComponent<Collider>().enabled = true;
		transform.GetChild(0).gameObject.SetActive(true);
		
		transform.position = handAI.transform.position;
		
		// Started by name so that ShowHandAndHideFightHand can stop it by the same name.
		StartCoroutine("MaintainPosition");

		isReadyToPunch = true;
	}
	
	private void ShowHandAndHideFightHand()
	{
		StopCoroutine("MaintainPosition");
		
		handAI.GetComponent<Collider>().enabled = true;
		handAI.transform.GetChild(0).gameObject.SetActive(true);
		
		// Places the AI hand where the fight hand ended.
		handAI.transform.position = transform.position;

		GetComponent<Collider>().enabled = false;
		transform.GetChild(0).gameObject.SetActive(false);
	}

	

	private void ChangeStateListener(GameManager.eState p_newState)
	{
		if (p_newState == GameManager.eState.FIGHT)
		{
            // Only the hands of the two current fighters react to FIGHT.
            if (GameManager.instance.fighter1 != handAI.owner && GameManager.instance.fighter2 != handAI.owner)
            {
                return;
            }
			
			StartCoroutine("WaitUntilFightersAreReady");
			
			// MaintainPosition follows handAI.target, so this also becomes the point the fight
			// hand returns to.
			handAI.target = fightTarget;
		}
		else if(p_newState == GameManager.eState.PLAY)
		{
			StopCoroutine("WaitUntilFightersAreReady");
			ShowHandAndHideFightHand();

			handAI.target = origTarget;
		}
	}

	/// <summary>
	/// Ignored until the hand is back and while a punch runs; the force points along the forward
	/// axis of the owner's rotateForwardBody target.
	/// </summary>
	public void Punch()
	{
		if (!isReadyToPunch)
		{
			return;
		}

		if (isPunching)
		{
			return;
		}
		SfxManager.instance.PlaySound(SfxManager.eSound.PUNCH_WOOSH, transform.position);
		isPunching = true;
		isReadyToPunch = false;
		
		body.AddForce(handAI.owner.rotateForwardBody.target.forward * Random.Range(PUNCH_FORCE_MIN,PUNCH_FORCE_MAX));
		canHit = true;
	}
	
	private TutorialPlayer enemeyPlayer;

	/// <summary>
	/// Raises the hit player's head toward a random local height of 1 to 2 over ten fixed steps,
	/// then eases it toward zero over ten more. Each step covers 10 times deltaTime of the
	/// remaining distance, so neither point is fully reached.
	/// </summary>
	private IEnumerator PopHead()
	{
		Vector3 dest = new Vector3(0, Random.Range(1f, 2f), 0);
		
		for (int i = 0; i < 10; i++)
		{
			yield return new WaitForFixedUpdate();
			
			enemeyPlayer.head.transform.localPosition = Vector3.Lerp(enemeyPlayer.head.transform.localPosition,dest,Time.deltaTime*10);
		}

		dest = Vector3.zero;
		for (int i = 0; i < 10; i++)
		{
			yield return new WaitForFixedUpdate();
			
			enemeyPlayer.head.transform.localPosition = Vector3.Lerp(enemeyPlayer.head.transform.localPosition,dest,Time.deltaTime*10);
		}
	}

	/// <summary>
	/// Counts a hit only in FIGHT, after a punch, on an object named controller whose
	/// TutorialPlayer is on the other team and is one of the two fighters; canHit is then cleared,
	/// so each punch hits at most once.
	/// </summary>
	private void OnCollisionEnter(Collision collision)
	{
		if (GameManager.instance.state != GameManager.eState.FIGHT)
		{
			return;
		}
		
		if (!canHit)
		{
			return;
		}

		if (collision.gameObject.name != "controller")
		{
			return;
		}

        TutorialPlayer hitPlayer = collision.gameObject.GetComponentInParent<TutorialPlayer>();
        if (hitPlayer != null)
        {
            if (hitPlayer.playerTeam.team == handAI.owner.playerTeam.team)
            {
                return;
            }
        }
		
		if (hitPlayer == GameManager.instance.fighter2)
		{
			SfxManager.instance.PlaySound(SfxManager.eSound.PUNCH, transform.position);
			Instantiate(GameManager.instance.hitEffect, transform.position, transform.rotation);

			enemeyPlayer = hitPlayer;
			// Stopping first ends any bob still running, which would otherwise move the newly
			// stored player's head as well.
			StopCoroutine("PopHead");
			StartCoroutine("PopHead");

			canHit = false;
		}
		else if(hitPlayer == GameManager.instance.fighter1)
		{
            SfxManager.instance.PlaySound(SfxManager.eSound.PUNCH, transform.position);

            Instantiate(GameManager.instance.hitEffect, transform.position, transform.rotation);

			enemeyPlayer = hitPlayer;
			StopCoroutine("PopHead");
			StartCoroutine("PopHead");

			canHit = false;
		}
	}

}
