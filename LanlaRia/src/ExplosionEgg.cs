/*
 * A damageable egg that explodes timeToExplode seconds after the player comes within
 * explosionRadius while the egg is visible, or at once when OnHPOut is called. Explode hides the
 * renderer, disables the collider, shows the explosion effect if one is set, plays the clip and
 * damages player and enemy colliders in the radius. LateUpdate arms the delayed Explode through
 * Invoke, and OnHPOut cancels that pending call before exploding directly.
 */
using UnityEngine;
using LanlaRia;

[RequireComponent(typeof(AudioSource))]
public class ExplosionEgg : CharacterStatus, IDamager {
    private bool isGoingToExplode = false;
    public int Damage = 10;
    public float timeToExplode = .5f;
    public float explosionRadius = 1f;
    public GameObject explosionFX;
    public Renderer rend;
    public AudioClip explosionClip;
    
    // Use this for initialization
    void Start () {
        // LateUpdate reads rend, so an egg without one is switched off.
        if (!rend)
            gameObject.SetActive(false);

        // Adds a short-range source that does not play on awake, with volume from the SFX setting,
        // when none is present.
        if (!audio) {
            AudioSource s = gameObject.AddComponent<AudioSource>();

            // Store Data
            s.minDistance = 1f;
            s.maxDistance = 2f;
            s.volume = PlayerPrefs.GetFloat("SFX", .5f);
            s.playOnAwake = false;
        }
    }

    /// <summary>
    /// Damage from the egg cannot be blocked.
    /// </summary>
    public bool IsBlockable { get { return false; } }

    public int GetDamage() {
        return Damage;
    }

    public void Explode() {
        // The SFX volume is re-read at the moment of the blast.
        audio.volume = PlayerPrefs.GetFloat("SFX", .5f);
        rend.enabled = false;
        collider2D.enabled = false;
        
        if (explosionFX != null) {
            explosionFX.transform.position = transform.position;
            explosionFX.SetActive(true);
            // Destroys the egg's parent, not only the egg, 2.5 seconds later. This happens only
            // when an effect is set.
            Destroy(gameObject.transform.parent.gameObject, 2.5f);
        }

        if (explosionClip && audio) {
            audio.clip = explosionClip;
            audio.Play();
        }

        // Gathers every player or enemy collider in the radius, each receiving one hit as routed
        // below.
        Collider2D[] cols = Physics2D.OverlapCircleAll(transform.position, explosionRadius, Mask.Player|Mask.Enemy);

        if (cols != null && cols.Length > 0) {
            foreach (Collider2D hit in cols) {
                // Any layer but Player's falls back from CharacterBase to
                // CharacterStatus, so each target takes damage once.
                if (hit.gameObject.layer == Layers.Player) {
                    PlayerStatus ps = hit.gameObject.GetComponent<PlayerStatus>();

                    if (ps)
                        ps.RecieveDamage(this);
                }
                else {
                    CharacterBase hb = hit.gameObject.GetComponent<CharacterBase>();

                    if (hb)
                        hb.RecieveDamage(this);
                    else {
                        CharacterStatus cs = hit.gameObject.GetComponent<CharacterStatus>();

                        if (cs)
                            cs.RecieveDamage(this);
                    }
                }
            }
        }
    }

    void LateUpdate() {
        // isGoingToExplode is never cleared, so the proximity trigger arms only once.
        if (rend.isVisible && !isGoingToExplode) {
            Collider2D col = Physics2D.OverlapCircle (transform.position, explosionRadius, (int)Mask.Player);

            if (col != null) {
                isGoingToExplode = true;
                Invoke("Explode", timeToExplode);
            }
        }
    }

    protected override void OnHPOut() {
        CancelInvoke("Explode");
        Explode();
    }
}
