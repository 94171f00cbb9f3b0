/*
 * Swaps a player's normal hand for a separate punching hand during a fight and handles punches and
 * hits. When the state becomes FIGHT and the hand's owner is one of the two fighters, it points
 * the normal hand at fightTarget, waits for both fighters to slow down, then disables the normal
 * hand, enables this one and starts MaintainPosition. Punch pushes the rigidbody forward;
 * MaintainPosition lets it fly for PUNCH_TIME, then eases the hand back and re-arms it. A
 * collision with an opposing fighter plays effects, reports the hit to the game manager and bobs
 * the victim's head, and returning to PLAY restores the normal hand.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FightHands : MonoBehaviour
{
    public HandAI handAI;
    public Transform fightTarget;
    public Rigidbody body;
    /// <summary>
    /// Saved in Start so the normal hand's target can be restored when play resumes.
    /// </summary>
    private Transform origTarget;
    /// <summary>
    /// Cleared by each punch and set again only once the hand has eased back within 0.1 units of
    /// its target.
    /// </summary>
    private bool isReadyToPunch;
    /// <summary>
    /// While set, MaintainPosition stops steering so the applied force alone moves the hand.
    /// </summary>
    private bool isPunching;

    private const float PUNCH_FORCE_MAX = 0.0005f;
    private const float PUNCH_FORCE_MIN = 0.0004f;
    private const float PUNCH_TIME = 0.005f;
    private const float HAND_BACK_SPEED = 10.5f;
    /// <summary>
    /// Set by Punch and cleared when a hit registers, so one punch scores at most one hit.
    /// </summary>
    private bool canHit;
    private Player enemeyPlayer;
    private void Start()
    {
        origTarget = handAI.target;
        body = GetComponent<Rigidbody>();
        GameManager.instance.AddListenerToChangeState(ChangeStateListener);
        // The punching hand's visual child stays hidden until a fight begins.
        transform.GetChild(0).gameObject.SetActive(false);
        canHit = false;
    }
    /// <summary>
    /// Runs every physics step until stopped by name; outside a punch it lerps the hand toward its
    /// target by 10.5 × step of the gap (21% with a 0.02 s step) and keeps it aimed at fightTarget.
    /// </summary>
    IEnumerator MaintainPosition()
    {
        float timer = 0;
        while(true)
        {
            yield return new WaitForFixedUpdate();
            if(isPunching)
            {
                // A zero timer marks the first step after Punch, when the countdown starts.
                if(timer == 0)
                {
                    timer = PUNCH_TIME;
                }
                timer -= Time.deltaTime;
                // With a 0.02 s step, 0.005 s runs out on the first decrement, so the free flight
                // lasts one physics step.
                if(timer < 0)
                {
                    timer = 0;
                    isPunching = false;
                }
                continue;
            }
            transform.position = Vector3.Lerp(transform.position, handAI.target.position, Time.deltaTime * HAND_BACK_SPEED);
            transform.LookAt(fightTarget);
            // Snapping within 0.1 units ends the easing, which on its own only approaches the
            // target.
            if(Vector3.Distance(transform.position, handAI.target.position) < 0.1f)
            {
                transform.position = handAI.target.position;
                isReadyToPunch = true;
            }
        }
    }
    /// <summary>
    /// Polls each physics step until neither fighter's squared speed exceeds 3, then swaps the
    /// hands.
    /// </summary>
    IEnumerator WaitUntilFightersAreReady()
    {
        while(true)
        {
            yield return new WaitForFixedUpdate();
            bool canExit = true;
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
        HideHandAndShowFightHand();
        yield break;
    }
    /// <summary>
    /// The normal hand's collider and visual are turned off and this hand's turned on at the same
    /// spot, so only one of the two collides at a time.
    /// </summary>
    void HideHandAndShowFightHand()
    {
        handAI.GetComponent<Collider>().enabled = false;
        handAI.transform.GetChild(0).gameObject.SetActive(false);
        GetComponent<Collider>().enabled = true;
        transform.GetChild(0).gameObject.SetActive(true);
        transform.position = handAI.transform.position;
        // Started by name so ShowHandAndHideFightHand can stop it by name.
        StartCoroutine("MaintainPosition");
        isReadyToPunch = true;
    }
    void ShowHandAndHideFightHand()
    {
        StopCoroutine("MaintainPosition");
        handAI.GetComponent<Collider>().enabled = true;
        handAI.transform.GetChild(0).gameObject.SetActive(true);
        // The normal hand reappears where the punching hand last was.
        handAI.transform.position = transform.position;
        GetComponent<Collider>().enabled = false;
        transform.GetChild(0).gameObject.SetActive(false);
    }
    void ChangeStateListener(GameManager.eState p_newState)
    {
        if(p_newState == GameManager.eState.FIGHT)
        {
            // Hands of players outside the fight keep their normal target, and their punching hand
            // stays hidden.
            if(GameManager.instance.fighter1 != handAI.owner && GameManager.instance.fighter2 != handAI.owner)
            {
                return;
            }
            StartCoroutine(WaitUntilFightersAreReady());
            // The target switches at once, while the hand swap waits for the fighters to settle.
            handAI.target = fightTarget;
        }
        else if(p_newState == GameManager.eState.PLAY)
        {
            // Runs on every switch to PLAY, whether or not this hand took part in a fight.
            ShowHandAndHideFightHand();
            handAI.target = origTarget;
        }
        return;
    }
    /// <summary>
    /// Ignored until the hand is back in place and any earlier punch has finished.
    /// </summary>
    public void Punch()
    {
        if(isReadyToPunch == false)
        {
            return;
        }
        if(isPunching == true)
        {
            return;
        }
        SfxManager.instance.PlaySound(SfxManager.eSound.PUNCH_WOOSH, transform.position);
        isPunching = true;
        isReadyToPunch = false;
        // The force follows the owner's facing target, which the fight controls keep pointed at
        // the enemy.
        body.AddForce(handAI.owner.rotateForwardBody.target.forward * Random.Range(PUNCH_FORCE_MIN, PUNCH_FORCE_MAX));
        canHit = true;
    }
    /// <summary>
    /// Eases the hit player's head up to a random height of 1–2 units over 10 physics steps, then
    /// back toward zero over 10 more; with a 0.02 s step each step closes 20% of the gap.
    /// </summary>
    IEnumerator PopHead()
    {
        Vector3 dest = new Vector3(0, Random.Range(1.0f, 2.0f), 0);
        for (int i = 0; i < 10; i++)
        {
            yield return new WaitForFixedUpdate();
            enemeyPlayer.head.transform.localPosition = Vector3.Lerp(enemeyPlayer.head.transform.localPosition, dest, Time.deltaTime * 10.0f);
        }
        dest = Vector3.zero;
        for (int i = 0; i < 10; i++)
        {
            yield return new WaitForFixedUpdate();
            enemeyPlayer.head.transform.localPosition = Vector3.Lerp(enemeyPlayer.head.transform.localPosition, dest, Time.deltaTime * 10.0f);
        }
        yield break;
    }
    private void OnCollisionEnter(Collision collision) 
    {
        if(GameManager.instance.state != GameManager.eState.FIGHT)
        {
            return;
        }
        if(canHit == false)
        {
            return;
        }
        // Only contacts with an object named controller count as striking a player.
        if(collision.gameObject.name != "controller")
        {
            return;
        }
        Player hitPlayer = collision.gameObject.GetComponentInParent<Player>();
        // Hits on a teammate, or on a body no player owns, are ignored.
        if(hitPlayer == null || hitPlayer.playerTeam.team == handAI.owner.playerTeam.team)
        {
            return;
        }
        // The struck player's controller rumbles one motor chosen at random; for team 1 only when
        // player one's device is a gamepad.
        if(hitPlayer.playerTeam.team == PlayerTeam.eTeam.TEAM_1)
        {
            if(CustomControlsManager.instance.deviceP1 == CustomControlsManager.eDevice.GAMEPAD)
            {
                if(Random.Range(0, 2) == 0)
                {
                    ControllerDetector.instance.VibrateController(XInputDotNetPure.PlayerIndex.One, 0.3f, 0.0f);
                }
                else
                {
                    ControllerDetector.instance.VibrateController(XInputDotNetPure.PlayerIndex.One, 0.0f, 0.3f);
                }
            }
        }
        else if(hitPlayer.playerTeam.team == PlayerTeam.eTeam.TEAM_2)
        {
            if(Random.Range(0, 2) == 0)
            {
                ControllerDetector.instance.VibrateController(XInputDotNetPure.PlayerIndex.Two, 0.3f, 0.0f);
            }
            else
            {
                ControllerDetector.instance.VibrateController(XInputDotNetPure.PlayerIndex.Two, 0.0f, 0.3f);
            }
        }
        // Both branches act the same; a hit on anyone other than the two current fighters plays no
        // effect and leaves canHit set.
        if(hitPlayer == GameManager.instance.fighter2)
        {
            SfxManager.instance.PlaySound(SfxManager.eSound.PUNCH, transform.position);
            Instantiate(GameManager.instance.hitEffect, transform.position, transform.rotation);
            GameManager.instance.FightHit(hitPlayer);
            enemeyPlayer = hitPlayer;
            // Restarting by name cancels a head bob already running before a new one begins.
            StopCoroutine("PopHead");
            StartCoroutine("PopHead");
            canHit = false;
        }
        else if(hitPlayer == GameManager.instance.fighter1)
        {
            SfxManager.instance.PlaySound(SfxManager.eSound.PUNCH, transform.position);
            Instantiate(GameManager.instance.hitEffect, transform.position, transform.rotation);
            GameManager.instance.FightHit(hitPlayer);
            enemeyPlayer = hitPlayer;
            StopCoroutine("PopHead");
            StartCoroutine("PopHead");
            canHit = false;
        }
    }
}
