/*
 * Holds the references and flags that a tutorial player's parts share. Start resets the body's
 * mass data and fills col from the body.
 */
using System.Collections.Generic;
using UnityEngine;

public class TutorialPlayer : MonoBehaviour
{
    public Rigidbody body;
    /// <summary>
    /// Filled in Start; until then it is null, which the off-screen indicator treats as not
    /// visible.
    /// </summary>
    [HideInInspector] public Collider col;
    public TutorialRotateToForwardVelocity rotateForwardBody;
    public TutorialPlayerStats playerStats;
    public TutorialPlayerActions playerActions;
    public TutorialPlayerPuckGrabber grabber;
    public TutorialHandAI leftHand;
    public TutorialHandAI rightHand;
    public TutorialPlayerTeam playerTeam;
    public TutorialControls controls;
    public GameObject highlightObj;
    public TutorialGoalShootAreaManager goal;
    public List<Transform> avoidanceNodes;

    public bool canInteract = true;
    public float currentSprint;
    public Vector3 moveDirection;
    public Transform head;

    public bool canShoot;
    public bool isHoldingPuck;

    protected void Start()
    {
        canShoot = false;

        // Recomputes the centre of mass and the inertia from the attached colliders, dropping any
        // custom values.
        body.ResetCenterOfMass();
        body.ResetInertiaTensor();

        col = body.GetComponent<Collider>();
        currentSprint = 1.0f;
        moveDirection = Vector3.zero;
    }

    public Vector3 GetVelocity()
    {
        return body.velocity;
    }

    /// <summary>
    /// Sets isHoldingPuck; nothing in this class clears it.
    /// </summary>
    public void ConnectToSpringJoing(SpringJoint p_springJoing)
    {
        p_springJoing.connectedBody = body;
        isHoldingPuck = true;
    }
}
