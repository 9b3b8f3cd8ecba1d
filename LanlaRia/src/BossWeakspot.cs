/*
 * Boss weak spot: while IsDamagable, a hit blinks the sprites and subtracts reduced damage from
 * the boss's HP.
 */
using UnityEngine;

public class BossWeakspot : BWeakSpot 
{
	protected BossStatus status;

	protected override void LateUpdate()
	{
		if( status.HP <= 0 )
		{
			this.enabled = false;
			// Dropping the blink leaves the sprites at their current colour once the boss is dead.
			TransitionQue = null;
		}
		base.LateUpdate();
	}
	
	protected override void Start()
	{
		base.Start();
		status = FindObjectOfType<BossStatus>();
	}

	public override void RecieveDamage( IDamager damager )
	{
		if( !IsDamagable )
		{
			return;
		}
	
		// Integer maths: 30 damage at rate 50 gives 30 - 15 = 15.
		int damage = damager.GetDamage() - ( damager.GetDamage() * damageReduceRate / 100 );

		if( TransitionQue == null )
		{
			TransitionQue = BlinkTrans(2);
		}

		status.HP -= ( damage );
	}
}
