/*
 * Runs the eighth boss. Every brainUpdateFreq seconds, once it has become visible, it queues a
 * walk toward the player that ends in a scythe cut. After two cuts it vanishes, and it keeps
 * cutting while vanished until a weak spot's damage makes it reappear through Hurt. Update steps
 * the queued walk, and animation-driven callbacks clear IsBusy, arm and disarm the scythe and
 * spawn portal enemies. The HP setter drives the health bar and starts death; the death callback
 * sends the elevator back and destroys the boss.
 */
using UnityEngine;
using System.Collections;
using LanlaRia;

public class Boss8AI : ManualPausable
{
    /// <summary>
    /// The walk enumerator is advanced by hand once per Update and cleared when it finishes, on
    /// Hurt or on death.
    /// </summary>
    private IEnumerator TransitionQue;
    private Animator animator;
    private int _hp;
    /// <summary>
    /// Counts cuts since the last vanish.
    /// </summary>
    private int c;
    private bool isDead;
    private PlayerStatus pStatus;
    private AnimatorStateInfo info;
    private EnemyPortal portal;

    public Boss8WeakSpot head;
    public Boss8WeakSpot body;
    public Boss8Damager scythe;
    public bool IsBusy;
    public bool vanished;
    public bool initialized;

    public dfProgressBar hpUI;

    public GameObject DieExplosionFX;

    public AudioClip cutClip;
    public AudioClip dieClip;
    public AudioClip hurtClip;
    public AudioClip idleClip;
    public AudioClip vanishingClip;
    private DXSoundManager soundManager;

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
                // The bar shows the raw HP value, and Start sets its maximum to TotalHP.
                if (hpUI)
                    hpUI.Value = value;

                _hp = value;
                // For example, 1500 of 3000 gives 50.
                CurrentHPPercent = _hp * 100.0f / TotalHP;

