/*
 * A damageable part of the sixth boss that sends its hits to the shared Boss6AI health. Each hit
 * is cut by damageReduceRate percent, taken off the boss HP and added to this part's
 * damageRecieved. When the boss's total from all parts reaches a tenth of TotalHP, the boss is
 * hurt and the counters reset.
 */
using UnityEngine;

public class Boss6WeakSpot : BWeakSpot
{
    protected Boss6AI status;
    private int LimitedPercentOfHP;
    public int damageRecieved { get; set; }
    /// <summary>
    /// Holds the inspector reduction rate so it can be restored after confusion ends.
    /// </summary>
    private int _cachDMGRRate;

    protected override void LateUpdate()
    {
        if (status.HP <= 0)
        {
            enabled = false;
            TransitionQue = null;
        }

        if (status.isConfusing)
        {
            // A confused boss takes full damage from every hit.
            damageReduceRate = 0;
        }
        else
        {
            damageReduceRate = _cachDMGRRate;
        }

        base.LateUpdate();
    }

    protected override void Start()
    {
        base.Start();
        status = FindObjectOfType<Boss6AI>();
        LimitedPercentOfHP = status.TotalHP / 10;
        _cachDMGRRate = damageReduceRate;
    }

    public override void RecieveDamage(IDamager damager)
    {
        if (!IsDamagable) return;
        // Integer math: 20 damage at a 25 % rate gives 20 - 500/100 = 15.
        int dmg = damager.GetDamage() - damager.GetDamage() * damageReduceRate / 100;
        if (TransitionQue == null) TransitionQue = BlinkTrans();

        status.HP -= dmg;
        damageRecieved += dmg;

        if (status.GetTotalDamageRecieved() >= LimitedPercentOfHP)
        {
            status.Hurt();
            status.ResetDamageRecieved();
        }
    }
}
