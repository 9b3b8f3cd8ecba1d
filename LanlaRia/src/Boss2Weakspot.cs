/*
 * Weak spot that applies damage to Boss2AI after the damageReduceRate cut and starts a blink.
 * Every 30 percent of TotalHP taken makes the boss flinch.
 */
using UnityEngine;

public class Boss2Weakspot : BWeakSpot
{
    // Status ctrl
    protected Boss2AI status;

    int damageRecieved = 0;
    int LimitedPercentOfHP = 0;

    // Use this for initialization
    protected override void Start()
    {
        base.Start();

        status = GameObject.FindObjectOfType<Boss2AI>();
        LimitedPercentOfHP = (status.TotalHP * 30) / 100;
    }

    // Update is called once per frame
    protected override void LateUpdate()
    {
        if (status.HP <= 0)
        {
            enabled = false;
            TransitionQue = null;
        }

        base.LateUpdate();
    }

	public override void RecieveDamage(IDamager damager)
	{
        if (!IsDamagable) return;

        // Integer percent cut: 20 damage at a rate of 25 loses 5, leaving 15.
        int totalDamage = damager.GetDamage() - (damager.GetDamage() * damageReduceRate / 100);

        if (TransitionQue == null)
        TransitionQue = BlinkTrans(2);

		status.HP -= totalDamage;

        damageRecieved += totalDamage;
        // With TotalHP 3000 the threshold is 900. The counter returns to 0 after each Hurt, so any
        // excess above the threshold is discarded.
        if (damageRecieved >= LimitedPercentOfHP)
        {
            status.Hurt();
            damageRecieved = 0;
        }
	}
}
