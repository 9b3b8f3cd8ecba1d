/*
 * Wing hit zone that feeds the scene's Boss5AI. It is immune until made damagable, and each hit
 * lowers boss HP. Once all wings together take a tenth of TotalHP (300 of 3000), Hurt fires and
 * the tally resets.
 */
using UnityEngine;

public class Boss5WeakSpot : BWeakSpot {

	public int damageRecieved { get; set; }
	protected Boss5AI status;
	int LimitedPercentOfHP;
	int _cachDMGRRate;

	protected override void LateUpdate ()
	{
		if(status.HP <= 0)
		{
			enabled = false;
			TransitionQue = null;
		}

		// A stun drops the reduction to 0.
		if(status.isConfusing)
			damageReduceRate = 0;
		else
			damageReduceRate = _cachDMGRRate;

		base.LateUpdate ();
	}

	protected override void Start ()
	{
		base.Start ();
		status = FindObjectOfType<Boss5AI>();
		LimitedPercentOfHP = status.TotalHP / 10;
		_cachDMGRRate = damageReduceRate;
	}

	public override void RecieveDamage (IDamager damager)
	{
		if(!IsDamagable)
			return;

		// Integer math: damage 20 at rate 25 gives 20 - 5 = 15.
		int dmgToHP = damager.GetDamage() - (damager.GetDamage()*damageReduceRate / 100);

		if(TransitionQue == null)
			TransitionQue = BlinkTrans (2);

		status.HP -= dmgToHP;
		damageRecieved += dmgToHP;

		if(status.GetTotalDamageRecieved() >= LimitedPercentOfHP)
		{
			status.Hurt();
			status.ResetDamageRecieved();
		}
	}
}
