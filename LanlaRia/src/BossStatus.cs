/*
 * Boss controller. Brain calls BrainUpdate every brainUpdateTime seconds, and BrainUpdate picks a
 * walk and an attack sequence from the player's distance and the remaining HP percent. Those
 * sequences are plain enumerators stepped in Update, so they halt while IsPaused or dead. Jumps,
 * shots, quakes and chest opening happen in the event methods such as OnJumpAnimation,
 * OnAnimationShoot and EarthQuake. IsBusy is set when an attack animation starts and cleared when
 * Idle starts.
 */
using UnityEngine;
using System.Collections;
using LanlaRia;

public class BossStatus : ManualPausable , IDamager
{
	public BossWeakspot Chest;
	public Transform Cannon;
	public Transform LCorner;
	public Transform RCorner;
	public bool IsBusy = false;
	public dfProgressBar hpUI;
	public GameObject DieExplosionFX;
	public GameObject DropFX;
	public GameObject SoulFX;
	public GameObject RockProjectilePrefab;
	public GameObject[] Banners;
	public AudioClip earthShakeClip;
	public AudioClip openChestClip;
	public AudioClip jumpClip;
	public AudioClip explosionClip;
	private DXSoundManager soundManager;
	
	int _hp;
	float walkDir = 1f;
	
	public int TotalHP = 1000;
	public int DamagePerDrop = 30;
	public float jumpForce = 100f;
	public float walkSpeed = 2f;
	public float limitedDistance = 40f;
	public float brainUpdateTime = 0.3f;
	
	bool IsGrounded = true;
	bool isDead = false;
	Animator animator;
	Transform player;
	IEnumerator walkTransition;
	IEnumerator attackRoutine;
	IEnumerator explodeRoutine;
	
	/// <summary>
	/// A changed value updates the bar; the first value at or below zero clamps HP to 0 and calls
	/// Die, and isDead stops later hits from calling it again.
	/// </summary>
	public int HP
	{
		get { return _hp; }
		set 
		{ 
			if( _hp != value )
			{
				if( hpUI )
				{
					hpUI.Value = value;
				}
				_hp = value; 
				if( _hp <= 0 && !isDead )
				{
					isDead = true;
					_hp = 0;
					Die();
				}
			}
		}
	}

	public float RemainHPPercent
	{
		get 
		{
			// Integer division: 655 of 1000 HP gives 65, not 65.5.
			return _hp * 100 / TotalHP;	
		}
	}

	public int GetDamage()
	{
		return DamagePerDrop;
	}
	
	public bool IsBlockable
	{
		get { return false; }
	}
	

	void Die()
	{
		// Brain was started by name, so it stops by name; explodeRoutine keeps being stepped in
		// Update, so an explosion sound plays every 0.5 seconds until the object is destroyed.
		StopCoroutine( "Brain" );
		walkTransition = null;
		attackRoutine = null;
		animator.SetFloat( "Speed" , 0f );
		animator.Play("Die");
		DieExplosionFX.SetActive(true);
		explodeRoutine = SelfExploding( 0.5f );
		
		var golems = FindObjectsOfType<Golem>();
		if( golems != null && golems.Length > 0 )
		{
			foreach( var golem in golems )
			{
				golem.gameObject.SetActive( false );
			}
		}
	}

	void OnSoulEscapeAnimation()
	{
		if( SoulFX )
		{
			SoulFX.SetActive( true );
		}
	}

	void OnFootStep()
	{
		if( !soundManager )
		{
			soundManager = DXSoundManager.instance;
		}
		//play footstep sound , camera shake
		Thinksquirrel.Utilities.CameraShake.ShakeAll();

		if( earthShakeClip )
		{
			soundManager.PlaySound( earthShakeClip , false , DXSoundManager.AudioPriority.Enemies );
		}
	}

	void OnDieAnimationEnded()
	{
		if( hpUI )
			hpUI.SetControlActive( false );

		FindObjectOfType<GoalFlag>().FinishLevelChecked();
		
		if( Banners != null && Banners.Length > 0 )
		{
			foreach( var b in Banners )
			{
				b.SetActive( false );
			}
		}

		Destroy( gameObject );
	}

	void OnStopExplosionTrigger()
	{
		DieExplosionFX.SetActive( false );
	}

	void OnAnimationShoot()
	{
		var rock = (GameObject)Instantiate( RockProjectilePrefab , Cannon.position , Quaternion.identity );
		rock.SetActive( true );
		// Positive scale.x means facing left (see LateUpdate), so the rock flies at (-5, 1.5);
		// otherwise at (5, 1.5).
		rock.rigidbody2D.velocity = ( new Vector3( transform.localScale.x > 0f? -1 : 1 , 0.3f ) * 5f );
	}
	
	void OnJumpAnimation()
	{
		if( _hp <= 0 )
		{
			return;
		}

		soundManager.PlaySound( jumpClip , false , DXSoundManager.AudioPriority.Enemies );
		rigidbody2D.AddForce( Vector2.up * jumpForce );
		rigidbody2D.gravityScale = 1f;
		// The distance is squared, so the push grows fast: a player 5 units away gives 25 + 100 =
		// 125, applied toward the side the boss faces.
		float dist = GetDistanceFrom( player.position ) + 100f;
		rigidbody2D.AddForce( (transform.localScale.x > 0f ? Vector2.right : -Vector2.right) * -dist );

	}
	
