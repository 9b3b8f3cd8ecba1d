/*
 * An enemy that charges and leaps at the player and is its own damager. Touching a Player-layer
 * body while alive deals a blockable hit to that player and kills this enemy. While the player is
 * sensed and it is Idle, it waits coolDown, runs toward where the player was, then jumps if
 * grounded and waits a second. It dies on its own if tipped past 90 degrees.
 */
using UnityEngine;
using System.Collections;
using LanlaRia;

[RequireComponent(typeof(Rigidbody2D))]
public class TickTest : HunterBase, IDamager
{
    private IEnumerator actionTrans;
    private AnimatorStateInfo info;
    public Vector2 jumpForce;
    public float speed = 5.0f;
    public float stoppingDistance = 8.0f;
    public int damage = 3;

    void OnCollisionEnter2D(Collision2D col)
    {
        if (col.gameObject.layer == Layers.Player && hp > 0)
        {
            PlayerStatus pStatus = col.gameObject.GetComponent<PlayerStatus>();

            if (pStatus)
            {
                pStatus.RecieveDamage(this);
            }

            Die();
        }
    }

    void OnDieAnimationEnded()
    {
        Destroy(gameObject);
    }

    public bool IsBlockable
    {
        get
        {
            return true;
        }
    }

    public int GetDamage()
    {
        return damage;
    }

    public override void Die()
    {
        base.Die();
        animator.Play("Die");
    }

    protected override void LateUpdate()
    {
        // Once dead it stops acting and skips the base update.
        if (hp <= 0)
            return;

        base.LateUpdate();

        info = animator.GetCurrentAnimatorStateInfo(0);

        float zRotation = transform.rotation.eulerAngles.z;

        // A z rotation from 90 to 270 degrees means it is on its side or upside down.
        if (zRotation >= 90 && zRotation <= 270)
        {
            Die();
        }

        if (transform.position.x + 1.5f < Target.transform.position.x)
        {
            // Flips to face the target once the target is more than 1.5 units to its right.
            transform.SetLocalScale("x", -Mathf.Abs(transform.localScale.x));
        }
        else
        {
            transform.SetLocalScale("x", Mathf.Abs(transform.localScale.x));
        }

        if (actionTrans != null)
        {
            if (!actionTrans.MoveNext())
            {
                actionTrans = null;
                // Going back to Idle after each action lets the branch below queue the next one.
                animator.Play("Idle");
            }
        }
        else if (actionTrans == null && IsSensedPlayerPresent && info.IsName("Idle") && hp > 0)
        {
            actionTrans = _Action();
        }
    }

    IEnumerator _Action()
    {
        float t = coolDown;

        while (t > 0 && hp > 0)
        {
            t -= Time.deltaTime;
            yield return null;
        }

        if (hp > 0)
        {
            animator.Play("Run");

            // The target x is fixed at the start of the run and only y follows the tick, so it
            // runs to where the player was.
            Vector3 tPos = Target.transform.position;
            tPos.y = transform.position.y;

            float velX = tPos.x - transform.position.x;
            velX = (velX > 0 ? 1 : -1);

            // Compared with squared distance, so the default of 8 stops it within about 2.83
            // units.
            float d = (transform.position - tPos).sqrMagnitude;

            while (d > stoppingDistance)
            {
                rigidbody2D.SetVelocity("x", velX * speed);

                tPos.y = transform.position.y;
                d = (transform.position - tPos).sqrMagnitude;
                yield return null;
            }

            animator.Play("Idle");

            // It jumps only when Ground lies within 0.7 units; the impulse's x follows the run
            // direction.
            if (Physics2D.OverlapCircle(transform.position, 0.7f, (int)Mask.Ground))
            {
                rigidbody2D.AddForce(new Vector2(velX * jumpForce.x, jumpForce.y), ForceMode2D.Impulse);

                t = 1.0f;

                while (t > 0)
                {
                    t -= Time.deltaTime;
                    yield return null;
                }
            }
        }

        yield return 0;
    }
}
