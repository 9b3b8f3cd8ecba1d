/*
 * Drives a sword boss fight. A coroutine calls BrainUpdate every brainUpdateFreq seconds. While
 * the boss is idle, BrainUpdate either starts a walk toward the player that ends in a slash, or
 * orders a ground stab after two slash cycles. Walks are hand-stepped enumerators held in
 * TransitionQue and advanced once per Update, so nulling that field cancels a walk at once.
 * Animation events switch sword damage on and off and clear IsBusy. Weak spots lower HP and call
 * Hurt. A broken-sword event leaves the boss swordless until GenerateSwordBack runs.
 */
using UnityEngine;
using System.Collections;

public class Boss7AI : LanlaRia.ManualPausable
{
    public int TotalHP = 3000;
    /// <summary>
    /// Pending walk enumerator; Update steps it by hand and clears it when it ends, and any reset
    /// to null drops the walk mid-step.
    /// </summary>
    private IEnumerator TransitionQue;
    private Animator animator;
    private int _hp;
    /// <summary>
    /// Refreshed each Update and read by BrainUpdate, LateUpdate, WalkX and Hurt, so those see the
    /// state from the last frame.
    /// </summary>
    private AnimatorStateInfo info;
    public float brainUpdateFreq = 1f;
    public Boss7WeakSpot[] weakspots;
    public Boss7Damager sword;
    public GroundSwords gSwords;
    private bool isDead;
    public bool IsBusy;
    private PlayerStatus pStatus;
    public bool swordBroke = false;
    public dfProgressBar hpUI;
    public GameObject DieExplosionFX;
    public GameObject SoulFX;
    public float Speed = 4f;
    public GameObject[] banners;

    public AudioClip swordBreakClip;
    public AudioClip walkClip;
    public AudioClip swordGenerateClip;
    public AudioClip stabGroundClip;
    public AudioClip hurtClip;
    public AudioClip dieClip;
    public AudioClip slashClip;
    private DXSoundManager soundManager;
    private int walkID = -1;
    public float CurrentHPPercent { get; private set; }
    /// <summary>
    /// The setter runs only when the value changes, updating the bar and the percentage, for
    /// example 1500 of 3000 gives 50. The first value at or below zero sets isDead, clamps to 0 and
    /// calls Die, and isDead stops a second call.
    /// </summary>
    public int HP
    {
        get { return _hp; }
        set 
        {
            if (_hp != value)
            {
                if (hpUI)
                {
                    hpUI.Value = value;
                }
                _hp = value;
                CurrentHPPercent = ((float)_hp*100) / TotalHP;
                if (_hp <= 0 && !isDead)
                {
                    isDead = true;
                    _hp = 0;
                    Die();
                }
            }
        }
    }

    void OnEnable ()
    {
        if (hpUI) hpUI.SetControlActive(true);
        if (banners != null && banners.Length > 0)
        {
            foreach (GameObject banner in banners)
            {
                banner.SetActive(true);
            }
        }
        var sm = FindObjectOfType<SmoothFollow>();
        if (sm) sm.useInfo = false;
    }

    IEnumerator Start ()
    {
        soundManager = DXSoundManager.instance;

        animator = GetComponent<Animator>();
        if (hpUI)
        {
            hpUI.MaxValue = TotalHP;
        }
        // _hp starts at 0, so this assignment passes the change check and fills the bar and
        // percentage.
        HP = TotalHP;

        pStatus = GameObject.FindWithTag("Player").GetComponent<PlayerStatus>();

        EventManager.AddListener("SkelectonSwordBroke", OnSwordBroken);
        EventManager.AddListener("CutSceneReachDestination", OnCutSceneReachDestination);
        // The brain loop starts one second after Start, so the boss stays idle at first.
        yield return new WaitForSeconds(1f);
        StartCoroutine("UpdateFreq");
    }

    void OnDisable ()
    {
        EventManager.RemoveListener("SkelectonSwordBroke", OnSwordBroken);
        EventManager.RemoveListener("CutSceneReachDestination", OnCutSceneReachDestination);
    }

    void OnCutSceneReachDestination()
    {
        var pop = FindObjectOfType<GUITexturePopUp>();
        if (pop)    pop.Show();
    }

