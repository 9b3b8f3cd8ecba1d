/*
 * Runs a boss that crawls over the floor, walls and ceiling of an arena, fires pooled web bullets
 * and drops onto the player. Start waits one second, then UpdateFreq calls BrainUpdate every
 * brainUpdateFreq seconds. When no plan is queued, BrainUpdate builds a chain of WalkX and WalkY
 * enumerators, and each end callback jumps and stores the next step in TransitionQue. Update steps
 * TransitionQue by hand only while grounded, and steps RotatingQue every frame. Jump only starts
 * an animation: the OnJumpAnimation event applies the force, and IsBusy holds the walks back until
 * an event clears it.
 */
using UnityEngine;
using System.Collections;


public class Boss4AI : CustomGravity2D
{
	/// <summary>
	/// Compared with AnimatorStateInfo.nameHash, so these enum values must equal the animator's
	/// idle and run state hashes for facing and walking to work.
	/// </summary>
	const int idleStateHash = (int)CharacterStates.Idle;
	const int walkStateHash = (int)CharacterStates.Run;

	/// <summary>
	/// Pool of three web bullets made in Start. OnShootAnimation reuses the first inactive one.
	/// </summary>
	GameObject[] initializedBullets;

	int _hp;
	bool isDead;
	PlayerStatus pStatus;

	/// <summary>
	/// Enumerators stepped by hand with MoveNext rather than StartCoroutine. TransitionQue holds
	/// the current movement step and RotatingQue the current turn.
	/// </summary>
	IEnumerator
		TransitionQue,
			RotatingQue;

	Animator animator;
	bool isgrounded;
	AnimatorStateInfo info;

	private enum JumpDirection
	{
		Left,
		Right,
		Up,
		Down
	}

	private JumpDirection jDir = JumpDirection.Down;

	/// <summary>
	/// True when standing on the ceiling, that is, grounded after an upward jump. LateUpdate uses
	/// it to invert facing.
	/// </summary>
	private bool isOnUpperGround { get { return isgrounded && jDir == JumpDirection.Up; } }

	public float jumpForce;
	public bool IsBusy;
	public int TotalHP = 3000;
	public float CurrentHPPercent { get; private set; }

	public dfProgressBar hpUI;
	public GameObject Door;
	public GameObject[] DoorExplosionFX;

	public float brainUpdateFreq = 1f;

	public float Speed = 4f;

	/// <summary>
	/// Setting an unchanged value does nothing. Otherwise the bar and CurrentHPPercent follow it,
	/// e.g. TotalHP 3000 and HP 750 give 25. The first value at or below zero is clamped to 0 and
	/// calls Die once, guarded by isDead.
	/// </summary>
	public int HP
	{
		get { return _hp; }
		set
		{
			if (_hp != value)
			{
				if (hpUI)
					hpUI.Value = value;

				_hp = value;
				CurrentHPPercent = _hp * 100f / TotalHP;

				if (_hp <= 0 && !isDead)
				{
					isDead = true;
					_hp = 0;
					Die();
				}
			}
		}
	}

	public Boss4Damager Head;

	public Transform bulletInitializer;
	public GameObject webBulletPrefab;

	public Transform[] AreaLimitPoints;

	public GameObject SoulFX;

	public AudioClip ShotClip, GroundedClip, WalkingClip,
		IdleClip, JumpClip, BiteClip, HurtClip, DieClip, DoorExplodeClip;

	private int idleID = -1, walkID = -1;
	private DXSoundManager soundManager;

	void OnEnable()
	{
		if (hpUI)
			hpUI.SetControlActive(true);
	}

	// Use this for initialization
	IEnumerator Start()
	{
		soundManager = DXSoundManager.instance;
		animator = GetComponent<Animator>();

		if (hpUI)
		{
			hpUI.MaxValue = TotalHP;
		}

		// Goes through the HP setter, so the bar fills and CurrentHPPercent becomes 100.
		HP = TotalHP;

		pStatus = GameObject.FindWithTag("Player").GetComponent<PlayerStatus>();

		// Bullets are instantiated once here and recycled, so at most three can be in flight.
		initializedBullets = new GameObject[3];
		for (int i = 0; i < initializedBullets.Length; i++)
			initializedBullets[i] = Instantiate(webBulletPrefab) as GameObject;

		EventManager.AddListener("WebBulletHitPlayer", OnWebBulletHitPlayer);
		EventManager.AddListener("CutSceneReachDestination", OnCutSceneReachDestination);

		upDirection = Vector2.up;

		yield return new WaitForSeconds(1);

		// Initial updateQue
		StartCoroutine("UpdateFreq");
	}

