/*
 * Turns the main controller's input into movement, sprinting, passing, body checks, aiming and
 * shooting for the tutorial's current player. Update reads input each frame. It sets the sprint
 * multiplier and the player's moveDirection and calls the player's actions in a fixed order.
 * FixedUpdate then turns moveDirection into a velocity change and caps each horizontal axis.
 * Update skips all input under auto control or while a popup or the tutorial popup is up, but
 * FixedUpdate still moves the player whenever it can interact. For a multiplayer client that is
 * not the lobby owner, TEAM_1 movement and horizontal aim are mirrored.
 */
using UnityEngine;

public class TutorialControls : MonoBehaviour {

	#region Constant
	private const float MAX_VELOCITY = 20;
	private const float MAX_VELOCITY_SPRINT = 30; 
	/// <summary>
	/// Stored in currentSprint while sprint is held; it scales the acceleration per step, while the
	/// cap is raised separately through MAX_VELOCITY_SPRINT.
	/// </summary>
	private const float SPRINT_MULTIPLIER = 1.25f;
	private const float MOVE_SPEED = 12.5f;
	private const float PUCK_HOLD_MULTIPLIER = 1;
	/// <summary>
	/// Scales only the x part of moveDirection, so sideways input pushes 2.15 times as hard as
	/// forward input.
	/// </summary>
	private const float SIDE_SPEED_OFFSET_MULTIPLIER = 2.15f;
	/// <summary>
	/// Rate for easing currenMaxVelocity; with a 0.02 s fixed step the lerp factor is 0.1.
	/// </summary>
	private const float MAX_VELOCITY_TRANSITION_SPEED = 5;
	#endregion
	
	#region Global Variable
		/// <summary>
		/// Either 1 or SPRINT_MULTIPLIER, set each frame by SprintControls and read by FixedUpdate
		/// and MovePlayer.
		/// </summary>
		private float currentSprint;
		private Vector3 angleDirection;

		/// <summary>
		/// Current cap, eased between MAX_VELOCITY and MAX_VELOCITY_SPRINT so that starting or
		/// stopping a sprint changes the cap gradually instead of at once.
		/// </summary>
		private float currenMaxVelocity;
		private bool isSprinting;
		
		public bool isAutoControlled;

		public PlayerTeam.eTeam team;
		public TutorialPlayer currentPlayer;
		#endregion

		#region Set Move
		/// <summary>
		/// True only for a multiplayer client whose local user is not the lobby owner; it mirrors
		/// movement and aim input.
		/// </summary>
		private bool isOppositeDay;
		#endregion
		
		public bool IsSprinting()
		{
			return isSprinting;
		}

		#region Initial set
		private void Start () {
			currentSprint = 1;
			currenMaxVelocity = MAX_VELOCITY;

			isSprinting = false;

			//For knwoing the day
			if (MainManager.gameMode == MainManager.eGameMode.MULTIPLAYER && Steamworks.SteamUser.GetSteamID() != LobbyManager.instance.lobbyOwner)
			{
				isOppositeDay = true;
			}
		}
		#endregion

		
		/// <summary>
		/// Clamps x and z separately to plus or minus currenMaxVelocity and leaves y untouched.
		/// Because each axis is clamped on its own, diagonal speed can reach about 1.41 times the
		/// cap, for example 20 on both axes gives about 28.3.
		/// </summary>
		private void LimitVelocity()
		{
			float newMaxVelocity = MAX_VELOCITY; 
			if (isSprinting)
			{
				newMaxVelocity = MAX_VELOCITY_SPRINT;
			}

			// Eases the cap toward its target: with a 0.02 s step the factor is 0.1, so the cap
			// goes from 20 to 21, then 21.9, and so on toward 30.
			currenMaxVelocity = Mathf.Lerp(currenMaxVelocity,newMaxVelocity,Time.deltaTime*MAX_VELOCITY_TRANSITION_SPEED);
			float x = currentPlayer.body.velocity.x;
			float z = currentPlayer.body.velocity.z;
			if (currentPlayer.body.velocity.x > currenMaxVelocity)
            {
                x = currenMaxVelocity;
            }
            else if (currentPlayer.body.velocity.x < -currenMaxVelocity)
            {
                x = -currenMaxVelocity;
            }

            if (currentPlayer.body.velocity.z > currenMaxVelocity)
            {
                z = currenMaxVelocity;
            }
            else if (currentPlayer.body.velocity.z < -currenMaxVelocity)
            {
                z = -currenMaxVelocity;
            }

            currentPlayer.body.velocity = new Vector3(x, currentPlayer.body.velocity.y, z);
		}

