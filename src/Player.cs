/*
 * Holds the references and shared state of one skater: its movement direction, sprint factor, and
 * aiming and puck-holding flags, which Controls reads and writes.
 */
using System.Collections.Generic;
using UnityEngine;

public class Player : MonoBehaviour
{
    public Rigidbody body;
    [HideInInspector]
    public Collider col;

    public RotateToForwardVelocity rotateForwardBody;
    public PlayerStats playerStats;
    public PlayerActions playerActions;
    public PlayerPuckGrabber grabber;
    public HandAI leftHand;
    public HandAI rightHand;
    public PlayerTeam playerTeam;
    public Controls controls;

    public GameObject highlightObj;

    public GoalShootAreaManager goal;

    public List<Transform> avoidanceNodes;

    /// <summary>
    /// When false, Controls skips both input and pushes for this player.
    /// </summary>
    public bool canInteract = true;
    public float currentSprint;
    public Vector3 moveDirection;
    public Transform head;

    public bool canShoot;
    public bool isHoldingPuck;

    protected void Start()
    {
        canShoot = false;
        body.ResetCenterOfMass();
        body.ResetInertiaTensor();
        col = body.GetComponent<Collider>();
        currentSprint = 1f;
        moveDirection = Vector3.zero;
    }

    public Vector3 GetVelocity()
    {
        return body.velocity;
    }

    /// <summary>
    /// Attaching this body to the given joint marks the player as holding the puck, which Controls
    /// checks in FixedUpdate.
    /// </summary>
    public void ConnectToSpringJoing(SpringJoint p_springJoing)
    {
        p_springJoing.connectedBody = body;
        isHoldingPuck = true;
    }
}
