/*
 * Turns one team's input into movement and actions for the player it currently drives. Update
 * reads sprint, direction, pass, check, aim and shoot input each frame in PLAY or INTRO and stores
 * the steering in the player's moveDirection. FixedUpdate then turns moveDirection into a velocity
 * push and caps horizontal speed. On a multiplayer machine that does not own the lobby the view is
 * mirrored, so TEAM_1 movement and all horizontal aim input are negated.
 */
using UnityEngine;
using Steamworks;

public class Controls : MonoBehaviour
{
    /// <summary>
    /// When true, Update reads no input, but FixedUpdate still applies whatever moveDirection the
    /// player holds, so direction can be set elsewhere, for example through MovePlayer.
    /// </summary>
    public bool isAutoControlled;
    public PlayerTeam.eTeam team;
    public Player currentPlayer;

    /// <summary>
    /// True on the machine that is not the lobby owner in a multiplayer match. TEAM_1's
    /// movement axes and the horizontal aim axis are then negated.
    /// </summary>
    private bool isOppositeDay = false;

    /// <summary>
    /// Speed caps in units per second, applied to the x and z velocity axes separately;
    /// LimitVelocity eases between the two as sprinting starts and stops.
    /// </summary>
    private const float MAX_VELOCITY = 20f;
    private const float MAX_VELOCITY_SPRINT = 30f;
    private const float SPRINT_MULTIPLIER = 1.25f;

    /// <summary>
    /// Either 1 or SPRINT_MULTIPLIER, set every frame by SprintControls and multiplied into each
    /// push in FixedUpdate and MovePlayer.
    /// </summary>
    private float currentSprint;
    private const float MOVE_SPEED = 12.5f;
    private const float PUCK_HOLD_MULTIPLIER = 1f;
    /// <summary>
    /// Scales only the x input in DirectionControls, so sideways steering pushes 2.15 times harder
    /// than forward steering at the same axis value.
    /// </summary>
    private const float SIDE_SPEED_OFFSET_MULTIPLIER = 2.15f;

    private const float MAX_VELOCITY_TRANSITION_SPEED = 5f;
    private float currentMaxVelocity;

    private Vector3 angleDirection;
    private bool isSprinting;

    public bool IsSprinting()
    {
        return isSprinting;
    }

    void Start()
    {
        currentSprint = 1f;

        currentMaxVelocity = MAX_VELOCITY;
        isSprinting = false;

        // The Steam ID is compared with the lobby owner, so the owner keeps unmirrored controls
        // and every other machine flips them.
        if(MainManager.gameMode == MainManager.eGameMode.MULTIPLAYER)
        {
            if(SteamUser.GetSteamID() != LobbyManager.instance.lobbyOwner)
            {
                isOppositeDay = true;
            }
        }
    }

    /// <summary>
    /// Inside FixedUpdate, deltaTime is the physics step, so at 0.02 s the Lerp closes 0.1 of the
    /// gap per step: starting a sprint raises the cap from 20 to 21, then 21.9, toward 30. x and z
    /// are clamped independently, so a diagonal can reach about 28.3 at a cap of 20. Vertical
    /// velocity is kept.
    /// </summary>
    private void LimitVelocity()
    {
        float _maxVel = MAX_VELOCITY;

        if (isSprinting)
        {
            _maxVel = MAX_VELOCITY_SPRINT;
        }

        currentMaxVelocity = Mathf.Lerp(currentMaxVelocity, _maxVel, Time.deltaTime * MAX_VELOCITY_TRANSITION_SPEED);

        float _x = currentPlayer.body.velocity.x;
        float _z = currentPlayer.body.velocity.z;

        if (currentPlayer.body.velocity.x > currentMaxVelocity)
        {
            _x = currentMaxVelocity;
        }
        else if (currentPlayer.body.velocity.x < -currentMaxVelocity)
        {
            _x = -currentMaxVelocity;
        }

        if (currentPlayer.body.velocity.z > currentMaxVelocity)
        {
            _z = currentMaxVelocity;
        }
        else if (currentPlayer.body.velocity.z < -currentMaxVelocity)
        {
            _z = -currentMaxVelocity;
        }

        currentPlayer.body.velocity = new Vector3(_x, currentPlayer.body.velocity.y, _z);
    }

