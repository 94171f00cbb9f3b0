using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A tutorial skater, as its prefab would hold it. The root keeps the scripts; the body moves its
/// child "controller" (Rigidbody and capsule, pivot at ice level, never rotating) and with it the
/// facing pivot that carries the grabber, the puck holder and the hand targets. The hands are
/// Rigidbodies of their own, hung on the body by spring joints; the right one holds the stick.
/// </summary>
public static class TutorialSkater
{
    /// <summary>
    /// How far in front of the body the puck is held.
    /// </summary>
    public const float HOLDER_DISTANCE = 1.5f;

    public static TutorialPlayer Create(string p_name, PlayerStats.eType p_type, Vector3 p_position, float p_facing, TutorialControls p_controls, TutorialGoalShootAreaManager p_goal)
    {
        GameObject root = Build.Obj(p_name, null, p_position);
        TutorialPlayer player = root.AddComponent<TutorialPlayer>();
        player.controls = p_controls;
        player.goal = p_goal;
        player.playerTeam = root.AddComponent<TutorialPlayerTeam>();
        player.playerStats = root.AddComponent<TutorialPlayerStats>();
        player.playerStats.player = player;
        player.playerStats.type = p_type;
        player.playerActions = root.AddComponent<TutorialPlayerActions>();
        player.playerActions.player = player;

        GameObject controller = Build.Obj("controller", root.transform);
        player.body = controller.AddComponent<Rigidbody>();
        player.body.useGravity = false;
        player.body.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionY;
        CapsuleCollider capsule = controller.AddComponent<CapsuleCollider>();
        capsule.center = new Vector3(0, 1, 0);
        capsule.radius = 0.6f;
        TutorialMinimizeMovementRigidbody glide = controller.AddComponent<TutorialMinimizeMovementRigidbody>();
        glide.body = player.body;
        glide.drag = new Vector3(0.98f, 1, 0.98f);

        Transform pivot = Build.Obj("Pivot", controller.transform).transform;
        pivot.rotation = Quaternion.Euler(0, p_facing, 0);
        player.rotateForwardBody = root.AddComponent<TutorialRotateToForwardVelocity>();
        player.rotateForwardBody.player = player;
        player.rotateForwardBody.target = pivot;

        GameObject grabberObj = Build.Obj("Grabber", pivot, new Vector3(0, 0, HOLDER_DISTANCE));
        BoxCollider trigger = grabberObj.AddComponent<BoxCollider>();
        trigger.isTrigger = true;
        trigger.center = new Vector3(0, 0.5f, 0);
        trigger.size = new Vector3(2, 1, 2);
        player.grabber = grabberObj.AddComponent<TutorialPlayerPuckGrabber>();
        player.grabber.player = player;
        player.grabber.transHolder = Build.Obj("Holder", grabberObj.transform).transform;

        player.leftHand = Hand("LeftHand", player, Build.Obj("LeftHandTarget", pivot, new Vector3(-0.6f, 1, 0.6f)).transform, true);
        player.rightHand = Hand("RightHand", player, Build.Obj("RightHandTarget", pivot, new Vector3(0.6f, 1, 0.6f)).transform, false);
        // The stick needs a child with a child of its own.
        GameObject stick = Build.Obj("Stick", player.rightHand.transform);
        TutorialPlayerStickAI stickAI = stick.AddComponent<TutorialPlayerStickAI>();
        stickAI.body = stick.transform;
        Build.Obj("StickBlade", Build.Obj("StickShaft", stick.transform).transform);
        return player;
    }

    static TutorialHandAI Hand(string p_name, TutorialPlayer p_owner, Transform p_target, bool p_isLeft)
    {
        GameObject hand = Build.Obj(p_name, p_owner.transform);
        hand.transform.position = p_target.position;
        Build.Obj(p_name + "Glove", hand.transform);
        Rigidbody body = hand.AddComponent<Rigidbody>();
        body.useGravity = false;
        body.mass = 0.1f;
        SpringJoint spring = hand.AddComponent<SpringJoint>();
        spring.connectedBody = p_owner.body;
        spring.autoConfigureConnectedAnchor = false;
        spring.connectedAnchor = p_target.position - p_owner.body.position;
        spring.spring = 100;
        spring.damper = 5;
        TutorialHandAI handAI = hand.AddComponent<TutorialHandAI>();
        handAI.owner = p_owner;
        handAI.springJoint = spring;
        handAI.target = p_target;
        handAI.isLeft = p_isLeft;
        handAI.isStickHolder = !p_isLeft;
        return handAI;
    }

    /// <summary>
    /// Every player of a team lists all of them, itself included.
    /// </summary>
    public static void JoinTeam(List<TutorialPlayer> p_players, TutorialPlayerTeam.eTeam p_team)
    {
        foreach (TutorialPlayer player in p_players)
        {
            player.playerTeam.team = p_team;
            player.playerTeam.teamList = new List<TutorialPlayer>(p_players);
        }
    }
}