	void Fall()
	{
		rigidbody2D.gravityScale = 3f;
	}
	
	void EarthQuake()
	{
		Thinksquirrel.Utilities.CameraShake.ShakeAll();
		// Hits the player only if they overlap the box spanned by LCorner and RCorner.
		if( Physics2D.OverlapArea( LCorner.position , RCorner.position , (int)Mask.Player ) )
		{
			player.GetComponent<PlayerStatus>().RecieveDamage( this );
		}

		DropFX.SetActive( true );

		soundManager.PlaySound( earthShakeClip , false , DXSoundManager.AudioPriority.Enemies );
	}
	
	void OnIdleAnimationStart()
	{
		// Clearing IsBusy lets the AttackRoutine gap count down again and lets BrainUpdate choose
		// a new action.
		IsBusy = false;
		Chest.IsDamagable = false;
	}
	
	void OnShootEnded()
	{
		if( _hp <= 0 )
		{
			return;
		}

		animator.Play("Idle");
	}
	
	void OnChestOpened()
	{
		if( _hp <= 0 )
		{
			return;
		}
	
		Chest.IsDamagable = true;

		if( openChestClip )
		{
			soundManager.PlaySound( openChestClip , false , DXSoundManager.AudioPriority.Enemies );
		}
	}
	
	void OnChestClosed()
	{
		Chest.IsDamagable = false;
	}
	
	void Awake()
	{
		if( _hp == 0 && !isDead )
		{
			// Sets the field directly, skipping the setter and its bar update.
			_hp = TotalHP;
		}

		soundManager = DXSoundManager.instance;
	}
	
	// Use this for initialization
	void Start () 
	{
		animator = GetComponent<Animator>();
		player = GameObject.FindWithTag("Player").transform;
		StartCoroutine( "Brain" );
		
		if( hpUI )
		{
			hpUI.SetControlActive( true );
			hpUI.MaxValue = TotalHP;
			hpUI.Value = TotalHP;
		}

		var popUp = FindObjectOfType<GUITexturePopUp>();
		if( popUp )
		{
			popUp.Show();
		}

		BrainUpdate();
		
		if( Banners != null && Banners.Length > 0 )
		{
			foreach( var b in Banners )
			{
				b.SetActive( true );
			}
		}
	}
	
	
	// Update is called once per frame
	void Update () 
	{
		if( explodeRoutine != null )
		{
			if( !explodeRoutine.MoveNext() )
			{
				explodeRoutine = null;
			}
		}
		
		if( IsPaused || _hp <= 0 )
		{
			return;
		}
		
		
		if( walkTransition != null )
		{
			if( !walkTransition.MoveNext() )
			{
				walkTransition = null;
			}
		}
		
		
		if( attackRoutine != null )
		{
			if( !attackRoutine.MoveNext() )
			{	
				attackRoutine = null;
			}
		}
	}
	
	void LateUpdate()
	{
		if( IsPaused || _hp <= 0 )
		{
			return;
		}
		
		
		var aInfo = animator.GetCurrentAnimatorStateInfo(0);
		// Turns toward the player only while grounded, idle and not walking, so jumps and
		// back-steps keep their facing.
		if( !IsGrounded || !aInfo.IsName("Idle") || walkTransition != null )
		{
			return;
		}
		
		
		// A player left of or level with the boss gives positive scale.x, which the rest of the
		// class reads as facing left.
		if( player.transform.position.x <= transform.position.x )
		{
			transform.localScale = new Vector3( 0.9f , 0.9f , 1);
		}
		else
		{
			transform.localScale = new Vector3( -0.9f , 0.9f , 1);
		}
	}
	
	void OnCollisionExit2D( Collision2D col )
	{
		if( col.gameObject.layer == Layers.Ground )
		{
			IsGrounded = false;
		}
	}
	
	void OnCollisionEnter2D( Collision2D col )
	{
		// Landing after leaving Ground plays LandDrop once; isDead stops it after death.
		if( col.gameObject.layer == Layers.Ground && !IsGrounded && !isDead )
		{
			IsGrounded = true;
			animator.Play("LandDrop");
		}
	}
	
	void BrainUpdate()
	{
		if( IsBusy || attackRoutine != null || IsPaused || _hp <= 0 )
		{
			return;
		}
		
		IsBusy = true;

		float hp = RemainHPPercent;
		
		//Do different logic reacting to play for close combat
		if( Physics2D.OverlapArea( LCorner.position , RCorner.position , (int)Mask.Player ) )
		{
			if( attackRoutine == null )
			{
				// With mass 3 the same jump forces give a third of the velocity change they give
				// after Shoot resets mass to 1.
				rigidbody2D.mass = 3;
				walkTransition = null;
				Jump();
				LongRangeAttack( hp );
			}
		}
		else
		{
			//Far attack
			LongRangeAttack( hp );
		}
	}
	
