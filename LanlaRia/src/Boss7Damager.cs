/*
 * Boss sword hitbox that deals unblockable damage to the player once per arming. canDamagePlayer
 * is set by boss animation events and cleared after one hit.
 */
using UnityEngine;

public class Boss7Damager : MonoBehaviour, IDamager
{
    public bool canDamagePlayer;
    public int Damage = 20;

    public bool IsBlockable
    {
        get { return false; }
    }

    public int GetDamage()
    {
        return Damage;
    }

    /// <summary>
    /// Subclasses extend this to handle other layers after the player check.
    /// </summary>
    protected virtual void OnTriggerEnter2D (Collider2D col)
    {
        if (col && col.gameObject.layer == Layers.Player && canDamagePlayer)
        {
            PlayerStatus pStatus = col.GetComponent<PlayerStatus>();
            pStatus.RecieveDamage(this);
            canDamagePlayer = false;
        }
    }
}