    /// <summary>
    /// Counts finished walk cycles made with the sword whole; a broken sword at walk end resets it.
    /// </summary>
    int c = 0;
    /// <summary>
    /// Decides only when not busy, alive, unpaused, idle and with no walk queued. With c at 0 and
    /// then 1 it walks and slashes twice, and the next idle tick stabs and resets c to 0.
    /// </summary>
    void BrainUpdate()
    {
        if (IsBusy || isDead || IsPaused) return;
        if (TransitionQue == null && info.IsName("Idle"))
        {
            if (c < 2)
            {
                // The destination is the player's position at this moment, not followed
                // afterwards. A stopping distance of 10 is compared with the squared gap, so the
                // walk ends about 3.2 units away. The slash needs the player within 30 units and
                // an intact sword.
                TransitionQue = WalkX(pStatus.transform.position, 0.1f, 10f, () => {
                    if (transform.GetDistanceTo(pStatus.transform, true) <= 30 && !swordBroke)
                    {
                        animator.Play("Slash");
                        soundManager.PlaySound(slashClip, priority: DXSoundManager.AudioPriority.Enemies);
                    }
                    if (!swordBroke) c++;
                    else c = 0;
                });
            }
            else
            {
                c = 0;
                if (!swordBroke) animator.Play("Stab");
                soundManager.PlaySound(stabGroundClip, priority: DXSoundManager.AudioPriority.Enemies);
            }
        }
    }

    void Update ()
    {
        if (IsPaused) return;

        if (isDead)
        {
            TransitionQue = null;
            enabled = false;
            return;
        }

        info = animator.GetCurrentAnimatorStateInfo(0);
        if (TransitionQue != null && !(TransitionQue.MoveNext()))
        {
            TransitionQue = null;
        }
    }
    void LateUpdate()
    {
        if (IsPaused) return;

        // Turns to face the player only while idle; a negative x scale is used when the player is
        // to the right.
        if (!isDead && info.nameHash.HasIn((int)CharacterStates.Idle))
        {
            Vector3 scale = transform.localScale;
            scale.x = pStatus.transform.position.x > transform.position.x ? 
                                        -Mathf.Abs(scale.x) : Mathf.Abs(scale.x);
            transform.localScale = scale;
        }
    }

    void Die ()
    {
        if (DieExplosionFX)
        {
            DieExplosionFX.SetActive(true);
        }
        animator.Play("Die");
        isDead = true;
        TransitionQue = null;
        // Stops a pending sword regrowth so it cannot replay animations on the dying boss.
        CancelInvoke("GenerateSwordBack");
        walkID = soundManager.StopAudio(walkID, walkClip);
        soundManager.PlaySound(dieClip, priority: DXSoundManager.AudioPriority.Enemies);
    }
    void OnSwordBroken()
    {
        if (isDead) return;
        swordBroke = true;
        sword.canDamagePlayer = false;
        TransitionQue = null;
        animator.SetBool("Moving", false);
        // A walk cut off here leaves its speed and loop running, so both stop with it.
        rigidbody2D.velocity = Vector2.zero;
        walkID = soundManager.StopAudio(walkID, walkClip);
        soundManager.PlaySound(swordBreakClip, priority: DXSoundManager.AudioPriority.Effect);
        CancelInvoke("GenerateSwordBack");
        // Any earlier regrowth timer is cancelled first, so only this two-second one runs.
        Invoke("GenerateSwordBack", 2);
    }
    void GenerateSwordBack()
    {
        if (isDead) return;
        animator.SetBool("Moving", false);
        sword.renderer.enabled = true;
        sword.collider2D.enabled = true;
        swordBroke = false;
        // Stays busy until the OnIdleAnimation event after SwordGrow clears it.
        IsBusy = true;
        TransitionQue = null;
        rigidbody2D.velocity = Vector2.zero;
        animator.Play("SwordGrow");
        walkID = soundManager.StopAudio(walkID, walkClip);
        soundManager.PlaySound(swordGenerateClip, priority: DXSoundManager.AudioPriority.Effect);
    }

