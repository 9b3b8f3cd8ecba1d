/*
 * Rolling enemy built on CharacterStatus. When the player enters SensingRadius, it sets the
 * animator's Roll flag, and the OnRollingAnimationTrigger event lets it deal damage, starts the
 * rolling sound once and shows RollingFX. While it can deal damage, it drives its x velocity at
 * rollingSpeed in its facing direction, and the first layer-8 trigger contact spends that ability
 * on one hit. It is destroyed a second after a layer-20 contact or after falling more than 10
 * units behind the player, once it is also off-screen. Death pays killReward into both coin totals
 * and broadcasts "EnemyKilled".
 */
using UnityEngine;

public class Golem : CharacterStatus , IDamager 
{
    public GameObject RollingFX;
    bool canDamagePlayer;

    public int killReward = 30;

    public int Damage = 30;

    public int SensingRadius = 4;

    public float rollingSpeed = 5;

    public bool facingLeft = true;

    Renderer rend;

    bool touchedBanner;

    bool attacking;

    Transform player;

    public ColorBlink cBlink;

    public Animator animator;
    
    public bool actAsProjectile;

    public AudioClip dieClip;

    public AudioClip rollingClip;

    public int GetDamage()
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

    public override void RecieveDamage(IDamager damager)
    {
        if (HP <= 0)
        { 
            return;
        }

        HP -= damager.GetDamage();

        if (cBlink)
        {
            cBlink.Play();
        }
        // Die runs from here after any hit that leaves HP at zero or below.
        if (HP <= 0)
        {
            Die();
        }
    }

    int rollingID = -1;

    // Apply death state and add score to the player
    protected override void Die()
    {
        DXSoundManager ds = DXSoundManager.instance;

        AudioSource clipSource = ds.GetAudioSourceByID(rollingID);

        // The source is stopped only while it still holds rollingClip, which leaves any other clip
        // on it untouched.
        if (clipSource && (clipSource.clip == rollingClip))
        {
            clipSource.Stop();
            clipSource.clip = null;
            rollingID = -1;
        }
        ds.PlaySound(dieClip);

        gameObject.tag = "Untagged";
        gameObject.layer = Layers.CollideGroundOnly; 

        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.layer = Layers.CollideGroundOnly;
        }
        animator.Play("Die");

        // Stops the roll at once; with canDamagePlayer false, Update also stops pushing it.
        rigidbody2D.velocity = Vector2.zero;

        canDamagePlayer = false;

        DXGameManager.instance.AllCoins += killReward;
        DXGameManager.instance.CollectedCoins += killReward;
        EventManager<string>.Broadcast("EnemyKilled" , name);
         
        Destroy(gameObject, 2);
    }


    void Start()
    {  
        rend = renderer ? renderer : GetComponentInChildren<Renderer>();

        if (!animator)
        {
            animator = GetComponent<Animator>();
        }

        player = GameObject.FindWithTag("Player").transform;
    }

    void Update()
    {
        if (actAsProjectile && !canDamagePlayer)
        {
            // Projectile golems turn toward the player until they can deal damage: y rotation is 0
            // when the golem is to the player's right and 180 otherwise, and facingLeft follows
            // that rotation.
            transform.rotation = Quaternion.Euler(0, transform.position.x > player.position.x ? 0 : 180, 0);
            facingLeft = (transform.rotation.eulerAngles.y == 0);
        }

        // attacking latches, so Roll is set only once.
        if (!attacking && Physics2D.OverlapCircle(transform.position, SensingRadius, Mask.Player) && HP > 0)
        {
            attacking = true;
            animator.SetBool("Roll", true);
        }

        if (canDamagePlayer && HP > 0)
        {
            Vector2 dir = facingLeft ? -Vector2.right : Vector2.right;
            // Only x velocity is driven; physics keeps control of y, so the golem can still fall.
            rigidbody2D.velocity = new Vector2(dir.x * rollingSpeed, rigidbody2D.velocity.y);
        }

        if (touchedBanner && rend && !rend.isVisible)
        {
            Destroy(gameObject, 1);
        }

        else
        {
            if (rend && !rend.isVisible)
            {
                if (transform.position.x + 10 < player.position.x)
                {
                    Destroy(gameObject, 1);
                }
            }
          
        }
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        if (col && col.gameObject.layer == Layers.Player && canDamagePlayer)
        {
            canDamagePlayer = false;
            var status = col.gameObject.GetComponent<CharacterStatus>();
            status.RecieveDamage(this);
        }
        else if (col && col.gameObject.layer == 20 && !touchedBanner)
        {
            touchedBanner = true;
        }
    }

    void OnRollingAnimationTrigger()
    {
        canDamagePlayer = true;
        // A rollingID of -1 means no rolling sound has started yet, so repeated triggers do not
        // stack sounds.
        if (rollingID == -1)
        {
            rollingID = DXSoundManager.instance.PlaySound(rollingClip);
        }
        if (RollingFX)
        {
            RollingFX.SetActive(true);
        }
    }  
}