		private void FixedUpdate()
        {
			// Movement only needs interaction; it uses whatever moveDirection was last written,
			// even on frames where Update skipped input.
			if (!currentPlayer.canInteract) return;

			float multiplier = 1; 
			if (currentPlayer.isHoldingPuck)
			{
				multiplier = PUCK_HOLD_MULTIPLIER;
			}
			// Example: with moveDirection (0,0,1), a 0.02 s step, sprint 1.25 and a speed stat of
			// 1, z grows by 0.3125 per step. PUCK_HOLD_MULTIPLIER is 1, so holding the puck leaves
			// this unchanged.
			currentPlayer.body.velocity += (currentPlayer.moveDirection* Time.deltaTime * MOVE_SPEED * multiplier * currentSprint * currentPlayer.playerStats.speed);
			// Clamping after adding keeps the velocity within the cap at the end of every physics
			// step.
			LimitVelocity();
		}
		
		/// <summary>
		/// Applies one step of acceleration to the given player without clamping and records the
		/// direction; the speed stat is read from currentPlayer rather than p_player.
		/// </summary>
		public void MovePlayer(Player p_player,Vector3 p_dir)
		{
			p_player.body.velocity += (p_dir* Time.deltaTime * MOVE_SPEED * 1 * currentSprint * currentPlayer.playerStats.speed);
			p_player.moveDirection = p_dir;
			
		}


		/// <summary>
		/// Builds currentPlayer.moveDirection: per axis, keys win over the stick, LEFT over RIGHT
		/// and UP over DOWN, and the stick is read only for an axis with no key held.
		/// </summary>
		private void DirectionControls()
		{
			float horizontal = 0;
			float vertical = 0;

			if(horizontal  == 0)
			{
				horizontal = ControllerDetector.mainController.GetKey(InputMap.eKeyboardAction.LEFT) ? -1 : 0;
				if (horizontal == 0)
				{
					horizontal = ControllerDetector.mainController.GetKey(InputMap.eKeyboardAction.RIGHT) ? 1 : 0;
				}
			}

			if (vertical == 0)
			{
				vertical = ControllerDetector.mainController.GetKey(InputMap.eKeyboardAction.UP) ? 1 : 0;
				if (vertical == 0)
				{
					vertical = ControllerDetector.mainController.GetKey(InputMap.eKeyboardAction.DOWN) ? -1 : 0;
				}
			}

			if (horizontal  == 0)
			{
				// Movement takes the right stick when isGamepadRStickMove is set; ChangeAim reads
				// the other stick.
				if (InputMap.instance.isGamepadRStickMove)
				{
					horizontal = ControllerDetector.mainController.state.ThumbSticks.Right.X;
				}
				else
				{
					horizontal = ControllerDetector.mainController.state.ThumbSticks.Left.X;
				}
			}

			if (vertical == 0)
			{
				if (InputMap.instance.isGamepadRStickMove)
				{
					vertical = ControllerDetector.mainController.state.ThumbSticks.Right.Y;
				}
				else
				{
					vertical = ControllerDetector.mainController.state.ThumbSticks.Left.Y;
				}
			}

			// Only TEAM_1 flips both axes when isOppositeDay is set.
			if (team == PlayerTeam.eTeam.TEAM_1 && isOppositeDay)
			{
				vertical = -vertical;
				horizontal = -horizontal;
			}
			
			// Input on both axes, analog values included, is scaled to 0.75 so diagonal movement
			// is not much stronger.
			float magnitude = 1;
			if (horizontal > 0 || horizontal < 0)
			{
				if (vertical > 0 || vertical < 0)
				{
					magnitude = 0.75f;
				}
			}

			//Fix nyangkut
			if (currentPlayer.body.velocity.sqrMagnitude < 10)
			{
				// Below a speed of about 3.16 (sqrMagnitude 10), single-axis input gets a small
				// extra component. The 0.75 scale was already decided, so UP alone from rest gives
				// (0.215, 0, 1).
				if (horizontal == 0 && vertical != 0)
				{
					horizontal = 0.1f;
				}
				else if (vertical == 0 && horizontal != 0)
				{
					vertical = 0.35f;
				}
			}

			// Example: LEFT and UP give (-1, 1), which becomes (-2.15, 0, 1) times 0.75 =
			// (-1.6125, 0, 0.75).
			currentPlayer.moveDirection = new Vector3 (horizontal * SIDE_SPEED_OFFSET_MULTIPLIER, 0.0f, vertical)*magnitude;
		}
		