                // isDead makes Die run only once, however far HP drops below zero.
                if (_hp <= 0 && !isDead)
                {
                    isDead = true;
                    _hp = 0;
                    Die();
                }
            }
        }
    }

    public int TotalHP = 3000;
    public float brainUpdateFreq = 1.0f;
    public float Speed = 4.0f;
    /// <summary>
    /// Counts scythe deactivations; every third one spawns from the portal.
    /// </summary>
    private int q;

    private int idleID = -1;

    private void OnEnable()
    {
        if (hpUI) hpUI.SetControlActive(true);

        SmoothFollow follower = FindObjectOfType<SmoothFollow>();

        if (follower)
        {
            follower.useInfo = false;
        }
    }

    private void Start()
    {
        soundManager = DXSoundManager.instance;
        animator = GetComponent<Animator>();

        if (hpUI)
            hpUI.MaxValue = TotalHP;

        HP = TotalHP;
        pStatus = GameObject.FindWithTag("Player").GetComponent<PlayerStatus>();
        portal = GetComponent<EnemyPortal>();
    }

    private void BrainUpdate()
    {
        // IsBusy stays set from the start of a walk until OnIdleAnimation, so no new action is
        // queued in between.
        if (IsBusy || isDead || IsPaused) return;

        if (TransitionQue == null)
        {
            // While vanished the cut count is held at zero, so the boss keeps cutting and never
            // vanishes again until Hurt clears the flag.
            if (vanished)
                c = 0;

            if (info.IsName("Idle") || info.IsName("Vanished"))
            {
                if (c < 2)
                {
                    float val = CurrentHPPercent;

                    // The target is the player's position now. The wind-up shrinks with health:
                    // above 80 % it is 1 s, above 20 % it is 0.7 s, else 0.4 s. For example, 50 %
                    // HP gives 0.7 s. The stopping value 10 is compared with squared distance, so
                    // the boss stops within about 3.16 units.
                    TransitionQue = WalkX(pStatus.transform.position,
                        (val > 80 ? 1.0f : val > 20 ? 0.7f : 0.4f), 10.0f, () =>
                    {
                        animator.Play(vanished ? "VanishCut" : "NormalCut");
                        soundManager.PlaySound(cutClip, false, DXSoundManager.AudioPriority.Enemies);
                        c++;
                    });
                }
                else
                {
                    // After two cuts a visible boss vanishes; the next cuts come from the vanished
                    // state.
                    if (!vanished)
                    {
                        c = 0;
                        animator.Play("Vanish");

                        idleID = soundManager.StopAudio(idleID, idleClip);
                        soundManager.PlaySound(vanishingClip, false, DXSoundManager.AudioPriority.Enemies);
                    }
                }
            }
        }
    }

    private void Update()
    {
        if (IsPaused)
            return;

        if (isDead)
        {
            TransitionQue = null;
            enabled = false;
            return;
        }

        // This state is read by BrainUpdate and LateUpdate, so it is refreshed before either runs.
        info = animator.GetCurrentAnimatorStateInfo(0);

        if (TransitionQue != null)
        {
            if (!TransitionQue.MoveNext())
                TransitionQue = null;
        }
    }

    private void LateUpdate()
    {
        if (IsPaused)
            return;

        if (!isDead)
        {
            if (info.IsName("Idle") || info.IsName("Vanished"))
            {
                Vector3 scale = transform.localScale;
                // The boss faces the player only while idle or vanished; a player on the right
                // gives a negative x scale.
                scale.x = (pStatus.transform.position.x > transform.position.x) ? -Mathf.Abs(scale.x) : Mathf.Abs(scale.x);
                transform.localScale = scale;
            }
        }
    }

    private void Die()
    {
        if (DieExplosionFX)
            DieExplosionFX.SetActive(true);

        animator.Play("Die");

        idleID = soundManager.StopAudio(idleID, idleClip);
        soundManager.PlaySound(dieClip, false, DXSoundManager.AudioPriority.Enemies);

        isDead = true;
        TransitionQue = null;
    }

    private void OnVisible()
    {
        if (!initialized)
        {
            initialized = true;

            GUITexturePopUp uiPopup = FindObjectOfType<GUITexturePopUp>();

            if (uiPopup)
            {
                uiPopup.Show();
            }

            // The brain loop starts on the first call only, so the fight begins once the boss is
            // first seen.
            StartCoroutine("UpdateFreq");
        }
    }

    private void OnIdleAnimation()
    {
        // Ends the busy period begun by WalkX, letting the brain pick the next action.
        IsBusy = false;

        if (!vanished)
            body.collider2D.enabled = true;

        idleID = soundManager.StopAudio(idleID, idleClip);
        idleID = soundManager.PlaySound(idleClip, false, DXSoundManager.AudioPriority.Enemies);
    }

    private void OnDieAnimationEnded()
    {
        if (hpUI)
            hpUI.SetControlActive(false);

        Boss8Elevator elevator = FindObjectOfType<Boss8Elevator>();

        if (elevator)
        {
            elevator.GoBack();
        }

        SmoothFollow follower = FindObjectOfType<SmoothFollow>();

        if (follower)
        {
            follower.useInfo = true;
        }

        Destroy(gameObject);
    }

    private void OnActivateSword()
    {
        scythe.canDamagePlayer = true;
    }

    private void OnDeactivateSword()
    {
        scythe.canDamagePlayer = false;

        // For example, the third swing spawns from the portal and resets the count, so the sixth
        // swing spawns again.
        q++;

        if (q >= 3 && portal)
        {
            q = 0;
            portal.SpawnEnemy(2);
        }
    }

    private void OnInvisibled()
    {
        vanished = true;
        // A vanished boss can be hit only through parts whose colliders stay on; Hurt and
        // OnIdleAnimation turn the body back on.
        body.collider2D.enabled = false;

        idleID = soundManager.StopAudio(idleID, idleClip);
        idleID = soundManager.PlaySound(idleClip, false, DXSoundManager.AudioPriority.Enemies);
    }

    /// <summary>
    /// Counts the delay only while the boss is not busy and the player is not dying, then sets
    /// IsBusy and moves along x toward destination at Speed until the squared x distance is at most
    /// stoppingDistance. It then stops and calls endFunc; IsBusy stays set afterward.
    /// </summary>
    IEnumerator WalkX(Vector2 destination, float delay = 0, float stoppingDistance = 0.2f, Callback endFunc = null)
    {
        float t = 0.0f;

        while (t < delay)
        {
            if (!IsBusy && !pStatus.isDying)
                t += Time.deltaTime;

            yield return null;
        }

        IsBusy = true;

        Vector2 dir = (destination - transform.position.ToVector2());
        dir.y = 0;

        while (dir.sqrMagnitude > stoppingDistance)
        {
            // Only the sign of the x offset is kept, so the speed is constant whatever the
            // distance.
            dir.x = (dir.x > 0 ? 1 : -1);
            rigidbody2D.velocity = dir * Speed;

            dir = (destination - transform.position.ToVector2());
            dir.y = 0;

            yield return null;
        }

        rigidbody2D.velocity = Vector2.zero;

        if (endFunc != null)
            endFunc();

        yield return 0;
    }

    private IEnumerator UpdateFreq()
    {
        while (true)
        {
            yield return new WaitForSeconds(brainUpdateFreq);
            BrainUpdate();
        }
    }

    /// <summary>
    /// Cancels any walk, stops the boss, disarms the scythe and makes it visible again, playing
    /// Appear if it was vanished. It does nothing once HP is zero.
    /// </summary>
    public void Hurt()
    {
        if (_hp <= 0) return;

        TransitionQue = null;
        IsBusy = true;
        rigidbody2D.velocity = Vector2.zero;

        animator.Play(vanished ? "Appear" : "Hurt");

        scythe.canDamagePlayer = false;
        body.collider2D.enabled = true;

        vanished = false;

        idleID = soundManager.StopAudio(idleID, idleClip);
        soundManager.PlaySound(hurtClip, false, DXSoundManager.AudioPriority.Enemies);
    }

    /// <summary>
    /// Read by the weak spots after each hit to decide when to call Hurt.
    /// </summary>
    public int GetTotalDamageRecieved()
    {
        int dmg = 0;

        dmg = head.damageRecieved + body.damageRecieved;

        return dmg;
    }

    public void ResetDamageRecieved()
    {
        head.damageRecieved = 0;
        body.damageRecieved = 0;
    }
}
