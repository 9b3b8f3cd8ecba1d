/*
 * Turns button and stick events into upper-body animation and combat, and passes the upper
 * animator's events on to PlayerStatus and PlayerMelee. Holding the action button fires once at
 * once and then every 0.2 seconds through FireInterval, an enumerator that Update steps by hand.
 * Releasing the button clears both the Fire flag and the enumerator. Input is refused while
 * PlayerStatus reports paralysis, death, pause or disabled input. Shooting or melee while shielded
 * drops the shield instead.
 */
using UnityEngine;
using System.Collections;

public class PlayerUpperBody : MonoBehaviour
{
    /// <summary>
    /// Non-null while a burst is running. Shoot plays the first shot and starts a burst only when
    /// this is null.
    /// </summary>
    IEnumerator ShootInterval;

    public enum ActionButtonState
    {
        Shoot, Hit, Push
    }
    /// <summary>
    /// Never assigned here, so it keeps its default, Shoot.
    /// </summary>
    ActionButtonState actionState;
	Animator animator;
    public PlayerStatus status;
    public PlayerMelee melee;
	public AudioClip shootClip;

    /// <summary>
    /// Degrees per radian, 180 divided by pi.
    /// </summary>
    const float RadToDeg = Mathf.Rad2Deg;
    void Shoot()
    {
        if (status.isShielded)
        {
            status.isShielded = false;
            status.Shield();
            return;
        }
        var currentStateNameHash = animator.GetCurrentAnimatorStateInfo(0).nameHash;
        // No shot while the upper body is in ShieldEntry, Deflect or Entry, or while it is in a
        // transition.
        if (currentStateNameHash.HasIn(Animator.StringToHash("ShieldEntry"),
        Animator.StringToHash("Deflect"),
        Animator.StringToHash("Entry"))) return;
        if (animator.IsInTransition(0)) return;
        animator.SetBool("Fire", true);
        if (ShootInterval == null)
        {
            status.soundManager.PlaySound(shootClip, false, DXSoundManager.AudioPriority.Player);
            EventManager.Broadcast("TriggerShoot");
            ShootInterval = FireInterval();
        }
    }

    void OnSaoHidden()
    {
        status.OnSaoHidden();
    }
    void OnSaoOutOfShell()
    {
        status.OnSaoOutOfShell();
    }
    /// <summary>
    /// Waits one second after the death animation; OpenPortal then adds its own one-second delay
    /// before Respawn.
    /// </summary>
    void OnDieAnimationEnded()
    {
        status.Invoke("OpenPortal", 1f);
    }
    void OnThrowGrenade()
    {
        EventManager.Broadcast("ThrowGrenade");
        if (status.throwGrenadeClip)
            status.soundManager.PlaySound(status.throwGrenadeClip, false, DXSoundManager.AudioPriority.Player);

    }
    void OnMeleeAnimation()
    {
        melee.SetActivate(true);
        if (status.normalHitClip)
            status.soundManager.PlaySound(status.normalHitClip, false, DXSoundManager.AudioPriority.Player);
    }
    void OnMeleeAnimationEnded()
    {
        melee.SetActivate(false);
    }
    void OnHurtAnimation()
    {//stop running audio
        status.soundManager.StopAudio(status.runningAudioID);
        status.runningAudioID = -1;
        status.soundManager.PlaySound(status.hurtClip, false, DXSoundManager.AudioPriority.Player);
    }

    void OnActionButtonDown()
    {
        if (status.isParalyzed || status.IsPaused || status.isDying || status.DisableInput)
        {
            // Clearing Fire here means a held button cannot keep a burst going once input becomes
            // blocked.
            OnActionButtonUp();
            return;
        }

        switch (actionState)
        {
            case ActionButtonState.Shoot:
                Shoot();
                break;
            default:
                break;
        }
    }
    void OnActionButtonUp()
    {
        animator.SetBool("Fire", false);
        ShootInterval = null;
    }
    void OnBombButtonPress()
    {
        if (!status.isShielded && !status.isParalyzed && !status.isDying && !status.IsPaused && !status.DisableInput)
            animator.Play("Push");
    }
    void OnHitButtonPress()
    {
        if (!status.isShielded && !status.isParalyzed && !status.isDying && !status.IsPaused && !status.DisableInput)
        animator.Play("MeleeAttack");
        else if (status.isShielded)
        {
            status.isShielded = false;
            status.Shield();
            return;
        }
    }

