/*
 * Handles the player's health, lives, death and respawn, shield, ground detection, riding
 * vehicles, facing and running sound, on top of CharacterStatus. When HP reaches zero,
 * RecieveDamage calls Die, which takes a life. PlayerUpperBody's OnDieAnimationEnded then invokes
 * OpenPortal, which either shows the game-over popup or plays the spawn effect and calls Respawn
 * one second later. Update refreshes Grounded, the upward speed cap and state every frame, and
 * other methods read those values. HP and life changes are announced through EventManager
 * broadcasts.
 */
using UnityEngine;
using LanlaRia;

public class PlayerStatus : CharacterStatus
{
    private float cacheHeightVel;
    private bool isGrounded;
    private bool isFacingLeft;
    private bool inputDisabled = false;
    public GameObject sideFX { get; set; }
    /// <summary>
    /// Setting it to true switches off both body animators and the root Animator. Setting it to
    /// false turns back on only the body animators; Update enables the root Animator, and only
    /// while running. Setting the value it already has does nothing.
    /// </summary>
    public bool DisableInput
    {
        get
        {
            return inputDisabled;
        }
        set
        {
            if (inputDisabled != value)
            {
                inputDisabled = value;
                lowerAnimator.enabled = upperAnimator.enabled = !value;
                if (value) animator.enabled = false;
            }
        }
    }
	/// <summary>
	/// When true, a hit plays Hurt on the upper animator only and leaves the lower animator's
	/// animation running.
	/// </summary>
	public bool Sok;
    public CharacterStates state;
    public GameObject groundChecker;
    public GameObject SpawningFX;
    public Animator lowerAnimator;
    public Animator upperAnimator;
    private Animator animator;
    public bool isParalyzed;
    public bool isDying;
    private bool _isHarmable = true;
    /// <summary>
    /// A change sets the alpha of every child SpriteRenderer to 1 when hurtable and 0.85 when not.
    /// Update makes it false while SpawningFX is active.
    /// </summary>
    private bool isHurtable
    {
        get
        {
            return _isHarmable;
        }
        set
        {
            if (value != _isHarmable)
            {
                _isHarmable = value;

                var SRs = GetComponentsInChildren<SpriteRenderer>();
                if (SRs != null && SRs.Length > 0)
                {
                    var color = new Color(1f, 1f, 1f, value ? 1f : 0.85f);
                    foreach (var SR in SRs)
                    {
                        SR.color = color;
                    }
                }
            }
        }
    }
    public bool isShielded;
    /// <summary>
    /// Both animators' IsGrounded flags follow every change. Only a landing plays the landing
    /// sound, resets gravityScale to 1 and restores MaxHeightVel to the value cached in Awake.
    /// </summary>
    public bool Grounded
    {
        get
        {
            return isGrounded;
        }
        set
        {
            if (isGrounded != value)
            {
                isGrounded = value;
                lowerAnimator.SetBool("IsGrounded", isGrounded);
                upperAnimator.SetBool("IsGrounded", isGrounded);
                if (isGrounded)
                {
                    soundManager.PlaySound(groundedClip, false, DXSoundManager.AudioPriority.Player);
                    GetComponent<Rigidbody2D>().gravityScale = 1;
                    MaxHeightVel = cacheHeightVel;
                }
            }
        }
    }
    /// <summary>
    /// Die counts it down to no lower than -1, OpenPortal treats any value below zero as game over,
    /// and AddLife caps it at 3.
    /// </summary>
    [SerializeField]
    int Lives = 3;
    public AudioClip respawnClip, runningClip, DieClip, jumpClip, groundedClip, normalHitClip, throwGrenadeClip, shieldClip, shieldDeflectClip, hurtClip;
    public float MaxHeightVel = 5;
    public float animatorSpeed = 1;
    /// <summary>
    /// Sound manager handle for the looping run sound; -1 means no sound is tracked, and every path
    /// that stops the sound resets it to -1.
    /// </summary>
    public int runningAudioID = -1;
    public DXSoundManager soundManager;
    public DXGameManager manager;
    /// <summary>
    /// Caches the starting HP and speed cap, which Respawn, RegainHP and landing restore.
    /// </summary>
    void Awake()
    {
        _cacheHP = HP;
        cacheHeightVel = MaxHeightVel;
        if (!manager)
        {
            manager = DXGameManager.instance;
            soundManager = DXSoundManager.instance;
        }
    }
    void Start()
    {
        animator = GetComponent<Animator>();
        animator.enabled = false;
        animator.speed = animatorSpeed;
        lowerAnimator.speed = animatorSpeed;
        upperAnimator.speed = animatorSpeed;
    }
    public void TempDisable()
    {
        IsPaused = true;
        animator.enabled = false;
    }
    public void ResumeBack() 
    {
        IsPaused = false;
        DisableInput = false;
    }
    /// <summary>
    /// Example: starting with 3 lives, the fourth death takes Lives from 0 to -1, so this call
    /// shows the game-over popup and schedules no respawn.
    /// </summary>
    public void OpenPortal()
    {
        if (Lives < 0)
        {
            FindObjectOfType<GameOverPopUp>().Show(null, false);
            return;
        }
        soundManager.PlaySound(respawnClip, false, DXSoundManager.AudioPriority.Player);
        EventManager<Transform>.Broadcast("BeforeRespawn", transform);
        SpawningFX.SetActive(true);
        lowerAnimator.Play("SpawningFX");
        upperAnimator.Play("SpawningFX");
        Invoke("Respawn", 1f);
    }
    public void Respawn()
    {
        DisableInput = false;
        isDying = false;
        HP = _cacheHP;
        EventManager<int>.Broadcast("PlayerHPChanged", HP);
        EventManager.Broadcast("Respawn");
        GetComponent<BoxCollider2D>().enabled = true;
    }
    public int GetHP()
    {
        return HP;
    }
    public int GetLives()
    {
        return Lives;
    }
    public void AddLife()
    {
        // Increments first and then clamps, so 3 stays 3 and -1 becomes 0. The value is broadcast
        // even when it is unchanged.
        Lives = ++Lives > 3 ? 3 : Lives;
        EventManager<int>.Broadcast("PlayerLivesChanged", Lives);
    }
    public void RegainHP(int hp)
    {
        // Ignored while dying. The sum is clamped to the starting HP, so 8 + 5 with a maximum of
        // 10 gives 10.
        if (isDying) return;
        HP += hp;
        HP = HP > _cacheHP ? _cacheHP : HP;
        EventManager<int>.Broadcast("PlayerHPChanged", HP);
    }
    public void SetParalyzed(bool val)
    {
        isParalyzed = val;
    }
    void Paralyze()
    {
        SetParalyzed(true);
    }
    /// <summary>
    /// Clears the shield and stops the run sound before playing Die. Lives is floored at -1, the
    /// value OpenPortal reads as game over.
    /// </summary>
    protected override void Die()
    {
        if (sideFX) sideFX.SetActive(false);
        DisableInput = false;
        soundManager.StopAudio(runningAudioID);
        runningAudioID = -1;
        soundManager.PlaySound(DieClip, false, DXSoundManager.AudioPriority.Player);
        animator.enabled = false;
        isShielded = false;
        lowerAnimator.SetBool("Shield", isShielded);
        upperAnimator.SetBool("Shield", isShielded);
        Lives = Mathf.Max(-1, Lives - 1);
        lowerAnimator.Play("Die");
        upperAnimator.Play("Die");
        isDying = true;
        EventManager<int>.Broadcast("PlayerLivesChanged", Lives);
    }
    protected override void OnHPOut()
    {
        Die();
    }
    /// <summary>
    /// Kills regardless of current HP, and does nothing while a death is already in progress.
    /// </summary>
    public void LoseOneLife()
    {
        if (isDying) return;
        HP = 0;
        EventManager<int>.Broadcast("PlayerHPChanged", HP);
        Die();
    }
    public override void RecieveDamage(IDamager damager)
    {
        // Damage is ignored while dying, while paused, or while the spawn effect is active. A
        // blockable damager against an active shield only plays Deflect and costs no HP.
        if (isDying || IsPaused || !isHurtable) return;
        if (isShielded && damager.IsBlockable)
        {
            upperAnimator.Play("Deflect");
            soundManager.PlaySound(shieldDeflectClip, false, DXSoundManager.AudioPriority.Player);
            return;
        }
        var hurtAnimationNameHash = Animator.StringToHash("Hurt");
        
        if (!Sok) lowerAnimator.Play(hurtAnimationNameHash);
        upperAnimator.Play(hurtAnimationNameHash);

        HP -= damager.GetDamage();
        HP = Mathf.Max(HP, 0);
        EventManager<int>.Broadcast("PlayerHPChanged", HP);

        if (HP == 0)
        {
            OnHPOut();
        }
        // A grounded hit outside the jump states adds 7 to upward speed. This runs even after a
        // fatal hit, because nothing above returns once OnHPOut has run.
        if (state != CharacterStates.JumpForward && state != CharacterStates.Jump && state != CharacterStates.Jumping && isGrounded)
            GetComponent<Rigidbody2D>().velocity = new Vector2(GetComponent<Rigidbody2D>().velocity.x, GetComponent<Rigidbody2D>().velocity.y + 7);
        state = CharacterStates.Hurt;
    }