    void OnSoulEscapeAnimation()
    {
        if (SoulFX)
        {
            SoulFX.SetActive(true);
        }
    }
    void OnIdleAnimation()
    {
        IsBusy = false;
    }
    void OnDieAnimationEnded ()
    {
        if (hpUI) hpUI.SetControlActive(false);
        if (banners != null && banners.Length > 0)
        {
            foreach (GameObject banner in banners)
            {
                banner.SetActive(false);
            }
        }
        var sm = FindObjectOfType<SmoothFollow>();
        if (sm) sm.useInfo = true;
        Destroy(gameObject);
    }
    void OnActivateSword()
    {
        sword.canDamagePlayer = true;
    }
    void OnDeactivateSword()
    {
        sword.canDamagePlayer = false;
    }
    void OnStabbedGround()
    {
        OnDeactivateSword();
        // Freezes the stab pose for two seconds while the ground swords rise, then resumes the
        // animator.
        animator.speed = 0;
        gSwords.Activate();
        StartCoroutine(Delay(2f, () => { animator.speed = 1; }));
    }


    /// <summary>
    /// Waits for delay seconds, counting only while not busy and the player is not dying, then
    /// marks the boss busy. It drives horizontal velocity toward destination until the squared x
    /// gap is no more than stoppingDistance. Velocity is set only while the Walking state plays.
    /// Direction is reduced to ±1, so with the target 5 units right the gap of 25 exceeds 10 and
    /// velocity is (Speed, 0). At the end it stops sound, motion and the Moving flag, then runs
    /// endFunc.
    /// </summary>
    IEnumerator WalkX (Vector2 destination, float delay = 0, 
                       float stoppingDistance = 0.2f, Callback endFunc = null)
    {
        float t = 0f;
        while (t < delay)
        {
            if (!IsBusy && !pStatus.isDying) t += Time.deltaTime;
            yield return null;
        }
        IsBusy = true;
        Vector2 dir = destination - transform.position.ToVector2();
        dir.y = 0;
        animator.SetBool("Moving", true);
        walkID = soundManager.PlaySound(walkClip, true, DXSoundManager.AudioPriority.Enemies);
        while (dir.sqrMagnitude > stoppingDistance)
        {
            if (info.IsName("Walking"))
            {
                dir.x = dir.x > 0 ? 1 : -1;
                rigidbody2D.velocity = dir * Speed;
                dir = destination - transform.position.ToVector2();
                dir.y = 0;
            }
            yield return null;
        }
        walkID = soundManager.StopAudio(walkID, walkClip);
        animator.SetBool("Moving", false);
        rigidbody2D.velocity = Vector2.zero;
        if (endFunc != null)
        {
            endFunc.Invoke();
        }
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

    IEnumerator Delay (float t, Callback c)
    {
        yield return new WaitForSeconds(t);
        if (c != null)
        {
            c();
        }
    }

    /// <summary>
    /// Ignored at zero HP or during Stab. Otherwise it cancels any walk, silences the sword, and
    /// plays Hurt. A broken sword has its regrowth pushed to 1.5 seconds after this hit.
    /// </summary>
    public void Hurt ()
    {
        if (_hp <= 0 || info.IsName("Stab")) return;
        TransitionQue = null;
        IsBusy = true;
        rigidbody2D.velocity = Vector2.zero;
        animator.SetBool("Moving", false);
        animator.Play("Hurt");
        sword.canDamagePlayer = false;
        walkID = soundManager.StopAudio(walkID, walkClip);
        CancelInvoke("GenerateSwordBack");
        if (swordBroke)
        {
            Invoke("GenerateSwordBack", 1.5f);
        }
        soundManager.PlaySound(hurtClip, priority: DXSoundManager.AudioPriority.Enemies);
    }

    /// <summary>
    /// Sums damage across every weak spot; Boss7WeakSpot compares it to a threshold to trigger
    /// Hurt.
    /// </summary>
    public int GetTotalDamageRecieved ()
    {
        int res = 0;
        if (weakspots.Length > 0)
        {
            foreach (Boss7WeakSpot sp in weakspots)
            {
                res += sp.damageRecieved;
            }
        }
        return res;
    }

    public void ResetDamageRecieved ()
    {
        if (weakspots.Length > 0)
        {
            foreach (Boss7WeakSpot sp in weakspots)
            {
                sp.damageRecieved = 0;
            }
        }
    }
}
