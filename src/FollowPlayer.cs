/*
 * Moves the camera to trail the puck's holder, or the loose puck, while keeping x inside a fixed
 * band. The camera sits a z offset from the target, and that offset grows as the target moves
 * toward positive z. In multiplayer, the client that does not own the lobby mirrors the offset and
 * faces the camera the other way. During INTRO the camera orbits the arena instead. Once both
 * players are ready, it resets positions and enters SETUP, and a coroutine turns SETUP into PLAY
 * after three seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FollowPlayer : MonoBehaviour
{
    private const float MAX_POS_Z = 42.93485f;
    private const float MIN_POS_Z = -42.93489f;
    
    private const float MAX_OFFSET_Z = -32.0f;
    private const float MIN_OFFSET_Z = -17.2f;

    private const float ROTATE_SPEED = 5.0f;
    public const float ROTATION_X = 50.52f;

    public float offSetZ;
    public Transform target;

    private const float HORIZONTAL_DISTANCE_TO_EDGE_TO_MOVE_CAM = 3.0f;
    private const float MIN_POS_X = 12.0f;
    private const float MAX_POS_X = 28.0f;
    private const float CAM_FOLLOW_SPEED = 5.5f;

    private bool isOppositeDay = false;

    void Start()
    {
        // Only a multiplayer client whose Steam ID differs from the lobby owner's sets this flag.
        // The flag flips the sign of the z offset and gives the camera a 180-degree yaw.
        if(MainManager.gameMode == MainManager.eGameMode.MULTIPLAYER && Steamworks.SteamUser.GetSteamID() != LobbyManager.instance.lobbyOwner)
        {
            isOppositeDay = true;
        }
    }

    Vector3 AdjustX(Vector3 p_dest)
    {
        if(p_dest.x < MIN_POS_X)
        {
            p_dest.x = MIN_POS_X;
        }
        else if(p_dest.x > MAX_POS_X)
        {
            p_dest.x = MAX_POS_X;
        }
        return p_dest;
    }

    void AdjustOffset()
    {
        float pos_Z = target.position.z;
        // Shifts z so the rink minimum maps to 0. Example: a target at z 0 gives about 42.93 /
        // 85.87 ≈ 0.5, so offSetZ ≈ -14.8 * 0.5 - 17.2 ≈ -24.6, always clamped between -17.2 and
        // -32.
        pos_Z += -MIN_POS_Z;
        if(pos_Z == 0.0f)
        {
            pos_Z = 0.001f;
        }
        float percentage = pos_Z / (MAX_POS_Z - MIN_POS_Z);

        if (percentage > 1.0f)
        {
            percentage = 1.0f;
        }
        else if (percentage < 0.0f)
        {
            percentage = 0.0f;
        }

        offSetZ = ((MAX_OFFSET_Z - MIN_OFFSET_Z) * percentage) + MIN_OFFSET_Z;
    }

    IEnumerator ReadyToPlay()
    {
        yield return new WaitForFixedUpdate();
        PuckAI.instance.body.velocity = Vector3.zero;
        GameManager.instance.ResetPositions();
        yield return new WaitForSeconds(3.0f);
        GameManager.instance.state = GameManager.eState.PLAY;
    }

    private void RotateAroundArena()
    {
        transform.RotateAround(new Vector3(20.0f, 0.0f, 0.0f), Vector3.up, Time.deltaTime * ROTATE_SPEED);

        if(GameHudManager.instance.isP1Ready && GameHudManager.instance.isP2Ready)
        {
            if(PuckAI.instance.owner != null)
            {
                PuckAI.instance.Release();
            }
            PuckAI.instance.body.velocity = Vector3.zero;
            GameManager.instance.ResetPositions();
            // Restores the fixed pitch and the team-facing yaw after the orbit has turned the
            // camera.
            Camera.main.transform.eulerAngles = new Vector3(ROTATION_X, isOppositeDay ? 180.0f : 0.0f, 0.0f);
            GameHudManager.instance.ShowGame();
            GameManager.instance.state = GameManager.eState.SETUP;
            StartCoroutine(ReadyToPlay());
        }
    }

    private void FixedUpdate()
    {
        if (GameManager.instance.state == GameManager.eState.GOAL)
            return;

        if (GameManager.instance.state == GameManager.eState.PLAY || GameManager.instance.state == GameManager.eState.SETUP || GameManager.instance.state == GameManager.eState.END_PERIOD)
        {
            //if follow player
            if (PuckAI.instance.owner != null)
            {
                target = PuckAI.instance.owner.body.transform;
            }
            else //if follow puck
            {
                target = PuckAI.instance.body.transform;
            }
        }

        if (GameManager.instance.state == GameManager.eState.INTRO)
        {
            RotateAroundArena();
            return;
        }

        Vector3 dest = new Vector3(target.position.x, transform.position.y, target.position.z + (isOppositeDay ? -offSetZ : offSetZ));
        dest = AdjustX(dest);
        transform.position = Vector3.Lerp(transform.position, dest, Time.deltaTime * CAM_FOLLOW_SPEED);

        // The offset is recomputed after the move, so each step uses the offset from the previous
        // target position.
        AdjustOffset();
    }
}
