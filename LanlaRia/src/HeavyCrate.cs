/*
 * A falling crate that deals unblockable damage as an IDamager. While it falls, touching the
 * player, or triggering a non-boss enemy, boss weak spot or DragonFly, passes the crate to that
 * receiver, spawns a hit effect and destroys the crate's parent after three seconds. Its first
 * Ground contact also counts as a hit, then grounds it, moves it to the NoCollideNPC layer and
 * plays groundedClip; after that Hit does nothing.
 */
using UnityEngine;

public class HeavyCrate : MonoBehaviour, IDamager {
	
    /// <summary>
    /// Returned by GetDamage to whichever RecieveDamage handler receives this crate.
    /// </summary>
    public int Damage = 300;
    public AudioClip groundedClip;
    public GameObject HitFXPrefab;

    public bool IsBlockable { get { return false; } }

    bool IsGrounded;

    public int GetDamage()
    {
        return Damage;
    }

    void Hit()
    {
        // The Ground contact calls Hit before IsGrounded is set, so landing still spawns the
        // effect and schedules destruction; later calls return here.
        if (IsGrounded)
            return;

        GameObject fx = Instantiate(HitFXPrefab, transform.position, Quaternion.identity) as GameObject;
        fx.SetActive(true);
        Destroy(fx, 2);
        // Destroying the parent takes the crate with it, so the crate must sit under a parent
        // object.
        Destroy(transform.parent.gameObject, 3);
    }

	void OnCollisionEnter2D(Collision2D col)
    {
        // A Player hit only counts while the crate is falling. A Ground hit always counts and
        // grounds the crate.
        if ((!IsGrounded && col.gameObject.layer == Layers.Player) || col.gameObject.layer == Layers.Ground)
        {
            var player = col.gameObject.GetComponent<PlayerStatus>();
            if(player)
            {
                player.RecieveDamage(this);
            }
            Hit();

            if (col.gameObject.layer == Layers.Ground)
            {
                // Moving the crate to NoCollideNPC on landing changes which layers it collides with
                // afterwards.
                gameObject.layer = Layers.NoCollideNPC;
                IsGrounded = true;
                if (groundedClip)
                {
                    DXSoundManager.instance.PlaySound(groundedClip, false, DXSoundManager.AudioPriority.InteractiveObject);
                }
            }
        }
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        if (!IsGrounded && col != null)
        {
            int layer = col.gameObject.layer;
            if(layer == Layers.Enemy)
            {
                if(col.gameObject.tag != "Boss")
                {
                    var charcater = col.gameObject.GetComponent<LanlaRia.CharacterBase>();
                    var characterStatus = col.gameObject.GetComponent<CharacterStatus>();
                    // Looks on the parent only when the collider itself has neither component.
                    if(!charcater && !characterStatus && col.transform.parent)
                    {
                        charcater = col.transform.parent.GetComponent<LanlaRia.CharacterBase>();
                        characterStatus = col.transform.parent.GetComponent<CharacterStatus>();
                    }
                    if(charcater)
                    {
                        charcater.RecieveDamage(this);
                    }
                    else if(characterStatus)
                    {
                        characterStatus.RecieveDamage(this);
                    }
                    else
                    {
                        var dragonFly = col.gameObject.GetComponent<DragonFly>();
                        if (dragonFly)
                        {
                            // A DragonFly drops the item it carries before dying, so the item
                            // falls rather than vanishing with it.
                            if (dragonFly.carryingItem)
                                dragonFly.carryingItem.Fall();
                            dragonFly.Die();
                        }
                    }
                }
                else
                {
                    var weakSpot = col.gameObject.GetComponent<BWeakSpot>();
                    if (weakSpot)
                    {
                        weakSpot.RecieveDamage(this);
                    }
                }
                // Hit runs for any Enemy-layer trigger while falling, whether or not a damage
                // receiver was found.
                Hit();
            }
        }
    }
}
