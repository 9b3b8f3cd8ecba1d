/*
 * A damageable part of the eighth boss. Each hit is cut by damageReduceRate percent and goes to
 * Boss8AI.HP and to this part's damageRecieved. When the head and body totals together reach a
 * tenth of TotalHP, such as 300 of 3000, Boss8AI.Hurt runs and both counters reset.
 */
using UnityEngine;

public class Boss8WeakSpot : BWeakSpot
{
    protected Boss8AI status;
    private int LimitedPercentOfHP;
    public int damageRecieved { get; set; }

    protected override void LateUpdate()
    {
        // Once the boss is dead, this part stops updating and drops any blink in progress.
        if (status.HP <= 0)
        {
            enabled = false;
            TransitionQue = null;
        }

        base.LateUpdate();
    }

    protected override void Start()
    {
        base.Start();
        status = FindObjectOfType<Boss8AI>();
        LimitedPercentOfHP = status.TotalHP / 10;
    }

    public override void RecieveDamage(IDamager damager)
    {
        if (!IsDamagable) return;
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
