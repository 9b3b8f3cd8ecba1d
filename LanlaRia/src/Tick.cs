/*
 * Enemy that, once the player is within SenseRadius, starts running and moves straight down until
 * its vertical gap to the target is small enough, then gets a leftward push under gravity and
 * turns upright. Touching the player deals Damage once and kills the tick; after death it falls
 * and is destroyed when no camera sees it.
 */
using UnityEngine;

public class Tick : GameLibrary.AI.EnemyLibrary.EStatus,IDamager {

	public Transform target;
	float height;
	public float SenseRadius= 4f; 
	public int Damage = 10;
	public float jumpForce = 100f;
	public float heigthToJump = 50f;

	bool pDetected;
	bool isDropping;

	bool playerDetected
	{
		get
		{
			return pDetected;
		}
		set
		{
			if(value && pDetected!=value)
			{
				pDetected = value;
				animator.Play("Run");
			}
		}
	}

	bool IsPlayerSense
	{
		get
		{
			return Physics2D.OverlapCircle(transform.position,SenseRadius,(int)Mask.Player);
		}
	}

	Renderer rend;
	void Start()
	{
		canDamagePlayer =true;
		OnTouchPlayer	= TouchPlayer;
		rend = renderer ?renderer : GetComponentInChildren<Renderer>();

		if(!target)
		{
			target = GameObject.FindWithTag("Player").transform;
		}
	}

	void Update()
	{
		if( IsDead )
		{
			collider2D.enabled =	 false;

			if( rigidbody2D )
			{
				rigidbody2D.gravityScale = 1;
			}

			transform.Translate( -Vector3.up * 10 * Time.deltaTime );

			if( rend && !rend.isVisible )
			{
				if( fx ){ Destroy(fx);}
				Destroy(gameObject);
			}

			return;
		}

		if( touchedBanner )
		{
			if( rend && !rend.isVisible )
			{
				if( fx ){ Destroy(fx);}
				Destroy(gameObject);
			}
		}

		playerDetected = IsPlayerSense;

		if( playerDetected )
		{
			Vector3 vec = transform.position - target.position;
			vec.z = vec.x =0;

			// height is the squared vertical distance, so a heigthToJump of 50 means a gap of
			// about 7.07 units.
			height = vec.sqrMagnitude;

			if( height > heigthToJump )
			{
				transform.position -= Vector3.up * Time.deltaTime * 4;
				return;
			}
			else if(!isDropping && rigidbody2D )
			{
				rigidbody2D.gravityScale = 1;
				// isDropping makes the push a single impulse, applied on the first frame within
				// range.
				rigidbody2D.AddForce( Vector3.left * jumpForce );
				isDropping = true;
			}
			else if( isDropping )
			{
				transform.rotation = Quaternion.Lerp(transform.rotation,Quaternion.identity, Time.deltaTime * 3);
			}

		}
	}

	public	 int GetDamage ()
	{
		return Damage;
	}
	public bool IsBlockable{
		get {
			return true;
		}
	}

	protected override void Die ()
	{
		base.Die ();
	}

	public override void RecieveDamage (IDamager damager)
	{
		// Health is floored at 0 and OnHPOut fires only on reaching 0; the base RecieveDamage is
		// not called.
		HP -= damager.GetDamage();
		HP = Mathf.Max(HP,0);

		if( HP==0 )
		{
			OnHPOut();
		}
	}

	void TouchPlayer( Collider2D col)
	{
		if( canDamagePlayer )
		{
			canDamagePlayer =false;
			col.GetComponent<CharacterStatus>().RecieveDamage(this);

			Die ();
		}
	}
}
