/*
 * A Bullet subclass whose late-update, trigger-enter and disable overrides only call the Bullet
 * behaviour.
 */
using UnityEngine;

public class NeedleBullet : Bullet
{
    protected override void LateUpdate()
    {
        base.LateUpdate();
    }

    protected override void OnTriggerEnter2D(Collider2D col)
    {
        base.OnTriggerEnter2D(col);
    }

    protected override void OnDisable()
    {
        base.OnDisable();
    }
}