		/// <summary>
		/// Sets the multiplier on the given Player's own field; this component's currentSprint is
		/// not touched.
		/// </summary>
		public void ActivateSprint(Player p_player)
		{
			p_player.currentSprint = SPRINT_MULTIPLIER;
		}
		
		public void DeactivateSprint(Player p_player)
		{
			p_player.currentSprint = 1;
		}
		/// <summary>
		/// Re-evaluated every frame, so sprint lasts only while the keyboard key or gamepad button
		/// is held.
		/// </summary>
		private void SprintControls()
		{
			isSprinting =    ControllerDetector.mainController.GetKey(InputMap.eKeyboardAction.SPRINT)
						  || ControllerDetector.mainController.GetKey(InputMap.eGamepadAction.SPRINT);
			if (isSprinting)
			{
				currentSprint = SPRINT_MULTIPLIER;
			}
			else
			{
				currentSprint = 1;
			}
		}

		/// <summary>
		/// Acts on button release. The else-if gives PASS precedence, so at most one pass fires per
		/// frame; PASS sends true and PASS2 sends false.
		/// </summary>
		private void PassControls()
		{
			if (ControllerDetector.mainController.GetKeyUp(InputMap.eKeyboardAction.PASS) || ControllerDetector.mainController.GetKeyUp(InputMap.eGamepadAction.PASS))
			{
				currentPlayer.playerActions.Pass(true);
			}
			else if (ControllerDetector.mainController.GetKeyUp(InputMap.eKeyboardAction.PASS2) || ControllerDetector.mainController.GetKeyUp(InputMap.eGamepadAction.PASS2))
			{
				currentPlayer.playerActions.Pass(false);
			}
		}

		private void BodyCheckControls()
		{
			if (ControllerDetector.mainController.GetKeyUp(InputMap.eKeyboardAction.CHECK) || ControllerDetector.mainController.GetKeyUp(InputMap.eGamepadAction.CHECK))
			{
				currentPlayer.playerActions.BodyCheck();
			}
		}
		
		/// <summary>
		/// While not aiming, pressing or holding AIM calls StartAim every frame and stores its
		/// result in canShoot, so a refused start is retried on the next frame. Releasing AIM
		/// always ends aiming.
		/// </summary>
		private void Aim()
		{
			if (!currentPlayer.canShoot)
			{
				if (ControllerDetector.mainController.GetKeyDown(InputMap.eKeyboardAction.AIM)
					|| ControllerDetector.mainController.GetKey(InputMap.eKeyboardAction.AIM)
					|| ControllerDetector.mainController.GetKeyDown(InputMap.eGamepadAction.AIM)
					|| ControllerDetector.mainController.GetKey(InputMap.eGamepadAction.AIM))
				{
					currentPlayer.canShoot = currentPlayer.playerActions.StartAim();
				}
			}
			
			if (ControllerDetector.mainController.GetKeyUp(InputMap.eKeyboardAction.AIM)
				||ControllerDetector.mainController.GetKeyUp(InputMap.eGamepadAction.AIM))
			{
				currentPlayer.playerActions.StopAim();
				currentPlayer.canShoot = false;
				Debug.Log("TURN OFF AIM");
			}
		}

