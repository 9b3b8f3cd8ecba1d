/*
 * A Vehicle that sets the Moving flag on every listed animator when it starts moving and clears it
 * when its transition ends. At start it registers its water-splash prefab with DXFXManager.
 */
using UnityEngine;

public class Boat : LanlaRia.Vehicle {
   public Animator [] animators;
   public GameObject waterSplashPrefab;
   public int splashAmount = 15;
   public override void Move (bool goRight = true) {
      base.Move (goRight);
      if(animators != null && animators.Length > 0){
         for(int i=0;i<animators.Length;i++){
            animators[i].SetBool("Moving", true);
         }
      }
   }
   protected override void OnTransitionEnded () {
      if(animators != null && animators.Length > 0){
         for(int i=0;i<animators.Length;i++){
            animators[i].SetBool("Moving", false);
         }
      }
   }
   // Use this for initialization
   protected override void Start () {
      base.Start ();
      // Runs after base.Start and passes splashAmount (15 by default) as the count for the
      // WaterSplash key.
      DXFXManager.instance.Load("WaterSplash", waterSplashPrefab, splashAmount);
   }
}