	void LongRangeAttack( float hpPercentage  )
	{
		// Squared distance: limitedDistance 40 covers about 6.3 units, and half of it, 20, about
		// 4.5.
		float dist = GetDistanceFrom( player.position );
		
		if( dist <= limitedDistance )//Within the attack boundary
		{
			if( hpPercentage > 50 )
			{
				if( attackRoutine == null )
				{
					// Too close: a walkDir of +0.5 while facing left moves the boss away from the
					// player, and Walk sets Speed to -1.
					if( dist <= limitedDistance / 2f )
					{
						walkDir = transform.localScale.x > 0f? 0.5f : -0.5f;
						walkTransition = Walk( 4f );
					}
					// Above 50 percent: two shots, then one jump. endFuc replaces attackRoutine
					// from inside MoveNext, and the final yield keeps Update from nulling the new
					// routine.
					attackRoutine = AttackRoutine( Shoot , 2 , 0.3f , ()=>{ attackRoutine = AttackRoutine( Jump , 1  , 0.3f ); } );
				}
			}
			else if( hpPercentage > 10 )
			{
				
				if( attackRoutine == null )
				{
					if( dist <= limitedDistance / 2f )
					{
						walkDir = transform.localScale.x > 0f? 0.5f : -0.5f;
						walkTransition = Walk( 4f );
					}
					// From above 10 up to 50 percent: two jumps, then two shots.
					attackRoutine = AttackRoutine( Jump , 2  , 0.3f , ()=>{ attackRoutine = AttackRoutine( Shoot , 2 , 0.3f ); } );
				}
			}
			else
			{
				if( attackRoutine == null )
				{
					if( dist <= limitedDistance / 2f )
					{
						walkDir = transform.localScale.x > 0f? 0.5f : -0.5f;
						walkTransition = Walk( 4f );
					}
					// At 10 percent or less: four jumps, then one shot.
					attackRoutine = AttackRoutine( Jump , 4  , 0.3f , ()=>{ attackRoutine = AttackRoutine( Shoot , 1 , 0.3f ); } );
				}
			} 
		}
		else //Run after the player
		{
			walkDir = transform.localScale.x > 0f? -1 : 1;
			walkTransition = Walk( 4f );
		}
	}
	
	IEnumerator SelfExploding( float gaps )
	{
		while( true )
		{
			var n = gaps;
			
			while( n > 0 )
			{
				n -= Time.deltaTime;
				yield return null;
			}
			
			soundManager.PlaySound( explosionClip , false , DXSoundManager.AudioPriority.InteractiveObject );
		}
	}

	IEnumerator AttackRoutine( Callback attackFunc , float recoil = 1f )
	{
		float t = 0;
		while( t < recoil )
		{
			t+=Time.deltaTime;
			yield return null;
		}
		
		if( attackFunc != null )
		{
			attackFunc();
		}
		
		yield return 0;
	}
	
	IEnumerator AttackRoutine( Callback attackFunc , int count = 1 , float recoil = 1f , Callback endFuc = null )
	{
		int c = count;
		
		while( c > 0 )
		{
			float t = 0;
			while( t < recoil )
			{
				// The gap only counts while IsBusy is false, so each attack waits until the
				// previous animation is back at Idle.
				if( !IsBusy )
				{
					t+=Time.deltaTime;
				}
				yield return null;
			}
			
			if( attackFunc != null )
			{
				attackFunc();
			}
			
			c--;
		}
		if( endFuc != null )
		{
			endFuc();
		}
		yield return 0;
	}
	
	IEnumerator Walk( float duration = 4f )
	{
		// Speed 1 marks the full-speed chase, -1 the half-speed retreat.
		animator.SetFloat( "Speed" , Mathf.Abs( walkDir ) == 1f ? 1 : -1 );
		float t = 0;
		
		while( t < duration )
		{
			// While airborne the velocity is reversed and the timer is held, so the duration
			// counts only grounded time.
			if( IsGrounded )
			{
				rigidbody2D.velocity = new Vector2( walkDir * walkSpeed , rigidbody2D.velocity.y );
				t += Time.deltaTime;
			}
			else
			{
				rigidbody2D.velocity = new Vector2(  -walkDir * walkSpeed , rigidbody2D.velocity.y );
			}
			yield return null;
		}
		animator.SetFloat( "Speed" , 0f );
		yield return 0;
	}
	
	IEnumerator Brain()
	{
		while( true )
		{
			float t = 0;
			
			while( t < brainUpdateTime )
			{
				t += Time.deltaTime;
				yield return null;
			}
			
			BrainUpdate();
		}
	}
	
	void Shoot()
	{
		if( _hp <= 0 )
		{
			return;
		}

		rigidbody2D.mass = 1;
		IsBusy = true;
		animator.Play("Shoot");
	}
	
	void Jump()
	{
		if( _hp <= 0 )
		{
			return;
		}

		IsBusy = true;
		animator.Play("Jump");
	}
	
	float GetDistanceFrom( Vector3 point )
	{
		return ( point - transform.position ).sqrMagnitude;
	}
}
