/*
 * Flies a dragonfly straight left, or right when isFlip is set, at flySpeed units per second. Die
 * pays returnScore to both coin totals and plays Die. When the animation ends, the dragonfly is
 * destroyed or, with disableOnly, deactivated for reuse. While off-screen, it is also removed once
 * it is far enough to the right of the player.
 */
using UnityEngine;

public class DragonFly : MonoBehaviour {
   private Animator animator;
   public ConsumableItems carryingItem;
   public float flySpeed = 10;
   public Renderer rend;
   public int returnScore = 40;
   public bool disableOnly, isFlip, isAboutToDestruct;
   private Transform player;
   private const float distanceToReposition = 10.0f;
   
   public void Die(){
      DXGameManager.instance.AllCoins += returnScore;
      DXGameManager.instance.CollectedCoins += returnScore;
      animator.Play("Die");
   }
   void OnDieAnimationEnded(){
      if(!disableOnly){
         Destroy(gameObject, 0.1f);
      }else{
         gameObject.SetActive(false);
      }
	}
   void Start(){
      animator = GetComponent<Animator>();
      if(isFlip)transform.ScaleFlipX();
      player = GameObject.FindWithTag("Player").transform;
   }
	void Update () {
      Vector3 direction = isFlip? Vector3.right : Vector3.left;
      transform.Translate(direction * flySpeed * Time.deltaTime);
      if(!rend.isVisible && !isAboutToDestruct){
         // It is removed once more than 10 units right of the player; e.g. player at x 0 and
         // dragonfly at x 12 gives 2 > 0.
         if(transform.position.x - distanceToReposition > player.position.x){
            // Set so the removal runs only once during the 1 s delay before Destroy; a pooled one
            // leaves it clear, so it is removed again after reuse.
            isAboutToDestruct = !disableOnly;
            if(!disableOnly){
               Destroy(gameObject, 1);
            }else{
               gameObject.SetActive(false);
            }
         }
      }
	}
}
