/*
 * Carries out a tutorial player's actions on the shared puck and on other players: passing,
 * shooting, aiming, body checks and knockdowns. A hit player gets three coroutines started
 * together. The grabber object goes inactive, canInteract goes false with a knockdown effect and a
 * possible HUD banner, and the facing target tips over and stands back up. Pass and Shoot release
 * the puck before pushing it, then swing the hands and turn the body toward the puck. The puck,
 * sound and game managers are reached through their static instances.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using XInputDotNetPure;

public class TutorialPlayerActions : MonoBehaviour
{
    /// <summary>
    /// Range that the body check impulse is clamped to before player power scales it. The max is
    /// also the fixed force for goalie checks, knockouts and fights.
    /// </summary>
    private const float BODY_CHECK_MIN_FORCE = 10.0f;
    private const float BODY_CHECK_MAX_FORCE = 20.0f;
    private const float PUSH_FACE_TOWARDS_FORCE = 2.75f;

    private const float PASS_DISABLE_TIME = 1.0f;
    private const float BODY_CHECK_DISABLE_TIME = 3.0f;

    /// <summary>
    /// Body check reach in world units; the distance must be strictly less than this.
    /// </summary>
    private const float CAN_BODY_CHECK_DISTANCE = 3.3f;

    public TutorialPlayer player;


    /// <summary>
    /// Tips the body target 90 or 270 degrees about X at random, holds it down, then stands it back
    /// up. At a 0.02 s fixed step each 30-step phase lasts 0.6 s and eases 20% of the remaining
    /// angle per step, about 3.9 s in all. The final line sets it upright with the heading it had
    /// at the start, also when it was still down from an earlier fall.
    /// </summary>
    private IEnumerator FallDownBody(Transform p_trans)
    {
        float speed = 10.0f;
        Quaternion origRot = Quaternion.Euler(0.0f, p_trans.eulerAngles.y, 0.0f);

        float angle = 0.0f;

        // Random.Range with int bounds excludes 2, so each side is picked half the time.
        if (Random.Range(0, 2) == 0)
        {
            angle = 90.0f;
        }
        else
        {
            angle = 270.0f;
        }
        

        SfxManager.instance.PlaySound(SfxManager.eSound.KNOCK_DOWN, player.body.position);

        Vector3 dest = new Vector3(angle, p_trans.eulerAngles.y, p_trans.eulerAngles.z);
        for (int i = 0; i < 30; i++)
        {
            yield return new WaitForFixedUpdate();
            p_trans.rotation = Quaternion.Lerp(p_trans.rotation, Quaternion.Euler(dest), Time.deltaTime * speed);
        }

        yield return new WaitForSeconds(2.6999998f);

        dest = new Vector3(0.0f, p_trans.eulerAngles.y, p_trans.eulerAngles.z);
        for (int i = 0; i < 30; i++)
        {
            yield return new WaitForFixedUpdate();
            p_trans.rotation = Quaternion.Lerp(p_trans.rotation, Quaternion.Euler(dest), Time.deltaTime * speed);
        }

        p_trans.rotation = origRot;

    }


    /// <summary>
    /// Overlapping runs share one active flag, so the earliest wait to finish turns the grabber
    /// back on. A 1 s lock from t=0 reactivates it at t=1, even if a 3 s lock began at t=0.5.
    /// </summary>
    private IEnumerator DisableHoldingPuckForSeconds(TutorialPlayer p_player, float p_time)
    {
        p_player.grabber.gameObject.SetActive(false);
        yield return new WaitForSeconds(p_time);
        p_player.grabber.gameObject.SetActive(true);
    }

    private IEnumerator DisablePlayerControls(TutorialPlayer p_player, float p_time)
    {
        // The effect is spawned at the body position and not destroyed here.
        GameObject go = Instantiate(TutorialGameManager.instance.knockdownEffect);
        go.transform.position = p_player.body.position;

        bool isShowingSystemFail = false;

        // The banner shows only for the player its controls currently drive, and only where a match
        // HUD exists. The flag makes the hide match the show even if control switches during the wait.
        if (p_player.controls.currentPlayer == p_player && GameHudManager.instance != null)
        {
            // Outside multiplayer each team has its own banner; multiplayer uses the single
            // systemFailP.
            if (MainManager.gameMode != MainManager.eGameMode.MULTIPLAYER)
            {
                if (p_player.playerTeam.team == TutorialPlayerTeam.eTeam.TEAM_1)
                {
                    GameHudManager.instance.systemFailP1.SetActive(true);
                }
                else
                {
                    GameHudManager.instance.systemFailP2.SetActive(true);
                }
            }
            else
            {
                GameHudManager.instance.systemFailP.SetActive(true);
            }

            isShowingSystemFail = true;
        }

        // As with the grabber, overlapping runs restore canInteract as soon as the first wait
        // ends.
        p_player.canInteract = false;
        yield return new WaitForSeconds(p_time);
        p_player.canInteract = true;

        if (isShowingSystemFail)
        {
            if (MainManager.gameMode != MainManager.eGameMode.MULTIPLAYER)
            {
                if (p_player.playerTeam.team == TutorialPlayerTeam.eTeam.TEAM_1)
                {
                    GameHudManager.instance.systemFailP1.SetActive(false);
                }
                else
                {
                    GameHudManager.instance.systemFailP2.SetActive(false);
                }
            }
            else
            {
                GameHudManager.instance.systemFailP.SetActive(false);
            }
        }
       
    }

    /// <summary>
    /// Chooses the receiver from the passer's team. It skips players that cannot interact, the
    /// player the controls currently drive, goalies, and the passer. The first player left becomes
    /// the candidate. Later ones replace it only when strictly nearer the puck (p_isNearPuck) or
    /// strictly farther, so ties keep list order. With teammates 4 and 9 units from the puck, a
    /// near pass picks the one at 4.
    /// </summary>
    public void Pass(bool p_isNearPuck)
    {
        TutorialPuckAI.instance.chargeEffectObj.SetActive(false);
        TutorialPuckAI.instance.shootEffectObj.SetActive(false);

        Vector3 puckPos = TutorialPuckAI.instance.body.position;

        TutorialPlayer finalPlayer = null;

        foreach (TutorialPlayer p in player.playerTeam.teamList)
        {
            if(!p.canInteract)
            {
                continue;
            }
            if (p.controls.currentPlayer == p)
            {
                continue;
            }
            if (p.playerStats.type == PlayerStats.eType.GOALIE)
            {
                continue;
            }
            if (p == player) //SKIP THIS PLAYER
            {
                continue;
            }
            if (finalPlayer == null)
            {
                finalPlayer = p;
                continue;
            }

            if (p_isNearPuck)
            {
                if (Vector3.Distance(p.body.position, puckPos) < Vector3.Distance(finalPlayer.body.position, puckPos))
                {
                    finalPlayer = p;
                }
            }
            else
            {
                if (Vector3.Distance(p.body.position, puckPos) > Vector3.Distance(finalPlayer.body.position, puckPos))
                {
                    finalPlayer = p;
                }
            }

        }

        // With no eligible teammate nothing happens, including the control switch.
        if (finalPlayer != null)
        {
            // Only field players lose their grabber, for PASS_DISABLE_TIME.
            if (player.playerStats.type != PlayerStats.eType.GOALIE)
            {
                StartCoroutine(DisableHoldingPuckForSeconds(player, PASS_DISABLE_TIME));     
            }
            if (player.isHoldingPuck)
            {
                SfxManager.instance.PlaySound(SfxManager.eSound.STICK_WOOSH, TutorialPuckAI.instance.body.position);
                if (Random.Range(0, 2) == 0)
                {
                    SfxManager.instance.PlaySound(SfxManager.eSound.PUCK_SLAP, TutorialPuckAI.instance.body.position);
                }
                else
                {
                    SfxManager.instance.PlaySound(SfxManager.eSound.PUCK_SLAP2, TutorialPuckAI.instance.body.position);
                }
                // The puck is released before it is pushed to the receiver.
                TutorialPuckAI.instance.Release();
                TutorialPuckAI.instance.PushToPlayer(finalPlayer);
                player.rotateForwardBody.LookAtTarget(TutorialPuckAI.instance.transform);
                player.leftHand.SwooshStick();
                player.rightHand.SwooshStick();
            }
            else if (player.playerStats.type == PlayerStats.eType.GOALIE)//GOALIE SHOULD SHOOT WITHOUT THE STICK
            {
                TutorialPuckAI.instance.PushToPlayer(finalPlayer);
            }

            // Control moves to the receiver in every case that reaches here. This includes a
            // passer who held no puck and is not a goalie, where no push happened.
            player.controls.currentPlayer = finalPlayer;
        }
    }

    /// <summary>
    /// Always uses the full 20 impulse times the checker's power, so power 1.5 gives 30. The puck
    /// drops only when the pushed player owns it.
    /// </summary>
    public void GoalieBodyCheck(TutorialPlayer p_pushPlayer)
    {
        StartCoroutine(DisableHoldingPuckForSeconds(p_pushPlayer, BODY_CHECK_DISABLE_TIME));
        StartCoroutine(DisablePlayerControls(p_pushPlayer, BODY_CHECK_DISABLE_TIME));
        StartCoroutine(FallDownBody(p_pushPlayer.rotateForwardBody.target));

        SfxManager.instance.PlaySound(SfxManager.eSound.PUNCH, player.body.position);
        
        float playerSpeed = BODY_CHECK_MAX_FORCE;
        p_pushPlayer.body.AddForce((p_pushPlayer.body.position - player.body.position).normalized * playerSpeed * player.playerStats.power, ForceMode.Impulse);
        if (TutorialPuckAI.instance.owner != null && TutorialPuckAI.instance.owner == p_pushPlayer)
        {
            TutorialPuckAI.instance.Release();
        }
    }

    public void KnockOutPlayer(TutorialPlayer p_otherPlayer)
    {
        StartCoroutine(DisableHoldingPuckForSeconds(p_otherPlayer, BODY_CHECK_DISABLE_TIME));
        StartCoroutine(DisablePlayerControls(p_otherPlayer, BODY_CHECK_DISABLE_TIME));
        StartCoroutine(FallDownBody(p_otherPlayer.rotateForwardBody.target));

        // The direction runs from the acting player to the victim, so the victim is pushed away.
        p_otherPlayer.body.AddForce((p_otherPlayer.body.position - player.body.position).normalized * BODY_CHECK_MAX_FORCE * player.playerStats.power, ForceMode.Impulse);
    }

    /// <summary>
    /// Same as KnockOutPlayer but with double the impulse: 40 times power.
    /// </summary>
    public void ShootKnockOutPlayer(TutorialPlayer p_otherPlayer)
    {
        StartCoroutine(DisableHoldingPuckForSeconds(p_otherPlayer, BODY_CHECK_DISABLE_TIME));
        StartCoroutine(DisablePlayerControls(p_otherPlayer, BODY_CHECK_DISABLE_TIME));
        StartCoroutine(FallDownBody(p_otherPlayer.rotateForwardBody.target));

        p_otherPlayer.body.AddForce((p_otherPlayer.body.position - player.body.position).normalized * BODY_CHECK_MAX_FORCE * player.playerStats.power * 2.0f, ForceMode.Impulse);
    }

    /// <summary>
    /// Only hides the puck effects and resets both players' heat to zero.
    /// </summary>
    private void EnterFightMode(TutorialPlayer p_player1, TutorialPlayer p_player2)
    {
        TutorialPuckAI.instance.shootEffectObj.SetActive(false);
        TutorialPuckAI.instance.chargeEffectObj.SetActive(false);

        p_player1.playerStats.currentHeat = 0;
        p_player2.playerStats.currentHeat = 0;
    }

    /// <summary>
    /// Acts only on the puck owner. It returns without effect when this player's controls are auto
    /// controlled on easy difficulty. It also returns when nobody owns the puck, when the owner is
    /// a teammate or a goalie, or when the owner is 3.3 units or more away.
    /// </summary>
    public void BodyCheck()
    {
        TutorialPlayer player2 = TutorialPuckAI.instance.owner;
        
        if (player.controls.isAutoControlled && AIDifficulty.difficulty == AIDifficulty.eDifficulty.EASY)
        {
            return;
        }

        if (player2 == null) //NO PLAYER THATS HOLDING PUCK
        {
            return;
        }
        if(player2.playerTeam.team == player.playerTeam.team)
        {
            return;
        }
        if (player2.playerStats.type == PlayerStats.eType.GOALIE) //SKIP GOALIES
        {
            return;
        }
        if(Vector3.Distance(player2.body.position, player.body.position) >= CAN_BODY_CHECK_DISTANCE)
        {
            return;
        }
        SfxManager.instance.PlaySound(SfxManager.eSound.PUNCH, player.body.position);
        // Both locks start before the branch below, so a fight push also disables the victim for 3
        // s.
        StartCoroutine(DisableHoldingPuckForSeconds(player2, BODY_CHECK_DISABLE_TIME));
        StartCoroutine(DisablePlayerControls(player2, BODY_CHECK_DISABLE_TIME)); 
        
        //scale
        float playerSpeed = player.body.velocity.sqrMagnitude;
        // The impulse grows with squared speed. 8 units/s gives 64 x 0.25 = 16. 4 units/s gives 4,
        // raised to 10. 10 units/s gives 25, capped at 20.
        playerSpeed *= 0.25f;
        

        if (playerSpeed < BODY_CHECK_MIN_FORCE)
        {
            playerSpeed = BODY_CHECK_MIN_FORCE;
        }
        else if (playerSpeed > BODY_CHECK_MAX_FORCE)
        {
            playerSpeed = BODY_CHECK_MAX_FORCE;
        }

        // A victim that was aiming has its aim hidden and loses the shot.
        if (player2.canShoot)
        {
            player2.playerActions.StopAim();
            player2.canShoot = false;
        }

        // At the heat threshold, heat resets and the push uses full force with no fall. Below it,
        // heat rises by one (except during an intro state), and the speed-scaled push comes with a
        // fall.
        if (player2.playerStats.currentHeat >= TutorialPlayerStats.HEAT_TO_START_FIGHT)
        {
            EnterFightMode(player2, player); 
            player.rotateForwardBody.LookAtTarget(player2.body.transform);
            player.leftHand.PushHands();
            player.rightHand.PushHands();
            player2.body.AddForce((player2.body.position - player.body.position).normalized * BODY_CHECK_MAX_FORCE * player.playerStats.power, ForceMode.Impulse);
        }
        else
        { 
            player.rotateForwardBody.LookAtTarget(player2.body.transform);
            player.leftHand.PushHands();
            player.rightHand.PushHands();
            if (GameManager.instance == null || GameManager.instance.state != GameManager.eState.INTRO)
            {
                player2.playerStats.currentHeat++;
            }
            player2.body.AddForce((player2.body.position - player.body.position).normalized * playerSpeed * player.playerStats.power, ForceMode.Impulse);
            StartCoroutine(FallDownBody(player2.rotateForwardBody.target));
        }
        // Reached in both branches, so a successful check always frees the puck.
        TutorialPuckAI.instance.Release();
    }

    /// <summary>
    /// Returns whether aiming began; without the puck, no aim is shown.
    /// </summary>
    public bool StartAim()
    {
        if (!player.isHoldingPuck)
        {
            return false;
        }
        
        player.goal.ShowAim();

        return true;
    }

    public void StopAim()
    {
        player.goal.HideAim();
    }

    public void ChangeAim(TutorialGoalShootAreaManager.ePositions p_pos)
    {
        player.goal.ChangeAimLocation(p_pos);
    }

    /// <summary>
    /// Aim is hidden and the puck released before Shoot sends it toward player.goal.aim. The effect
    /// is placed at the puck's position after that call.
    /// </summary>
    public void Shoot()
    {
        if (!player.isHoldingPuck)
        {
            return;
        }
        SfxManager.instance.PlaySound(SfxManager.eSound.STICK_WOOSH, TutorialPuckAI.instance.body.position);
        if (Random.Range(0, 2) == 0)
        {
            SfxManager.instance.PlaySound(SfxManager.eSound.PUCK_SLAP, TutorialPuckAI.instance.body.position);
        }
        else
        {
            SfxManager.instance.PlaySound(SfxManager.eSound.PUCK_SLAP2, TutorialPuckAI.instance.body.position);
        }
        StartCoroutine(DisableHoldingPuckForSeconds(player, PASS_DISABLE_TIME));
        StopAim();
        TutorialPuckAI.instance.Release();
        TutorialPuckAI.instance.Shoot(player.goal.aim, player);
        TutorialPuckAI.instance.shootEffectObj.SetActive(true);
        player.rotateForwardBody.LookAtTarget(TutorialPuckAI.instance.transform);
        player.leftHand.SwooshStick();
        player.rightHand.SwooshStick();

        GameObject go = Instantiate(TutorialGameManager.instance.shootEffect);
        go.transform.position = TutorialPuckAI.instance.body.position;


    }
}
