/*
 * Moves the puck through holding, passing and shooting. Hold ties it to a player with a spring
 * joint whose anchor a coroutine moves each physics step, and Release removes the joint and stops
 * that coroutine, so Release needs a Hold before it. PushToPlayer sends it toward a teammate and
 * steers it each step until someone holds it. Shoot frees its position and fires it at a target.
 * The shared isShooting flag is set only by Shoot and cleared by Hold, Release, a pass or a
 * non-floor contact.
 */
using System.Collections;
using UnityEngine;


public class PuckAI : MonoBehaviour {
	private const float PUSH_FORCE = 2f;
	private const float SHOOT_FORCE = 80f;
	private const float WAIT_BEFORE_CHECK_GROUNDED = 3f;
	private const float SNAP_POSITION_DISTANCE = 3f;

	public static PuckAI instance;
	public Player owner;
	public Player prevOwner;
	public Rigidbody body;
	Collider col;
	[HideInInspector] public bool isShooting = false;
	float groundedTimer;
	SpringJoint springJoint = null;
	IEnumerator thread;
	[HideInInspector] public Vector3 origPos;
	int passMask;
	public bool isHitWhilePassing;
	LayerMask floorMask;
	public GameObject shootEffectObj;
	public GameObject chargeEffectObj;


	void Awake () {
		instance = this;
	}

	public void Shoot ( Transform p_target, Player p_player ) {
		EnableY();
		PushToTarget( p_target, p_player );
	}

	/// <summary>
	/// Leaves only rotation frozen so the shot can rise, and restarts the contact count that
	/// OnCollisionEnter waits out.
	/// </summary>
	private void EnableY () {
		isShooting = true;
		groundedTimer = 0;
        body.constraints = RigidbodyConstraints.FreezeRotation;
		
	}

	void Start () {
		isShooting = false;
		origPos = transform.position;
		col = GetComponent<Collider>();
		passMask = LayerMask.GetMask( "SCORE_GOAL", "NET" );
		floorMask = LayerMask.GetMask( "FLOOR" );

		shootEffectObj.SetActive( false );
	}

	void PreventYFromGoingBeyond () {
		// Caps height at 2.5 and zeroes vertical speed, so a capped puck does not keep pushing
		// upward.
		if ( transform.position.y > 2.5f ) {
			Vector3 fixPos = transform.position;
			fixPos.y = 2.5f;
			transform.position = fixPos;

			Vector3 fixVel = body.velocity;
			fixVel.y = 0;
			body.velocity = fixVel;
		}
	}

	void Update () {
		PreventYFromGoingBeyond();
	}

	IEnumerator MoveAnchorLocation () {
		while ( true ) {
			yield return new WaitForFixedUpdate();
			// The anchor is the holder's world offset from the owner's body, recomputed each
			// physics step as the player moves.
			Vector3 newAnchor = owner.grabber.transHolder.position - owner.body.position;
            springJoint.connectedAnchor = newAnchor;
            springJoint.spring = 200;
            springJoint.damper = 100f;
		}
	}
	private void CreateSpringJoint () {
		springJoint = gameObject.AddComponent<SpringJoint>();
		body.drag = 6;
		owner.ConnectToSpringJoing( springJoint );
		springJoint.anchor = new Vector3(0, 0, 0);
        springJoint.autoConfigureConnectedAnchor = false;
        springJoint.connectedAnchor = new Vector3(0, -0.5f, 2);
        springJoint.spring = 200;
        springJoint.damper = 100f;
        // Min and max distance 0 make the spring pull the puck right onto the anchor; the drag of
        // 6 set above damps the swing until Release puts it back to 0.
        springJoint.minDistance = 0;
        springJoint.maxDistance = 0;
        springJoint.tolerance = 0.01f;
        springJoint.breakForce = Mathf.Infinity;
        springJoint.breakTorque = Mathf.Infinity;
        springJoint.enableCollision = false;
        springJoint.enablePreprocessing = false;
        springJoint.massScale = 1;
        springJoint.connectedMassScale = 1;
	}

	private void DestroySpringJoint () {
		Destroy( springJoint );
	}

	public void Hold ( Player p_newOwner ) {
		prevOwner = owner;
		if ( prevOwner == null ) {
			prevOwner = p_newOwner;
		}
		owner = p_newOwner;

		CreateSpringJoint();

		thread = MoveAnchorLocation();
		StartCoroutine( thread );
		body.velocity = Vector3.zero;

		//create effect
		GameObject puckFX = Instantiate( GameManager.instance.puckHolderEffect );
		puckFX.transform.position = owner.body.position;
		puckFX.transform.SetParent( owner.body.transform );
		puckFX.transform.localPosition = new Vector3( 0, 6.89f, 0 );
		var main = puckFX.GetComponent<ParticleSystem>().main;
		main.startColor = new Color( 0.20784314f, 0.30980393f, 1.0f );
		if ( owner.playerTeam.team == PlayerTeam.eTeam.TEAM_2 ) {
			main.startColor = new Color( 1.0f, 0.20784314f, 0.20784314f );
		}

		isShooting = false;
		shootEffectObj.SetActive( false );

		if (p_newOwner.goal.aim.gameObject.activeSelf) {
			instance.chargeEffectObj.SetActive(true);
			instance.shootEffectObj.SetActive(true);
		}
	}