	void OnDisable()
	{
		EventManager.RemoveListener("WebBulletHitPlayer", OnWebBulletHitPlayer);
		EventManager.RemoveListener("CutSceneReachDestination", OnCutSceneReachDestination);
	}

	/// <summary>
	/// Shows the first GUITexturePopUp in the scene, if there is one, when a cutscene reaches its
	/// destination.
	/// </summary>
	void OnCutSceneReachDestination()
	{
		GUITexturePopUp findObject = FindObjectOfType<GUITexturePopUp>();
		if (!findObject)
			return;

		findObject.Show();
	}

	/// <summary>
	/// Listener for the WebBulletHitPlayer broadcast from WebBullet. It drops the current plan and
	/// jumps down if the boss is on a wall or the ceiling. It then queues a walk to where the
	/// player stands at this moment, stopping within about 3.2 units (the square root of 10), and
	/// bites if the player's input is still disabled or the player is close.
	/// </summary>
	void OnWebBulletHitPlayer()
	{
		TransitionQue = null;

		if (isgrounded && jDir != JumpDirection.Down)
		{
			jDir = JumpDirection.Down;
			Jump();
		}

		// Cleared right after Jump set it, so the walk's delay doesn't wait for the idle event.
		// That delay still only advances once the boss is grounded and level.
		IsBusy = false;

		// Overwrite the outdated coroutine so the chasing behavior will continue
		TransitionQue = WalkX(pStatus.transform.position, 0.3f, 10f, () =>
			{
				if (pStatus.DisableInput || transform.GetDistanceTo(pStatus.transform, true) <= 30f)
				{
					animator.Play("Bite");
					soundManager.PlaySound(BiteClip, false, DXSoundManager.AudioPriority.Enemies);
				}
			});
	}

	/// <summary>
	/// Does nothing while busy, dead, paused or while a plan is still queued. One cycle walks to
	/// the nearer side limit, climbs that wall, shoots, jumps to the ceiling, crosses, climbs the
	/// other wall, shoots, drops and walks toward the player. It then jumps to the ceiling and,
	/// after a three-second delay, crosses above the player's position and drops onto it.
	/// </summary>
	void BrainUpdate()
	{
		if (IsBusy || isDead || IsPaused) return;

		if (TransitionQue == null)
		{
			// Reset orientation
			if (Mathf.RoundToInt(transform.rotation.eulerAngles.z) != 0)
			{
				// A plan can be cancelled mid-climb by Hurt or a web hit, so the boss first drops
				// back to the floor.
				jDir = JumpDirection.Down;
				Jump();
			}

			// Picks whichever of point 0 and point 1 is nearer. This choice sets the direction of
			// both wall jumps in the cycle.
			bool leftWall = transform.GetDistanceTo(AreaLimitPoints[0], true) < transform.GetDistanceTo(AreaLimitPoints[1], true);

			// Each leg's delay counts only while the boss is not busy and has the right
			// orientation, so each jump and turn must finish before the next walk starts.
			TransitionQue = WalkX(leftWall ? AreaLimitPoints[0].position : AreaLimitPoints[1].position, 0.2f, 0.1f, () =>
				{
					jDir = leftWall ? JumpDirection.Left : JumpDirection.Right;
					Jump();

					TransitionQue = WalkY(AreaLimitPoints[2].position, 0.2f, 1f, () =>
						{
							animator.Play("WebShoot");

							// stoppingDistance is compared with the squared distance, so 50 stops
							// within about 7.1 units. If the boss is already that close, this leg
							// is only a one-second pause after the shot.
							TransitionQue = WalkY(AreaLimitPoints[2].position, 1f, 50f, () =>
								{
									jDir = JumpDirection.Up;
									Jump();

									TransitionQue = WalkX(!leftWall ? AreaLimitPoints[2].position : AreaLimitPoints[3].position, 0.2f, 3f, () =>
										{
											jDir = !leftWall ? JumpDirection.Left : JumpDirection.Right;
											Jump();

											TransitionQue = WalkY(AreaLimitPoints[0].position, 0.2f, 80f, () =>
												{
													animator.Play("WebShoot");

													TransitionQue = WalkY(AreaLimitPoints[0].position, 1f, 30f, () =>
														{
															jDir = JumpDirection.Down;
															Jump();

															// The player's position is read when WalkX is
															// called, so this targets where the player stands at
															// this moment. A value of 140 stops within about
															// 11.8 units.
															TransitionQue = WalkX(pStatus.transform.position, 0.2f, 140f, () =>
																{
																	jDir = JumpDirection.Up;
																	Jump();

																	// Loops until Die or Hurt stops it by this id.
																	idleID = soundManager.PlaySound(IdleClip, true, DXSoundManager.AudioPriority.Enemies);

																	// Final damage player
																	TransitionQue = WalkX(pStatus.transform.position, 3f, 1f, () =>
																		{
																			jDir = JumpDirection.Down;
																			Jump();
																		});
																});
														});
												});
										});
								});
						});
				});
		}
	}