    void Update()
    {
        if (IsPaused) return;
        transform.position = new Vector3(transform.position.x, transform.position.y, 0);
        //service for vehicles
        var groundedCollider = Physics2D.OverlapArea(new Vector2(groundChecker.transform.position.x - 0.25f, groundChecker.transform.position.y), new Vector2(groundChecker.transform.position.x + 0.25f, groundChecker.transform.position.y - 0.4f), (int)Mask.Ground | (int)Mask.Vehicle | (int)Mask.NoCollideNPC);
        if (groundedCollider != null)
        {
            // Attaches only when the player has no parent yet, preferring the collider's parent.
            // The Vehicle component is looked for on the collider first and then on the new
            // parent, and is told to move.
            if (groundedCollider.gameObject.layer == LayerMask.NameToLayer("Vehicle") && !transform.parent)
            {
                if (groundedCollider.transform.parent) transform.parent = groundedCollider.transform.parent;
                else transform.parent = groundedCollider.transform;

                var vehicle = groundedCollider.transform.GetComponent<Vehicle>();
                if (vehicle)
                {
                    vehicle.Move(true);
                }
                else
                {
                    vehicle = transform.parent.GetComponent<Vehicle>();
                    if (vehicle) vehicle.Move(true);
                }
            }
            Grounded = true;
        }
        else
        {
            Grounded = false;
            // Leaving the ground always clears the parent, so jumping off a vehicle detaches the
            // player.
            transform.parent = null;
        }
        if (!isGrounded)
        {
            if (rigidbody2D.velocity.y <= 0)
            {
                rigidbody2D.gravityScale = 1;
            }
        }
        rigidbody2D.velocity = new Vector2(rigidbody2D.velocity.x, Mathf.Min(rigidbody2D.velocity.y,MaxHeightVel));
        //end
        if (isDying) return;
        isHurtable = !SpawningFX.activeInHierarchy;
        // The cast only works if the CharacterStates values equal the lower animator's state name
        // hashes.
        state = (CharacterStates)lowerAnimator.GetCurrentAnimatorStateInfo(0).nameHash;
        if (state == CharacterStates.Run)
        {
            animator.enabled = !inputDisabled;
            if (!inputDisabled)//start running audio
            {
                // A tracked source that has stopped but still holds the run clip is looped and
                // restarted. With no source, a new looping sound is started and its ID is kept.
                var audioSource = soundManager.GetAudioSourceByID(runningAudioID);
                if (audioSource && !audioSource.isPlaying)
                {
                    if (audioSource.clip == runningClip)
                    {
                        audioSource.loop = true;
                        audioSource.Play();
                    }
                }
                else if (audioSource == null)
                    runningAudioID = soundManager.PlaySound(runningClip, true, DXSoundManager.AudioPriority.Player);
            }
            else//stop running audio
            {
                soundManager.StopAudio(runningAudioID);
                runningAudioID = -1;
            }
            // Running slows all three animators to two thirds of animatorSpeed, so 1 becomes about
            // 0.667; other states restore the full value.
            lowerAnimator.speed = animator.speed = upperAnimator.speed = animatorSpeed - animatorSpeed / 3;
        }
        else
        {//stop running audio
            soundManager.StopAudio(runningAudioID);
            runningAudioID = -1;

            animator.enabled = false;
            lowerAnimator.speed = animator.speed = upperAnimator.speed = animatorSpeed;
        }
    }
    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.gameObject.layer == LayerMask.NameToLayer("Water"))
        {
            // Places a pooled splash effect at the player, or does nothing when the pool has none
            // available.
            var waterSplashFX = DXFXManager.instance.GetAvailableFX("WaterSplash");
            if (waterSplashFX)
            {
                waterSplashFX.transform.position = transform.position;
                waterSplashFX.SetActive(true);
            }
        }
    }
    void LateUpdate()
    {
        if (isDying || IsPaused) return;
        // Facing flips only when horizontal speed is beyond 1 either way; slower movement keeps
        // the current rotation. The parent's Y rotation is added, so facing follows a turned
        // vehicle.
        if (rigidbody2D.velocity.x < -1f)
        {
            isFacingLeft = true;
        }
        else if (rigidbody2D.velocity.x > 1f)
        {
            isFacingLeft = false;
        }else return;
        var rotateQuaternion = Quaternion.Euler(Vector3.up * ((isFacingLeft ? 180 : 0) + (transform.parent ? transform.parent.localRotation.eulerAngles.y : 0)));
        transform.localRotation = rotateQuaternion;
    }
    /// <summary>
    /// Callers set isShielded first. This method only copies it to both animators, plays the
    /// matching state and the shield sound, and stops the run sound when shielding.
    /// </summary>
    public void Shield()
    {
        lowerAnimator.SetBool("Shield", isShielded);
        upperAnimator.SetBool("Shield", isShielded);
        if (isShielded)
        {
            soundManager.StopAudio(runningAudioID);
            runningAudioID = -1;
            lowerAnimator.Play((int)CharacterStates.Hide);
            upperAnimator.Play((int)CharacterStates.Hide);
        }
        else
        {
            lowerAnimator.Play("Entry");
            upperAnimator.Play("Entry");
        }
        soundManager.PlaySound(shieldClip, false, DXSoundManager.AudioPriority.Player);
    }
    void OnShieldButtonPress()
    {
        if (IsPaused || isDying || isParalyzed || DisableInput) return;
        isShielded = !isShielded;
        Shield();
    }
    void OnEnable()
    {
        EventManager.AddListener("ShieldButtonPress", OnShieldButtonPress);
    }
    void OnDisable()
    {
        EventManager.RemoveListener("ShieldButtonPress", OnShieldButtonPress);
    }
    /// <summary>
    /// Turns off the player's BoxCollider2D until OnSaoOutOfShell or Respawn enables it again.
    /// </summary>
    public void OnSaoHidden()
    {
        var col = GetComponent<BoxCollider2D>();
        if (col) col.enabled = false;
    }
    public void OnSaoOutOfShell()
    {
        var col = GetComponent<BoxCollider2D>();
        if (col) col.enabled = true;
    }
}
