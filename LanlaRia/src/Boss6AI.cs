/*
 * Runs a charging boss on the same loop as Boss5AI: an HP setter, UpdateFreq calling BrainUpdate,
 * and Update stepping the TransitionQue enumerator once per frame. The brain alternates two walks
 * toward the player, each ending in a punch when close, with a charge by RunX. The Fist and Horn
 * flags are set by the OnActivate and OnDeactivate methods. Those methods, Hurt and Stuck are not
 * called in this class; Hurt and Stuck cancel the current move.
 */
using UnityEngine;
using System.Collections;

public class Boss6AI : LanlaRia.ManualPausable {

	public int TotalHP = 3000;
	public float brainUpdateFreq = 1f;
	public float Speed = 4f;
	public float CurrentHPPercent { get; private set; }
	/// <summary>
	/// Walks finished since the last charge. The callback bumps it even without a punch, so the
	/// pattern runs walk, walk, charge: c goes 0, 1, 2, then resets.
	/// </summary>
	int c;
	public int HP {
		get { return _hp; }
		set {
			if(_hp != value)
			{
				if(hpUI)
					hpUI.Value = value;
				_hp = value;
				CurrentHPPercent = (float)_hp*100 / TotalHP;
				if(_hp <= 0 && !isDead)
				{
					isDead = true;
					_hp = 0;
					Die();
				}
			}
		}
	}

	IEnumerator TransitionQue;
	Animator animator;
	int _hp;
	bool isDead;
	PlayerStatus pStatus;
	AnimatorStateInfo info;

	public Boss6WeakSpot [] weakspots;
	public Boss6Damager Fist, Horn;
	public bool IsBusy, isConfusing;
	public dfProgressBar hpUI;
	public GameObject PowerFlameFX, GasExplosionFX, SoulFX, wall;
	public GameObject [] wallBreakFX;

	public AudioClip runningClip, idleClip, stuckHeadClip, hitWallClip, normalPunchClip, contactedPunchClip, hurtClip;
	public AudioClip dieClip, explosionClip;
	DXSoundManager soundManager;
	int runningID = -1, idleID = -1, stuckID = -1;

	void OnEnable()
	{
		if(hpUI)
			hpUI.SetControlActive(true);
	}

	IEnumerator Start () {
		soundManager = DXSoundManager.instance;

		animator = GetComponent<Animator>();
		
		if(hpUI)
			hpUI.MaxValue = TotalHP;
		
		HP = TotalHP;
		
		pStatus = GameObject.FindWithTag("Player").GetComponent<PlayerStatus>();

        EventManager.AddListener("CutSceneReachDestination", OnCutSceneReachDestination);

		yield return new WaitForSeconds(1f);

		StartCoroutine("UpdateFreq");
	}

    void OnDisable()
    {
		runningID = soundManager.StopAudio(runningID, runningClip);
		idleID = soundManager.StopAudio(idleID, idleClip);
		stuckID = soundManager.StopAudio(stuckID, stuckHeadClip);
        EventManager.RemoveListener("CutSceneReachDestination", OnCutSceneReachDestination);
    }

    void OnCutSceneReachDestination()
    {
        GUITexturePopUp ui = FindObjectOfType<GUITexturePopUp>();

        if (ui)
            ui.Show();
    }

	void BrainUpdate()
	{
		if(IsBusy || isDead || isConfusing || IsPaused)
			return;

		if(TransitionQue == null && info.IsName("Idle"))
		{
			if(c < 2)
			{
				// Delay is 0.3 s. Stopping distance 10 is a squared length, so the walk ends about
				// 3.16 units short. The punch needs the distance GetDistanceTo reports to be at
				// most 30.
				TransitionQue = WalkX(pStatus.transform.position, 0.3f, 10f, delegate() {
					float d = transform.GetDistanceTo(pStatus.transform, true);
					if(d <= 30f)
					{
						animator.Play("Punch");
						soundManager.PlaySound(normalPunchClip, false, DXSoundManager.AudioPriority.Enemies);
					}
					c++;
				});
			}
			else
			{
				c = 0;
				TransitionQue = RunX();
			}
		}
	}

	void Update()
	{
		if(IsPaused)
			return;

		if(isDead)
		{
			TransitionQue = null;
			enabled = false;
			return;
		}

		info = animator.GetCurrentAnimatorStateInfo(0);

		if(TransitionQue != null)
		{
			if(!TransitionQue.MoveNext())
				TransitionQue = null;
		}
	}

