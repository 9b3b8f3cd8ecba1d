/*
 * A Bullet variant that restarts its particle effect whenever it is enabled and lets Ground
 * triggers pass without hit handling. On a hit, ShowFX places the effect that DXFXManager returns
 * for bulletName, bound to the target, and plays the smoke's Explode animation at the bullet's
 * position.
 */
using UnityEngine;

public class FireBullet : Bullet {

    public ParticleSystem[] pSys;
    protected override void OnDisable()
    {
        base.OnDisable();
    }

    void OnEnable()
    {
        // Simulating zero seconds with restart on, children included, resets the particles so a
        // reused bullet starts its effect fresh before Play.
        particleSystem.Simulate(0, true, true);
        particleSystem.Play(true);
    }

    protected override void OnTriggerEnter2D(Collider2D col)
    {
        // Ground colliders are ignored here, so the fire bullet passes through them without
        // triggering the base hit handling.
        if (col.gameObject.layer == Layers.Ground)
            return;
        base.OnTriggerEnter2D(col);
    }

    public override void ShowFX(GameObject objTarget)
    {
        var fx = DXFXManager.instance.GetAvailableFX(bulletName);
        if(fx)
        {
            fx.transform.position = transform.position;
            fx.BindObjectPositionWith(objTarget);
            fx.SetActive(true);
        }

        if(smoke)
        {
            smoke.transform.position = transform.position;
            var anim = smoke.GetComponent<Animator>();
            if(anim)
            {
                anim.Play("Explode");
            }
        }
    }
}