    void FixedUpdate()
    {
        if (GameManager.instance.state != GameManager.eState.PLAY && GameManager.instance.state != GameManager.eState.INTRO) // Don't let them move a bit
            return;

        // Without interaction there is no push, and LimitVelocity is skipped as well.
        if (!currentPlayer.canInteract) return;

        float multiplier = 1f;
        if (currentPlayer.isHoldingPuck)
            multiplier = PUCK_HOLD_MULTIPLIER;

        // Example: moveDirection (2.15, 0, 1), a 0.02 s step, no sprint and speed stat 1 scale it
        // by 0.25, adding (0.5375, 0, 0.25); sprinting multiplies that by 1.25.
        currentPlayer.body.velocity += (currentPlayer.moveDirection * Time.deltaTime * MOVE_SPEED * multiplier * currentSprint * currentPlayer.playerStats.speed);
        this.LimitVelocity();
    }

    /// <summary>
    /// Pushes the given player once right away and stores the direction as its moveDirection, which
    /// a Controls whose currentPlayer is that player applies again in FixedUpdate.
    /// </summary>
    public void MovePlayer(Player p_player, Vector3 p_dir)
    {
        // Scaling uses the moved player's speed stat and this component's sprint factor.
        p_player.body.velocity += (p_dir * Time.deltaTime * MOVE_SPEED * 1f * currentSprint * p_player.playerStats.speed);

        p_player.moveDirection = p_dir;
    }

    private void DirectionControls()
    {
        float x = CustomControlsManager.instance.GetAxisHorizontal(team);
        float z = CustomControlsManager.instance.GetAxisVertical(team);

        // Both movement axes flip here, while ChangeAim flips only horizontal aim, and for either
        // team.
        if (team == PlayerTeam.eTeam.TEAM_1 && isOppositeDay)
        {
            z = -z;
            x = -x;
        }

        // Diagonal input is scaled to 0.75. The test uses the raw axes, before the low-speed nudge
        // below.
        float multiplier = 1f;
        if (x > 0 || x < 0)
        {
            if (z > 0 || z < 0)
                multiplier = 0.75f;
        }

        // Below a speed of about 3.16 (squared speed 10), single-axis input gets a small second
        // component: x=0, z=1 becomes x=0.1, giving (0.215, 0, 1) with the multiplier still 1. No
        // input stays zero.
        if (currentPlayer.body.velocity.sqrMagnitude < 10f)
        {
            if (x == 0f && z != 0f)
                x = 0.1f;
            else if(z == 0f && x != 0f)
                z = 0.35f;
        }

        // Example: x=1, z=1 gives (2.15, 0, 1) * 0.75 = (1.6125, 0, 0.75).
        currentPlayer.moveDirection = new Vector3(x * SIDE_SPEED_OFFSET_MULTIPLIER, 0, z) * multiplier;
    }

    /// <summary>
    /// These set the factor on the given Player, not this component's currentSprint, which
    /// FixedUpdate and MovePlayer read.
    /// </summary>
    public void ActivateSprint(Player p_player)
    {
        p_player.currentSprint = SPRINT_MULTIPLIER;
    }

    public void DeactivateSprint(Player p_player)
    {
        p_player.currentSprint = 1f;
    }

    /// <summary>
    /// Recomputed every frame from either device, so releasing the button ends the boost at once
    /// while the speed cap eases back down.
    /// </summary>
    private void SprintControls()
    {
        isSprinting = CustomControlsManager.instance.GetButton(team, InputMap.eKeyboardAction.SPRINT) || CustomControlsManager.instance.GetButton(team, InputMap.eGamepadAction.SPRINT);
     
        if (isSprinting)
        {
            currentSprint = SPRINT_MULTIPLIER;
        }
        else
        {
            currentSprint = 1f;
        }
    }