	void Update()
	{
		if (IsPaused) return;

		if (isDead)
		{
			TransitionQue = null;
			// After death only the straightening turn started by Die keeps running.
			if (RotatingQue != null && !RotatingQue.MoveNext()) RotatingQue = null;
			animator.SetBool("Moving", false);
			return;
		}

		// Cached for LateUpdate and for WalkX and WalkY, which push only while the walk state
		// plays. The plan below is frozen while airborne because it is stepped only when grounded.
		info = animator.GetCurrentAnimatorStateInfo(0);

		// Force stop due to runtime checking (e.q. enemy can be destroyed by other sources)
		if (TransitionQue != null)
			if (isgrounded)
				// Reset the transform que when the que is still in progress
				if (!TransitionQue.MoveNext())
					TransitionQue = null;

		// Turns run every frame, including mid-air, so the body rotates during a jump.
		if (RotatingQue != null)
			if (!RotatingQue.MoveNext())
				RotatingQue = null;
	}

	/// <summary>
	/// Faces the player only when the boss is not attacking, is grounded and is in idle or run. On
	/// the floor, a player to the right gives a negative x scale. On the ceiling the sign is
	/// swapped because the body is turned 180 degrees.
	/// </summary>
	void LateUpdate()
	{
		if (IsPaused) return;

		if (!isDead)
		{
			if (!animator.GetBool("Attacking"))
				if (isgrounded)
					if (info.nameHash.HasIn(idleStateHash, walkStateHash))
					{
						Vector3 scale = transform.localScale;
						scale.x = (pStatus.transform.position.x > transform.position.x) ?
							(isOnUpperGround ? Mathf.Abs(scale.x) : -Mathf.Abs(scale.x)) :
								(isOnUpperGround ? -Mathf.Abs(scale.x) : Mathf.Abs(scale.x));
						transform.localScale = scale;
					}
		}
	}

	/// <summary>
	/// Any collision counts as a landing. A player within 3 units of the boss takes the Head's
	/// damage, which is how the final drop hits, and this check ignores Head.canDamagePlayer.
	/// </summary>
	void OnCollisionEnter2D(Collision2D col)
	{
		if (isDead) return;

		isgrounded = true;

		animator.Play("Landing");
		soundManager.PlaySound(GroundedClip, false, DXSoundManager.AudioPriority.Enemies);

		// Target damage
		if (Physics2D.OverlapCircle(transform.position, 3f, (int)Mask.Player))
			pStatus.RecieveDamage(Head);
	}

	/// <summary>
	/// Any exit clears grounding, which pauses the plan in Update.
	/// </summary>
	void OnCollisionExit2D(Collision2D col)
	{
		isgrounded = false;
	}

	/// <summary>
	/// Turns the body back to 0 degrees in half a second through Update's dead branch.
	/// OnDieAnimationEnded finishes the death.
	/// </summary>
	void Die()
	{
		rigidbody2D.velocity = Vector2.zero;
		isDead = true;
		animator.Play("Die");

		upDirection = Vector2.up;

		RotatingQue = Rotating(transform, Vector3.zero, 0, 0.5f);

		walkID = soundManager.StopAudio(walkID, WalkingClip);
		idleID = soundManager.StopAudio(idleID, IdleClip);
		soundManager.PlaySound(DieClip, false, DXSoundManager.AudioPriority.Enemies);
	}

	/// <summary>
	/// Marks the boss busy and starts the animation. Callers set jDir first, and OnJumpAnimation
	/// applies the force.
	/// </summary>
	void Jump()
	{
		IsBusy = true;

		animator.Play("Jump");
	}

