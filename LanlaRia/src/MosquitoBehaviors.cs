/*
 * A mosquito enemy that bobs in place and dashes at the target once its damage animation triggers.
 * On death it sinks until it is off-screen, and then it is destroyed.
 */
using UnityEngine;
using System.Collections;
using GameLibrary.AI.EnemyLibrary;

public class MosquitoBehaviors : EBehaviors {
   private IEnumerator PowerAttack;
   float y, step = 0.09f, height = 0.02f;
   protected override void OnDamageAnimationTriggered () {
      base.OnDamageAnimationTriggered ();
      PowerAttack = Move(Target.transform.position, 0, 10, 1, false);
   }
   // Update is called once per frame
   protected override void Update () {
      base.Update ();
      // The dash pauses while a retreat or chase transition runs.
      if (PowerAttack != null && RetreatTransition == null && ChaseTransition == null) {
         if (!PowerAttack.MoveNext ()) {
            PowerAttack = null;
         }
      }else if(PowerAttack == null){
         // Counted per frame, not per second: y grows by 0.09, so the summed cosine steps swing
         // about 0.02/0.09 ≈ 0.22 units either side over roughly 70 frames.
         y += step;
         transform.position += Vector3.up * Mathf.Cos(y) * height;  
      }
      
   }
   protected override void DisableObject(){
      if(status.fx)
         Destroy(status.fx);
      Destroy(status.gameObject);
   }
   protected override void OnBeforeTransitions () {
      if(status.IsDead){
         PowerAttack = null;
         RetreatTransition = ChaseTransition = null;
         if(!actualSelf.isVisible){
            DisableObject();
            return;
         }else{
            transform.position -= Vector3.up * 8 * Time.deltaTime;
         }
         return;
      }
      RotateCharacter(1.5f);
   }
}
