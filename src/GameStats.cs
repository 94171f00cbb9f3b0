/*
 * Tallies each team's shots, passes, fights and saves, with their failures, in per-player entries
 * built on the first frame the match is in PLAY, from each controller's team list. Other gameplay
 * code reports events. A shot is judged later by a coroutine that waits for a goal, and a pass is
 * judged when a player next receives the puck. Until the lists are built they are null, so any
 * report that passes its state check before then throws. The same Update also dismisses the
 * end-of-period and end-of-game intermission on any key.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

/// <summary>
/// Per-player shot, pass, fight and save counters. Every recording method returns early outside
/// PLAY, the fight ones outside FIGHT.
/// </summary>
public class GameStats : MonoBehaviour
{    
    /// <summary>
    /// One row of counters per player; each 'Bad' field counts the failed part of the matching
    /// total.
    /// </summary>
    public class Stats
    {
        public Player player;

        public int shotsTotal;
        public int shotsBad;

        public int passTotal;
        public int passBad;

        public int fightsTotal;
        public int fightBad;

        public int savesTotal;
        public int saveBad;

        public Stats(Player p_player)
        {
            player = p_player;
        }
    }

    public static GameStats instance;

    public List<Stats> team1Stats;
    public List<Stats> team2Stats;

    /// <summary>
    /// Pending pass: Pass sets it, and ReceivePlayer consumes and clears it.
    /// </summary>
    Player passingPlayer;
    Player receivePlayer;

    /// <summary>
    /// Update dismisses the intermission only while this is false, and sets it back to true once it
    /// has done so.
    /// </summary>
    [HideInInspector]
    public bool isHidingIntermission;

    /// <summary>
    /// Set once by LoadData; after that, Update no longer rebuilds the lists.
    /// </summary>
    bool doneLoadingData;
    bool isShooting;

    void Awake()
    {
        instance = this;
    }

    // Use this for initialization
    void Start()
    {
        doneLoadingData = false;
        isHidingIntermission = true;
    }

    /// <summary>
    /// Entries follow team-list order, built from whichever player each controller currently holds.
    /// Controller1's team fills team1Stats and controller2's fills team2Stats, while the report
    /// methods pick a list by the player's team enum.
    /// </summary>
    void LoadData()
    {
        team1Stats = new List<Stats>();
        team2Stats = new List<Stats>();

        foreach ( var v in GameManager.instance.controller1.currentPlayer.playerTeam.teamList )
        {
            team1Stats.Add( new Stats( v ) );
        }

        foreach ( var v in GameManager.instance.controller2.currentPlayer.playerTeam.teamList )
        {
            team2Stats.Add( new Stats( v ) );
        }

        doneLoadingData = true;
    }

	// Update is called once per frame
	public void Update()
    {
        // Both end states are dismissed the same way; a key press in any other state leaves the
        // flag as it is.
        if ( isHidingIntermission == false )
        {
            if ( GameManager.instance.state == GameManager.eState.END_PERIOD )
            {
                if ( Input.anyKeyDown )
                {
                    GameHudManager.instance.HideIntermission();
                    isHidingIntermission = true;
                }
            }
            else if ( GameManager.instance.state == GameManager.eState.END_GAME )
            {
                if ( Input.anyKeyDown )
                {
                    GameHudManager.instance.HideIntermission();
                    isHidingIntermission = true;
                }
            }
        }
        
        // The lists are built once, on the first frame in PLAY.
        if ( doneLoadingData == true )
        {
            return;
        }

        if ( GameManager.instance.state != GameManager.eState.PLAY )
        {
            return;
        }

        LoadData();
    }

    /// <summary>
    /// Judges one shot by polling after each physics step for up to 3 seconds. A switch to GOAL
    /// makes the shot good. A timeout, another shot raising this entry's shotsTotal, or a move out
    /// of PLAY and PAUSE into any other state all end it as a miss. FailShoot records nothing
    /// outside PLAY, so a shot cut off by a fight or a period end is not counted as bad.
    /// </summary>
    IEnumerator WaitForGoal(Stats p_stats)
    {
        int prevCount = p_stats.shotsTotal;
        bool isGood = false;
        float timer = 0.0f;
        while ( true )
        {
            yield return new WaitForFixedUpdate();
            timer += Time.deltaTime;
            if ( timer > 3.0f )
            {
                break;
            }

            if ( GameManager.instance.state == GameManager.eState.GOAL )
            {
                isGood = true;
                break;
            }
            else if ( GameManager.instance.state != GameManager.eState.PLAY && GameManager.instance.state != GameManager.eState.PAUSE )
            {
                break;
            }

            if ( prevCount != p_stats.shotsTotal )
            {
                break;
            }
        }

        if ( !isGood )
        {
            FailShoot( p_stats.player );
        }
    }
    
    public void Shoot(Player p_player)
    {
        if ( GameManager.instance.state != GameManager.eState.PLAY )
        {
            return;
        }

        List<Stats> stats = null;
        if (p_player.playerTeam.team == PlayerTeam.eTeam.TEAM_1)
        {
            stats = team1Stats;
        }
        else
        {
            stats = team2Stats;
        }

        // The counter raised belongs to the first entry on that team whose player has the same
        // type, so players sharing a type share one entry; the coroutine instead gets this exact
        // player's entry and watches its shotsTotal.
        Stats targetStat = stats.Find((x) => x.player.playerStats.type == p_player.playerStats.type);
        targetStat.shotsTotal++;

        StartCoroutine( WaitForGoal( stats.Find( (x) => x.player == p_player ) ) );
    }

    public void FailShoot( Player p_player )
    {
        if ( GameManager.instance.state != GameManager.eState.PLAY )
        {
            return;
        }

        List<Stats> stats = null;
        if ( p_player.playerTeam.team == PlayerTeam.eTeam.TEAM_1 )
        {
            stats = team1Stats;
        }
        else
        {
            stats = team2Stats;
        }

        Stats targetStat = stats.Find((x) => x.player.playerStats.type == p_player.playerStats.type);
        targetStat.shotsBad++;
    }

    public void Pass(Player p_player, Player p_otherPlayer)
    {
        if ( GameManager.instance.state != GameManager.eState.PLAY )
        {
            return;
        }

        List<Stats> stats = null;
        if (p_player.playerTeam.team == PlayerTeam.eTeam.TEAM_1)
        {
            stats = team1Stats;
        }
        else
        {
            stats = team2Stats;
        }

        Stats targetStat = stats.Find((x) => x.player.playerStats.type == p_player.playerStats.type);
        targetStat.passTotal++;

        passingPlayer = p_player;
        receivePlayer = p_otherPlayer;
    }

    /// <summary>
    /// Example: A passes to B and C picks up the puck, so the entry of A's type gets passBad. With
    /// no pending pass, receivePlayer is null and differs from any real player, but FailPass
    /// ignores the null passer.
    /// </summary>
    public void ReceivePlayer(Player p_player)
    {
        if (receivePlayer != p_player)
        {
            FailPass(passingPlayer);
        }

        passingPlayer = null;
        receivePlayer = null;
    }

    /// <summary>
    /// When you hit the puck, but nobody gets it, then is bad pass
    /// When the passed puck is received by another player, then is bad pass
    /// </summary>
    /// <param name="p_player"></param>
    public void FailPass(Player p_player)
    {
        if ( GameManager.instance.state != GameManager.eState.PLAY )
        {
            return;
        }

        if ( p_player == null )
        {
            return;
        }

        List<Stats> stats = null;
        if ( p_player.playerTeam.team == PlayerTeam.eTeam.TEAM_1 )
        {
            stats = team1Stats;
        }
        else
        {
            stats = team2Stats;
        }

        Stats targetStat = stats.Find( ( x ) => x.player.playerStats.type == p_player.playerStats.type );
        targetStat.passBad++;
    }

    /// <summary>
    /// GameManager calls this right after setting FIGHT; in any other state nothing is recorded.
    /// </summary>
    public void Fight(Player p_player)
    {
        if ( GameManager.instance.state != GameManager.eState.FIGHT )
        {
            return;
        }

        List<Stats> stats = null;
        if (p_player.playerTeam.team == PlayerTeam.eTeam.TEAM_1)
        {
            stats = team1Stats;
        }
        else
        {
            stats = team2Stats;
        }

        Stats targetStat = stats.Find((x) => x.player.playerStats.type == p_player.playerStats.type);
        targetStat.fightsTotal++;
    }

    /// <summary>
    /// Must be called before the state leaves FIGHT, as GameManager.FightHit does.
    /// </summary>
    public void FailFight(Player p_player)
    {
        if ( GameManager.instance.state != GameManager.eState.FIGHT )
        {
            return;
        }

        Debug.Log( "FAIL FIGHT: " + p_player );
        List<Stats> stats = null;
        if (p_player.playerTeam.team == PlayerTeam.eTeam.TEAM_1)
        {
            stats = team1Stats;
        }
        else
        {
            stats = team2Stats;
        }

        Stats targetStat = stats.Find((x) => x.player.playerStats.type == p_player.playerStats.type);
        targetStat.fightBad++;
    }

    public void Save(Player p_player)
    {
        if ( GameManager.instance.state != GameManager.eState.PLAY )
        {
            return;
        }

        List<Stats> stats = null;
        if (p_player.playerTeam.team == PlayerTeam.eTeam.TEAM_1)
        {
            stats = team1Stats;
        }
        else
        {
            stats = team2Stats;
        }

        Stats targetStat = stats.Find((x) => x.player.playerStats.type == p_player.playerStats.type);
        targetStat.savesTotal++;
    }

    /// <summary>
    /// GoalScore calls this with the conceding goalie before it switches state to GOAL, which is
    /// why the PLAY check passes; a null goalie throws at the team lookup.
    /// </summary>
    public void FailSave(Player p_player)
    {
        if ( GameManager.instance.state != GameManager.eState.PLAY )
        {
            return;
        }

        List<Stats> stats = null;
        if (p_player.playerTeam.team == PlayerTeam.eTeam.TEAM_1)
        {
            stats = team1Stats;
        }
        else
        {
            stats = team2Stats;
        }

        Stats targetStat = stats.Find((x) => x.player.playerStats.type == p_player.playerStats.type);
        targetStat.saveBad++;
    }
}
