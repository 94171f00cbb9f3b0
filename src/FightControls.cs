/*
 * Drives one team's fighter while the game is in its fight state, either from button input or,
 * when the sibling Controls component says so, by an automatic routine. Each time the game manager
 * announces the fight state, SetupControls picks whichever fighter belongs to this team, stops old
 * coroutines and starts MoveToFighter; automatic fighters also get AutoPunch. MoveToFighter waits
 * for both fighters to settle, backs off and charges once, then sets isReadyToFight and hands over
 * to MoveFighter, which repeats that pattern until the state changes. Update keeps the fighter
 * facing its opponent and, under manual control, reads punch buttons once isReadyToFight is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FightControls : MonoBehaviour
{
	/// <summary>
	/// A back-off phase stops once the fighters are farther apart than this.
	/// </summary>
	private const float FIGHT_BREAK_OUT_DISTANCE = 6.0f;
	/// <summary>
	/// A charge phase stops once the fighters are closer than this.
	/// </summary>
	private const float FIGHT_DIVE_IN_DISTANCE = 3.65f;
	/// <summary>
	/// Scales the charge velocity, which comes from the raw offset to the enemy rather than a unit
	/// vector, so a farther enemy is approached faster.
	/// </summary>
	private const float MOVE_SPEED = 20.0f;
	/// <summary>
	/// Back-off speed, applied to a normalized direction, so it does not depend on distance.
	/// </summary>
	private const float FIGHT_MOVE_SPEED = 3.0f;
	/// <summary>
	/// Read once in Start from the Controls component on the same object.
	/// </summary>
	private bool isAutoControlled;
	public PlayerTeam.eTeam team;
	private Player currentFighter;
	/// <summary>
	/// Gates both manual and automatic punches; cleared at the start of each fight and set only
	/// after the first approach in MoveToFighter ends.
	/// </summary>
	private bool isReadyToFight;
	private void Start()
	{
		isAutoControlled = GetComponent<Controls>().isAutoControlled;
		GameManager.instance.AddListenerToChangeState(ChangeStateListener);
		isReadyToFight = false;
		return;
	}
	void ChangeStateListener(GameManager.eState p_newState)
    {
        if(p_newState == GameManager.eState.FIGHT)
        {
			SetupControls();
        }
		return;
    }
	/// <summary>
	/// Loops while the fight lasts: a 3–5 second pause, a back-off, a 0.1–0.5 second pause, then a
	/// charge; each phase is capped at 1000 physics steps and ends early if the state leaves FIGHT.
	/// </summary>
	IEnumerator MoveFighter()
	{
		Player enemy = null;
		if(currentFighter == GameManager.instance.fighter1)
		{
			enemy = GameManager.instance.fighter2;
		}
		else
		{
			enemy = GameManager.instance.fighter1;
		}
		while(GameManager.instance.state == GameManager.eState.FIGHT)
		{
			yield return new WaitForFixedUpdate();
			yield return new WaitForSeconds(Random.Range(3.0f, 5.0f));
			for (int i = 0; i < 1000; i++)
			{
				yield return new WaitForFixedUpdate();
				// For steps 0 to 100 the fighter heads toward the fixed point (20,0,0); from step
				// 101 it moves straight away from the enemy.
				Vector3 moveDirection = new Vector3(20.0f, 0, 0) - currentFighter.body.position;
				if(i > 100)
				{
					moveDirection = (currentFighter.body.position - enemy.body.position);
				}
				// Position is written directly rather than through velocity, at about 3 units per
				// second along the chosen direction.
				currentFighter.body.position += moveDirection.normalized * Time.deltaTime * FIGHT_MOVE_SPEED;
				if(Vector3.Distance(currentFighter.body.position, enemy.body.position) > FIGHT_BREAK_OUT_DISTANCE)
				{
					break;
				}
				if(GameManager.instance.state != GameManager.eState.FIGHT)
				{
					break;
				}
			}
			yield return new WaitForSeconds(Random.Range(0.1f, 0.5f));
			for (int i = 0; i < 1000; i++)
			{
				yield return new WaitForFixedUpdate();
				Vector3 moveDirection = enemy.body.position - currentFighter.body.position;
				// Velocity is proportional to the offset: an offset of 5 units with a 0.02 s step
				// gives 5 × 0.02 × 20 = 2.
				currentFighter.body.velocity = moveDirection * Time.deltaTime * MOVE_SPEED;
				if(Vector3.Distance(currentFighter.body.position, enemy.body.position) < FIGHT_DIVE_IN_DISTANCE)
				{
					break;
				}
				if(GameManager.instance.state != GameManager.eState.FIGHT)
				{
					break;
				}
			}
		}
		yield break;
    }
	/// <summary>
	/// Runs once per fight: waits until neither fighter's squared speed exceeds 3, runs one
	/// back-off and one charge, then enables punching and starts the repeating pattern.
	/// </summary>
	IEnumerator MoveToFighter()
	{
		while(true)
		{
			yield return new WaitForFixedUpdate();
			bool canExit = true;
			// If fighter1 is still moving, fighter2 is not checked this step; the loop just tries
			// again on the next physics step.
			if(GameManager.instance.fighter1.body.velocity.sqrMagnitude > 3.0f)
			{
				canExit = false;
			}
			else if(GameManager.instance.fighter2.body.velocity.sqrMagnitude > 3.0f)
			{
				canExit = false;
			}
			if(canExit)
			{
				break;
			}
		}
		Player enemy = null;
		if(currentFighter == GameManager.instance.fighter1)
		{
			enemy = GameManager.instance.fighter2;
		}
		else
		{
			enemy = GameManager.instance.fighter1;
		}
		for (int i = 0; i < 1000; i++)
		{
			yield return new WaitForFixedUpdate();
			Vector3 moveDirection = new Vector3(20.0f, 0, 0) - currentFighter.body.position;
			if(i > 100)
			{
				moveDirection = (currentFighter.body.position - enemy.body.position);
			}
			currentFighter.body.position += moveDirection.normalized * Time.deltaTime * FIGHT_MOVE_SPEED;
			if(Vector3.Distance(currentFighter.body.position, enemy.body.position) > FIGHT_BREAK_OUT_DISTANCE)
			{
				break;
			}
			if(GameManager.instance.state != GameManager.eState.FIGHT)
			{
				break;
			}
		}
		for (int i = 0; i < 1000; i++)
		{
			yield return new WaitForFixedUpdate();
			Vector3 moveDirection = enemy.body.position - currentFighter.body.position;
			currentFighter.body.velocity = moveDirection * Time.deltaTime * MOVE_SPEED;
			// The distance check is skipped for steps 0 to 15, so the charge lasts at least 16
			// steps even if the fighters start closer than 3.65 units.
			if(i > 15)
			{
				if(Vector3.Distance(currentFighter.body.position, enemy.body.position) < FIGHT_DIVE_IN_DISTANCE)
				{
					break;
				}
			}
			if(GameManager.instance.state != GameManager.eState.FIGHT)
			{
				break;
			}
		}
		isReadyToFight = true;
		// MoveFighter takes over and begins with its own 3–5 second pause.
		StartCoroutine(MoveFighter());
		yield break;
	}
	/// <summary>
	/// Alternates hands, starting with the left, then waits a random interval that shrinks with AI
	/// difficulty, for example 0.3–0.6 s on EASY versus 0.1–0.3 s on EXTREME.
	/// </summary>
	IEnumerator AutoPunch()
	{
		int idx = 0;
		while(GameManager.instance.state == GameManager.eState.FIGHT)
		{
			yield return new WaitForFixedUpdate();
			// Until the first approach finishes, this only polls once per physics step.
			if(isReadyToFight == false)
			{
				continue;
			}
			if(idx++ % 2 == 0)
			{
				currentFighter.leftHand.fightHand.Punch();
			}
			else
			{
				currentFighter.rightHand.fightHand.Punch();
			}
			switch(AIDifficulty.difficulty)
			{
				case AIDifficulty.eDifficulty.EASY:
					yield return new WaitForSeconds(Random.Range(0.3f, 0.6f));
					break;

				case AIDifficulty.eDifficulty.NORMAL:
					yield return new WaitForSeconds(Random.Range(0.2f, 0.5f));
					break;

				case AIDifficulty.eDifficulty.HARD:
					yield return new WaitForSeconds(Random.Range(0.1f, 0.4f));
					break;

				case AIDifficulty.eDifficulty.EXTREME:
					yield return new WaitForSeconds(Random.Range(0.1f, 0.3f));
					break;

				default:
					break;
			}
		}
    }
	/// <summary>
	/// If neither fighter is on this team, currentFighter keeps its previous value.
	/// </summary>
	void SetupControls()
	{
		if(GameManager.instance.fighter1.playerTeam.team == team)
		{
			currentFighter = GameManager.instance.fighter1;
		}
		else if(GameManager.instance.fighter2.playerTeam.team == team)
		{
			currentFighter = GameManager.instance.fighter2;
		}
		// Cleared so that no punches land during the new approach, and the last fight's
		// approach, moves and punches stop.
		isReadyToFight = false;
		StopAllCoroutines();
		StartCoroutine(MoveToFighter());
		if(isAutoControlled)
		{
			StartCoroutine(AutoPunch());
		}
		return;
	}
	/// <summary>
	/// The first action punches with the left hand and the second with the right; when both are
	/// pressed in the same frame only the left punches.
	/// </summary>
	void Punches()
	{
		if(CustomControlsManager.instance.GetButtonDown(team, InputMap.eKeyboardAction.PASS) || CustomControlsManager.instance.GetButtonDown(team, InputMap.eGamepadAction.PASS))
		{
			currentFighter.leftHand.fightHand.Punch();
		}
		else if(CustomControlsManager.instance.GetButtonDown(team, InputMap.eKeyboardAction.PASS2) || CustomControlsManager.instance.GetButtonDown(team, InputMap.eGamepadAction.PASS2))
		{
			currentFighter.rightHand.fightHand.Punch();
		}
        return;
	}
	void AlwaysFaceEnemy()
    {
		Player enemy = null;
		// Each fighter faces the other one.
		if(currentFighter == GameManager.instance.fighter1)
		{
			enemy = GameManager.instance.fighter2;
		}
		else
		{
			enemy = GameManager.instance.fighter1;
		}
		// Turns the body's facing target rather than the body itself.
		currentFighter.rotateForwardBody.target.LookAt(enemy.body.transform);
    }
	/// <summary>
	/// Facing is updated for manual and automatic fighters alike; only input reading is limited to
	/// manual fighters that are ready.
	/// </summary>
	void Update()
	{
		if(GameManager.instance.state != GameManager.eState.FIGHT)
		{
			return;
		}
		AlwaysFaceEnemy();
		if(isAutoControlled)
		{
			return;
		}
		if(isReadyToFight == false)
		{
			return;
		}
		Punches();
		return;
	}
}
