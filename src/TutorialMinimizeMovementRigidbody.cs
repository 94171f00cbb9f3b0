/*
 * Each physics step sets the body's vertical velocity to zero and scales x and z by drag; a drag
 * of 0.9 keeps 90% per step.
 */
using UnityEngine;

public class TutorialMinimizeMovementRigidbody : MonoBehaviour
{
    public Rigidbody body;
    public Vector3 drag = Vector3.one;


    private void FixedUpdate()
    {
        Vector3 newVel = body.velocity;
        newVel.x *= drag.x;
        newVel.y *= 0;
        newVel.z *= drag.z;

        body.velocity =  newVel;
    }


}
