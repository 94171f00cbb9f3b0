/*
 * Pulls a loose puck onto this player's holder and decides what happens when the puck touches the
 * player. A coroutine runs on every fixed step while the component is enabled. When the puck has
 * no owner and stays within 2 units of transHolder for more than one second, the coroutine snaps
 * the puck to the holder. OnTriggerEnter handles puck contacts while the puck is loose. A fast
 * shot last held by the other team knocks this player out and bounces the puck away. In every
 * other case the player takes the puck through TutorialPuckAI.Hold.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TutorialPlayerPuckGrabber : MonoBehaviour {
	private const float SUCKIN_IN_TIMER = 1f;
	private const float DISTANCE_SUCK_IN_PUCK = 2f;
	private const float SUCK_FORCE = 1f;
	private const float PUCK_BACK_PUCK_FORCE = 10f;

	public TutorialPlayer player;
	public Transform transHolder;

	IEnumerator SuckInPuck () {
		float timer = 0;
		while ( true ) {
			yield return new WaitForFixedUpdate();
			// The timer is not reset here, so time built up before interaction was blocked still
			// counts once it resumes.
			if ( !player.canInteract ) {
				continue;
			}
			if ( TutorialPuckAI.instance.owner == null ) {
				if ( Vector3.Distance( transHolder.position, TutorialPuckAI.instance.body.position ) < DISTANCE_SUCK_IN_PUCK ) {
					timer += Time.deltaTime;
					// Once past one second, the puck is moved onto the holder on every fixed step
					// until it gains an owner or leaves the 2-unit range.
					if ( timer > SUCKIN_IN_TIMER ) {
						TutorialPuckAI.instance.body.position = transHolder.position;
					}
				} else {
					timer = 0;
				}
			} else {
				timer = 0;
			}
		}
	}

	void OnEnable () {
		StartCoroutine( SuckInPuck() );
	}
	void OnDisable () {
		// Stops the suck-in loop so a disabled grabber cannot pull the puck; OnEnable starts a
		// fresh loop with the timer at zero.
		StopAllCoroutines();
	}

	private bool Condition ( bool doWeCheckForDot, float dot ) {
		return !doWeCheckForDot || dot <= 0;
	}

	void OnTriggerEnter ( Collider other ) {

		// Only objects on the puck layer are handled.
		if ( other.gameObject.layer == Layers.PUCK ) {

			// A puck that already has an owner is ignored, so it cannot be stolen by touching it.
			if ( TutorialPuckAI.instance.owner == null ) {
				if ( TutorialPuckAI.instance.isShooting ) {
					if ( player.playerStats.type == PlayerStats.eType.GOALIE ) {
						
					} else {
						if ( TutorialPuckAI.instance.prevOwner != null ) {
							if ( player.playerTeam.team != TutorialPuckAI.instance.prevOwner.playerTeam.team ) {
								// Compares squared speed against 100 to avoid a square root; for
								// example, a velocity of (8,0,7) gives 113, which counts as faster
								// than 10 units per second.
								if ( TutorialPuckAI.instance.body.velocity.sqrMagnitude > 10*10 ) {
									SfxManager.instance.PlaySound( SfxManager.eSound.HIT_METAL, TutorialPuckAI.instance.body.position );
									TutorialPuckAI.instance.prevOwner.playerActions.ShootKnockOutPlayer( player );
									// Sends the puck from the player's body outward at exactly 10
									// units per second, whatever its incoming speed.
									TutorialPuckAI.instance.body.velocity=( TutorialPuckAI.instance.body.position - player.body.position ).normalized * PUCK_BACK_PUCK_FORCE;
									// Ends the shot and its effects, so the puck is treated as
									// loose on later contacts.
									TutorialPuckAI.instance.isShooting = false;
									TutorialPuckAI.instance.shootEffectObj.SetActive( false );
									TutorialPuckAI.instance.chargeEffectObj.SetActive( false );
								} else {
									SfxManager.instance.PlaySound( SfxManager.eSound.GET_PUCK, TutorialPuckAI.instance.body.position );
									TutorialPuckAI.instance.Hold( player );
								}
							} else {
								SfxManager.instance.PlaySound( SfxManager.eSound.GET_PUCK, TutorialPuckAI.instance.body.position );
								TutorialPuckAI.instance.Hold( player );
							}
						} else {
							SfxManager.instance.PlaySound( SfxManager.eSound.GET_PUCK, TutorialPuckAI.instance.body.position );
							TutorialPuckAI.instance.Hold( player );
						}
					}
				} else {
					SfxManager.instance.PlaySound( SfxManager.eSound.GET_PUCK, TutorialPuckAI.instance.body.position );
					TutorialPuckAI.instance.Hold( player );
				}
			}
		}
	}
}
