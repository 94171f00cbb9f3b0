/*
 * Moves a tutorial player's hand. In each physics step one coroutine sets the spring joint's
 * connected anchor to the target's offset from the owner's body, and another copies the rotation
 * of the owner's facing target. SwooshStick and PushHands nudge the hand for passes, shots and
 * checks. On the right hand, SwooshStick also restarts a short look-and-return swing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TutorialHandAI : MonoBehaviour
{
    public TutorialPlayer owner;
    public bool isStickHolder;
    public SpringJoint springJoint;
    public Transform target;
    public Rigidbody body;

    public TutorialFightHands fightHand;
    public bool isLeft;

    private Quaternion origRot;

    /// <summary>
    /// Turns toward a point 5 up, 5 forward and 5 left of the facing target for 10 physics steps,
    /// waits 0.5 s, then eases back toward origRot over 25 steps.
    /// </summary>
    private IEnumerator RotateMe()
    {
        Vector3 dest = new Vector3(-49.0f, 48.2f, -71.8f);

        for (int i = 0; i < 10; i++)
        {
            yield return new WaitForFixedUpdate();
            transform.LookAt(owner.rotateForwardBody.target.position + owner.rotateForwardBody.target.right * -5.0f + owner.rotateForwardBody.target.up * 5.0f + owner.rotateForwardBody.target.forward * 5.0f);

        }

        yield return new WaitForSeconds(0.5f);
        for (int i = 0; i < 25; i++)
        {
            yield return new WaitForFixedUpdate();
            transform.rotation = Quaternion.Lerp(transform.rotation, origRot, Time.deltaTime * 40.0f);
            
        }
    }

    public void SwooshStick()
    {
        

        if (!isLeft)
        {
            transform.position += owner.rotateForwardBody.target.up * 1.0f + owner.rotateForwardBody.target.right * -2.5f;
            transform.rotation = origRot;
            // StopCoroutine by name only stops runs that were started by name, as here, so each
            // new swoosh restarts the swing from its first step.
            this.StopCoroutine("RotateMe");
            this.StartCoroutine("RotateMe");
        }
        else
        {
            transform.position += owner.rotateForwardBody.target.up * 0.5f + owner.rotateForwardBody.target.right * -1.5f + owner.rotateForwardBody.target.forward * 0.25f;
        }
    }

    public void PushHands()
    {
        transform.position += owner.rotateForwardBody.target.forward * 2.0f;
    }

    private IEnumerator MoveAnchorLocation()
    {
        while(true)
        {
            yield return new WaitForFixedUpdate();
            Vector3 newAnchor = target.position - owner.body.position ;// you take the relative position of you hand from the players body 
            springJoint.connectedAnchor = newAnchor;
        }
    }

    private IEnumerator FollowRotation()
    {
        while (true)
        {
            yield return new WaitForFixedUpdate();
            transform.rotation = owner.rotateForwardBody.target.rotation;
        }
    }

    void Start ()
    {
        if (owner.playerStats.type == PlayerStats.eType.GOALIE)
        {
            Debug.Log("ME START TOO");
        }

        body = GetComponent<Rigidbody>();
        StartCoroutine(MoveAnchorLocation());
        StartCoroutine(FollowRotation());
        // This is read after both coroutines start, but each yields before touching the rotation,
        // so it still holds the spawn rotation.
        origRot = transform.rotation;
    }

}
