/*
 * A thrown bomb that explodes once and damages everything on the enemy mask within
 * ExplosionRadius. Touching Ground starts a one-second fuse. Touching an enemy or a Boss detonates
 * it at once, and so does any enemy within one unit during Update. Update drives the fuse by hand
 * through MoveNext instead of through StartCoroutine. Explode shows an effect, plays a sound,
 * sends the damage and then destroys the bomb.
 */
using UnityEngine;
using System.Collections;

public class Bomb : MonoBehaviour, IDamager
{
    /// <summary>
    /// Played through DXSoundManager at Effect priority when the bomb explodes.
    /// </summary>
    public AudioClip explosionClip;
    /// <summary>
    /// These defaults (60 damage, radius 3) hold only until Init replaces them.
    /// </summary>
    public int Damage = 60;
    public float ExplosionRadius = 3;
    private string bombName;
    /// <summary>
    /// Fuse enumerator; it is non-null only while a fuse is counting down.
    /// </summary>
    private IEnumerator transition;
    /// <summary>
    /// Guards Explode so damage and effects happen once per bomb.
    /// </summary>
    private bool exploded;

    void OnCollisionEnter2D(Collision2D col)
    {
        // Touching Ground starts a one-second fuse only once; further Ground hits leave the
        // running fuse alone.
        if (col.gameObject.layer == Layers.Ground && transition == null)
        {
            transition = TriggerExplosion();
        }
        else if(col.gameObject.layer == Layers.Enemy || col.gameObject.tag == "Boss")
        {
            Explode();
        }
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.gameObject.tag == "Boss" || col.gameObject.layer == Layers.Enemy)
        {
            Explode();
        }
    }

    IEnumerator TriggerExplosion()
    {
        // Counts one second down by the frame delta. At 60 fps that is about 60 frames before
        // Explode runs.
        float t = 1f;
        while (t > 0f)
        {
            t -= Time.deltaTime;
            yield return null;
        }
        Explode();
    }

    void Update()
    {
        // Steps the fuse one frame. When MoveNext returns false the enumerator has finished and is
        // cleared.
        if (transition != null && !transition.MoveNext())
        {
            transition = null;
        }
        // Any Enemy collider within one unit sets the bomb off early, even while the fuse is
        // running.
        Collider2D col = Physics2D.OverlapCircle((Vector2)transform.position, 1f, Mask.Enemy);
        if (col)
        {
            // The layer is checked again because the object hit by the mask query may sit on
            // another layer.
            if (col.gameObject.layer == Layers.Enemy)
            {
                Explode();
            }
        }
    }

    /// <summary>
    /// Must run before the bomb explodes, because bombName picks both the pooled effect and the
    /// prefab path.
    /// </summary>
    public void Init(BombsInfo bInfo)
    {
        Damage = bInfo.Damage;
        ExplosionRadius = bInfo.ExplosionRadius;
        bombName = bInfo.Name;
    }

    void Explode()
    {
        // A collision and the overlap check can both fire before the deferred destroy.
        if (exploded) return;
        exploded = true;
        GameObject fx = DXFXManager.instance.GetAvailableFX(bombName);
        // If the pool has no free effect, the code loads "Prefab/<bombName>FX" and sets
        // OnlyDeactivate false on the new instance.
        if (!fx)
        {
            fx = Instantiate(Resources.Load<GameObject>("Prefab/" + bombName + "FX")) as GameObject;
            fx.GetComponent<CFX_AutoDestructShuriken>().OnlyDeactivate = false;
        }
        DXSoundManager.instance.PlaySound(explosionClip, false, DXSoundManager.AudioPriority.Effect);
        fx.transform.position = transform.position;
        fx.SetActive(true);
        Collider2D[] cols = Physics2D.OverlapCircleAll((Vector2)transform.position, ExplosionRadius, Mask.Enemy);
        if (cols != null && cols.Length > 0)
        {
            foreach (Collider2D col in cols)
            {
                // Non-Boss targets are tried in this order: CharacterStatus or CharacterBase on
                // the collider, then CharacterStatus and then CharacterBase on its parent, and
                // last a BackgroundEnemy on the collider itself.
                if (col.tag != "Boss")
                {
                    CharacterStatus cs = col.GetComponent<CharacterStatus>();
                    LanlaRia.CharacterBase cb = col.GetComponent<LanlaRia.CharacterBase>();
                    if (!cs && !cb)
                    {
                        if (col.transform.parent)
                        {
                            cs = col.transform.parent.GetComponent<CharacterStatus>();
                            if (!cs)
                            {
                                cb = col.transform.parent.GetComponent<LanlaRia.CharacterBase>();
                            }
                        }
                    }
                    if (cs)
                    {
                        cs.RecieveDamage(this);
                    }
                    else if(cb)
                    {
                        cb.RecieveDamage(this);
                    }
                    else
                    {
                        LanlaRia.BackgroundEnemy be = col.GetComponent<LanlaRia.BackgroundEnemy>();
                        if (be)
                        {
                            be.OnBulletHit();
                        }
                    }
                }
                else
                {
                    // Boss-tagged colliders take damage through a BWeakSpot, or through a
                    // SkelectonSword if there is no weak spot.
                    BWeakSpot ws = col.GetComponent<BWeakSpot>();
                    if (ws)
                    {
                        ws.RecieveDamage(this);
                    }
                    else
                    {
                        SkelectonSword sws = col.GetComponent<SkelectonSword>();
                        if (sws)
                        {
                            sws.RecieveDamage(this);
                        }
                    }
                }
            }
        }
        // Destroy takes effect at the end of the frame, so the exploded flag is what stops a
        // second Explode in the same frame.
        Destroy(gameObject);
    }

    public int GetDamage()
    {
        return Damage;
    }

    public bool IsBlockable
    {
        get { return false; }
    }
}
