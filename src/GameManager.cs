/*
 * Runs one hockey match: it holds the match state and tells registered listeners on every
 * assignment, decides which side the AI drives, starts fights and settles them hit by hit, and
 * puts the puck and both teams back on face-off spots. Awake must run before any state change or
 * listener registration, because it creates the list that the state setter walks. Other components
 * reach it through the static instance. GameStats counts fights only while state is FIGHT, so
 * EnterFightMode sets FIGHT before recording and FightHit records a loss before returning to PLAY.
 * NewPeriod chains into ResetPositions, and Update enforces pausing in local modes.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;

public class GameManager : MonoBehaviour
{
    public enum eState
    {
        SETUP,
        INTRO,
        PLAY,
        PAUSE,
        GOAL,
        FIGHT,
        WAIT_END_PERIOD,
        END_PERIOD,
        END_GAME
    }

    /// <summary>
    /// Signature for state observers; each one receives the state that was just assigned.
    /// </summary>
    public delegate void ChangeStateListeners( eState p_newState );
    /// <summary>
    /// Radius around either fighter, or around their midpoint, inside which non-goalie teammates
    /// are knocked out when a fight starts; the test is strict, so a player exactly 5 units away
    /// stays up.
    /// </summary>
    private const float PUSH_OTHER_PLAYERS_FOR_FIGHT = 5.0f;
    /// <summary>
    /// Hits each fighter can take; FightHit ends the fight when either count reaches zero, so the
    /// 16th hit on the same fighter decides it.
    /// </summary>
    private const int MAX_FIGHT_HITS = 16;

    eState _state;
    /// <summary>
    /// The setter calls every listener in registration order on each assignment, even when the
    /// value is unchanged, and it throws if it runs before Awake has created the list.
    /// </summary>
    public eState state { get { return _state; } set { _state = value; foreach ( var v in changeStateListenersList ) { v.Invoke( _state ); } } }
    /// <summary>
    /// Set in Awake, so if several managers exist, the last one to wake is the one others reach.
    /// </summary>
    public static GameManager instance;
    public bool noAI;
    public Controls controller1;
    public Controls controller2;
    public GoalShootAreaManager goalManager1;
    public GoalShootAreaManager goalManager2;
    public Player fighter1;
    public Player fighter2;
    public int fighter1HP;
    public int fighter2HP;
    public int score1;
    public int score2;
    public InstantReplayManager irm;
    public GameObject goalEffectObj1;
    public GameObject goalEffectObj2;
    public RotateSiren sirenEffect1;
    public RotateSiren sirenEffect2;
    public GameObject puckHolderEffect;
    public GameObject hitEffect;

    public GameObject passPuckEffectObj;
    public GameObject shootEffect;
    public GameObject knockdownEffect;

    List<ChangeStateListeners> changeStateListenersList;
    List<Vector3>[] teamPositions;

    public int period;
    /// <summary>
    /// Static, so it outlives scene loads; Start sets it to 99999 in the demo scene and Update sets
    /// it to 0 when leaving the demo.
    /// </summary>
    public static int gamePeriodTime;

    public GameManager()
    {
        // Face-off spots: the first list lies at negative z and the second at positive z. In each
        // list ResetPositions uses slot 0 for centers, 1 for wingers, 2 for defensemen and 3 for
        // goalies. A list is picked by casting a team enum to int, so those enum values must be 0
        // and 1.
        teamPositions = new List<Vector3>[2]
        {
            new List<Vector3>() { new Vector3(20.0f,0,-7.0f), new Vector3(30.0f,0,-20.0f), new Vector3(10.0f,0,-20.0f), new Vector3(20.5f,0,-36.0f) },
            new List<Vector3>() { new Vector3(20.0f,0,7.0f), new Vector3(30.0f,0,20.0f), new Vector3(10.0f,0,20.0f), new Vector3(20.5f,0,36.0f) }
        };
    }

    void Awake()
    {
        instance = this;
        // Created before the first state assignment below, because the state setter iterates this
        // list.
        changeStateListenersList = new List<ChangeStateListeners>();
        state = eState.SETUP;
        // noAI lasts only when gameMode matches none of the switch cases, since each case rewrites
        // both flags; the demo-scene check after that overrides everything and makes both sides
        // AI.
        if ( noAI )
        {
            controller1.isAutoControlled = false;
            controller2.isAutoControlled = false;
        }
        switch ( MainManager.gameMode )
        {
            case MainManager.eGameMode.SINGLE:
                controller1.isAutoControlled = false;
                controller2.isAutoControlled = true;
                break;
            case MainManager.eGameMode.DOUBLE:
                controller1.isAutoControlled = false;
                controller2.isAutoControlled = false;
                break;
            case MainManager.eGameMode.MULTIPLAYER:
                controller1.isAutoControlled = false;
                controller2.isAutoControlled = false;
                break;
        }

        if(SceneManager.GetActiveScene().name == "demo")
        {
            controller1.isAutoControlled = true;
            controller2.isAutoControlled = true;
        }
    }

    /// <summary>
    /// Benchmark run: after 30 seconds of scaled game time it clears the benchmark flag, which lets
    /// Update resume its normal work, then shows the result panel with its button selected. The
    /// text element is found by position (first child, then its second child), so reordering that
    /// panel's hierarchy breaks this lookup.
    /// </summary>
    IEnumerator LimitBenchMark()
    {
        yield return new WaitForSeconds(30.0f);
        FPS.instance.isBenchmark = false;

        GameHudManager.instance.benchmarkHolder.SetActive(true);
        GameHudManager.instance.benchmarkHolder.GetComponentInChildren<Button>().Select();
        // The format '{0:0.}' prints the rate rounded with no decimals, for example 59.6 becomes
        // '60 FPS'.
        GameHudManager.instance.benchmarkHolder.transform.GetChild(0).GetChild(1).GetComponent<TextMeshProUGUI>().text = string.Format("{0:0.} FPS", FPS.instance.fps);
    }

    // Use this for initialization
    void Start()
    {
        // Counters restart each time the scene starts; the period count begins at 1 and NewPeriod
        // raises it.
        score1 = 0;
        score2 = 0;
        period = 1;

        // The demo runs on the hardest AI with a period length long enough that it does not end in
        // practice.
        if (SceneManager.GetActiveScene().name == "demo")
        {
            AIDifficulty.difficulty = AIDifficulty.eDifficulty.EXTREME;
            gamePeriodTime = 99999;
        }

        if(FPS.instance.isBenchmark)
        {
            StartCoroutine(LimitBenchMark());
        }
    }

    /// <summary>
    /// Only valid after Awake. There is no removal and no duplicate check, so a listener added
    /// twice is called twice per change.
    /// </summary>
    public void AddListenerToChangeState(ChangeStateListeners p_listener)
    {
        changeStateListenersList.Add( p_listener );
    }

    /// <summary>
    /// fighter1 becomes p_player1 when that player is on TEAM_1, otherwise p_player2, so callers
    /// are expected to pass two players from opposite teams. Both players' heat is zeroed, and the
    /// puck's shot and charge effects are hidden for the fight.
    /// </summary>
    public void EnterFightMode( Player p_player1, Player p_player2 )
    {
        PuckAI.instance.shootEffectObj.SetActive( false );
        PuckAI.instance.chargeEffectObj.SetActive( false );

        if ( p_player1.playerTeam.team == PlayerTeam.eTeam.TEAM_1 )
        {
            fighter1 = p_player1;
            fighter2 = p_player2;
        }
        else
        {
            fighter1 = p_player2;
            fighter2 = p_player1;
        }
        p_player1.playerStats.currentHeat = 0;
        p_player2.playerStats.currentHeat = 0;
        // Must come before the two GameStats.Fight calls, which count nothing unless state is
        // already FIGHT; listeners notified here already see fighter1 and fighter2 set.
        state = eState.FIGHT;
        GameStats.instance.Fight( p_player1 );
        GameStats.instance.Fight( p_player2 );
        Debug.Log( "ENTER FIGHT MODE: " + p_player1.name + " VS " + p_player2.name );
        fighter1HP = MAX_FIGHT_HITS;
        fighter2HP = MAX_FIGHT_HITS;
        Vector3 midPoint = ( fighter1.body.position + fighter2.body.position ) * 0.5f;

        // Each teammate of fighter1 except goalies is tested against fighter1, then fighter2, then
        // the midpoint, and the first match decides who knocks them out: fighter2 if the teammate
        // is near fighter2, otherwise fighter1. Example: a teammate 3 units from fighter2 and 8
        // from fighter1 is knocked out by fighter2; one 6 from each fighter but 4 from the
        // midpoint is knocked out by fighter1.
        foreach ( var v in fighter1.playerTeam.teamList )
        {
            if ( v == fighter1 )
            {
                continue;
            }
            else if ( v.playerStats.type == PlayerStats.eType.GOALIE )
            {
                continue;
            }
            else if ( Vector3.Distance( v.body.position, fighter1.body.position ) < PUSH_OTHER_PLAYERS_FOR_FIGHT )
            {
                fighter1.playerActions.KnockOutPlayer( v );
            }
            else if ( Vector3.Distance( v.body.position, fighter2.body.position ) < PUSH_OTHER_PLAYERS_FOR_FIGHT )
            {
                fighter2.playerActions.KnockOutPlayer( v );
            }
            else if ( Vector3.Distance( v.body.position, midPoint ) < PUSH_OTHER_PLAYERS_FOR_FIGHT )
            {
                fighter1.playerActions.KnockOutPlayer( v );
            }
        }

        // Mirror of the loop above for fighter2's team: fighter2 handles players near itself or
        // near the midpoint, and fighter1 handles those near fighter1.
        foreach ( var v in fighter2.playerTeam.teamList )
        {
            if ( v == fighter2 )
            {
                continue;
            }
            else if ( v.playerStats.type == PlayerStats.eType.GOALIE )
            {
                continue;
            }
            else if ( Vector3.Distance( v.body.position, fighter2.body.position ) < PUSH_OTHER_PLAYERS_FOR_FIGHT )
            {
                fighter2.playerActions.KnockOutPlayer( v );
            }
            else if ( Vector3.Distance( v.body.position, fighter1.body.position ) < PUSH_OTHER_PLAYERS_FOR_FIGHT )
            {
                fighter1.playerActions.KnockOutPlayer( v );
            }
            else if ( Vector3.Distance( v.body.position, midPoint ) < PUSH_OTHER_PLAYERS_FOR_FIGHT )
            {
                fighter2.playerActions.KnockOutPlayer( v );
            }
        }
    }

    /// <summary>
    /// Each listener gets PLAY twice: once from the setter, while fighter1 and fighter2 are still
    /// set, and once from the loop after they are cleared.
    /// </summary>
    public void EndFightModeAndBackToPlay()
    {
        state = eState.PLAY;
        fighter1 = null;
        fighter2 = null;
        foreach ( var v in changeStateListenersList )
        {
            v.Invoke( state );
        }
    }

    /// <summary>
    /// Any player other than fighter1, including null, counts as a hit on fighter2. Fighter1's HP
    /// is checked first, so at most one loser is resolved per call. FailFight runs before
    /// EndFightModeAndBackToPlay because it only records while state is FIGHT. Example: fighter2 at
    /// 1 HP takes a hit, drops to 0, is knocked out by fighter1, and the match returns to PLAY.
    /// </summary>
    public void FightHit( Player p_hitPlayer )
    {
        if ( fighter1 == p_hitPlayer )
        {
            fighter1HP--;
        }
        else
        {
            fighter2HP--;
        }

        if ( fighter1HP <= 0 )
        {
            Debug.Log( "FIGHTER1 LOSE" );
            fighter2.playerActions.KnockOutPlayer( fighter1 );
            GameStats.instance.FailFight( fighter1 );
            EndFightModeAndBackToPlay();
        }
        else if ( fighter2HP <= 0 )
        {
            Debug.Log( "FIGHTER2 LOSE" );
            fighter1.playerActions.KnockOutPlayer( fighter2 );
            GameStats.instance.FailFight( fighter2 );
            EndFightModeAndBackToPlay();
        }
    }

    /// <summary>
    /// Face-off reset. The puck is released before its velocity, position and owner fields are
    /// cleared, so the holding player lets go first. Spots are chosen by which side of z = 0 the
    /// goal of controller1's current player is on. If that goal is at positive z, controller1's
    /// team takes the TEAM_1 spots and controller2's team takes the TEAM_2 spots; otherwise the two
    /// swap. Goalies leave each loop through continue, skipping the offset and velocity that
    /// follow.
    /// </summary>
    public void ResetPositions()
    {
        SfxManager.instance.PlaySound( SfxManager.eSound.WHISTLE );
        PuckAI.instance.shootEffectObj.SetActive( false );
        PuckAI.instance.chargeEffectObj.SetActive( false );
        GameHudManager.instance.UpdateTime();

        if ( PuckAI.instance.owner != null )
        {
            PuckAI.instance.Release();
        }
        PuckAI.instance.body.velocity = Vector3.zero;
        PuckAI.instance.transform.position = PuckAI.instance.origPos;
        PuckAI.instance.prevOwner = null;
        PuckAI.instance.owner = null;

        if ( controller1.currentPlayer.goal.transform.position.z > 0 )
        {
            foreach ( var v in controller1.currentPlayer.playerTeam.teamList )
            {
                if ( v.playerStats.type == PlayerStats.eType.GOALIE )
                {
                    v.body.position = teamPositions[ (int)PlayerTeam.eTeam.TEAM_1 ][ 3 ];
                    continue;
                }
                else if ( v.playerStats.type == PlayerStats.eType.CENTER )
                {
                    v.body.position = teamPositions[ (int)PlayerTeam.eTeam.TEAM_1 ][ 0 ];
                }
                else if ( v.playerStats.type == PlayerStats.eType.WINGER )
                {
                    v.body.position = teamPositions[ (int)PlayerTeam.eTeam.TEAM_1 ][ 1 ];
                }
                else if ( v.playerStats.type == PlayerStats.eType.DEFENSEMAN )
                {
                    v.body.position = teamPositions[ (int)PlayerTeam.eTeam.TEAM_1 ][ 2 ];
                }

                v.rotateForwardBody.target.eulerAngles = Vector3.zero;
                // Subtracting (0,0,-4.5) adds 4.5 to z, so a spot at z = -7 ends at z = -2.5; the
                // velocity of -7.5 along z then carries the player the other way.
                v.body.position -= new Vector3( 0.0f, 0.0f, -4.5f );
                v.body.velocity = new Vector3( 0.0f, 0.0f, -7.5f );
                v.leftHand.transform.localPosition = Vector3.zero;    // reset back hand position
                v.rightHand.transform.localPosition = Vector3.zero;   // reset back hand position
            }
    
            foreach ( var v in controller2.currentPlayer.playerTeam.teamList )
            {
                if ( v.playerStats.type == PlayerStats.eType.GOALIE )
                {
                    v.body.position = teamPositions[ (int)PlayerTeam.eTeam.TEAM_2 ][ 3 ];
                    continue;
                }
                else if ( v.playerStats.type == PlayerStats.eType.CENTER )
                {
                    v.body.position = teamPositions[ (int)PlayerTeam.eTeam.TEAM_2 ][ 0 ];
                }
                else if ( v.playerStats.type == PlayerStats.eType.WINGER )
                {
                    v.body.position = teamPositions[ (int)PlayerTeam.eTeam.TEAM_2 ][ 1 ];
                }
                else if ( v.playerStats.type == PlayerStats.eType.DEFENSEMAN )
                {
                    v.body.position = teamPositions[ (int)PlayerTeam.eTeam.TEAM_2 ][ 2 ];
                }

                // Here the offset is added, so z drops by 4.5, and the velocity points toward
                // positive z, opposite to the other team.
                v.body.position += new Vector3( 0.0f, 0.0f, -4.5f );
                v.body.velocity = new Vector3( 0.0f, 0.0f, 7.5f );
                v.leftHand.transform.localPosition = Vector3.zero;    // reset back hand position
                v.rightHand.transform.localPosition = Vector3.zero;   // reset back hand position
            }
        }
        else
        {
            // Same placement with the teams swapped: controller2's team takes the TEAM_1 spots
            // with the same offsets, and controller1's team takes TEAM_2. This branch only sets
            // positions and velocities; it does not touch hands or facing.
            foreach ( var v in controller2.currentPlayer.playerTeam.teamList )
            {
                if ( v.playerStats.type == PlayerStats.eType.GOALIE )
                {
                    v.body.position = teamPositions[ (int)PlayerTeam.eTeam.TEAM_1 ][ 3 ];
                    continue;
                }
                else if ( v.playerStats.type == PlayerStats.eType.CENTER )
                {
                    v.body.position = teamPositions[ (int)PlayerTeam.eTeam.TEAM_1 ][ 0 ];
                }
                else if ( v.playerStats.type == PlayerStats.eType.WINGER )
                {
                    v.body.position = teamPositions[ (int)PlayerTeam.eTeam.TEAM_1 ][ 1 ];
                }
                else if ( v.playerStats.type == PlayerStats.eType.DEFENSEMAN )
                {
                    v.body.position = teamPositions[ (int)PlayerTeam.eTeam.TEAM_1 ][ 2 ];
                }

                v.body.position -= new Vector3( 0.0f, 0.0f, -4.5f );
                v.body.velocity = new Vector3( 0.0f, 0.0f, -7.5f );
            }

            foreach ( var v in controller1.currentPlayer.playerTeam.teamList )
            {
                if ( v.playerStats.type == PlayerStats.eType.GOALIE )
                {
                    v.body.position = teamPositions[ (int)PlayerTeam.eTeam.TEAM_2 ][ 3 ];
                    continue;
                }
                else if ( v.playerStats.type == PlayerStats.eType.CENTER )
                {
                    v.body.position = teamPositions[ (int)PlayerTeam.eTeam.TEAM_2 ][ 0 ];
                }
                else if ( v.playerStats.type == PlayerStats.eType.WINGER )
                {
                    v.body.position = teamPositions[ (int)PlayerTeam.eTeam.TEAM_2 ][ 1 ];
                }
                else if ( v.playerStats.type == PlayerStats.eType.DEFENSEMAN )
                {
                    v.body.position = teamPositions[ (int)PlayerTeam.eTeam.TEAM_2 ][ 2 ];
                }

                v.body.position += new Vector3( 0.0f, 0.0f, -4.5f );
                v.body.velocity = new Vector3( 0.0f, 0.0f, 7.5f );
            }
        }

        // Control returns to each team's center; List.Find returns null when a team has no center,
        // which would leave currentPlayer null.
        controller1.currentPlayer = controller1.currentPlayer.playerTeam.teamList.Find( (x) => x.playerStats.type == PlayerStats.eType.CENTER );
        controller2.currentPlayer = controller2.currentPlayer.playerTeam.teamList.Find( (x) => x.playerStats.type == PlayerStats.eType.CENTER );

        // The camera moves to a fixed spot; its rotation is left alone apart from the guest yaw
        // below.
        Camera.main.transform.position = new Vector3( 20.0f, 14.0f, -12.31004f );

        bool isGuest = false;
        // In multiplayer, anyone whose Steam ID differs from the lobby owner's is a guest and
        // views the rink from the opposite end: yawed 180 degrees, with pitch and roll kept.
        if (MainManager.gameMode == MainManager.eGameMode.MULTIPLAYER && Steamworks.SteamUser.GetSteamID() != LobbyManager.instance.lobbyOwner)
        {
            isGuest = true;
        }

        if(isGuest)
        {
            Camera.main.transform.eulerAngles = new Vector3(Camera.main.transform.eulerAngles.x, 180.0f, Camera.main.transform.eulerAngles.z);
        }
    }

    /// <summary>
    /// The period is raised before the reset and the HUD refresh, so UpdatePeriod runs after the
    /// counter has changed.
    /// </summary>
    public void NewPeriod()
    {
        period++;
        ResetPositions();
        GameHudManager.instance.UpdatePeriod();
    }

    /// <summary>
    /// While benchmarking, everything below is skipped, including the demo exit and pause
    /// enforcement.
    /// </summary>
    void Update()
    {
        if(FPS.instance.isBenchmark)
        {
            return;
        }

        // Both sides being AI is treated as demo play, whichever scene is loaded.
        if(controller1.isAutoControlled && controller2.isAutoControlled)
        {
            // Any key leaves demo play and puts DemoManager.s_previousDifficulty back in place of
            // the EXTREME set in Start, and the default period length in place of 99999.
            if(Input.anyKeyDown)
            {
                AIDifficulty.difficulty = DemoManager.s_previousDifficulty;
                gamePeriodTime = 0;
                SceneLoadHandler.instance.LoadScene("main");
                return;
            }
        }

        // Pause handling covers only the single and double modes; multiplayer is left out here.
        if ( MainManager.gameMode == MainManager.eGameMode.SINGLE || MainManager.gameMode == MainManager.eGameMode.DOUBLE )
        {
            if ( state == eState.PLAY )
            {
                if ( ControllerDetector.isShowingPopUp == true )
                {
                    GameHudManager.instance.PauseSolo();
                }
            }
            else if ( state == eState.PAUSE )
            {
                // On each paused frame with no pop-up shown: if a pause-menu button has focus it
                // is stored as btnPrev, otherwise focus is put back on btnPrev, so the menu keeps
                // a selected button.
                if ( ControllerDetector.isShowingPopUp == false )
                {
                    // Store previously selected
                    Button[] buttons = GameHudManager.instance.pauseSoloHolder.GetComponentsInChildren<Button>();
                    List<Button> buttonList = new List<Button>( buttons );
                    Button selButton = buttonList.Find( ( x ) => x.gameObject == UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject );
                    if ( selButton != null )
                    {
                        GameHudManager.instance.btnPrev = selButton;
                    }
                    else
                    {
                        GameHudManager.instance.btnPrev.Select();
                    }
                }

                // Re-applied on every paused frame, so anything that restores timeScale while the
                // pause lasts is undone on the next frame.
                if ( Time.timeScale != 0 )
                {
                    Time.timeScale = 0;
                }
            }
            
        }
    }
}