	/// <summary>
	/// Called by Boss4Weakspot once enough damage piles up. It cancels the plan and movement, and
	/// BrainUpdate builds a new one after IsBusy is cleared.
	/// </summary>
	public void Hurt()
	{
		if (_hp <= 0) return;

		animator.SetBool("Moving", false);
		TransitionQue = null;

		rigidbody2D.velocity = Vector2.zero;
		IsBusy = true;
		animator.Play("Hurt");

		walkID = soundManager.StopAudio(walkID, WalkingClip);
		idleID = soundManager.StopAudio(idleID, IdleClip);
		soundManager.PlaySound(HurtClip, false, DXSoundManager.AudioPriority.Enemies);
	}

	#region Animation Event function

	// Animation SFX event function
	void OnSoulAnimation()
	{
		if (SoulFX)
			SoulFX.SetActive(true);
	}

	/// <summary>
	/// Animation event for the jump. A sideways jump keeps a vertical part of 1.3 along the current
	/// up direction, so from the ceiling it pushes downward. upDirection is then set opposite the
	/// jump's main axis, and the turn starts after 0.5 seconds.
	/// </summary>
	void OnJumpAnimation()
	{
		soundManager.PlaySound(JumpClip, false, DXSoundManager.AudioPriority.Enemies);

		Vector3 dir;

		if (jDir.HasIn(JumpDirection.Left, JumpDirection.Right))
		{
			if (jDir == JumpDirection.Right)
			{
				dir = new Vector3(1, upDirection.y < 0 ? -1.3f : 1.3f, 0);
				upDirection = -Vector2.right;
				RotatingQue = Rotating(transform, new Vector3(0f, 0f, 90f), 0.5f, 1f);
			}
			else
			{
				dir = new Vector3(-1, upDirection.y < 0 ? -1.3f : 1.3f, 0);
				upDirection = Vector2.right;
				RotatingQue = Rotating(transform, new Vector3(0f, 0f, -90f), 0.5f, 1f);
			}
		}
		else if (jDir == JumpDirection.Up)
		{
			dir = Vector3.up;
			upDirection = -Vector2.up;
			RotatingQue = Rotating(transform, new Vector3(0, 0, 180f), 0.5f, 1f);
		}
		else
		{
			dir = -Vector3.up;
			upDirection = Vector2.up;
			RotatingQue = Rotating(transform, new Vector3(0, 0, 0f), 0.5f, 1f);
		}

		// Zeroed so the force isn't added to leftover walking speed.
		rigidbody2D.velocity = Vector2.zero;

		rigidbody2D.AddForce(dir * jumpForce);

		// Reset gravity filter
		isgrounded = false;
	}

	/// <summary>
	/// Animation event that ends the busy state, after which the walk delays can count.
	/// </summary>
	void OnIdleAnimation()
	{
		IsBusy = false;
	}

	/// <summary>
	/// Animation event at the end of Die. Each door FX plays the explosion clip and is activated,
	/// then the door and bar are hidden and the boss is destroyed.
	/// </summary>
	void OnDieAnimationEnded()
	{
		if (DoorExplosionFX != null && DoorExplosionFX.Length > 0)
		{
			foreach (GameObject F in DoorExplosionFX)
			{
				soundManager.PlaySound(DoorExplodeClip, false, DXSoundManager.AudioPriority.Enemies);

				F.SetActive(true);
			}
		}

		Door.SetActive(false);

		if (hpUI)
			hpUI.SetControlActive(false);

		Destroy(gameObject);
	}

	/// <summary>
	/// The bite animation events open and close the window in which the Head's trigger can hurt the
	/// player.
	/// </summary>
	void OnBiteAnimation()
	{
		Head.canDamagePlayer = true;
	}

	void OnBiteAnimationEnded()
	{
		Head.canDamagePlayer = false;
	}

	/// <summary>
	/// Animation event that fires the first inactive pooled bullet, aimed one unit above the
	/// player. If all three are out, nothing is fired.
	/// </summary>
	void OnShootAnimation()
	{
		for (int i = 0; i < initializedBullets.Length; i++)
		{
			if (!initializedBullets[i].activeInHierarchy)
			{
				Transform bullet = initializedBullets[i].transform;
				bullet.position = bulletInitializer.position;
				bullet.gameObject.SetActive(true);

				bullet.LookAtObject2D(pStatus.transform.position + Vector3.up, 1f, 1f);
				bullet.GetComponent<WebBullet>().inited = true;

				soundManager.PlaySound(ShotClip, false, DXSoundManager.AudioPriority.Enemies);
				break;
			}
		}
	}

	#endregion

	#region Transform queue

