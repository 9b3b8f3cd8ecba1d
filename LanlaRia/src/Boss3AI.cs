/*
 * Drives a boss that fights with a tongue shot and a tail whip. After a one-second wait,
 * UpdateFreq calls BrainUpdate every brainUpdateFreq seconds. When the boss is free and the
 * Animator is in Idle, it tail-whips a player more than 6 units behind it. Otherwise it walks into
 * range and shoots, resting after two shots. Update advances the chosen WalkX or Delay step by
 * hand and raises flaggedEnd near a wall, which cuts walks short. LateUpdate turns the boss toward
 * the player while idle, and animation events arm the damagers and clear IsBusy.
 */
using UnityEngine;
using System.Collections;
using LanlaRia;

public class Boss3AI : ManualPausable
{
    /// <summary>
    /// Stepped manually in Update so pausing freezes it; Hurt and Die drop it by setting it to
    /// null.
    /// </summary>
    IEnumerator TransitionQue;
	Animator animator;

	int _hp;
	bool isDead = false;
    PlayerStatus pStatus;
	public bool IsBusy = false;
    public int TotalHP = 3000;
    public dfProgressBar hpUI;

	public float CurrentHPPercent { get; private set; }
	public int HP
	{
		get
		{
			return _hp;
		}
		set
		{
			if (_hp != value)
			{
				if (hpUI) hpUI.Value = value;

				_hp = value;
				CurrentHPPercent = (_hp * 100f) / TotalHP;

				if (_hp <= 0 && !isDead)
				{
					isDead = true;
					_hp = 0;
					Die();
				}
			}
		}
	}

    public float brainUpdateFreq = 1f; // The bigger, the slower

    public float Speed = 4f;
    public float tongueDistance = 40;
    public float additionalDistance = 14;
    public float actualDistanceFromWall = 6;

    public GameObject DieExplosionFX;
    public Boss3Weakspot body;
    public Boss3Damager tongue;
    public Boss3Damager tail;

    /// <summary>
    /// canTurn is off while WalkX moves and comes back on arrival or in Hurt. flaggedEnd ends WalkX
    /// early. justUsedTailWhip blocks another rear tail whip until a Shoot clears it.
    /// </summary>
    bool canTurn = true, flaggedEnd = false, justUsedTailWhip = false;

	public GameObject[] banners;
	public GameObject jumper;

    /// <summary>
    /// Runs on every activation, unlike Start, so the bar and banners show each time the boss is
    /// turned on, and the listener that OnDisable removed comes back once Start has run.
    /// </summary>
    void OnEnable()
    {
        if (hpUI) hpUI.SetControlActive(true);
        if (banners != null && banners.Length > 0)
            foreach (GameObject o in banners) o.SetActive(true);
        if (soundManager)
            EventManager.AddListener("CutSceneReachDestination", OnCutSceneReachDestination);
    }

    // Use this for initialization
    IEnumerator Start()
    {
        soundManager = DXSoundManager.instance;

        animator = GetComponent<Animator>();

		if (hpUI) hpUI.MaxValue = TotalHP;
		HP = TotalHP;

        pStatus = GameObject.FindWithTag("Player").GetComponent<PlayerStatus>();

        EventManager.AddListener("CutSceneReachDestination", OnCutSceneReachDestination);

        yield return new WaitForSeconds(1);

        StartCoroutine("UpdateFreq");
    }

    void OnDisable()
    {
        EventManager.RemoveListener("CutSceneReachDestination", OnCutSceneReachDestination);
    }

    void OnCutSceneReachDestination()
    {
        GUITexturePopUp quote = GameObject.FindObjectOfType<GUITexturePopUp>();
        if (quote) quote.Show();
    }

