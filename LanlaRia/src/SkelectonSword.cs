/*
 * Boss sword that is also a target. Bullets wear down durability, and at zero the sword hides,
 * loses its collider, and broadcasts the event Boss7AI handles. Durability refills at once so the
 * regrown sword, re-enabled by GenerateSwordBack, takes the full amount again.
 */
using UnityEngine;

public class SkelectonSword : Boss7Damager
{
    private int _durable;
    public int SwordDurable;
    public GameObject BreakFX;

    void Start()
    {
        _durable = SwordDurable;
    }

    public void RecieveDamage(IDamager damager)
    {
        // Raw bullet damage is used with no reduction.
        _durable -= damager.GetDamage();
        if (_durable <= 0)
        {
            renderer.enabled = false;
            collider2D.enabled = false;
            _durable = SwordDurable;
            EventManager.Broadcast("SkelectonSwordBroke");
            if (BreakFX)
            {
                BreakFX.SetActive (true);
            }
        }
    }

    protected override void OnTriggerEnter2D(Collider2D col)
    {
        // The base class handles the player hit first.
        base.OnTriggerEnter2D(col);

        // A hidden, broken sword takes no bullet damage.
        if (col && col.gameObject.layer == Layers.Projectile && renderer.enabled)
        {
            Bullet bullet = col.gameObject.GetComponent<Bullet>();
            if (bullet)
            {
                RecieveDamage(bullet);
            }
        }
    }
}
