/*
 * Keeps a stick fixed to its local pose during play and lets it drop under physics when its owner
 * fights. It is put back on the owner when play resumes. State changes come in through the
 * listener that Start registers with GameManager.
 */
using UnityEngine;

public class PlayerStickAI : MonoBehaviour
{
	public Player owner = null;
	public Transform body = null;
	
	Vector3 origPos = new Vector3();
	Quaternion origRot = new Quaternion();
	Transform origParent = null;
	Transform target = null;
	bool mustReturn = false;
	
	void Start()
	{
		origPos = transform.localPosition;
		origRot = transform.localRotation;
		
		origParent = transform.parent;
		
		// The target is the first child of the first child. Grab zeroes its local pose.
		target = transform.GetChild(0).GetChild(0);

		mustReturn = false;
		GameManager.instance.AddListenerToChangeState(ChangeStateListener);
	}
	
	void MaintainPositionAndRotation()
	{
		transform.localPosition = origPos;
		transform.localRotation = origRot;
	}

	void FixedUpdate()
	{
		if(GameManager.instance.state == GameManager.eState.PLAY ||
		   GameManager.instance.state == GameManager.eState.INTRO)
		{
			MaintainPositionAndRotation();
		}
	}
	
	void LetGo()
	{
		// Unparenting and adding a Rigidbody lets the stick fall freely. FixedUpdate doesn't pin
		// it, since the state is FIGHT.
		mustReturn = true;
		transform.SetParent(null);
		body.gameObject.AddComponent<Rigidbody>();
	}

	void Grab()
	{
		mustReturn = false;
		transform.SetParent(origParent);
		Destroy(body.gameObject.GetComponent<Rigidbody>());
		target.localPosition = Vector3.zero;
		target.localEulerAngles = Vector3.zero;
	}
	
	void ChangeStateListener(GameManager.eState p_newState)
	{
		if(p_newState == GameManager.eState.FIGHT)
		{
			if(GameManager.instance.fighter1 != owner &&
			   GameManager.instance.fighter2 != owner)
			{
				return;
			}

			LetGo();
		}
		else if(p_newState == GameManager.eState.PLAY)
		{
			// Only a stick that was let go is regrabbed. The next PLAY step then restores its
			// recorded local pose.
			if(mustReturn)
			{
				Grab();
			}
		}
	}
}
