/*
 * A car hazard that starts driving when it first becomes visible or when Move is called, and hurts
 * the player. While running, Update sets its x velocity to carSpeed and does an overlap check that
 * damages the player at most once. The trigger contact damages the player on every entry. A car
 * heading right deactivates once it is more than 20 units past the player and off screen.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
public class FastCar : MonoBehaviour, IDamager {

    private bool isRunning = false;
    public float carSpeed = 3f;
    public int Damage = 20;
    public float damageRadius = 3f;
    public bool useVisibilityAsTrigger = true;
    private bool canDamagePlayer = true;
    private Renderer rend;
    private Transform player;

    // Use this for initialization
    void Start () {
        
        // Uses the object's own renderer, or else the first one among its children.
        rend = renderer? renderer : GetComponentInChildren<Renderer>();

        if (!rend)
            gameObject.SetActive(false);

        // A negative x scale reverses carSpeed, so a car facing left drives left.
        carSpeed = transform.localScale.x > 0? carSpeed : -carSpeed;
        // A Player-tagged object must exist when the car starts.
        player = GameObject.FindWithTag("Player").transform;
        
        if (audio) {
            audio.volume = PlayerPrefs.GetFloat("SFX", .5f);
            DXSoundManager.instance.RegisterAudioToList(audio);
        }
    }

    void OnTriggerEnter2D(Collider2D col) {
        if (col.gameObject.layer == Layers.Player) {
            PlayerStatus ps = col.GetComponent<PlayerStatus>();

            if (ps) {
                ps.RecieveDamage(this);
            }
        }
    }

    public bool IsBlockable { get { return false; } }

    public int GetDamage() {
        return Damage;
    }

    public void Move() {
        isRunning = true;
        GetComponent<Animator>().Play("Moving");
    }

    // Update is called once per frame
    void Update ()
    {
        if (useVisibilityAsTrigger && rend.isVisible && !isRunning)
            Move();

        if (isRunning && carSpeed > 0) {
            // Only cars moving right are switched off this way.
            if (transform.position.x - 20 > player.position.x && !rend.isVisible)
                gameObject.SetActive(false);
        }

        if (isRunning) {
            if (canDamagePlayer) {
                Collider2D col = Physics2D.OverlapCircle(transform.position, damageRadius, (int) Mask.Player);

                if (col) {
                    // canDamagePlayer is never set back, so this check hurts the player once per
                    // car.
                    canDamagePlayer = false;
                    PlayerStatus pStatus = col.GetComponent<PlayerStatus>();

                    if (pStatus) {
                        pStatus.RecieveDamage(this);
                    }
                }
                
            }
            rigidbody2D.SetVelocity("x", carSpeed);
        }
    }
}
