/*
 * Weak spot that sends its damage to Boss7AI. Once combined weak-spot damage reaches a tenth of
 * total HP, the boss flinches and every spot's counter resets.
 */
using UnityEngine;

public class Boss7WeakSpot : BWeakSpot {

    protected Boss7AI status;
    public int damageRecieved { get; set; }
    private int LimitedPercentOfHP;

    protected override void LateUpdate()
    {
        if (status.HP <= 0)
        {
            enabled = false;
            TransitionQue = null;
        }
        base.LateUpdate();
    }

    protected override void Start ()
    {
        base.Start();
        status = FindObjectOfType<Boss7AI>();
        // Integer tenth, for example 3000 gives 300.
        LimitedPercentOfHP = status.TotalHP / 10;
    }

    public override void RecieveDamage(IDamager damager)
    {
        if (!IsDamagable) return;
        // Reduction is an integer percent: 20 damage at 25 percent gives 20 - 500/100 = 15.
        int dmg = damager.GetDamage() - damager.GetDamage() * this.damageReduceRate / 100;
        if (TransitionQue == null)
        {
            TransitionQue = BlinkTrans(2);
        }
        status.HP -= dmg;
        damageRecieved += dmg;
        // Compares the sum over all spots, so hits split across spots still add up toward one
        // flinch.
        if (status.GetTotalDamageRecieved() >= LimitedPercentOfHP)
        {
            status.Hurt();
            status.ResetDamageRecieved();
        }
    }
}
