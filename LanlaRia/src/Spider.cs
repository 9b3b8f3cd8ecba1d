/*
 * An enemy that chases and strikes the player in a cycle. It chases until it is within
 * stoppingDistance, plays its attack, steps back behind that range, waits coolDown seconds and
 * then chases again. When the player leaves its sense range it returns to its origin. The cycle is
 * kept in three hand-stepped enumerators plus isAttacking, each finishing by calling the handler
 * that starts the next step. Damage comes only from Bullet hits reported by the weak-spot
 * CollisionChecker.
 */
using UnityEngine;
using System.Collections;
using LanlaRia;

public class Spider : HunterBase
{
    public CollisionChecker WeakspotCollisionChecker;
    public EnemyWeapon Leg;
    protected UnityEngine.Vector2 originPos;
    protected AnimatorStateInfo info;
    protected IEnumerator chasePlayerTrans;
    protected IEnumerator fallbackTrans;
    protected IEnumerator countDownTimer;
    protected PlayerStatus pStatus;
    protected ColorBlink cBlink;

    public float stoppingDistance = 4.0f;
    public float speed = 3.0f;
    private bool isAttacking;

    private void Update()
    {
        if (hp <= 0) return;

        info = animator.GetCurrentAnimatorStateInfo(0);

        // Turns 180 degrees on y once the target is more than 1.5 units to its right. StepBack
        // reads this angle to pick its side.
        if (transform.position.x + 1.5f < Target.transform.position.x)
        {
            transform.rotation = Quaternion.Euler(0.0f, 180.0f, 0.0f);
        }
        else
        {
            transform.rotation = Quaternion.Euler(0.0f, 0.0f, 0.0f);
        }

        if (IsSensedPlayerPresent)
        {
            if (!pStatus.isDying)
            {
                // A chase starts only when no step of the cycle is running.
                if (!isAttacking && chasePlayerTrans == null && countDownTimer == null && fallbackTrans == null)
                {
                    chasePlayerTrans = Chase(speed, stoppingDistance);
                }

                // The else-if chain means the chase and the countdown never advance in the same
                // frame, and a step-back is only queued when nothing else exists.
                if (chasePlayerTrans != null && !chasePlayerTrans.MoveNext())
                {
                    chasePlayerTrans = null;
                }
                else if (countDownTimer != null && !countDownTimer.MoveNext())
                {
                    countDownTimer = null;
                }
                else if (fallbackTrans == null && chasePlayerTrans == null && countDownTimer == null && !isAttacking)
                {
                    fallbackTrans = StepBack(false, 1.0f, 0.3f);
                }
            }
            else
            {
                // Against a dying player it cancels any chase or wait and backs off from the
                // player instead.
                chasePlayerTrans = null;
                countDownTimer = null;

                if (fallbackTrans == null)
                {
                    fallbackTrans = StepBack(false, 1.0f, 0.3f);
                }
            }
        }
        else
        {
            // The chase is dropped, and the step-back to origin starts when chasing or more than
            // about 1.41 units (squared 2) from origin. It is rebuilt every frame while this
            // holds, and since its target is always originPos the walk keeps moving.
            if (chasePlayerTrans != null || (transform.position.ToVector2() - originPos).sqrMagnitude >= 2.0f)
            {
                chasePlayerTrans = null;
                fallbackTrans = StepBack(true, 1.0f, 0.3f);
            }
        }

        // The step-back advances on its own, apart from the chase and countdown above.
        if (fallbackTrans != null)
        {
            if (!fallbackTrans.MoveNext())
                fallbackTrans = null;
        }
    }

    protected override void Start()
    {
        base.Start();
        originPos = transform.position;

        pStatus = Target.GetComponent<PlayerStatus>();

        if (!WeakspotCollisionChecker)
        {
            WeakspotCollisionChecker = GetComponentInChildren<CollisionChecker>();
        }

        // Without a weak-spot checker the spider could not be hit, so its update loop is switched
        // off.
        if (!WeakspotCollisionChecker)
        {
            enabled = false;
        }
        else
        {
            WeakspotCollisionChecker.OnTriggerObject = OnTriggerObject;
        }

        cBlink = GetComponent<ColorBlink>();
    }

    public override void Die()
    {
        base.Die();
        Leg.enabled = false;
        animator.Play("Die");
        animator.SetBool("Moving", false);
        fallbackTrans = countDownTimer = chasePlayerTrans = null;
    }

    /// <summary>
    /// Takes the full damage with no reduction. The Hurt animation plays only from Idle, and any
    /// attack in progress is cleared.
    /// </summary>
    public override void RecieveDamage(IDamager damager)
    {
        if (hp > 0)
        {
            hp -= damager.GetDamage();
        }

        if (hp > 0 && animator)
        {
            if (cBlink) cBlink.Play();
            if (animator.GetCurrentAnimatorStateInfo(0).IsName("Idle")) animator.Play("Hurt");
        }

        isAttacking = false;
    }