	/// <summary>
	/// t gains deltaTime/duration each frame, and the loop ends at t &gt;= duration, so duration 1
	/// takes about 1 s and 0.5 about 0.25 s. Lerp starts from the current rotation each frame,
	/// easing in, then the rotation snaps to the exact angle.
	/// </summary>
	IEnumerator Rotating(Transform T, Vector3 eular, float delayStart = 0, float duration = 1)
	{
		// Stepped by hand, so the delay is counted here rather than yielded.
		for (float wait = delayStart; wait > 0; wait -= Time.deltaTime) yield return null;

		float t = 0;

		while (t < duration)
		{
			t += Time.deltaTime / duration;

			T.rotation = Quaternion.Lerp(T.rotation, Quaternion.Euler(eular), t);

			yield return null;
		}

		T.rotation = Quaternion.Euler(eular);

		yield return 0;
	}

	/// <summary>
	/// The delay counts only while the boss is not busy, the player isn't dying and the rounded z
	/// angle is 0 or 180. The boss then walks horizontally at Speed. IsBusy is left set afterwards.
	/// </summary>
	IEnumerator WalkX(Vector2 destination, float delay = 0, float stoppingDistance = 0.2f, Callback endFunc = null)
	{
		float t = 0;
		while (t < delay)
		{
			if (!IsBusy && !pStatus.isDying)
				if (Mathf.RoundToInt(transform.rotation.eulerAngles.z)
					.HasIn(0, 180))
				{
					t += Time.deltaTime;
				}

			yield return null;
		}

		walkID = soundManager.PlaySound(WalkingClip, true, DXSoundManager.AudioPriority.Enemies);

		IsBusy = true;
		animator.SetBool("Moving", true);
		Vector2 dir = destination - transform.position.ToVector2();
		dir.y = 0;

		// With stoppingDistance 0.1 the boss stops within about 0.32 units.
		while (dir.sqrMagnitude > stoppingDistance)
		{
			if (info.nameHash == walkStateHash)
			{
				// Reduced to a unit step, so the speed stays at Speed, e.g. 4 units per second,
				// whatever the distance.
				dir.x = dir.x > 0 ? 1 : -1;
				rigidbody2D.velocity =
					dir * Speed;

				dir = destination - transform.position.ToVector2();
				dir.y = 0;
			}
			yield return null;
		}

		rigidbody2D.velocity = Vector2.zero;
		animator.SetBool("Moving", false);
		walkID = soundManager.StopAudio(walkID, WalkingClip);

		if (endFunc != null)
			endFunc();

		// Needed after endFunc: it makes this MoveNext return true, so Update keeps the step
		// endFunc just stored in TransitionQue instead of nulling it.
		yield return 0;
	}

	/// <summary>
	/// Vertical twin of WalkX for walls. Its delay counts only when the rounded z is 90, -90 or
	/// 270, and x is ignored.
	/// </summary>
	IEnumerator WalkY(Vector2 destination, float delay = 0, float stoppingDistance = 0.2f, Callback endFunc = null)
	{
		float t = 0;
		while (t < delay)
		{
			if (!IsBusy && !pStatus.isDying)
				if (Mathf.RoundToInt(transform.rotation.eulerAngles.z)
					.HasIn(90, -90, 270))
				{
					t += Time.deltaTime;
				}

			yield return null;
		}

		walkID = soundManager.PlaySound(WalkingClip, true, DXSoundManager.AudioPriority.Enemies);

		IsBusy = true;
		animator.SetBool("Moving", true);
		Vector2 dir = destination - transform.position.ToVector2();
		dir.x = 0;

		while (dir.sqrMagnitude > stoppingDistance)
		{
			if (info.nameHash == walkStateHash)
			{
				dir.y = dir.y > 0 ? 1 : -1;
				rigidbody2D.velocity =
					dir * Speed;

				dir = destination - transform.position.ToVector2();
				dir.x = 0;
			}
			yield return null;
		}

		rigidbody2D.velocity = Vector2.zero;
		animator.SetBool("Moving", false);
		walkID = soundManager.StopAudio(walkID, WalkingClip);

		if (endFunc != null)
			endFunc();

		yield return 0;
	}

	/// <summary>
	/// While a plan is queued, each tick simply returns early.
	/// </summary>
	IEnumerator UpdateFreq()
	{
		while (true)
		{
			yield return new WaitForSeconds(brainUpdateFreq);
			BrainUpdate();
		}
	}

	#endregion
}
