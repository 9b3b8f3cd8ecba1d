/*
 * Enemy that waits until the player enters protectArea, then creeps left slowly; once the player
 * is inside SenseRadius it lunges left along curveX while following a vertical arc in curveY that
 * peaks just above the player at half a second. Touching the player deals Damage once. After death
 * it sinks and is destroyed when no camera sees it, as it also is once touchedBanner is set.
 */
using UnityEngine;

public class Cockroach : GameLibrary.AI.EnemyLibrary.EStatus , IDamager {

	private float t;
	private bool playerInvaded =false;
	public int Damage = 10;
	public float protectArea = 10f;
	public float SenseRadius= 4f;
	public float Speed = 10f;
	public AnimationCurve curveX;
	public AnimationCurve curveY;
	public AudioClip attackClip;
	public AudioClip dieClip;
	GameObject target;

	bool pDetected;

	bool playerDetected
	{
		get
		{
			return pDetected;
		}
		set
		{
			// Only a false-to-true change is stored, so detection latches: the arc is built once
			// from the positions at first sighting, and losing the player later never clears it.
			if(value && pDetected!=value)
			{
				pDetected = value;
				InitializeCurve();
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

	void InitializeCurve()
	{
		Keyframe[] keyframes = 
		{
			new Keyframe( 0, transform.position.y),
			new Keyframe( .5f, target.transform.position.y + 1f ),
			new Keyframe( 1, transform.position.y)
		};

		curveY.keys	= keyframes;

	}



	Renderer rend;

	bool attackClipPlayed;
	void Start()
	{
		if(!target )
		{
			target = GameObject.FindWithTag("Player");
		}

		canDamagePlayer =true;
		OnTouchPlayer	= TouchPlayer;
		rend = renderer ?renderer : GetComponentInChildren<Renderer>();

		AudioSource sfx = gameObject.AddComponent<AudioSource>();
		sfx.priority = (int)DXSoundManager.AudioPriority.Enemies;
		sfx.minDistance = 2;
		sfx.maxDistance = 3;
		sfx.playOnAwake = false;
		sfx.volume = PlayerPrefs.GetFloat("SFX",.5f);
	}

	void Update()
	{
		if(!playerInvaded )
		{
			playerInvaded =	Physics2D.OverlapCircle(transform.position,protectArea,(int)Mask.Player);
		}

		if( IsDead )
		{
			collider2D.enabled =	 false;

			transform.Translate( -Vector3.up * Speed * Time.deltaTime );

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
			// t counts time since first detection; the Attack animation flag stays on for its
			// first 0.5 seconds and the attack clip plays once in that window.
			t+= Time.deltaTime;

			if( t<= .5f )
			{
				if( !attackClipPlayed )
				{
					attackClipPlayed = true;
					audio.clip = attackClip;
					audio.volume = PlayerPrefs.GetFloat("SFX",.5f);
					audio.Play();
				}

				animator.SetBool("Attack",true);
			}
			else
			{
				animator.SetBool("Attack",false);
			}

			transform.Translate( Vector3.left * curveX.Evaluate(t) * Time.deltaTime * Speed);

			Vector3 vec = transform.position;
			// Eases y toward the curve value instead of snapping to it; at Speed 10 and 60 fps
			// each frame closes about a sixth of the remaining gap.
			transform.position= Vector3.Lerp(vec, new Vector3(vec.x, curveY.Evaluate(t),0)  , Time.deltaTime * Speed);
		}
		else if(playerInvaded)
		{
			transform.Translate( Vector3.left * 0.3f * Time.deltaTime * Speed);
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

		audio.Stop();
		audio.clip = dieClip;
		audio.volume = PlayerPrefs.GetFloat("SFX",.5f);
		audio.Play();
	}

	public override void RecieveDamage (IDamager damager)
	{
		base.RecieveDamage (damager);
	}

	void TouchPlayer( Collider2D col)
	{
		if( canDamagePlayer )
		{
			// The flag is cleared before dealing damage and is only set in Start, so each
			// cockroach hurts the player at most once.
			canDamagePlayer =false;
			col.GetComponent<CharacterStatus>().RecieveDamage(this);
		}
	}
}