    IEnumerator FireInterval()
    {
        // The condition is checked again after every shot, so a release, death, pause or disabled
        // input ends the burst. At 60 frames per second each wait lasts about 12 frames.
        while (animator.GetBool("Fire") && !status.isDying && !status.IsPaused && !status.DisableInput)
        {
            var count = 0.2f;
            while (count > 0)
            {
                count -= Time.deltaTime;
                yield return null;
            }
            status.soundManager.PlaySound(shootClip, false, DXSoundManager.AudioPriority.Player);
            EventManager.Broadcast("TriggerShoot");
        }
    }
    void Start()
    {
        MoveStick.MoveStickMove += OnMoveStickUpdate;
        EventManager<Vector3>.AddListener("MoveStickUpdate", OnMoveStickUpdate);
        EventManager.AddListener("ActionButtonDown", OnActionButtonDown);
        EventManager.AddListener("ActionButtonUp", OnActionButtonUp);
        EventManager.AddListener("BombButtonPress", OnBombButtonPress);
        EventManager.AddListener("HitButtonPress", OnHitButtonPress);

        animator = GetComponent<Animator>();
        // Falls back to the parent's PlayerStatus when none is assigned.
        if (!status) status = transform.parent.GetComponent<PlayerStatus>();
    }
    void OnMoveStickUpdate(Vector3 direction)
    {
        // The aim flags and Speed are cleared first, so a blocked player is left standing with no
        // aim.
        animator.SetBool("AimDown", false);
        animator.SetBool("AimUp", false);
        animator.SetBool("HalfAimUp", false);
        animator.SetFloat("Speed", 0);
        if (status.isParalyzed || status.isDying || status.isShielded || status.IsPaused || status.DisableInput) return;
        // Example: stick (1,1) gives 45 degrees and HalfAimUp; (0,1) gives 90 and AimUp; (0,-1)
        // gives -90 and AimDown; (1,-1) gives -45 and sets no aim flag.
        var degree = Mathf.Atan2(direction.y, direction.x) * RadToDeg;
        var abs_x = Mathf.Abs(direction.x);

        if (degree > 20 && degree <= 60 || degree > 120 && degree <= 160)
        {
            animator.SetBool("AimUp", false);
            animator.SetBool("AimDown", false);
            animator.SetBool("HalfAimUp", true);
        }
        else if (degree > 60 && degree <= 120)
        {
            animator.SetBool("AimUp", true);
            animator.SetBool("AimDown", false);
            animator.SetBool("HalfAimUp", false);
        }
        else if (degree >= -120 && degree < -60)
        {
            animator.SetBool("AimUp", false);
            animator.SetBool("AimDown", true);
            animator.SetBool("HalfAimUp", false);
        }
        else
        {
            animator.SetBool("AimUp", false);
            animator.SetBool("AimDown", false);
            animator.SetBool("HalfAimUp", false);
        }
        // Speed uses only the horizontal deflection, so a stick pushed straight up or down reads
        // as 0.
        animator.SetFloat("Speed", abs_x);
	}
    void Update()
    {
        if (ShootInterval != null)
            if (!ShootInterval.MoveNext())
                ShootInterval = null;
    }
    /// <summary>
    /// Removes every subscription that Start added, so the static events stop calling this
    /// destroyed object.
    /// </summary>
    void OnDestroy()
    {
        EventManager.RemoveListener("ActionButtonDown", OnActionButtonDown);
        EventManager.RemoveListener("ActionButtonUp", OnActionButtonUp);
        EventManager.RemoveListener("BombButtonPress", OnBombButtonPress);
        EventManager.RemoveListener("HitButtonPress", OnHitButtonPress);
        MoveStick.MoveStickMove -= OnMoveStickUpdate;
        EventManager<Vector3>.RemoveListener("MoveStickUpdate", OnMoveStickUpdate);
    }
}
