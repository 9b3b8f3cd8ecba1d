using UnityEngine;

/// <summary>
/// Damage counter is public and read through Boss3AI from the body, so every Boss3Weakspot adds to
/// its own counter but the flinch test uses the body's.
/// </summary>
public class Boss3Weakspot : BWeakSpot
{
    // Status ctrl
    protected Boss3AI status;
    public int damageRecieved { get; set; } // Sometimes it called by some other class
    int LimitedPercentOfHP = 0;

    // Use this for initialization
    protected override void Start()
    {
        base.Start();

        status = GameObject.FindObjectOfType<Boss3AI>();
        // Flinch every 10% of HP: 3000 gives 300.
        LimitedPercentOfHP = (status.TotalHP) / 10;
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

        // Truncating integer reduction, e.g. 20 at 50% gives 10.
        int totalDamage = damager.GetDamage() - (damager.GetDamage() * damageReduceRate / 100);

        if (TransitionQue == null)
        TransitionQue = BlinkTrans(2);

		status.HP -= totalDamage;

        status.body.damageRecieved += totalDamage;
        // Every part adds to the body's counter, so all parts share one flinch threshold.
        if (status.GetTotalDamageRecieved() >= LimitedPercentOfHP)
        {
            status.Hurt();
            status.ResetDamageRecieved();
        }
	}
}
