/*
 * Moves a physics car horizontally toward endPoint in a coroutine that Update steps by hand. The
 * run starts either when a renderer first becomes visible while activateWhenSeen is set, or on the
 * first player collision when it is not set. At the end the car stops, switches back to the engine
 * clip, plays "Ignition" and clears activateWhenSeen so visibility cannot start it again.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Car that drives to endPoint once, started by player contact or by first becoming
/// visible.
/// </summary>
[RequireComponent(typeof(Rigidbody2D))]
public class PushingCar : MonoBehaviour
{
    public float speed = 3;

    public Vector3 endPoint;

    public bool activateWhenSeen;

    public AudioClip engineClip;

    public AudioClip movingClip;

    Animator animator;

    IEnumerator trans;

    bool playerOn;

    void Start()
    {
        animator = GetComponent<Animator>();
        if (audio)
        {
            audio.volume = PlayerPrefs.GetFloat("SFX", 0.5f);
            if (!engineClip)
                engineClip = audio.clip;
            DXSoundManager.instance.RegisterAudioToList(audio);
        }
    }
    IEnumerator Move()
    {
        if (movingClip)
        {
            audio.clip = movingClip;
            audio.Play();
        }
        // Direction comes only from x: an endPoint to the left gives -1, anything else gives +1.
        float dirX = endPoint.x < transform.position.x ? -1 : 1;;
        // The first distance is measured before endPoint.y is flattened, so it includes any height
        // difference. Later checks use horizontal distance only.
        float len = (endPoint - transform.position).sqrMagnitude;
        endPoint.y = transform.position.y;

        animator.Play("Moving");
        // The run stops once the squared distance is 1 or less, which means within 1 unit.
        while (len > 1)
        {
            rigidbody2D.SetVelocity("x", dirX * speed);
            endPoint.y = transform.position.y;
            len = (endPoint - transform.position).sqrMagnitude;
            yield return null;
        }
        if (engineClip)
        {
            audio.clip = engineClip;
            audio.Play();
        }
        rigidbody2D.velocity = Vector2.zero;
        animator.Play("Ignition");
        activateWhenSeen = false;
        yield return 0;
    }

    void Update()
    {
        if (activateWhenSeen && trans == null)
        {
            // When the car's own object has no renderer, the first child renderer is used for the
            // visibility check.
            var rend = renderer ? renderer : GetComponentInChildren<Renderer>();
            if (rend && rend.isVisible)
            {
                trans = Move();
            }
        }

        if (trans != null && !trans.MoveNext())
        {
            trans = null;
        }
    }
    void OnCollisionEnter2D(Collision2D col)
    {
        // playerOn makes player contact start the run only once.
        if (col.gameObject.layer == Layers.Player && !playerOn && !activateWhenSeen)
        {
            playerOn = true;
            trans = Move();
        }
    }

}