		/// <summary>
		/// Maps aim input to one of nine goal areas on each frame while aiming. Keys take priority
		/// as in DirectionControls, but the stick is the one not used for movement. isOppositeDay
		/// mirrors only the horizontal axis here, for either team.
		/// </summary>
		private void ChangeAim()
		{
			if (!currentPlayer.canShoot)
			{
				return;
			}
			float horizontal = 0;
			float vertical = 0;
			
			if(horizontal  == 0)
			{
				horizontal = ControllerDetector.mainController.GetKey(InputMap.eKeyboardAction.AIM_LEFT) ? -1 : 0;
				if (horizontal == 0)
				{
					horizontal = ControllerDetector.mainController.GetKey(InputMap.eKeyboardAction.AIM_RIGHT) ? 1 : 0;
				}
			}

			if (vertical == 0)
			{
				vertical = ControllerDetector.mainController.GetKey(InputMap.eKeyboardAction.AIM_UP) ? 1 : 0;
				if (vertical == 0)
				{
					vertical = ControllerDetector.mainController.GetKey(InputMap.eKeyboardAction.AIM_DOWN) ? -1 : 0;
				}
			}

			if (horizontal  == 0)
			{
				if (InputMap.instance.isGamepadRStickMove)
				{
					horizontal = ControllerDetector.mainController.state.ThumbSticks.Left.X;
				}
				else
				{
					horizontal = ControllerDetector.mainController.state.ThumbSticks.Right.X;
				}
			}

			if (vertical == 0)
			{
				if (InputMap.instance.isGamepadRStickMove)
				{
					vertical = ControllerDetector.mainController.state.ThumbSticks.Left.Y;
				}
				else
				{
					vertical = ControllerDetector.mainController.state.ThumbSticks.Right.Y;
				}
			}

			if (isOppositeDay)
			{
				horizontal = -horizontal;
			}
			
			// Only the sign of each axis matters, so a stick tilted 0.01 to the right counts as
			// RIGHT, and no input returns to CENTER. The chain covers all nine sign pairs, so
			// exactly one ChangeAim call is made.
			if (horizontal < 0 && vertical > 0) { currentPlayer.playerActions.ChangeAim(TutorialGoalShootAreaManager.ePositions.UPPER_LEFT); }
			else if (horizontal == 0 && vertical > 0) { currentPlayer.playerActions.ChangeAim(TutorialGoalShootAreaManager.ePositions.TOP); }
			else if (horizontal > 0 && vertical > 0) { currentPlayer.playerActions.ChangeAim(TutorialGoalShootAreaManager.ePositions.UPPER_RIGHT); }
			else if (horizontal > 0 && vertical == 0) { currentPlayer.playerActions.ChangeAim(TutorialGoalShootAreaManager.ePositions.RIGHT); }
			else if (horizontal > 0 && vertical < 0) { currentPlayer.playerActions.ChangeAim(TutorialGoalShootAreaManager.ePositions.LOWER_RIGHT); }
			else if (horizontal == 0 && vertical < 0) { currentPlayer.playerActions.ChangeAim(TutorialGoalShootAreaManager.ePositions.BOT); }
			else if (horizontal < 0 && vertical < 0) { currentPlayer.playerActions.ChangeAim(TutorialGoalShootAreaManager.ePositions.LOWER_LEFT); }
			else if (horizontal < 0 && vertical == 0) { currentPlayer.playerActions.ChangeAim(TutorialGoalShootAreaManager.ePositions.LEFT); }
			else if (horizontal == 0 && vertical == 0) { currentPlayer.playerActions.ChangeAim(TutorialGoalShootAreaManager.ePositions.CENTER); }
		}

