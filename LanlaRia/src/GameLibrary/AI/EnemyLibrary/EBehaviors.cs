/*
 * Drives a chase-and-retreat enemy by stepping Move enumerators by hand from Update, one MoveNext
 * per frame, instead of running them as coroutines. Update discards the chase whenever the player
 * leaves range, starts a new one after a strikeCoolDown delay when the player is close, and steps
 * a retreat to patrolPos once an attack ends or the enemy is hurt. Reaching the player ends the
 * chase by playing the Attack state. Distances are compared as squared values, so Start squares
 * the range fields once. Once the banner has been touched, the enemy destroys itself after it
 * leaves the camera view.
 */
using UnityEngine;
using System.Collections;

namespace GameLibrary.AI.EnemyLibrary
{
    /// <summary>
    /// enemy chase and retreat behavior (this is a one directional flagging chase algorithm)
    /// </summary>
	public abstract class EBehaviors : MonoBehaviour
	{
		protected abstract void OnBeforeTransitions();
		/// <summary>
		/// Each holds a Move enumerator in progress, or null when no such move is pending.
		/// </summary>
		protected IEnumerator ChaseTransition, RetreatTransition;
		protected Vector3 patrolPos;
		protected bool playerPassed ;
		protected bool isSeen ;
		protected PlayerStatus TargetStatus;

		public float LineOfSight    = 10;
		public float strikeCoolDown = 3;
		public float delayReturn    = 1;
		public float chaseSpeed     = 6;
		public float retreatSpeed   = 4;
		public float stoppingDistance = 3;
		public bool  moveXAxisOnly   = true;
		public bool  enableCulling   = true ;

		public EStatus status;
		public SpriteRenderer actualSelf;
		public Animator animator;
		public GameObject Target;
		public bool moveUseRigidBody ;

	

		protected bool IsPlayerDetected()
		{
			var targetDir   = Target.transform.position - transform.position;
            float disSqr = targetDir.sqrMagnitude;

            // LineOfSight is already squared by Start, so it compares directly with the squared
            // distance.
            if ( disSqr <= LineOfSight )
			{
				return true;
			}

			return false;
		}

        /// <summary>
        /// move enemy behavior
        /// </summary>
        /// <param name="pos">position to target</param>
        /// <param name="delay">delayed second</param>
        /// <param name="speed">move speed</param>
        /// <param name="stopDis">stopping distance</param>
        /// <param name="invokeCallback">will invoke callback when done</param>
        /// <returns></returns>
		protected IEnumerator Move( Vector3 pos, float delay = 0, float speed = 4, float stopDis = 9, bool invokeCallback = false )
		{
			float t = delay;
			while( t > 0 )
			{ 
				// The countdown is correct only because Update advances this enumerator exactly
				// once per frame.
				t-= Time.deltaTime;
				yield return null;
			}

			if( invokeCallback )
			{
				// The chase aims at where the player is after the delay, not at where they were
				// when it was queued.
				pos = Target.transform.position;
			}

			if( moveXAxisOnly )
			{
				pos.y = transform.position.y;
			}

			animator.SetBool("Moving", true);
			float remainingDis = ( pos - transform.position ).sqrMagnitude;
			// stopDis is a squared distance: retreats pass 1 (1 unit), the default 9 means 3
			// units, and chases pass the already squared stoppingDistance.
			while( remainingDis > stopDis )
			{
				var targetDir   = pos - transform.position;

				if( !moveUseRigidBody)
				{
					transform.position += targetDir.normalized * speed * Time.deltaTime;
				}
				else
				{
					// use when the self has rigidbody2d component
					rigidbody2D.velocity = new Vector2(targetDir.normalized.x * speed, rigidbody2D.velocity.y);

				}
				remainingDis = targetDir.sqrMagnitude ;	
			

				yield return null;
			}

			animator.SetBool("Moving", false);
			if( invokeCallback )
			{
				OnMoveTransitionDone();
			}

			yield return 0;
		}

		protected virtual void OnMoveTransitionDone()
		{
			// The state enum is used as an animator state hash, matching EStatus, which reads the
			// current state's nameHash into it.
			animator.Play((int)CharacterStates.Attack);
            ChaseTransition = null; 
		}

        // when damage animation(attack) is triggered
		protected virtual void OnDamageAnimationTriggered()
		{
            status.canDamagePlayer = true;
            ChaseTransition = null;
		}