	void LateUpdate()
	{
        if(IsPaused)
			return;

		if(!isDead && info.nameHash.HasIn(new int [] {(int)CharacterStates.Idle}))
		{
			Vector3 scale = transform.localScale;
			scale.x = pStatus.transform.position.x > transform.position.x ? -Mathf.Abs(scale.x) : Mathf.Abs(scale.x);
			transform.localScale = scale;
		}
	}

	/// <summary>
	/// Unlike Boss5AI, Die plays at once with the gas explosion; OnDieAnimationEnded later opens
	/// the wall and destroys the boss.
	/// </summary>
	void Die()
	{
		if(GasExplosionFX)
			GasExplosionFX.SetActive(true);
		animator.Play("Die");
		isDead = true;
		TransitionQue = null;

		runningID = soundManager.StopAudio(runningID, runningClip);
		idleID = soundManager.StopAudio(idleID, idleClip);
		stuckID = soundManager.StopAudio(stuckID, stuckHeadClip);
		soundManager.PlaySound(dieClip, false, DXSoundManager.AudioPriority.Enemies);
		soundManager.PlaySound(explosionClip, false, DXSoundManager.AudioPriority.Effect);
	}

	void OnSoulEscapeAnimation()
	{
		if(SoulFX)
			SoulFX.SetActive(true);
	}

	void OnIdleAnimation()
	{
		IsBusy = false;
	}

	void OnDieAnimationEnded()
	{
		if(wall)
			wall.SetActive(false);

		if(hpUI)
			hpUI.SetControlActive(false);

		if(wallBreakFX != null && wallBreakFX.Length > 0)
		{
			soundManager.PlaySound(explosionClip, false, DXSoundManager.AudioPriority.Effect);
			foreach(GameObject fx in wallBreakFX)
				fx.SetActive(true);
		}

		Destroy(gameObject);
	}

	void OnActivateFist()
	{
		Fist.canDamagePlayer = true;
	}

	void OnDeactivateFist()
	{
		Fist.canDamagePlayer = false;
	}

	void OnActivateHorn()
	{
		Horn.canDamagePlayer = true;
	}

	void OnDeactivateHorn()
	{
		Horn.canDamagePlayer = false;
	}

	IEnumerator WalkX(Vector2 destination, float delay = 0, float stoppingDistance = 0.2f, Callback endFunc = null)
	{
		// Stopping and then playing keeps one idle loop per walk.
		idleID = soundManager.StopAudio(idleID, idleClip);
		idleID = soundManager.PlaySound(idleClip, true, DXSoundManager.AudioPriority.Enemies);

		float t = 0;

		while(t < delay)
		{
			if(!IsBusy && !pStatus.isDying)
				t += Time.deltaTime;

			yield return null;
		}

		IsBusy = true;

		Vector2 dir = destination - transform.position.ToVector2();
		dir.y = 0;

		animator.SetInteger("Speed", 1);
		while(dir.sqrMagnitude > stoppingDistance)
		{
			// Velocity changes only once the animator reaches Walking, which Speed 1 requests;
			// until then frames pass with the gap unchanged.
			if(info.IsName("Walking"))
			{
				dir.x = dir.x > 0 ? 1 : -1;
				rigidbody2D.velocity = dir*Speed;
				dir = destination - transform.position.ToVector2();
				dir.y = 0;
				yield return null;
			}
			else
			{
				yield return null;
			}
		}

		animator.SetInteger("Speed", 0);
		rigidbody2D.velocity = Vector2.zero;
		if(endFunc != null)
			endFunc();

		yield return 0;
	}

