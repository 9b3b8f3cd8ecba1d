/*
 * A Bullet that waits until an enemy comes within detectingRadius, locks onto it, turns toward it
 * each frame at turningSpeed and moves along its local right at speed. On entering any trigger it
 * shows its effect and damages every Enemy or Consumable collider within explosionRadius. For each
 * one it picks a receiver among character, status, background enemy, DragonFly, boss weak spot or
 * sword, and it knocks consumables down. OnDisable clears the lock so a reused missile searches
 * again.
 */
using UnityEngine;
using LanlaRia;

public class HommingMissle : Bullet
{
    public int detectingRadius = 4;
    public int explosionRadius = 2;
    public float speed = 7;
    public float turningSpeed = 4;

    bool hasTarget;
    GameObject target;

    /// <summary>
    /// The setter takes only the first non-null value: it zeroes the physics velocity and sets
    /// hasTarget. Later assignments are ignored while a target is held, and assigning null does
    /// nothing.
    /// </summary>
    GameObject lockedTarget
    {
        set
        {
            if (target == null && value)
            {
                target = value;
                rigidbody2D.velocity = Vector2.zero;
                hasTarget = true;
            }
        }
        get { return target; }
    }

    void Update()
    {
        if (!target)
        {
            // A destroyed target compares as null, so a new search starts; hasTarget stays true,
            // so the missile keeps flying forward meanwhile.
            Collider2D col = Physics2D.OverlapCircle(transform.position,detectingRadius, (int)Mask.Enemy);
            lockedTarget = col ? col.gameObject : null;
        }
        else
        {
            transform.LookAtObject2D(target.transform,Time.deltaTime, turningSpeed);
        }

        if (hasTarget)
        {
            transform.Translate(Vector2.right * speed * Time.deltaTime);
        }
    }

    protected override void OnTriggerEnter2D(Collider2D col)
    {
        // With no collider, the effect is bound to the missile itself.
        ShowFX(col? col.gameObject : gameObject);
        Collider2D[] cols = Physics2D.OverlapCircleAll(transform.position, explosionRadius, (int)Mask.Enemy | (int)Mask.Consumable);
        if (cols != null && cols.Length > 0)
        {
            foreach (var c in cols)
            {
                int layer = c.gameObject.layer;
                if (layer == Layers.Enemy)
                {
                    // Non-boss enemies try CharacterBase, then CharacterStatus, on the collider
                    // or, if it has neither, on its parent. Failing that they try BackgroundEnemy,
                    // then DragonFly.
                    if (c.tag != "Boss")
                    {
                        var character = c.GetComponent<CharacterBase>();
                        var characterStatus = c.GetComponent<CharacterStatus>();
                        if(!character && !characterStatus && c.transform.parent)
                        {
                            character = c.transform.parent.GetComponent<CharacterBase>();
                            characterStatus = c.transform.parent.GetComponent<CharacterStatus>();
                        }
                        if(character)
                        {
                            character.RecieveDamage(this);
                        }
                        else if(characterStatus)
                        {
                            characterStatus.RecieveDamage(this);
                        }
                        else
                        {
                            var bgEnemy = c.gameObject.GetComponent<BackgroundEnemy>();
                            if (bgEnemy)
                            {
                                bgEnemy.OnBulletHit();
                            }
                            else
                            {
                                var dragonFly = c.gameObject.GetComponent<DragonFly>();
                                if (dragonFly)
                                {
                                    if (dragonFly.carryingItem)
                                        dragonFly.carryingItem.Fall();
                                    dragonFly.Die();
                                }
                            }
                        }
                    }
                    else
                    {
                        // Boss-tagged colliders take damage only through a BWeakSpot or a
                        // SkelectonSword component.
                        var weakSpot = c.gameObject.GetComponent<BWeakSpot>();
                        if (weakSpot)
                        {
                            weakSpot.RecieveDamage(this);
                        }
                        else
                        {
                            var skel = c.gameObject.GetComponent<SkelectonSword>();
                            if (skel)
                            {
                                skel.RecieveDamage(this);
                            }
                        }
                    }
                }
                else if (layer == Layers.Consumable)
                {
                    // Consumables caught in the blast are knocked down, not destroyed.
                    var cons = c.gameObject.GetComponent<ConsumableItems>();
                    if (cons)
                    {
                        cons.Fall();
                    }
                }
                else if (layer == Layers.Ground)
                {
                    var bgEnemy = c.gameObject.GetComponent<BackgroundEnemy>();
                    if (bgEnemy)
                    {
                        bgEnemy.OnBulletHit();
                    }
                }
            }
        }
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        // target is cleared directly as well, because the lockedTarget setter ignores null.
        lockedTarget = null;
        target = null;
        hasTarget = false;
    }
}
