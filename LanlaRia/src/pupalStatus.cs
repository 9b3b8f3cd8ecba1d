/*
 * Damage handling for the pupal enemy. Hits after death are ignored, and HP is cut and clamped at
 * zero. Zero HP calls OnHPOut, and a surviving hit plays Hurt unless it is attacking.
 */
using UnityEngine;
using GameLibrary.AI.EnemyLibrary;

public class pupalStatus : EStatus {
   public AudioClip dieClip;
   private const int damageStateHash = (int)CharacterStates.Hurt;
   public override void RecieveDamage (IDamager damager)
   {
      if(IsDead){
         //just to avoid animation being overlapping
         return;
      }
      HP -= damager.GetDamage ();
      // E.g. HP 5 hit for 10 becomes 0, so OnHPOut runs and no Hurt plays.
      HP = Mathf.Max (HP, 0);
      if (HP == 0) {
         OnHPOut ();
      }
      if (HP > 0) {
         if(states != CharacterStates.Attack)
            animator.Play (damageStateHash);
      }
   }
   protected override void Die () {
      base.Die ();
      gameObject.layer = Layers.CollideGroundOnly;
      DXSoundManager.instance.PlaySound(dieClip, false, DXSoundManager.AudioPriority.Enemies);
   }
}