		/// <summary>
		/// Fires on release of either shoot key or the gamepad button; canShoot is cleared and
		/// aiming stopped before Shoot is called.
		/// </summary>
		private void Shoot()
		{
			if (!currentPlayer.canShoot)
			{
				return;
			}
			if(ControllerDetector.mainController.GetKeyUp(InputMap.eKeyboardAction.SHOOT)
				|| ControllerDetector.mainController.GetKeyUp(InputMap.eKeyboardAction.SHOOT2)
				|| ControllerDetector.mainController.GetKeyUp(InputMap.eGamepadAction.SHOOT))
			{
				currentPlayer.canShoot = false;
				currentPlayer.playerActions.StopAim();
				currentPlayer.playerActions.Shoot();
			}
		}

		/// <summary>
		/// A START release toggles pause. Pausing clears readiness, and in SINGLE P2 is pre-marked
		/// ready. Resuming marks this team ready; SINGLE then continues at once, DOUBLE unpauses
		/// only when both flags are set, and MULTIPLAYER unpauses directly.
		/// </summary>
		private void Pause()
		{
			if (GameManager.instance.state == GameManager.eState.PLAY)
			{
				if (ControllerDetector.mainController.GetKeyUp(InputMap.eKeyboardAction.START) || ControllerDetector.mainController.GetKeyUp(InputMap.eGamepadAction.START))
				{
					if (MainManager.gameMode == MainManager.eGameMode.SINGLE)
					{
						GameHudManager.instance.isP1Ready = false;
						GameHudManager.instance.isP2Ready = true;
						GameHudManager.instance.PauseSolo();
					}
					else if (MainManager.gameMode == MainManager.eGameMode.DOUBLE)
					{
						GameHudManager.instance.isP1Ready = false;
						GameHudManager.instance.isP2Ready = false;
						GameHudManager.instance.PauseSolo();
						
					}
					else if (MainManager.gameMode == MainManager.eGameMode.MULTIPLAYER)
					{
						GameHudManager.instance.isP1Ready = false;
						GameHudManager.instance.isP2Ready = false;
						GameHudManager.instance.PauseMulti();
					}
				}
			}
			else if(GameManager.instance.state == GameManager.eState.PAUSE)
			{
				if (ControllerDetector.mainController.GetKeyUp(InputMap.eKeyboardAction.START) || ControllerDetector.mainController.GetKeyUp(InputMap.eGamepadAction.START))
				{
					if (MainManager.gameMode == MainManager.eGameMode.SINGLE)
					{
						if (team == PlayerTeam.eTeam.TEAM_1)
						{
							GameHudManager.instance.isP1Ready = true;
						}
						else
						{
							GameHudManager.instance.isP2Ready = true;
						}
						GameHudManager.instance.ButtonContinue();
					}
					else if (MainManager.gameMode == MainManager.eGameMode.DOUBLE)
					{
						if (team == PlayerTeam.eTeam.TEAM_1)
						{
							GameHudManager.instance.isP1Ready = true;
						}
						else
						{
							GameHudManager.instance.isP2Ready = true;
						}

						if (GameHudManager.instance.isP1Ready && GameHudManager.instance.isP2Ready)
						{
							GameHudManager.instance.Unpause();
						}
					}
					else if (MainManager.gameMode == MainManager.eGameMode.MULTIPLAYER)
					{
						GameHudManager.instance.Unpause();
					}
				}
			}
		}

		#region Input Controller Per Frame
		/// <summary>
		/// Order matters: sprint is set before direction, and Aim runs before ChangeAim and Shoot
		/// so a newly started aim can be moved and released in the same frame.
		/// </summary>
		private void Update ()
		{
			if (isAutoControlled)
			{
				return;
			}
			
			if (! currentPlayer.canInteract)
			{
				//Bug fix ketika damage ditengah keluar aim setelah balik
				if (currentPlayer.canShoot)
				{
					currentPlayer.playerActions.StopAim();
					currentPlayer.canShoot = false;
				}
				return;
			}

			// Popups block input but leave any active aim as it was.
			if (ControllerDetector.isShowingPopUp)
			{
				return;
			}

			if (TutorialGameManager.instance.isShowing)
			{
				return;
			}
			
			SprintControls();
			DirectionControls();
			PassControls();

			BodyCheckControls();
			
			Aim();
			ChangeAim();
			Shoot();
		}
		#endregion
	}
