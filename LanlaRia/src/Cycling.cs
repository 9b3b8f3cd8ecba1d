/*
 * A captive that is freed once every enemy in SurroundingEnemies is gone. It then thanks the
 * player, runs off and pays rewardScore to both coin totals. Each frame, Update checks the enemies
 * and feeds the Saved flag to the animator. It steps the Escape iterator once the animator reaches
 * Run, and deactivates the captive when its sprite leaves view.
 */
using UnityEngine;
using System.Collections;

public class Cycling : MonoBehaviour {
   public SpriteRenderer rend;
   private Animator animator;
   public Collider2D[] SurroundingEnemies;
   public AudioClip thankClip;
   
   private bool isSaved;
   private IEnumerator RunTransition;
   public float speed = 10.0f;
   public int rewardScore = 300;
   private const int radiusToMsg = 8;
   private const int runStateHash = (int)CharacterStates.Run;
   // Use this for initialization
   void Start () {
      animator = GetComponent<Animator>();
      if(SurroundingEnemies == null || SurroundingEnemies.Length == 0){
         // Used only when nothing was assigned: it takes every Enemy-mask collider within 8 units
         // at start.
         SurroundingEnemies = Physics2D.OverlapCircleAll(transform.position, radiusToMsg, (int)Mask.Enemy);
      }
   }
   
   // Update is called once per frame
   void Update () {
      //re-evaluate the condition
      if(!isSaved){
         for(int i=0;i<SurroundingEnemies.Length;i++){
            // A destroyed enemy's collider compares equal to null, so only destroyed enemies count
            // as gone; a deactivated one still holds the captive.
            if(SurroundingEnemies[i] != null){
               isSaved = false;
               return;
            }
         }
         isSaved = true;
         if(thankClip){
            DXSoundManager.instance.PlaySound(thankClip, false, DXSoundManager.AudioPriority.Effect);
         }
        
      }
      animator.SetBool("Saved", isSaved);
      //Detect transition
      if(isSaved){
         // If the sprite is already off-screen when the last enemy goes, the captive is
         // deactivated before Escape runs and pays nothing.
         if(!rend.isVisible){
            RunTransition = null;
            isSaved = false;
            animator.SetBool("Saved", false);
            gameObject.SetActive(false);
            return;
         }
         AnimatorStateInfo sinfo = animator.GetCurrentAnimatorStateInfo(0);
         // Escape starts only in the Run state; once started it runs on in any state,
         // so the reward is paid once.
         if(sinfo.nameHash == runStateHash || RunTransition != null){
            RunTransition = (RunTransition == null)? Escape() : RunTransition;
            if(!RunTransition.MoveNext()){
               RunTransition = null;
            }
         }
      }
   }
   IEnumerator Escape(){
      DXGameManager.instance.AllCoins += rewardScore;
      DXGameManager.instance.CollectedCoins += rewardScore;
      while (gameObject.activeInHierarchy) {
         rigidbody2D.velocity = new Vector2(speed, rigidbody2D.velocity.y);
         yield return null;
      }
      yield return 0;
   }
}
