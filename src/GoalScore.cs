/*
 * Detects the puck in one goal and runs the goal sequence for the side held in team. Two paths add
 * to a shared ticks count. A per-frame check of the puck's position against this collider's bounds
 * fires at 3. The trigger callbacks add one on entry and one per stay step, and fire at 4. A
 * background loop clears ticks one second after it sees them above zero. Either path plays
 * effects, charges the opposing goalie and sets state to GOAL, which halts both paths until play
 * resumes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GoalScore : MonoBehaviour
{
    /// <summary>
    /// Static, so every goal shares it; any collider entering a trigger during PLAY or INTRO sets
    /// it, and SlowTickReturn clears it.
    /// </summary>
    public static bool possibleIn = false;
    public PlayerTeam.eTeam team;
    float ticks = 0.0f;
    Collider col;

    /// <summary>
    /// The reset comes one second after ticks is first seen above zero, not after the last tick, so
    /// ticks added during that second are wiped as well.
    /// </summary>
    IEnumerator SlowTickReturn()
    {
        while ( true )
        {
            yield return new WaitForFixedUpdate();
            if ( ticks > 0 )
            {
                yield return new WaitForSeconds( 1.0f );
                ticks = 0.0f;
                possibleIn = false;
                Debug.Log( "POSSIBLE IN: " + possibleIn );
            }
        }
    }

    /// <summary>
    /// The first yield comes before col is used, which is why Start can assign col after starting
    /// this coroutine.
    /// </summary>
    IEnumerator TrackPuckPosition()
    {
        while ( true )
        {
            yield return null;
            if ( GameManager.instance.state != GameManager.eState.PLAY )
            {
                continue;
            }

            if ( col.bounds.Contains( PuckAI.instance.body.position ) )
            {
                Debug.LogWarning( "GOAL BY POSITION" );
                ticks++;
                Debug.Log( "TICKS: " + ticks );

                // Example: with ticks at 0, the third frame that finds the puck inside fires the
                // goal; trigger ticks add to the same total, so it can fire sooner.
                if ( ticks < 3.0f )
                {
                    continue;
                }
                SfxManager.instance.PlaySound( SfxManager.eSound.GOAL, transform.position );
                SfxManager.instance.PlayRandomMusic();
                Debug.Log( "GOOOOOOOOOOOAAAAAAAAAAAAALLLLLLLLL!!!!!!!!" );

                if ( team == PlayerTeam.eTeam.TEAM_1 )
                {
                    GameManager.instance.sirenEffect1.StartSiren();
                    GameManager.instance.goalEffectObj1.SetActive( true );
                    GameManager.instance.irm.GoalReached( PlayerTeam.eTeam.TEAM_1 );
                    // team is the scoring side: a TEAM_1 goal charges controller2's goalie with a
                    // failed save, and this runs before state becomes GOAL because FailSave
                    // records only in PLAY.
                    GameStats.instance.FailSave( GameManager.instance.controller2.currentPlayer.playerTeam.teamList.Find( ( x ) => x.playerStats.type == PlayerStats.eType.GOALIE ) );
                    
                }
                else
                {
                    GameManager.instance.sirenEffect2.StartSiren();
                    GameManager.instance.goalEffectObj2.SetActive( true );
                    GameManager.instance.irm.GoalReached( PlayerTeam.eTeam.TEAM_2 );
                    GameStats.instance.FailSave( GameManager.instance.controller1.currentPlayer.playerTeam.teamList.Find( ( x ) => x.playerStats.type == PlayerStats.eType.GOALIE ) );
                }
                if ( PuckAI.instance.owner != null )
                {
                    PuckAI.instance.Release();
                }

                GameManager.instance.state = GameManager.eState.GOAL;
                GameHudManager.instance.Score( team );
            }
        }
    }

    void Start()
    {
        StartCoroutine( SlowTickReturn() );
        StartCoroutine( TrackPuckPosition() );
        col = GetComponent<Collider>();
    }

    /// <summary>
    /// Waits half a second, then halves the puck's velocity once every nine physics steps, ten
    /// times, leaving 0.5^10, about 1/1024, of the speed.
    /// </summary>
    IEnumerator SlowDownPuck()
    {
        yield return new WaitForSeconds( 0.5f );
        for ( int i = 0; i < 10; i++ )
        {
            yield return new WaitForFixedUpdate();
            yield return new WaitForFixedUpdate();
            yield return new WaitForFixedUpdate();
            yield return new WaitForFixedUpdate();
            yield return new WaitForFixedUpdate();
            yield return new WaitForFixedUpdate();
            yield return new WaitForFixedUpdate();
            yield return new WaitForFixedUpdate();
            yield return new WaitForFixedUpdate();
            PuckAI.instance.body.velocity *= 0.5f;
        }
    }

    /// <summary>
    /// During INTRO a puck touching the goal is put back at its origin and nothing is counted.
    /// Example: entry makes ticks 1 and stay calls raise it to 2, 3 and 4, so the goal fires on the
    /// third stay call unless per-frame ticks or a reset change the count.
    /// </summary>
    public void Goal( Collider other )
    {
        if ( GameManager.instance.state != GameManager.eState.PLAY && GameManager.instance.state != GameManager.eState.INTRO )
        {
            return;
        }
        else if ( other.gameObject != PuckAI.instance.gameObject )
        {
            return;
        }
        else if ( GameManager.instance.state == GameManager.eState.INTRO )
        {
            PuckAI.instance.transform.position = PuckAI.instance.origPos;
            return;
        }

        Debug.LogWarning( "I AM INSIDE GOAL" );
        ticks++;
        Debug.Log( "TICKS: " + ticks );

        if ( ticks < 4.0f )
        {
            return;
        }
        SfxManager.instance.PlaySound( SfxManager.eSound.GOAL, transform.position );
        SfxManager.instance.PlayRandomMusic();
        Debug.Log( "GOOOOOOOOOOOAAAAAAAAAAAAALLLLLLLLL!!!!!!!!" + other.name );

        if ( team == PlayerTeam.eTeam.TEAM_1 )
        {
            GameManager.instance.sirenEffect1.StartSiren();
            GameManager.instance.goalEffectObj1.SetActive( true );
            GameManager.instance.irm.GoalReached( PlayerTeam.eTeam.TEAM_1 );
            GameStats.instance.FailSave( GameManager.instance.controller2.currentPlayer.playerTeam.teamList.Find( ( x ) => x.playerStats.type == PlayerStats.eType.GOALIE ) );
        }
        else
        {
            GameManager.instance.sirenEffect2.StartSiren();
            GameManager.instance.goalEffectObj2.SetActive( true );
            GameManager.instance.irm.GoalReached( PlayerTeam.eTeam.TEAM_2 );
            GameStats.instance.FailSave( GameManager.instance.controller1.currentPlayer.playerTeam.teamList.Find( ( x ) => x.playerStats.type == PlayerStats.eType.GOALIE ) );
        }

        if ( PuckAI.instance.owner != null )
        {
            PuckAI.instance.Release();
        }

        GameManager.instance.state = GameManager.eState.GOAL;
        GameHudManager.instance.Score( team );

    }

    /// <summary>
    /// Counts any collider, without checking whether it is the puck.
    /// </summary>
    void OnTriggerEnter( Collider other )
    {
        if ( GameManager.instance.state != GameManager.eState.PLAY && GameManager.instance.state != GameManager.eState.INTRO )
        {
            return;
        }

        possibleIn = true;
        ticks++;
    }

    public void OnTriggerStay( Collider other )
    {
        Goal( other );
    }
}
