/*
 * Leaves damage to CharacterStatus and destroys its own GameObject when the base calls OnHPOut.
 */
using UnityEngine;
using LanlaRia;

public class BreakableWire : CharacterStatus {

    public override void RecieveDamage(IDamager damager) {
        base.RecieveDamage(damager);
    }

    protected override void OnHPOut() {
        Destroy(gameObject);
    }
}
