/*
 * Hit zone that passes reduced damage to the scene's Boss4AI and blinks on each hit. After every
 * 30 percent of TotalHP received (900 of 3000) it makes the boss flinch, and it switches off at 0
 * HP.
 */
using UnityEngine;

public class Boss4Weakspot : BWeakSpot
{
	protected Boss4AI status;
	int damageRecieved;

	int LimitedPercentOfHP;

	protected override void LateUpdate()
	{
		if (status.HP <= 0)
		{
			this.enabled = false;
			TransitionQue = null;
		}

		base.LateUpdate();
	}

	protected override void Start()
	{
		base.Start();
		status = FindObjectOfType<Boss4AI>();

		LimitedPercentOfHP = status.TotalHP * 3 / 10;
	}

	public override void RecieveDamage(IDamager damager)
	{
		if (!IsDamagable)
			return;

		// Integer math: Damage 20 with damageReduceRate 25 gives 20 - 5 = 15.
		int dmg = damager.GetDamage() - damager.GetDamage() * damageReduceRate / 100;

		if (TransitionQue == null)
			TransitionQue = BlinkTrans(2);

		status.HP -= dmg;

		damageRecieved += dmg;

		// Statu hurt
		if (damageRecieved >= LimitedPercentOfHP)
		{
			status.Hurt();

			damageRecieved = 0;
		}
	}
}