	void BrainUpdate()
	{
        if (IsBusy || isDead || IsPaused) return;

        // A new action starts only when no chain is running and the Animator is in Idle, read from
        // the state Update cached.
        if (TransitionQue == null)
        if (info.IsName("Idle"))
        {
            // Use Tail Whip
            if (!justUsedTailWhip && 
                ((transform.localScale.x > 0 && transform.position.x + 6f < pStatus.transform.position.x) ||
                 (transform.localScale.x < 0 && transform.position.x - 6f > pStatus.transform.position.x)))
            {
                if (tailWhipClip)
                    tailID = soundManager.PlaySound(tailWhipClip, false, DXSoundManager.AudioPriority.Enemies);
                animator.Play("TailWhip");
                justUsedTailWhip = true;
            }

            // Use Tongue Shot
            else if (c < 2)
            {
                // Too close to the Boss, TailWhip or jump 1 more
                if (transform.GetDistanceTo(pStatus.transform, false) <= 15f)
                {
                    bool isLeft = transform.localScale.x < 0;

                    Vector2 dir = Vector2.zero;
                    if (isLeft)
                        dir = Vector2.right;
                    else
                        dir = -Vector2.right;

                    Vector2 destination = transform.position.ToVector2();

                    // Dashes past toward the front side. With tongueDistance 40 and
                    // additionalDistance 14, the destination is 54 units that way, followed by a
                    // tail whip. A wall within actualDistanceFromWall on that side rules this out.
                    if (!Physics2D.Raycast(transform.position, dir, actualDistanceFromWall, (int)Mask.Ground | 1048576))
                    {
                        float dis = tongueDistance + additionalDistance;
                        destination += Vector2.right * (isLeft ? dis : -dis);

                        TransitionQue = WalkX(destination, 0, 1, delegate
                            {
                            if (tailWhipClip) tailID = soundManager.PlaySound(tailWhipClip, false, DXSoundManager.AudioPriority.Enemies);
                                animator.Play("TailWhip");
                            });
                    }
                    else if (!Physics2D.Raycast(transform.position, -dir, actualDistanceFromWall, (int)Mask.Ground | 1048576))
                    {
                        // Otherwise, if the back side is clear, the boss backs off 40 units and
                        // shoots, counting the shot. If both sides are blocked, nothing is queued
                        // and the next tick tries again.
                        destination += Vector2.right * (isLeft ? -tongueDistance : tongueDistance);
                        TransitionQue = WalkX(destination, 0, 1, delegate
                        {
                            justUsedTailWhip = false;
                            if (tongueShotClip) tongueID = soundManager.PlaySound(tongueShotClip, false, DXSoundManager.AudioPriority.Enemies);
                            animator.Play("Shoot");
                            c++;
                        });
                    }
                }

                // Walk towards player and then use Spit or Tail Whip if the player is too close
                else
                {
                    Vector2 destination;
                    {
                        // Stands tongueDistance from the player on the boss's current side: with
                        // the player at x 120 and the boss at x 200, the destination is x 160.
                        if (transform.position.x > pStatus.transform.position.x)
                            destination = pStatus.transform.position + Vector3.right * tongueDistance;
                        else
                            destination = pStatus.transform.position - Vector3.right * tongueDistance;
                    }

                    TransitionQue = WalkX(destination, 0, 1, delegate
                    {
                        bool isLeft = transform.localScale.x < 0;
                        // On arrival, shoots if the player is more than 4 units to the front,
                        // otherwise whips.
                        if ((isLeft && pStatus.transform.position.x - 4f > transform.position.x) ||
                            (!isLeft && pStatus.transform.position.x + 4f < transform.position.x))
                        {
                            justUsedTailWhip = false;
                            if (tongueShotClip) tongueID = soundManager.PlaySound(tongueShotClip, false, DXSoundManager.AudioPriority.Enemies);
                            animator.Play("Shoot");
                            c++;
                        }
                        else
                        {
                            if (tailWhipClip) tailID = soundManager.PlaySound(tailWhipClip, false, DXSoundManager.AudioPriority.Enemies);
                            animator.Play("TailWhip");
                        }
                    });
                }
            }

            // Use too much, take a rest
            else
            {
                // Delay holds the chain for 1.5 seconds, so BrainUpdate starts nothing new until
                // it ends.
                c = 0;
                TransitionQue = Delay(1.5f);
            }
        }
	}
    int c = 0;
    AnimatorStateInfo info;
    void Update()
    {
        if (IsPaused) return;

        if (isDead)
		{
            TransitionQue = null;
			enabled = false;
            return;
		}
        // Read once per frame; BrainUpdate, LateUpdate and WalkX all use this cached state.
        info = animator.GetCurrentAnimatorStateInfo(0);

        if (TransitionQue != null)
        {
            if (!TransitionQue.MoveNext()) TransitionQue = null;

            if (!info.IsName("Idle"))
            {
                Vector2 dir = Vector2.zero;
                // In StepBack the wall check looks behind the boss; in any other non-Idle state it
                // looks ahead.
                if (info.IsName("StepBack"))
                {
                    dir = (transform.localScale.x > 0) ? Vector2.right : -Vector2.right;
                }
                else
                {
                    dir = (transform.localScale.x > 0) ? -Vector2.right : Vector2.right;
                }

                // flaggedEnd mirrors this raycast each frame, and WalkX reads it to stop its delay
                // and its walk.
                if (Physics2D.Raycast(transform.position, dir, actualDistanceFromWall, (int)Mask.Ground | 1048576))
                {
                    flaggedEnd = true;
                }
                else
                {
                    flaggedEnd = false;
                }
            }
        }
    }