	public void Release () {
		body.drag = 0;
		DestroySpringJoint();
		owner.isHoldingPuck = false;
		owner = null;
		StopCoroutine( thread );
		isShooting = false;
	}


	IEnumerator GoBackToSolid () {
		yield return new WaitForSeconds( 0.2f );
		col.isTrigger = false;
	}

	private IEnumerator MakeSureItGetsToPlayer ( Player p_player, float p_distanceFactor ) {
		Debug.Log( "GOING TO THIS PLAYER: " + p_player.name );
		isHitWhilePassing = false;
		while ( owner == null ) {
			yield return new WaitForFixedUpdate();
			// Speed is PUSH_FORCE times the factor, plus the receiver's velocity, with y
			// flattened; factor 20 gives 40 units toward the holder. The loop ends when Hold sets
			// an owner or isHitWhilePassing turns true.
			Vector3 newVel = ( p_player.grabber.transHolder.position - body.position ).normalized * PUSH_FORCE * p_distanceFactor + p_player.body.velocity;
			newVel.y = 0;

			body.velocity = newVel;
			if ( isHitWhilePassing ) {
				break;
			}
		}
		isShooting = false;
	}

	public void PushToPlayer ( Player p_player ) {
		isShooting = false;
		float dist = Vector3.Distance( p_player.body.position, body.position );
		// Distance is clamped to 20..30 and used as a speed factor: a receiver 12 units away gives
		// 20, so the pass leaves at 40 plus the receiver's velocity; only clamped values over 25
		// spawn the pass effect.
		if ( dist < 20 ) {
			dist = 20;
		} else if ( dist > 30 ) {
			dist = 30;
		}
		bool moveIt = true;
		Ray ray = new Ray( body.position, p_player.body.position - body.position );
        RaycastHit hit;
        // A goal or net layer within 10 units toward the receiver keeps the plain push but skips
        // the trigger and the steering coroutine.
        if ( Physics.Raycast( ray, out hit, 10, passMask ) ) {
			Debug.Log( "HIT WHAT: " + hit.collider.name );
			moveIt = false;
		}

		Vector3 newVel = ( p_player.body.position - body.position ).normalized * PUSH_FORCE * dist + p_player.body.velocity;
		newVel.y = 0;

		body.velocity = newVel;

		if ( dist > 25 ) {
			GameObject passPuckFX = Instantiate( GameManager.instance.passPuckEffectObj );
			passPuckFX.transform.position = body.position;
		}
		
		if ( moveIt ) {
			Debug.Log( "-----------GOOD PASS" );
			// As a trigger for 0.2 s the puck passes through what it meets at launch;
			// GoBackToSolid then restores collisions.
			col.isTrigger = true;
			StartCoroutine( GoBackToSolid() );
			StartCoroutine( MakeSureItGetsToPlayer( p_player, dist ) );
		}
	}

	/// <summary>
	/// The shot flies exactly at the aim spot; only the tutorial twin scatters shots from afar.
	/// </summary>
	public void PushToTarget ( Transform p_target, Player p_player ) {
		// Speed is SHOOT_FORCE times the shooter's power (power 1.5 gives 120), plus the shooter's
		// unit movement direction; a downward aim is flattened to 0.
		Vector3 distToPoint = ( p_target.position - body.position ).normalized * SHOOT_FORCE * p_player.playerStats.power + p_player.body.velocity.normalized;
		if ( distToPoint.y < 0 ) {
			distToPoint.y = 0;
		}
		body.velocity = distToPoint;
	}


	void OnCollisionEnter ( Collision collision ) {

		if ( !isShooting ) {
			return;
		}
		
		// Each contact that starts adds one fixed step, so contacts are ignored until their summed
		// steps reach 3.
		if ( groundedTimer < WAIT_BEFORE_CHECK_GROUNDED ) {
			groundedTimer += Time.fixedDeltaTime;
			return;
		}

		if ( !isHitWhilePassing ) {
			Debug.Log( "HIT" + collision.gameObject );
		}

		// Bit test of the hit object's layer against FLOOR; any other contact ends the shot.
		if ( ( floorMask.value & ( 1 << collision.gameObject.layer ) ) == 0 ) {
			isHitWhilePassing = true;
			isShooting = false;
			shootEffectObj.SetActive( false );
		}
	}
}
