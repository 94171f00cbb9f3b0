/*
 * Moves a player's hand body, which a spring joint pulls toward a target point relative to the
 * player. Two endless coroutines update the joint's connected anchor and copy the facing rotation
 * every physics step, except while the game is in GOAL. SwooshStick and PushHands shift the hand
 * at once, and the joint then pulls it back.
 */
using System.Collections;
using UnityEngine;

public class HandAI : MonoBehaviour
{
    public Player owner;
    public bool isStickHolder;
    public SpringJoint springJoint;
    public Transform target;
    public Rigidbody body;
    public FightHands fightHand;
    public bool isLeft;

    private Quaternion origRot;

    /// <summary>
    /// For 10 physics steps the hand looks at a point 5 units left, up and ahead of the facing
    /// target. It holds for 0.5 s, then eases toward origRot over 25 steps, each covering 0.8 of
    /// the remaining turn at a 0.02 s step.
    /// </summary>
    private IEnumerator RotateMe()
    {
        for (int i = 0; i < 10; i++)
        {
            yield return new WaitForFixedUpdate();

            this.transform.LookAt((this.owner.rotateForwardBody.target.position + (this.owner.rotateForwardBody.target.right * -5f) + (this.owner.rotateForwardBody.target.up * 5f) + (this.owner.rotateForwardBody.target.forward * 5f)));
        }

        yield return new WaitForSeconds(0.5f);

        for (int i = 0; i < 25; i++)
        {
            yield return new WaitForFixedUpdate();
            
            this.transform.rotation = Quaternion.Lerp(this.transform.rotation, origRot, Time.deltaTime * 40f);
        }

    }

    public void SwooshStick()
    {
        if (!isLeft)
        {
            this.transform.position = this.transform.position + (this.owner.rotateForwardBody.target.up * 1f) + (this.owner.rotateForwardBody.target.right * -2.5f);
            this.transform.rotation = origRot;
            // StopCoroutine by name stops only coroutines started by name, so both calls use the
            // string form; a new swoosh restarts the motion instead of overlapping it.
            this.StopCoroutine("RotateMe");
            this.StartCoroutine("RotateMe");
        }
        else
        {
            this.transform.position = this.transform.position + (this.owner.rotateForwardBody.target.up * 0.5f) + (this.owner.rotateForwardBody.target.right * -1.5f) + (this.owner.rotateForwardBody.target.forward * .25f);
        }
    }

    public void PushHands()
    {
        this.transform.position = this.transform.position + (this.owner.rotateForwardBody.target.forward * 2f);
    }

    private IEnumerator MoveAnchorLocation()
    {
        while (true)
        {
            yield return new WaitForFixedUpdate();

            if (GameManager.instance.state == GameManager.eState.GOAL)
                continue;

			Vector3 newAnchor = target.position - owner.body.position;

            springJoint.connectedAnchor = newAnchor;
			
		}
	}

    private IEnumerator FollowRotation()
    {
        while (true)
        {
            yield return new WaitForFixedUpdate();

            if (GameManager.instance.state == GameManager.eState.GOAL)
                continue;

			this.transform.rotation = owner.rotateForwardBody.target.rotation;
        }

    }
    
    void Start()
    {
		if(owner.playerStats.type == PlayerStats.eType.GOALIE)
		{
			Debug.Log("ME START TOO");
		}

        body = GetComponent<Rigidbody>();

        StartCoroutine(MoveAnchorLocation());
        StartCoroutine(FollowRotation());
        // Both coroutines first wait for a physics step, so this captures the rotation before
        // FollowRotation overwrites it.
        origRot = transform.rotation;
    }
}
