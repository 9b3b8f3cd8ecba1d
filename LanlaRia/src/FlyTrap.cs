/*
 * Attacks in place. While the living player is within SensingRadius, Update steps attackEnum,
 * which waits delayAttackTime seconds and then plays Attack. Animation events open and close the
 * damage window: OnAttackAnimationTrigger enables the CollisionChecker and starts the attack
 * sound, and OnTouchObject then hits a layer-8 CharacterStatus once per window. Leaving the radius
 * drops the enumerator, so the wait starts over on re-entry. Touching a layer-20 object flags it
 * for destruction once it is off-screen.
 */
using UnityEngine;
using System.Collections;
using LanlaRia;
public class FlyTrap : HunterBase , IDamager
{
    public CollisionChecker colChecker;

    IEnumerator attackEnum;

    bool touchedBanner;

    PlayerStatus pStatus;

    IDamager Inflicter;     // to identify who hurted it.

    PlayerMelee melee;

    public int Damage = 30;
    
    public int delayAttackTime = 1;

    public bool canDamagePlayer = true;

    ColorBlink cBlink;
    
    public int GetDamage()                                      //IDamager
    {
        return Damage;
    }

    public bool IsBlockable
    {
        get
        {
            return false;
        }
    }

    public override void RecieveDamage(IDamager damager)        //IDamagable
    {
        // Skips the hit when dead, and when the same damager hits twice in a row, unless that
        // damager is the player's melee.
        if (hp <= 0 
            || Inflicter == damager
             && Inflicter != melee)
        {
            return;
        }

        if (cBlink)
        {
            cBlink.Play();
        }

        var state = animator.GetCurrentAnimatorStateInfo(0);
        // Hurt interrupts only Idle or Sleep, and it silences any attack sound.
        if (state.IsName("Idle") || state.IsName("Sleep"))
        {
            animator.Play("Hurt");
            DXSoundManager.instance.StopAudio(attackClipID);
            attackClipID = -1;
        }

        // Going through hp means a lethal hit calls Die through the CharacterBase setter.
        hp -= damager.GetDamage();

        Inflicter = damager;
    }

    public override void Die()                                  //IDamagable
    {
        base.Die();

        animator.Play("Die");

        // Colliders go off so the body neither blocks nor hits during the 2-second removal delay.
        Collider2D[] cols = GetComponentsInChildren<Collider2D>();

        if (cols != null)
        {
            foreach (Collider2D _col in cols)
            {
                _col.enabled = false;
            }
        }

        Destroy(gameObject, 2);
    }

    IEnumerator AttackRoutine()
    {
        float t = 0;

        while (t < delayAttackTime)
        {
            t += Time.deltaTime;

            yield return null;
        }

        Strike();
    }

    void Strike()
    {
        attackEnum = null;

        if (hp < 0)
        {
            return;
        }


        // Strike arms a fresh wait, so attacks repeat every delayAttackTime seconds while the
        // player stays in range.
        attackEnum = AttackRoutine();

        if (!pStatus.isDying)
        {
            animator.Play("Attack");
        }
    }

    void OnTouchObject(Collision2D col)
    {
        if (col.collider && col.gameObject.layer == Layers.Player && canDamagePlayer)
        {
            // One hit per attack window; only the next trigger event sets the flag again.
            canDamagePlayer = false;
            var status = col.gameObject.GetComponent<CharacterStatus>();
            status.RecieveDamage(this);
        }

        else if (col.collider && col.gameObject.layer == 20 && !touchedBanner)
        {
            touchedBanner = true;
        }
    }

    protected override void Start()
    {
        base.Start();

        pStatus = FindObjectOfType<PlayerStatus>();

        if (!rend)
        {
            rend = renderer ? renderer : GetComponentInChildren<Renderer>();
        }

        if (!colChecker)
        {
            colChecker = GetComponentInChildren<CollisionChecker>();
        }

        colChecker.OnCollideObject = OnTouchObject;
        // Damage collisions stay off until an attack animation event turns them on.
        colChecker.enabled = false;

        melee = FindObjectOfType<PlayerMelee>();

        cBlink = GetComponent<ColorBlink>();
    }

    void Update()
    {
        if (Physics2D.OverlapCircle(transform.position, SensingRadius, Mask.Player) && hp > 0 && !pStatus.isDying)
        {
            if (attackEnum == null)
            {
                attackEnum = AttackRoutine();
            }
            else
            {
                attackEnum.MoveNext();
            }
        }
        else
        {
            attackEnum = null;
        }

        if (touchedBanner && rend && !rend.isVisible)
        {
            Destroy(gameObject);
        }
    }

    void OnAttackAnimationTrigger()
    {
        canDamagePlayer = true;
        colChecker.enabled = true;
        attackClipID = DXSoundManager.instance.PlaySound(AttackClip,priority: DXSoundManager.AudioPriority.InteractiveObject);
    }

    void OnAttackAnimationEnded()
    {
        colChecker.enabled = false;
        canDamagePlayer = false;
    }
}
