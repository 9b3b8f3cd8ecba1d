/*
 * Water jet. While the player is inside the trigger, FixedUpdate sets the player's vertical
 * velocity to the jet force and raises their MaxHeightVel. Enemies that enter take damage through
 * IDamager.
 */
using LanlaRia;
using UnityEngine;

/// <summary>
/// Water jet that lifts the player and damages enemies.
/// </summary>
public class WaterPump : MonoBehaviour, IDamager
{
    public float waterForce = 10;
    public float breakVel = 3;
    public AudioClip pumpClip;

    bool playerEntered;

    Rigidbody2D playerRigidBody;

    float cacheVel;    
    
    void Start()
    {
        // Start caches the MaxHeightVel of the first PlayerStatus found, which later entries add
        // breakVel to.
        cacheVel = FindObjectOfType<PlayerStatus>().MaxHeightVel;

        var s = gameObject.AddComponent<AudioSource>();
        // The jet's looping sound is built at runtime and registered with the sound manager.
        s.priority = (int)DXSoundManager.AudioPriority.InteractiveObject;
        s.minDistance = 0.5f;
        s.maxDistance = 1f;
        s.volume = PlayerPrefs.GetFloat("SFX",0.5f);
        s.clip = pumpClip;
        s.playOnAwake = false;
        s.loop = true;
        s.Play();
        DXSoundManager.instance.RegisterAudioToList(s);
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.gameObject.layer == Layers.Player)
        {
            playerEntered = true;
            playerRigidBody = col.gameObject.rigidbody2D;
            // With a cached 8 and breakVel 3, the player's limit becomes 11.
            col.gameObject.GetComponent<PlayerStatus>().MaxHeightVel = cacheVel + breakVel;
        }
        else if (col.gameObject.layer == Layers.Enemy)
        {
            var enemy = col.gameObject.GetComponent<HunterBase>();
            if (enemy)
                enemy.RecieveDamage(this);
        }
    }

    void OnTriggerExit2D(Collider2D col)
    {
        if (col.gameObject.layer == Layers.Player)
        {
            playerEntered = false;
        }
    }

    void FixedUpdate()
    {
        if (playerEntered)
        {
            var f = transform.up * waterForce;
            var vel = playerRigidBody.velocity;
            // Vertical velocity is replaced rather than added to, while f.x is added to horizontal
            // velocity on every physics step. For an upright pump with waterForce 10, the player
            // rises at 10 units per second with x unchanged.
            playerRigidBody.velocity = new Vector2(vel.x + f.x, f.y);
        }
    }

    public bool IsBlockable
    {
        get { return false; }
    }

    public int GetDamage()
    {
        // Each enemy entry deals 40 damage, and IsBlockable false marks it as not blockable.
        return 40;
    }
}
