/*
 * A bounce pad that plays its Jump animation on every collision. When the colliding body has a
 * Rigidbody2D, it plays jumperClip, sets that body's gravity scale to 0.5 and applies an upward
 * impulse of jumperForce.
 */
using UnityEngine;

public class Jumper : MonoBehaviour {

    public Animator animator;
    float cacheMaxHeightVel;
    public AudioClip jumperClip;
    PlayerStatus pStatus;

    public float jumperForce = 400;
    public float breakMaxVel = 3;
	// Use this for initialization
	void Start ()
    {
        // Start needs an object tagged Player that carries PlayerStatus.
        pStatus = GameObject.FindWithTag("Player").GetComponent<PlayerStatus>();
        cacheMaxHeightVel = pStatus.MaxHeightVel;
	}

    void OnCollisionEnter2D(Collision2D col)
    {
        if (animator)
            animator.Play("Jump");
        if (col.gameObject.rigidbody2D)
        {
            if (jumperClip)
            {
                DXSoundManager.instance.PlaySound(jumperClip, false, DXSoundManager.AudioPriority.InteractiveObject);
            }
            col.gameObject.rigidbody2D.SetVelocity("y", 1);
            col.gameObject.rigidbody2D.gravityScale = 0.5f;
            // Sets the cap from the value cached at Start plus breakMaxVel, so repeated bounces do
            // not stack the increase.
            pStatus.MaxHeightVel = cacheMaxHeightVel + breakMaxVel;
            col.gameObject.rigidbody2D.AddForce(Vector2.up * jumperForce, ForceMode2D.Impulse);
        }
    }
}