    /// <summary>
    /// Fires on button release. If both pass buttons are released in the same frame, PASS wins and
    /// PASS2 is ignored.
    /// </summary>
    private void PassControls()
    {
        if(CustomControlsManager.instance.GetButtonUp(team, InputMap.eKeyboardAction.PASS) || CustomControlsManager.instance.GetButtonUp(team, InputMap.eGamepadAction.PASS))
        {
            currentPlayer.playerActions.Pass(true);
        }
        else if(CustomControlsManager.instance.GetButtonUp(team, InputMap.eKeyboardAction.PASS2) || CustomControlsManager.instance.GetButtonUp(team, InputMap.eGamepadAction.PASS2))
        {
            currentPlayer.playerActions.Pass(false);
        }
    }

    private void BodyCheckControls()
    {
        if(CustomControlsManager.instance.GetButtonUp(team, InputMap.eKeyboardAction.CHECK) || CustomControlsManager.instance.GetButtonUp(team, InputMap.eGamepadAction.CHECK))
        {
            currentPlayer.playerActions.BodyCheck();
        }
    }

    /// <summary>
    /// Aiming starts while AIM is pressed or held and canShoot is false. StartAim's result becomes
    /// canShoot, so a false result is retried every frame the button stays held. Releasing AIM
    /// cancels the aim and clears canShoot even if no shot was fired.
    /// </summary>
    private void Aim()
    {
        if (!currentPlayer.canShoot)
        {
            if(CustomControlsManager.instance.GetButtonDown(team, InputMap.eKeyboardAction.AIM) || CustomControlsManager.instance.GetButton(team, InputMap.eKeyboardAction.AIM) || CustomControlsManager.instance.GetButtonDown(team, InputMap.eGamepadAction.AIM) || CustomControlsManager.instance.GetButton(team, InputMap.eGamepadAction.AIM))
            {
                currentPlayer.canShoot = currentPlayer.playerActions.StartAim();
            }
        }

        if(CustomControlsManager.instance.GetButtonUp(team, InputMap.eKeyboardAction.AIM) || CustomControlsManager.instance.GetButtonUp(team, InputMap.eGamepadAction.AIM))
        {
            currentPlayer.playerActions.StopAim();
            currentPlayer.canShoot = false;
        }
    }

    /// <summary>
    /// Picks one of nine goal areas by sign alone, so any nonzero value counts and only an exact 0
    /// selects the middle row or column. Example: x=0.4, y=-0.2 gives LOWER_RIGHT; mirrored, x
    /// becomes -0.4 and LOWER_LEFT is picked. It runs every frame while aiming, so a centred stick
    /// keeps choosing CENTER.
    /// </summary>
    private void ChangeAim()
    {
        if (!currentPlayer.canShoot)
            return;

        float x = CustomControlsManager.instance.GetAxisHorizontal2(team);
        float y = CustomControlsManager.instance.GetAxisVertical2(team);

        if (isOppositeDay)
        {
            x = -x;
        }

        if (x < 0f && y > 0f)
        {
            currentPlayer.playerActions.ChangeAim(GoalShootAreaManager.ePositions.UPPER_LEFT);
        }
        else if (x == 0f && y > 0f)
        {
            currentPlayer.playerActions.ChangeAim(GoalShootAreaManager.ePositions.TOP);
        }
        else if (x > 0f && y > 0f)
        {
            currentPlayer.playerActions.ChangeAim(GoalShootAreaManager.ePositions.UPPER_RIGHT);
        }
        else if (x > 0f && y == 0f)
        {
            currentPlayer.playerActions.ChangeAim(GoalShootAreaManager.ePositions.RIGHT);
        }
        else if (x > 0f && y < 0f)
        {
            currentPlayer.playerActions.ChangeAim(GoalShootAreaManager.ePositions.LOWER_RIGHT);
        }
        else if (x == 0f && y < 0f)
        {
            currentPlayer.playerActions.ChangeAim(GoalShootAreaManager.ePositions.BOT);
        }
        else if (x < 0f && y < 0f)
        {
            currentPlayer.playerActions.ChangeAim(GoalShootAreaManager.ePositions.LOWER_LEFT);
        }
        else if (x < 0f && y == 0f)
        {
            currentPlayer.playerActions.ChangeAim(GoalShootAreaManager.ePositions.LEFT);
        }
        else if (x == 0f && y == 0f)
        {
            currentPlayer.playerActions.ChangeAim(GoalShootAreaManager.ePositions.CENTER);
        }
    }

