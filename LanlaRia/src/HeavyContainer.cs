using UnityEngine;
using LanlaRia;

/// <summary>
/// Container that hurts only while airborne; landing on Ground marks it grounded and moves it to
/// NoCollideNPC.
/// </summary>
public class HeavyContainer : MonoBehaviour, IDamager {

    public AudioClip groundedClip;
    public float damageRadius = 1.5f;
    public int Damage = 30;
    /// <summary>
    /// Starts grounded, so nothing is checked until it first leaves the ground.
    /// </summary>
    bool isGrounded = true;
    bool collidedPlayer = false;
    int audioID = -1;
    // Use this for initialization
    void Start () {

    }

    // Update is called once per frame
    void Update () {
        if (isGrounded) return;

        // OverlapCircle returns a single collider, so with the player and an enemy both in range
        // only one of them is handled that frame.
        Collider2D col = Physics2D.OverlapCircle (transform.position, damageRadius, Mask.Player|Mask.Enemy);
        
        if (col != null) {
            // The player is hit once for the container's whole life; collidedPlayer is never
            // reset.
            if (col.gameObject.layer == Layers.Player && !collidedPlayer) {
                collidedPlayer = true;
                PlayerStatus ps = col.GetComponent<PlayerStatus>();

                if (ps) {
                    ps.RecieveDamage(this);
                }
            }
            else if (col.gameObject.layer == Layers.Enemy) {
                HunterBase hb = col.GetComponent<HunterBase>();

                if (hb)
                    hb.RecieveDamage(this);
            }
        }
    }

    public bool IsBlockable { get { return false; } }

    public int GetDamage() {
        return Damage;
    }

    void OnCollisionEnter2D(Collision2D col) {
        if (col.gameObject.layer == Layers.Ground) {
            
            // NoCollideNPC means it was already grounded, so extra contacts with the ground play no
            // second landing sound.
            if (groundedClip &&  gameObject.layer != Layers.NoCollideNPC) {
                DXSoundManager sManager = DXSoundManager.instance;
                AudioSource source = sManager.GetAudioSourceByID(audioID);

                // Replays the cached source only if it still holds this clip and is idle;
                // otherwise a new sound is requested and its ID kept.
                if(source && !source.isPlaying && source.clip == groundedClip) {
                    source.priority = (int)DXSoundManager.AudioPriority.InteractiveObject;
                    source.Play();
                }
                else
                    audioID = sManager.PlaySound (groundedClip, false, DXSoundManager.AudioPriority.InteractiveObject);
            }

            isGrounded = true;
            gameObject.layer = Layers.NoCollideNPC;
        }
    }

    void OnCollisionExit2D(Collision2D col) {
        if (col.gameObject.layer == Layers.Ground) {
            isGrounded = false;
            // Leaving the ground switches to NoCollidePlayer and restarts the damage checks.
            gameObject.layer = Layers.NoCollidePlayer;
        }
    }
}