    void OnTriggerObject(Collider2D col)
    {
        // Of the Projectile layer, only Bullet components deal damage.
        if (col && col.gameObject.layer == Layers.Projectile)
        {
            Bullet b = col.GetComponent<Bullet>();

            if (b)
            {
                RecieveDamage(b);
            }
        }
    }

    void OnReachedPlayer()
    {
        animator.SetBool("Moving", false);
        isAttacking = false;

        if (hp <= 0) return;

        // If the player is dying on arrival, it backs off instead of attacking.
        if (pStatus.isDying)
        {
            fallbackTrans = StepBack(false, 1.0f, 0.3f);
        }
        else
        {
            isAttacking = true;
            // The attack state is played by the integer value of CharacterStates.Attack.
            animator.Play((int)CharacterStates.Attack);
            fallbackTrans = null;
        }

        chasePlayerTrans = countDownTimer = null;
    }

    void OnReachedBase()
    {
        isAttacking = false;
        animator.SetBool("Moving", false);

        if (hp <= 0) return;

        fallbackTrans = countDownTimer = null;

        // The cooldown starts only while the player is still sensed; otherwise the spider stays
        // idle at its base.
        if (IsSensedPlayerPresent)
        {
            countDownTimer = CountDown();
        }
    }

    void OnCountDownTimedOut()
    {
        chasePlayerTrans = countDownTimer = null;
        chasePlayerTrans = Chase(speed, stoppingDistance);
    }

    void OnAttackAnimationTriggered()
    {
        if (hp <= 0) return;
        Leg.enabled = true;
    }

    void OnAttackAnimationEnded()
    {
        if (hp <= 0) return;
        Leg.enabled = false;
        isAttacking = false;
        fallbackTrans = null;
        // It backs off from the player if still sensed, else returns to its origin.
        fallbackTrans = StepBack(!IsSensedPlayerPresent, 1.0f, 0.3f);
    }

    void OnDieAnimationEnded()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// Moves along x at fixed speed until squared x distance to the target drops below sDistance;
    /// it turns when the target gets past it.
    /// </summary>
    IEnumerator Chase(float speed = 4, float sDistance = 1)
    {
        // The target and the direction to it are tracked each frame.
        UnityEngine.Vector2 tPos = Target.transform.position;
        UnityEngine.Vector2 cPos = transform.position;
        tPos.y = cPos.y;
        // sDistance is compared with squared distance, so the default stoppingDistance of 4 stops
        // the spider within 2 units.
        float d = (tPos - cPos).sqrMagnitude;
        Vector3 dirX = (cPos.x > tPos.x ? Vector3.left : Vector3.right) * speed;

        while (d >= sDistance)
        {
            animator.SetBool("Moving", true);
            transform.position += dirX * Time.deltaTime;
            tPos = Target.transform.position;
            cPos = transform.position;
            tPos.y = cPos.y;
            d = (tPos - cPos).sqrMagnitude;
            dirX = (cPos.x > tPos.x ? Vector3.left : Vector3.right) * speed;

            yield return null;
        }

        animator.SetBool("Moving", false);

        OnReachedPlayer();

        yield return 0;
    }

    IEnumerator StepBack(bool toOriginPos = false, float speed = 1, float sDistance = 0.3f)
    {
        UnityEngine.Vector2 tPos;
        // When backing off from the player, the target is stoppingDistance - sDistance from the
        // player on the side the spider is on. With defaults that is 3.7 units to the right when
        // not rotated, else 3.7 to the left. It stops within about 0.55 units (squared 0.3).
        // Direction is fixed at start.
        UnityEngine.Vector2 cPos = Target.transform.position;

        tPos = !toOriginPos ?
            cPos - (Vector2.right * (stoppingDistance - sDistance) * (transform.rotation.eulerAngles.y == 0 ? -1 : 1))
            : originPos;

        tPos.y = transform.position.y;
        cPos = transform.position;
        float d = (tPos - cPos).sqrMagnitude;

        Vector3 dirX = (transform.position.x > tPos.x ? Vector3.left : Vector3.right) * speed;

        while (d >= sDistance)
        {
            animator.SetBool("Moving", true);
            transform.position += dirX * Time.deltaTime;
            cPos = transform.position;
            d = (tPos - cPos).sqrMagnitude;

            yield return null;
        }

        animator.SetBool("Moving", false);

        OnReachedBase();

        yield return 0;
    }

    IEnumerator CountDown()
    {
        // Waits coolDown seconds, then OnCountDownTimedOut starts a new chase.
        float t = coolDown;

        while (t > 0)
        {
            t -= Time.deltaTime;

            yield return null;
        }

        OnCountDownTimedOut();

        yield return 0;
    }
}
