/*
 * An enemy that hops straight up and down from where it starts. Each hop lasts coolDown seconds,
 * with jumpCurve setting the height up to jumpHeight. A new hop starts only while the player is
 * sensed and hp is positive; otherwise the Moving flag is cleared. Entering or leaving a
 * Water-layer trigger shows a splash effect from the pool.
 */
using UnityEngine;
using LanlaRia;

public class Larval : HunterBase
{
    private float t;
    private Vector3 basePos;
    private Vector3 endPos;

    public AnimationCurve jumpCurve;
    public float jumpHeight = 4.0f;

    protected override void Start()
    {
        base.Start();
        basePos = transform.position;
        // Both ends are fixed at start, so later changes to jumpHeight have no effect.
        endPos = basePos + Vector3.up * jumpHeight;
    }

    protected override void LateUpdate()
    {
        base.LateUpdate();

        if (t <= coolDown)
        {
            // The curve value 0 gives basePos and 1 gives endPos; values above 1 overshoot the
            // top.
            transform.position = Vector3.Lerp(basePos, endPos, jumpCurve.Evaluate(t));

            t += Time.deltaTime;
        }
        else if (IsSensedPlayerPresent && hp > 0)
        {
            animator.SetBool("Moving", true);
            // Resetting t starts the next hop on the following frame.
            t = 0;
        }
        else if (animator)
        {
            animator.SetBool("Moving", false);
        }
    }

    /// <summary>
    /// The curve peaks at half the cooldown. For example, coolDown 2 gives keys (0,0), (1,1) and
    /// (2,0).
    /// </summary>
    public void InitCurve()
    {
        jumpCurve = new AnimationCurve();

        jumpCurve.AddKey(0, 0);
        jumpCurve.AddKey(coolDown / 2, 1);
        jumpCurve.AddKey(coolDown, 0);
    }

    public override void Die()
    {
        // Moves the dying body to CollideGroundOnly and removes it after 1 s.
        gameObject.layer = Layers.CollideGroundOnly;
        animator.Play("Die");
        base.Die();
        Destroy(gameObject, 1.0f);
    }

    public override void RecieveDamage(IDamager damager)
    {
        base.RecieveDamage(damager);
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        // A splash plays on both entering and leaving.
        if (col.gameObject.layer == Layers.Water)
        {
            GameObject ob = DXFXManager.instance.GetAvailableFX("WaterSplash");

            if (ob)
            {
                ob.transform.position = transform.position;
                ob.SetActive(true);
            }
        }
    }

    void OnTriggerExit2D(Collider2D col)
    {
        if (col.gameObject.layer == Layers.Water)
        {
            GameObject ob = DXFXManager.instance.GetAvailableFX("WaterSplash");

            if (ob)
            {
                ob.transform.position = transform.position;
                ob.SetActive(true);
            }
        }
    }
}
