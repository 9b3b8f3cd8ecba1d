/*
 * Drives a boss that paces between recorded waypoints and attacks with a flame breath and a mace.
 * A coroutine calls BrainUpdate every brainUpdateFreq seconds. When the boss is free, BrainUpdate
 * queues a chain of Walk steps whose callbacks play Blow twice and then Hit. Update advances that
 * chain by hand, one step per unpaused frame. Animation events arm and disarm Flame and Mace and
 * clear IsBusy. The HP setter, fed by Boss2Weakspot, calls Die at zero, and Hurt cancels any
 * chain.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LanlaRia;

public class Boss2AI : ManualPausable
{
    /// <summary>
    /// The current action chain. Update steps it manually rather than through StartCoroutine, so
    /// pausing freezes it and Hurt or death can drop it by setting it to null.
    /// </summary>
    IEnumerator TransitionQue;
    Animator animator;

    int _hp;
    bool isDead = false;
    PlayerStatus pStatus;

	public GameObject[] banners;

    /// <summary>
    /// Blocks BrainUpdate and stops Walk's delay timer. Start, Walk and Hurt set it; only the
    /// OnIdleAnimation event clears it.
    /// </summary>
    public bool IsBusy = false;
    public int TotalHP = 3000;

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
                // Float math keeps fractions: with TotalHP 3000, an HP of 750 gives 25.
                CurrentHPPercent = (_hp * 100f) / TotalHP;

                // The isDead check makes Die run once. The killing hit is clamped, so 50 damage at
                // 30 HP leaves 0, not -20.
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

    public List<Vector2> HitTrails;
    public List<Vector2> BreathTrails;

    public Boss2Damager Flame;
    public Boss2Damager Mace;

    public int stoneIndex = 0;

    public dfProgressBar hpUI;

    void Start()
    {
        soundManager = DXSoundManager.instance;
        soundManager.PlaySound(comeUpClip, false, DXSoundManager.AudioPriority.Enemies);

        // Starts busy, so BrainUpdate waits until the entry animation reaches Idle and fires
        // OnIdleAnimation.
        IsBusy = true;
		foreach (GameObject o in banners) o.SetActive(true);
        if (hpUI) hpUI.SetControlActive(true);

        animator = GetComponent<Animator>();

        StartCoroutine("UpdateFreq");

        if (hpUI) hpUI.MaxValue = TotalHP;

        // _hp starts at 0, so this assignment goes through the setter and fills the bar after
        // MaxValue is set above.
        HP = TotalHP;

        pStatus = GameObject.FindWithTag("Player").GetComponent<PlayerStatus>();
    }

    void BrainUpdate()
    {
        if (IsBusy || isDead || IsPaused) return;

        if (TransitionQue == null)
        {
            if (IdlingClip) idleID = soundManager.PlaySound(IdlingClip, false, DXSoundManager.AudioPriority.Enemies);

            // After 2 seconds the boss walks to the breath waypoint and Blows, after 1 more it
            // walks there again and Blows, then after 1.5 it walks to the hit waypoint and Hits.
            // Each callback replaces TransitionQue from inside the running Walk.
            TransitionQue = Walk(false, 2, delegate
                {
                    idleID = soundManager.StopAudio(idleID, IdlingClip);
                    blowID = soundManager.PlaySound(BlowClip, false, DXSoundManager.AudioPriority.Enemies);

                    animator.Play("Blow");
                    TransitionQue = Walk(false, 1, delegate
                        {
                            blowID = soundManager.PlaySound(BlowClip, false, DXSoundManager.AudioPriority.Enemies);
                            animator.Play("Blow");

                            TransitionQue = Walk(true, 1.5f, delegate
                                {
                                    hitID = soundManager.PlaySound(HitClip, false, DXSoundManager.AudioPriority.Enemies);
                                    animator.Play("Hit");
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
            enabled = false;
            return;
        }

        if (TransitionQue != null)
            if (!(TransitionQue.MoveNext()))
                TransitionQue = null;
    }

    void Die()
    {
        if (Flame.GetComponent<ParticleSystem>()) Flame.GetComponent<ParticleSystem>().Stop(true);
        Flame.gameObject.SetActive(false);

        isDead = true;
        animator.Play("Die");
        if (hpUI) hpUI.SetControlActive(false);

        idleID = soundManager.StopAudio(idleID, IdlingClip);
        hitID = soundManager.StopAudio(hitID, HitClip);
        blowID = soundManager.StopAudio(blowID, BlowClip);
        soundManager.PlaySound(DieClip, false, DXSoundManager.AudioPriority.Enemies);
    }
    void OnCutSceneAnimationEnded()
    {
        GUITexturePopUp quote = GameObject.FindObjectOfType<GUITexturePopUp>();
        if (quote) quote.Show();
    }

    void OnActivateMace()
    {
        Mace.canDamagePlayer = true;
        Mace.collider2D.enabled = true;
    }
    void OnDeactivateMace()
    {
        Mace.canDamagePlayer = false;
        Mace.collider2D.enabled = false;
    }

    void OnActivateFlame()
    {
        Flame.collider2D.enabled = true;
        Flame.canDamagePlayer = true;
        // Simulate(0) resets the particle system to its start, so Play begins a fresh burst on
        // each activation.
        Flame.transform.parent.particleSystem.Simulate(0);
        Flame.transform.parent.particleSystem.Play();
    }
    void OnDeactivateFlame()
    {
        Flame.collider2D.enabled = false;
        Flame.canDamagePlayer = false;
        Flame.transform.parent.particleSystem.Stop();
    }

    void OnIdleAnimation()
    {
        IsBusy = false;
    }
    void OnDieAnimationEnded()
    {
        if (hpUI) hpUI.SetControlActive(false);

        SmoothFollow camera = GameObject.FindObjectOfType<SmoothFollow>();
        // Restores the camera following that Boss2Trigger switched off when the fight began.
        camera.useInfo = true;
        camera.Freeze = false;

		foreach(GameObject o in banners) o.SetActive(false);

        Destroy(gameObject);
    }

    IEnumerator Walk(bool hitTrail = false, float delay = 0, Callback endFunc = null)
    {
        float t = 0;
        while (t < delay)
        {
            // Only counts while the boss is free and the player is not dying, so the timer holds
            // during Hurt and player death.
            if (!IsBusy && !pStatus.isDying)
                t += Time.deltaTime;

            yield return null;
        }

        IsBusy = true;
        animator.SetBool("Moving", true);

        // A stoneIndex past the end uses the last waypoint: with 3 hit trails and stoneIndex 5,
        // the boss walks to HitTrails[2].
        Vector2 destination = hitTrail ?
                    HitTrails[stoneIndex >= HitTrails.Count ? HitTrails.Count - 1 : stoneIndex] :
                    BreathTrails[stoneIndex >= BreathTrails.Count ? BreathTrails.Count - 1 : stoneIndex];

        Vector2 dir = destination - (Vector2)transform.position;
        dir.y = 0;
        // Moves only along x, at Speed in the sign of the gap, until the squared gap is 0.2 or
        // less (about 0.45 units).
        while (dir.sqrMagnitude > 0.2f)
        {
            dir.x = (dir.x > 0) ? 1 : -1;
            rigidbody2D.velocity = dir * Speed;

            dir = destination - (Vector2)transform.position;
            dir.y = 0;
            yield return null;
        }

        rigidbody2D.velocity = Vector2.zero;
        animator.SetBool("Moving", false);

        // Let animator control when this is end
        if (endFunc != null)
            endFunc();
        // This extra yield keeps MoveNext true on the frame endFunc runs, so Update does not null
        // the new chain that endFunc just assigned.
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

        animator.SetBool("Moving", false);
        // Dropping the chain means its remaining callbacks never run. A new chain starts once
        // OnIdleAnimation clears IsBusy.
        TransitionQue = null;
        rigidbody2D.velocity = Vector2.zero;

        IsBusy = true;

        idleID = soundManager.StopAudio(idleID, IdlingClip);
        hitID = soundManager.StopAudio(hitID, HitClip);
        blowID = soundManager.StopAudio(blowID, BlowClip);
        soundManager.PlaySound(HurtClip, false, DXSoundManager.AudioPriority.Enemies);

        animator.Play("Hurt");
        OnDeactivateFlame();
        OnDeactivateMace();
    }

    public void AddHitTrail()
    {
        // Stores the current position as a waypoint; Walk uses only its x.
        HitTrails.Add(transform.position);
    }
    public void AddBreathTrail()
    {
        BreathTrails.Add(transform.position);
    }

    // Sound
    int idleID = -1, blowID = -1, hitID = -1;
    /// <summary>
    /// Set in Start. The id fields start at -1, and each PlaySound or StopAudio result is stored
    /// back into its field.
    /// </summary>
    DXSoundManager soundManager;
    public AudioClip comeUpClip;
    public AudioClip BlowClip;
    public AudioClip HitClip;
    public AudioClip HurtClip;
    public AudioClip DieClip;
    public AudioClip IdlingClip;
}