        protected virtual void OnDamageAnimationEnded()
        {
            status.canDamagePlayer = false;
        }

        // when attack animation is done
		protected virtual void OnAttackAnimationEnded()
		{
            status.canDamagePlayer = false;
            ChaseTransition = null;
            RetreatTransition = null;
            // The return is queued and run by Update only while no chase is set, waiting
            // delayReturn seconds first.
            RetreatTransition = Move(patrolPos, delayReturn, retreatSpeed, 1, false);		
		}

		protected void OnTouchedBanner(Transform sender)
		{
			// Only the banner broadcast from this enemy's own status counts, since every enemy
			// listens to the same event.
			if( sender != status.transform )
			{
				return;
			}

			playerPassed = true;
        }
		
		protected virtual void RotateCharacter(float dis = 5)
		{
			// Example with dis 5: enemy at x 0, target at x 6 turns 180 degrees about y; target at
			// x 4 keeps zero rotation.
			if( Target.transform.position.x > transform.position.x + dis )
			{
				transform.rotation = Quaternion.Euler ( Vector3.up * 180 );
			}
			else
			{
				transform.rotation = Quaternion.Euler ( Vector3.zero );
			} 
		}

		protected virtual void Respawn()
		{
			ChaseTransition = RetreatTransition = null;
			status.enabled = true;
			// The spot the enemy stands on when re-enabled becomes the point it retreats to.
			patrolPos      = transform.position;
			animator.Play((int)CharacterStates.Idle);
		}

		protected virtual void DisableObject()
        {
			StartCoroutine( WaitToDisable());
		}

		IEnumerator WaitToDisable()
		{
			yield return new WaitForEndOfFrame();

			// The kill is announced before the object is destroyed.
			EventManager<string>.Broadcast("EnemyKilled", this.name);

			Destroy(this.gameObject);
    	}

		void OnEnable()
		{
			patrolPos = transform.position ;
			isSeen    = false;
			// Subscribed on each enable and removed in OnDisable, so a disabled or destroyed enemy
			// leaves no listener.
			EventManager<Transform>.AddListener("TouchedBanner", OnTouchedBanner );

			// The first enable comes before Start, which is where the animator is otherwise found.
			if( !animator )
			{
				animator = GetComponent<Animator>();
			}
			Respawn();
		}

		void OnDisable()
		{
			EventManager<Transform>.RemoveListener("TouchedBanner", OnTouchedBanner );
		}

		protected virtual void Start()
		{
			if( !animator )
			{
				animator = GetComponent<Animator>();
			}

			// Squared once here, so the Inspector value 10 becomes 100 to match sqrMagnitude;
			// OnEnable does not square again.
			LineOfSight        *= LineOfSight;
			stoppingDistance *= stoppingDistance;
		
		
			if( !Target)
			{
				Target = GameObject.FindWithTag("Player");
			}

			TargetStatus = Target.GetComponent<PlayerStatus>();
    	}


        protected virtual void Update()
        {
			if( enableCulling && playerPassed && !actualSelf.isVisible )
            { 
				DisableObject();
			}
		
			OnBeforeTransitions();
	
			if( status.states == CharacterStates.Hurt )
			{
				// While the Hurt state lasts, a fresh retreat is built every frame, so its
				// delayReturn countdown restarts and the return only gets going after the Hurt
				// state ends.
				ChaseTransition  = RetreatTransition = null;
				RetreatTransition = Move(patrolPos, delayReturn, retreatSpeed, 1, false);	
			}

			bool playerFound = IsPlayerDetected();

			// Losing sight drops the chase, so its strikeCoolDown delay starts over when the
			// player is found again.
			if( !playerFound ) ChaseTransition = null;

			// A pending retreat, a dying or paused player, or an ongoing attack all block the
			// chase.
			if( RetreatTransition == null && playerFound && !TargetStatus.isDying && !TargetStatus.IsPaused && status.states != CharacterStates.Attack )
			{
                if (ChaseTransition == null)
                {
                    ChaseTransition = Move(Target.transform.position, strikeCoolDown, chaseSpeed, stoppingDistance, true);
                }

                if (!ChaseTransition.MoveNext())
                {
                    ChaseTransition = null;
                }
			}
            else if (RetreatTransition != null && ChaseTransition == null)
            {
                // The enemy cannot hurt the player while walking back.
                status.canDamagePlayer = false;
                if (!RetreatTransition.MoveNext())
                {
                    RetreatTransition = null;
                }
            }


        }



	}

}