    /// <summary>
    /// Needs canShoot, which Aim sets. Keyboard SHOOT or SHOOT2 or gamepad SHOOT, on release,
    /// clears canShoot and stops the aim before the shot.
    /// </summary>
    private void Shoot()
    {
        if (!currentPlayer.canShoot)
            return;

        if(CustomControlsManager.instance.GetButtonUp(team, InputMap.eKeyboardAction.SHOOT) || CustomControlsManager.instance.GetButtonUp(team, InputMap.eKeyboardAction.SHOOT2) || CustomControlsManager.instance.GetButtonUp(team, InputMap.eGamepadAction.SHOOT))
        {
            currentPlayer.canShoot = false;
            currentPlayer.playerActions.StopAim();
            currentPlayer.playerActions.Shoot();
        }
    }

    private void Pause()
    {
        if(GameManager.instance.state == GameManager.eState.PLAY)
        {
            if(CustomControlsManager.instance.GetButtonUp(team, InputMap.eKeyboardAction.START) || CustomControlsManager.instance.GetButtonUp(team, InputMap.eGamepadAction.START))
            {
                if(MainManager.gameMode == MainManager.eGameMode.SINGLE)
                {
                    // In SINGLE only P1 is marked unready. Resuming from SINGLE calls ButtonContinue
                    // directly on any START press.
                    GameHudManager.instance.isP1Ready = false;
                    GameHudManager.instance.isP2Ready = true;
                    GameHudManager.instance.PauseSolo();
                }
                else if(MainManager.gameMode == MainManager.eGameMode.DOUBLE)
                {
                    // In DOUBLE both teams must press START again. Both flags are cleared here,
                    // and ButtonContinue runs only after each team has set its own flag below.
                    GameHudManager.instance.isP1Ready = false;
                    GameHudManager.instance.isP2Ready = false;
                    GameHudManager.instance.PauseSolo();
                }
                else if(MainManager.gameMode == MainManager.eGameMode.MULTIPLAYER)
                {
                    // MULTIPLAYER pauses through PauseMulti, and any START release while paused
                    // calls Unpause with no readiness check.
                    GameHudManager.instance.isP1Ready = false;
                    GameHudManager.instance.isP2Ready = false;
                    GameHudManager.instance.PauseMulti();
                }
            }
        }
        else if(GameManager.instance.state == GameManager.eState.PAUSE)
        {
            if(CustomControlsManager.instance.GetButtonUp(team, InputMap.eKeyboardAction.START) || CustomControlsManager.instance.GetButtonUp(team, InputMap.eGamepadAction.START))
            {
                if(MainManager.gameMode == MainManager.eGameMode.SINGLE)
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
                else if(MainManager.gameMode == MainManager.eGameMode.DOUBLE)
                {
                    if (team == PlayerTeam.eTeam.TEAM_1)
                    {
                        GameHudManager.instance.isP1Ready = true;
                    }
                    else
                    {
                        GameHudManager.instance.isP2Ready = true;
                    }

                    if(GameHudManager.instance.isP1Ready && GameHudManager.instance.isP2Ready)
                    {
                        GameHudManager.instance.ButtonContinue();
                    }
                }
                else if(MainManager.gameMode == MainManager.eGameMode.MULTIPLAYER)
                {
                    GameHudManager.instance.Unpause();
                }
            }
        }
    }

    /// <summary>
    /// Pause runs before the PLAY/INTRO gate so START still works while paused. Aim runs before
    /// ChangeAim and Shoot so the canShoot it sets or clears counts in the same frame.
    /// </summary>
    void Update()
    {
        if (isAutoControlled)
            return;

        // Losing interaction cancels any active aim, so no pending shot survives it.
        if (!currentPlayer.canInteract)
        {
            if (currentPlayer.canShoot)
            {
                currentPlayer.playerActions.StopAim();
                currentPlayer.canShoot = false;
            }
            return;
        }

        if(GameManager.instance.state != GameManager.eState.INTRO)
        {
            Pause();
        }

        if (GameManager.instance.state != GameManager.eState.PLAY && GameManager.instance.state != GameManager.eState.INTRO)
            return;

        SprintControls();
        DirectionControls();
        PassControls();
        BodyCheckControls();
        Aim();
        ChangeAim();
        Shoot();
    }
}
