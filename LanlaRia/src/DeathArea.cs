/*
 * A kill zone. The first player collider to enter it costs one life, and the zone then stays inert
 * until a "Respawn" event re-arms it.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
[RequireComponent(typeof(BoxCollider2D))]
public class DeathArea : MonoBehaviour
{
    private bool _active = true;                //可觸發

    void Start()
    {
        // Made a trigger with no gravity so that the zone stays where it is placed and only
        // reports overlaps.
        collider2D.isTrigger = true;
        rigidbody2D.gravityScale = 0f;
    }

    void OnEnable()
    {
        EventManager.AddListener("Respawn", OnPlayerRespawn);
    }

    void OnDisable()
    {
        EventManager.RemoveListener("Respawn", OnPlayerRespawn);
    }

    void OnPlayerRespawn()
    {
        _active = true;
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        if (col && col.gameObject.layer == Layers.Player && _active)
        {
            // Player layer colliders must carry a PlayerStatus, or this throws.
            col.GetComponent<PlayerStatus>().LoseOneLife();
            // Disarming here means several player colliders, or repeated entries during one death,
            // cost only one life.
            _active = false;
        }
    }
}
