/*
 * Runs a boss fight. Start fills HP, finds the player and, after one second, starts UpdateFreq,
 * which calls BrainUpdate every brainUpdateFreq seconds. BrainUpdate stores a WalkX enumerator in
 * TransitionQue, and Update advances it one step per frame, so pausing or clearing it halts
 * movement. Boss5WeakSpot lowers HP and calls Hurt; Hurt drops the boss, a ground contact stuns
 * it, and SnapOut ends the stun 2 s later. The On...Animation methods are not called inside this
 * class; they shoot, jump, blow wind and finish the death.
 */
using UnityEngine;
using System.Collections;

public class Boss5AI : LanlaRia.ManualPausable {

	public int TotalHP = 3000;
	public float brainUpdateFreq = 1f;
	public float Speed = 4f;
	public float CurrentHPPercent { get; private set; }

	public int HP {
		get { return _hp; }
		set {
			// Only a changed value does anything. The bar gets the value before the clamp: HP 50
			// hit for 80 sends -30 to the bar while _hp ends at 0. isDead lets Die run only once.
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

	/// <summary>
	/// The one walk in progress, advanced by Update; setting it to null cancels the walk and skips
	/// its end callback.
	/// </summary>
	IEnumerator TransitionQue;
	Animator animator;
	int _hp;
	bool isDead;
	PlayerStatus pStatus;
	AnimatorStateInfo info;
	/// <summary>
	/// Player position saved when the walk ends, so the bolt from OnShootAnimation aims where the
	/// player stood as ThunderBolt began, not where they are at the shot.
	/// </summary>
	Vector3 lockedPosition;
	Vector3 startPos;

	[HideInInspector] public float jumpForce;
	/// <summary>
	/// Set by the walks, Jump and Hurt, and cleared in this class only by OnIdleAnimation; while it
	/// is true, BrainUpdate queues nothing and walk delays stop counting.
	/// </summary>
	public bool IsBusy;
	public dfProgressBar hpUI;
	public bool isConfusing;
	public Boss5WeakSpot [] wings;
	public Boss5Damager windArea;
	public GameObject [] banners;
	public GameObject SoulFX;
	public LightningBolt bolt;

	public AudioClip wingClip;
	public AudioClip lightningClip;
	public AudioClip hurtClip;
	public AudioClip confuseClip;
	public AudioClip dieClip;
	public AudioClip flyingClip;
	DXSoundManager soundManager;
	int flyingID = -1, confusingID = -1, wingID = -1;

	void OnEnable()
	{
		if(hpUI)
			hpUI.SetControlActive(true);

		if(banners != null && banners.Length > 0)
		{
			foreach(GameObject banner in banners)
				banner.SetActive(true);
		}

		SmoothFollow cam = Camera.main.GetComponent<SmoothFollow>();
		cam.useInfo = false;
	}

	IEnumerator Start () {
		soundManager = DXSoundManager.instance;

		animator = GetComponent<Animator>();

		if(hpUI)
			hpUI.MaxValue = TotalHP;
		HP = TotalHP;

		pStatus = GameObject.FindWithTag("Player").GetComponent<PlayerStatus>();

		startPos = transform.position;

		flyingID = soundManager.PlaySound(flyingClip, true, DXSoundManager.AudioPriority.Enemies);

        EventManager.AddListener("CutSceneReachDestination", OnCutSceneReachDestination);

		yield return new WaitForSeconds(1f);

		StartCoroutine("UpdateFreq");
	}

    void OnDisable()
    {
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

		// Only from Idle with no walk queued. It walks toward the player's position at this tick
		// after a 1 s delay and stops within about 1.41 units, because stopping distance 2 is
		// compared with a squared length. It then locks the target and starts ThunderBolt.
		if(TransitionQue == null && info.IsName("Idle"))
		{
			TransitionQue = WalkX(pStatus.transform.position, 1f, 2f, delegate() {
				lockedPosition = pStatus.transform.position;
				animator.Play("ThunderBolt");
				soundManager.PlaySound(lightningClip, false, DXSoundManager.AudioPriority.Effect);
			});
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

	void OnCollisionEnter2D(Collision2D col)
	{
		// Ground collisions: when dead, the fall ends in the Die animation; when alive, they
		// stun the boss.
		if(isDead && col.gameObject.layer == Layers.Ground)
		{
			animator.Play("Die");
			return;
		}

		if(!isDead && col.gameObject.layer == Layers.Ground)
		{
			animator.Play("Confuse");
			flyingID = soundManager.StopAudio(flyingID, flyingClip);
			// Stopping before playing keeps repeated landings from stacking confuse loops;
			// cancelling SnapOut restarts the 2 s stun instead of queuing a second end.
			confusingID = soundManager.StopAudio(confusingID, confuseClip);
			confusingID = soundManager.PlaySound(confuseClip, true, DXSoundManager.AudioPriority.Effect);
			isConfusing = true;
			CancelInvoke("SnapOut");
			Invoke("SnapOut", 2f);
		}
	}

	void Die()
	{
		flyingID = soundManager.StopAudio(flyingID, flyingClip);
		wingID = soundManager.StopAudio(wingID, wingClip);
		confusingID = soundManager.StopAudio(confusingID, confuseClip);
		soundManager.PlaySound(dieClip, false, DXSoundManager.AudioPriority.Enemies);

		// A pending stun end must not play BackToNormal on the dying boss; the velocity is cleared
		// before the fall below.
		CancelInvoke("SnapOut");
		rigidbody2D.velocity = Vector2.zero;

		// The Die clip is played here only if the boss is airborne or stunned; gravity 3 then
		// drops it so the Ground collision replays Die on landing.
		if(rigidbody2D.gravityScale == 0 || isConfusing)
		{
			animator.Play("Die");
			rigidbody2D.gravityScale = 3;
		}

		isDead = true;
		TransitionQue = null;
	}

	void Jump()
	{
		IsBusy = true;
		animator.Play("Jump");
	}

	/// <summary>
	/// Ends a stun and makes the wings immune again, so wings take damage only between
	/// OnJumpAnimation and the next SnapOut. wings must be a non-null array.
	/// </summary>
	public void SnapOut()
	{
		confusingID = soundManager.StopAudio(confusingID, confuseClip);
		isConfusing = false;
		animator.Play("BackToNormal");
		if(wings.Length > 0)
		{
			foreach(Boss5WeakSpot wing in wings)
				wing.IsDamagable = false;
		}
	}

	void OnSoulEscapeAnimation()
	{
		if(SoulFX)
			SoulFX.SetActive(true);
	}

	void OnJumpAnimation()
	{
		// Gravity 0 lets WalkY carry the boss back to startPos height, with x ignored; with delay
		// 0 the walk marks IsBusy on its first step.
		rigidbody2D.gravityScale = 0;
		TransitionQue = WalkY(startPos, 0, 0.2f, null);
		if(wings.Length > 0)
		{
			foreach(Boss5WeakSpot wing in wings)
				wing.IsDamagable = true;
		}
	}

	void OnIdleAnimation()
	{
		IsBusy = false;
	}

	void OnDieAnimationEnded()
	{
		if(banners != null && banners.Length > 0)
		{
			foreach(GameObject banner in banners)
				banner.SetActive(false);
		}

		if(hpUI)
			hpUI.SetControlActive(false);

		SmoothFollow cam = Camera.main.GetComponent<SmoothFollow>();
		cam.useInfo = true;

		Destroy(gameObject);
	}

	void OnShootAnimation()
	{
		bolt.Activate(lockedPosition);
	}

	void OnWindAttackAnimation()
	{
		windArea.Activate();
		wingID = soundManager.PlaySound(wingClip, true, DXSoundManager.AudioPriority.Enemies);
	}

	void OnWindAttackEnded()
	{
		windArea.Deactivate();
		wingID = soundManager.StopAudio(wingID, wingClip);
		flyingID = soundManager.StopAudio(flyingID, flyingClip);
		flyingID = soundManager.PlaySound(flyingClip, true, DXSoundManager.AudioPriority.Enemies);
	}

	/// <summary>
	/// Counts delay only on frames when the boss is free and the player is not dying. It then
	/// claims IsBusy and sets velocity (±Speed, 0) until the squared horizontal gap is within
	/// stoppingDistance. E.g. boss x 0, target x 5: gap² 25 &gt; 2, so velocity is (4, 0) until the
	/// gap is about 1.4; then velocity is zeroed and endFunc runs.
	/// </summary>
	IEnumerator WalkX(Vector2 destination, float delay = 0, float stoppingDistance = 0.2f, Callback endFunc = null)
	{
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
		while(dir.sqrMagnitude > stoppingDistance)
		{
			dir.x = dir.x > 0 ? 1 : -1;
			rigidbody2D.velocity = dir*Speed;
			dir = destination - transform.position.ToVector2();
			dir.y = 0;
			yield return null;
		}
		
		rigidbody2D.velocity = Vector2.zero;
		if(endFunc != null)
			endFunc();

		yield return 0;
	}

	IEnumerator WalkY(Vector2 destination, float delay = 0, float stoppingDistance = 0.2f, Callback endFunc = null)
	{
		float t = 0;

		while(t < delay)
		{
			if(!IsBusy && !pStatus.isDying)
				t += Time.deltaTime;

			yield return null;
		}

		IsBusy = true;

		Vector2 dir = destination - transform.position.ToVector2();
		dir.x = 0;
		while(dir.sqrMagnitude > stoppingDistance)
		{
			dir.y = dir.y > 0 ? 1 : -1;
			rigidbody2D.velocity = dir*Speed;
			dir = destination - transform.position.ToVector2();
			dir.x = 0;
			yield return null;
		}
		
		rigidbody2D.velocity = Vector2.zero;
		if(endFunc != null)
			endFunc();
		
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
	/// Each call at or under 40% HP adds 3 to Speed, so it compounds: 4, 7, 10. HP 1200 of 3000 is
	/// 40%. It cancels the walk and sets gravity 2, so the boss falls and its ground contact starts
	/// the stun. A hurt during a stun ends the stun at once instead.
	/// </summary>
	public void Hurt()
	{
		if(_hp <= 0)
			return;

		if(CurrentHPPercent <= 40f)
			Speed += 3;

		TransitionQue = null;
		rigidbody2D.velocity = Vector2.zero;
		rigidbody2D.gravityScale = 2;
		IsBusy = true;

		if(!isConfusing)
		{
			animator.Play("Hurt");
			flyingID = soundManager.StopAudio(flyingID, flyingClip);
			wingID = soundManager.StopAudio(wingID, wingClip);
			confusingID = soundManager.StopAudio(confusingID, confuseClip);
			soundManager.PlaySound(hurtClip, false, DXSoundManager.AudioPriority.Enemies);
		}
		else
		{
			CancelInvoke("SnapOut");
			SnapOut();
		}
	}

	public int GetTotalDamageRecieved ()
	{
		int total = 0; 
		if(wings.Length > 0)
		{
			foreach(Boss5WeakSpot wing in wings)
				total += wing.damageRecieved;
		}

		return total;
	}

	public void ResetDamageRecieved()
	{
		if(wings.Length > 0)
		{
			foreach(Boss5WeakSpot wing in wings)
				wing.damageRecieved = 0;
		}
	}
}
