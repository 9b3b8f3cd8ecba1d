/*
 * A respawn point. It becomes checked while anything stays in its trigger. On "BeforeRespawn" it
 * moves the respawning transform to itself if checked. Linking endCheckPoint makes this checkpoint
 * remove itself once that later checkpoint has been checked.
 */
using UnityEngine;

public class Checkpoints : MonoBehaviour
{
    public bool _checked;
    public Checkpoints endCheckPoint;
    #region Cache
    void OnEnable()
    {
        EventManager<Transform>.AddListener("BeforeRespawn", OnBeforeRespawn);
    }

    void OnDisable()
    {
        EventManager<Transform>.RemoveListener("BeforeRespawn", OnBeforeRespawn);
    }
    #endregion

    void Start()
    {
        // Forced to be a trigger so that the stay and exit callbacks run instead of collisions.
        collider2D.isTrigger = true;
    }

    void LateUpdate()
    {
        if (endCheckPoint)
        {
            if (endCheckPoint._checked)
            {
                // Once the linked checkpoint is reached, this one is destroyed, so it can no
                // longer take part in respawns.
                Destroy(gameObject);
            }
        }
    }

    void OnBeforeRespawn(Transform sender)
    {
        if (_checked)
        {
            if (sender.rigidbody2D)
            {
                // Velocity is cleared first so the respawned body does not carry its falling
                // speed.
                sender.rigidbody2D.velocity = Vector2.zero;
            }
            sender.position = transform.position;
        }
    }

    void OnTriggerStay2D(Collider2D col)
    {
        if (col)
        {
            // Any collider marks it, not only the player's.
            _checked = true;
        }
    }
   
    void OnTriggerExit2D(Collider2D col)
    {
        if (col)
        {
            if (_checked)
            {
                PlayerStatus ps = col.gameObject.GetComponent<PlayerStatus>();
                if (ps)
                {
                    // A dying player leaving the trigger keeps it checked, so the respawn can
                    // still use it.
                    if (!ps.isDying)
                    {
                        if (endCheckPoint)
                        {
                            if (endCheckPoint._checked)
                            {
                                Destroy(gameObject);
                            }
                        }
                        else
                        {
                            // Without an endCheckPoint, a living player walking out clears the
                            // mark again.
                            _checked = false;
                        }
                    }
                }
            }
        }
    }
}
