/*
 * The base for hit points. Damage is subtracted and clamped at zero, and reaching zero calls
 * OnHPOut, which by default calls an empty Die for subclasses to fill.
 */
using UnityEngine;

public abstract class CharacterStatus : LanlaRia.ManualPausable
{
    [SerializeField]
    protected int HP = 40;
    protected int _cacheHP;
    protected Collider2D lastCollider;

    public virtual void RecieveDamage(IDamager damager)
    {
        // Example: HP 40 taking a bomb's 60 becomes -20, is clamped to 0, and OnHPOut runs.
        HP -= damager.GetDamage();
        HP = Mathf.Max(HP, 0);
        if (HP == 0)
        {
            OnHPOut();
        }
    } 
	
	protected virtual void OnHPOut()
    {
        Die();
    }

    protected virtual void Die()
    {

    }
}
