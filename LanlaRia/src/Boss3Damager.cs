/*
 * Damages the player once per arming, either from its own trigger or from hits forwarded by
 * Boss3TailParts. Both paths clear canDamagePlayer until Boss3AI's animation events arm it again.
 */
using UnityEngine;

public class Boss3Damager : MonoBehaviour, IDamager
{
    public bool canDamagePlayer = false;

    public int Damage = 20;
	public bool IsBlockable
	{
		get { return false; }
	}

	public int GetDamage()
	{
		return Damage;
	}

    public void OnTailPartCollide(Collider2D col)
    {
        if (col.gameObject.layer == Layers.Player && canDamagePlayer)
        {
            col.gameObject.GetComponent<PlayerStatus>().RecieveDamage(this);
            canDamagePlayer = false;
        }
    }

    public void OnTriggerEnter2D(Collider2D col)
    {
        if (col.gameObject.layer == Layers.Player && canDamagePlayer)
        {
            col.gameObject.GetComponent<PlayerStatus>().RecieveDamage(this);
            canDamagePlayer = false;
        }
    }
}