    void LateUpdate()
    {
        if (IsPaused) return;

        if (!isDead && canTurn)
            if (info.IsName("Idle"))
            {
                Vector3 scale = transform.localScale;
                // A player more than 8 units past the centre flips the scale: negative when the
                // player is to the right, positive when to the left. The rest of the class treats
                // that side as the front.
                if (scale.x > 0 && pStatus.transform.position.x > transform.position.x + 8)
                {
                    scale.x = -Mathf.Abs(scale.x);
                }
                else if (scale.x < 0 && pStatus.transform.position.x < transform.position.x - 8)
                {
                    scale.x = Mathf.Abs(scale.x);
                }
                transform.localScale = scale;
            }
    }

    void Die()
    {
        animator.Play("Die");
        // isDead makes Update clear the chain and disable itself on the next frame; the HP bar
        // stays until OnDieAnimationEnded.
        isDead = true;
        TransitionQue = null;

        idleID = soundManager.StopAudio(idleID, idleClip);
        runningID = soundManager.StopAudio(runningID, runningClip);
        tailID = soundManager.StopAudio(tailID, tailWhipClip);
        tongueID = soundManager.StopAudio(tongueID, tongueShotClip);
        soundManager.PlaySound(dieClip, false, DXSoundManager.AudioPriority.Enemies);
    }
    void OnSoulEscapeAnimation()
    {
        if (DieExplosionFX) DieExplosionFX.SetActive(true);
    }
    void OnIdleAnimation()
    {
        IsBusy = false;
    }
    void OnDieAnimationEnded()
    {
		if (jumper) jumper.SetActive(true);
        if (hpUI) hpUI.SetControlActive(false);

		if (banners != null && banners.Length > 0)
		foreach (GameObject o in banners) o.SetActive(false);

        Destroy(gameObject);
    }

    void OnActivateTongue()
    {
        // Armed and disarmed by animation events; Boss3Damager also disarms itself after one hit.
        tongue.canDamagePlayer = true;
    }
    void OnActivateTail()
    {
        tail.canDamagePlayer = true;
    }
    void OnDeactivateTongue()
    {
        tongue.canDamagePlayer = false;
    }
    void OnDeactivateTail()
    {
        tail.canDamagePlayer = false;
    }