	IEnumerator RunX()
	{
		float speed = Speed *2;
		IsBusy = true;

		// The target is 20 units ahead in the facing direction; a negative x scale faces right, as
		// LateUpdate sets it. It is recomputed from the current position every Running frame, so
		// the gap stays 20 and distance never ends the charge.
		Vector2 destination = ((transform.localScale.x < 0 ? 20 : -20) * Vector2.right) + transform.position.ToVector2();

		Vector2 dir = destination - transform.position.ToVector2();
		dir.y = 0;
		animator.SetInteger("Speed", 2);

		PowerFlameFX.SetActive(true);
		idleID = soundManager.StopAudio(idleID, idleClip);
		runningID = soundManager.PlaySound(runningClip, true, DXSoundManager.AudioPriority.Enemies);

		while(dir.sqrMagnitude >= 0.2f)
		{
			if(info.IsName("Running"))
			{
				destination = ((transform.localScale.x < 0 ? 20 : -20) * Vector2.right) + transform.position.ToVector2();

				dir.x = dir.x > 0 ? 1 : -1;
				rigidbody2D.velocity = dir*speed;
				dir = destination - transform.position.ToVector2();
				dir.y = 0;
				// The charge ends only here or when TransitionQue is cleared. If Horn is off on
				// the first Running frame, it ends at once. A cleared charge skips the cleanup
				// below, so Hurt and Stuck turn off the flame and the running sound themselves.
				if(!Horn.canDamagePlayer)
					break;
				
				yield return null;
			}
			else
			{
				yield return null;
			}
		}

		runningID = soundManager.StopAudio(runningID, runningClip);
		PowerFlameFX.SetActive(false);
		animator.SetInteger("Speed", 0);
		rigidbody2D.velocity = Vector2.zero;
		yield return 0;
	}

	IEnumerator UpdateFreq()
	{
		while(true)
		{
			yield return new WaitForSeconds(brainUpdateFreq);
			
			BrainUpdate();
		}
	}

	/// <summary>
	/// Also closes Fist and Horn and zeroes the animator Speed, so a hurt leaves no damaging limb
	/// or running state behind. IsBusy stays set until OnIdleAnimation.
	/// </summary>
	public void Hurt()
	{
		if(_hp <= 0)
			return;

		TransitionQue = null;

		if(PowerFlameFX)
			PowerFlameFX.SetActive(false);
		
		IsBusy = true;
		rigidbody2D.velocity = Vector2.zero;
		animator.SetInteger("Speed", 0);
		animator.Play("Hurt");
		Horn.canDamagePlayer = Fist.canDamagePlayer = false;
		
		runningID = soundManager.StopAudio(runningID, runningClip);
		idleID = soundManager.StopAudio(idleID, idleClip);
		
		stuckID = soundManager.StopAudio(stuckID, stuckHeadClip);
		soundManager.PlaySound(hurtClip, false, DXSoundManager.AudioPriority.Enemies);
	}

	public int GetTotalDamageRecieved ()
	{
		int total = 0; 
		if(weakspots.Length > 0)
		{
			foreach(Boss6WeakSpot weak in weakspots)
				total += weak.damageRecieved;
		}
		
		return total;
	}
	
	public void ResetDamageRecieved()
	{
		if(weakspots.Length > 0)
		{
			foreach(Boss6WeakSpot weak in weakspots)
				weak.damageRecieved = 0;
		}
	}

	/// <summary>
	/// Stuns for t seconds, and repeated calls restart both timers. The stuck-head loop starts 0.2
	/// s in, and BackToNormal ends it, clearing IsBusy itself rather than waiting for
	/// OnIdleAnimation.
	/// </summary>
	public void Stuck (float t)
	{
		IsBusy = true;
		TransitionQue = null;
		isConfusing = true;
		rigidbody2D.velocity = Vector2.zero;
		Thinksquirrel.Utilities.CameraShake.ShakeAll();
		
		PowerFlameFX.SetActive(false);
		
		runningID = soundManager.StopAudio(runningID, runningClip);
		idleID = soundManager.StopAudio(idleID, idleClip);
		
		soundManager.PlaySound(hitWallClip, false, DXSoundManager.AudioPriority.Enemies);
		
		animator.Play("Crash");
		animator.SetBool("Stuck", true);
		animator.SetInteger("Speed", 0);

		CancelInvoke("StuckHead");
		Invoke("StuckHead", 0.2f);
		CancelInvoke("BackToNormal");
		Invoke("BackToNormal", t);
		
	}

	void StuckHead()
	{
		stuckID = soundManager.PlaySound(stuckHeadClip, true, DXSoundManager.AudioPriority.Enemies);
	}

	public void BackToNormal ()
	{
		stuckID = soundManager.StopAudio(stuckID, stuckHeadClip);
		soundManager.PlaySound(hurtClip, false, DXSoundManager.AudioPriority.Enemies);
		IsBusy = false;
		isConfusing = false;
		animator.SetBool("Stuck", false);
		PowerFlameFX.SetActive(false);
	}

	public void OnMakeContactWithPlayer ()
	{
		soundManager.PlaySound(contactedPunchClip, false, DXSoundManager.AudioPriority.Enemies);
	}
}
