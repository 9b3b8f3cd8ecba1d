/*
 * Damages the player on trigger contact while canDamagePlayer is set, then clears the flag until
 * Boss2AI arms it again. A non-flame damager touching the Ground layer also collapses that
 * FloatingRock.
 */
using UnityEngine;

public class Boss2Damager : MonoBehaviour, IDamager
{
    public bool IsFlame = false;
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

    void OnTriggerEnter2D(Collider2D col)
    {
        // The flag drops after one hit so one swing damages once.
        if (col.gameObject.layer == Layers.Player && canDamagePlayer)
        {
            col.gameObject.GetComponent<PlayerStatus>().RecieveDamage(this);
            canDamagePlayer = false;
        }
        else if (col.gameObject.layer == Layers.Ground && !IsFlame)
        {
            col.gameObject.GetComponent<FloatingRock>().Collapse();
        }
    }
}