    IEnumerator Delay(float sec)
    {
        // Loops the idle clip for sec seconds of unpaused frames, then stops it.
        idleID = soundManager.PlaySound(idleClip, true, DXSoundManager.AudioPriority.Enemies);

        float t = 0f;
        while (t < sec)
        {
            t += Time.deltaTime;
            yield return null;
        }

        idleID = soundManager.StopAudio(idleID, idleClip);
        yield return 0;
    }
    IEnumerator WalkX(Vector2 destination, float delay = 0, float stoppingDistance = 0.2f, Callback endFunc = null)
    {
        // Cleared so a wall flag left by the previous walk does not end this one at once.
        flaggedEnd = false;

        float t = 0f;
        while (!flaggedEnd && t < delay)
        {
            // Only update time if fighting player
            if (!IsBusy && !pStatus.isDying)
                t += Time.deltaTime;

            yield return null;
        }

        if (destination.x < transform.position.x)
        {
            // Moving to -x gives 1 with a positive scale and -1 with a negative one, and moving to
            // +x reverses both. So 1 means toward the front and -1 away from it.
            animator.SetInteger("Speed", (transform.localScale.x > 0) ? 1 : -1);
        }
        else
        {
            animator.SetInteger("Speed", (transform.localScale.x > 0) ? -1 : 1);
        }

        runningID = soundManager.PlaySound(runningClip, true, DXSoundManager.AudioPriority.Enemies);

        // Turning stays locked until arrival, so the front side cannot flip mid-walk.
        canTurn = false;
        IsBusy = true;

        Vector2 dir = destination - transform.position.ToVector2();
        dir.y = 0;
        // Velocity is set only in Running or StepBack, so nothing moves until the Animator enters
        // one of them. The loop ends within the square root of stoppingDistance in x, which is 1
        // unit for BrainUpdate's calls.
        while (!flaggedEnd && dir.sqrMagnitude > stoppingDistance)
        {
            if (info.IsName("Running") || info.IsName("StepBack"))
            {
                dir.x = (dir.x > 0) ? 1 : -1;
                rigidbody2D.velocity = dir * Speed;

                dir = destination - transform.position.ToVector2();
                dir.y = 0;
            }
            yield return null;
        }

        runningID = soundManager.StopAudio(runningID, runningClip);

        animator.SetInteger("Speed", 0);
        rigidbody2D.velocity = Vector2.zero;
        canTurn = true;

        if (endFunc != null)
            endFunc();
        yield return 0;
    }

    IEnumerator UpdateFreq()
    {
        while (true)
        {
            yield return new WaitForSeconds(brainUpdateFreq);
            BrainUpdate();
        }
    }

    public void Hurt()
    {
        if (_hp <= 0) return;

        // Cancels the current step, allows turning again and disarms both damagers; IsBusy stays
        // set until OnIdleAnimation.
        TransitionQue = null;
        canTurn = true;
        tongue.canDamagePlayer = false;
        tail.canDamagePlayer = false;
        IsBusy = true;
        rigidbody2D.velocity = Vector2.zero;

        animator.Play("Hurt");
        animator.SetInteger("Speed", 0);

        idleID = soundManager.StopAudio(idleID, idleClip);
        runningID = soundManager.StopAudio(runningID, runningClip);
        tailID = soundManager.StopAudio(tailID, tailWhipClip);
        tongueID = soundManager.StopAudio(tongueID, tongueShotClip);

        soundManager.PlaySound(hurtClip, false, DXSoundManager.AudioPriority.Enemies);
    }

    public int GetTotalDamageRecieved()
    {
        // Reads the counter kept on the body weak spot. Boss3Weakspot compares it with a tenth of
        // TotalHP (300 of 3000) and resets it through ResetDamageRecieved after calling Hurt.
        return body.damageRecieved;
    }
    public void ResetDamageRecieved()
    {
        body.damageRecieved = 0;
    }

    // Sound
    int idleID = -1, runningID = -1, tailID = -1, tongueID = -1;
    /// <summary>
    /// Set in Start. The id fields start at -1, and each PlaySound or StopAudio result is stored
    /// back into its field.
    /// </summary>
    DXSoundManager soundManager;
    public AudioClip tongueShotClip;
    public AudioClip idleClip;
    public AudioClip tailWhipClip;

    public AudioClip hurtClip;
    public AudioClip dieClip;
    public AudioClip runningClip;
}
