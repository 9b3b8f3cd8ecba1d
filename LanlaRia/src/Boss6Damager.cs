/*
 * Checks, while canDamagePlayer is set, each frame for a Player or Ground collider within 1 unit
 * of this object and reacts to the first hit it finds. A player hit damages the player, shows the
 * hit effect, knocks the player back and reports the contact to Boss6AI. A ground hit stalls the
 * boss unless this object is named Fist. The flag is cleared after any hit, so something else must
 * set it again before the next strike.
 */
using UnityEngine;

public class Boss6Damager : MonoBehaviour, IDamager
{
    public GameObject HitFXPrefab;
    public bool canDamagePlayer;

    private GameObject HitFX;
    public int Damage = 20;
    public float impactForce = 300.0f;

    public bool IsBlockable
    {
        get
        {
            return false;
        }
    }

    public int GetDamage()
    {
        return Damage;
    }

    void Start()
    {
        // One effect instance is made at start and reused for every hit by moving and reactivating
        // it.
        HitFX = (GameObject)Instantiate(HitFXPrefab);
    }

    void Update()
    {
        if (canDamagePlayer)
        {
            Collider2D col = Physics2D.OverlapCircle(transform.position, 1.0f, (int)Mask.Player | (int)Mask.Ground);

            if (col)
            {
                Boss6AI AI = FindObjectOfType<Boss6AI>();

                // Any hit but the player's means the Ground part of the mask matched.
                if (col.gameObject.layer == Layers.Player)
                {
                    if (HitFX)
                    {
                        HitFX.transform.position = transform.position;
                        HitFX.SetActive(true);
                    }

                    PlayerStatus status = col.gameObject.GetComponent<PlayerStatus>();
                    status.RecieveDamage(this);
                    // A knockback still in progress loses its pending ResumeBack, so the new 0.5 s
                    // delay set below starts over.
                    status.CancelInvoke("ResumeBack");
                    status.DisableInput = true;
                    status.lowerAnimator.enabled = status.upperAnimator.enabled = true;
                    // Pushes the player away from the boss: a negative boss x scale gives
                    // +impactForce (300 by default), otherwise -300, and vertical velocity is
                    // kept.
                    status.rigidbody2D.velocity = new Vector2(AI.transform.localScale.x < 0 ? impactForce : -impactForce, status.rigidbody2D.velocity.y);
                    status.Invoke("ResumeBack", 0.5f);

                    AI.OnMakeContactWithPlayer();
                }
                else if (name != "Fist")
                {
                    AI.Stuck(5.0f);
                }

                canDamagePlayer = false;
            }
        }
    }
}
