/*
 * Pays out on player contact. A once-a-second coroutine deactivates the coin after the player has
 * passed it. The player is looked up by tag only once, at start.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Gives returnGold (5) to both coin totals when the player touches it, then pops and is destroyed.
/// </summary>
public class Coin : MonoBehaviour {
   private GameObject player;
   private Animator animator;
   private const int returnGold = 5;
   private const float distanceToRemove = 20.0f;
   public AudioClip pickedCointClip;
   // Use this for initialization
   void Start () {
      animator = GetComponent<Animator>();
      player = GameObject.FindWithTag("Player");
      StartCoroutine(CullingCheck());
   }
   void OnTriggerEnter2D(Collider2D col){
      if(col.gameObject.layer == Layers.Player){
         DXGameManager.instance.AllCoins += returnGold;
         DXGameManager.instance.CollectedCoins += returnGold;
         animator.Play("Pop");
         // Disabling the collider at once keeps a second trigger during the 0.5 s pop from paying
         // again.
         collider2D.enabled = false;
         if(pickedCointClip){
            DXSoundManager.instance.PlaySound(pickedCointClip, false, DXSoundManager.AudioPriority.InteractiveObject);
         }
         Destroy(gameObject, 0.5f);
      }
   }
   IEnumerator CullingCheck(){
      while (gameObject.activeInHierarchy) {
         yield return new WaitForSeconds(1.0f);
         if(player){
            // The coin is deactivated once the player is more than 20 units to its right, e.g.
            // coin at x 5 and player at x 25.1.
            if(player.transform.position.x > transform.position.x + distanceToRemove){
               gameObject.SetActive(false);
            }
         }
      }
   }
   void OnDisable(){
   }
}
