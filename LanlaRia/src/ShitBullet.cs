/*
 * A blockable projectile that, after Shoot, moves along its local left at speed units per second
 * until it hits the player or the ground. On the first such hit it damages only the player,
 * explodes, plays its sound and deactivates 0.3 s later. OnEnable returns it to Canon and clears
 * the hit flag for reuse.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(Rigidbody2D),typeof(BoxCollider2D), typeof(AudioSource))]
public class ShitBullet : MonoBehaviour, IDamager {
   public int Damage = 10;
   public float speed = 20;
   public Transform Canon;
   private bool hitted;
   private IEnumerator FlyTrans;
   public int GetDamage (){
      return Damage;
   }
   public bool IsBlockable{
      get{
         return true;
      }   
   }
   void OnEnable () {
      // OnEnable reads Canon, so Canon must be set whenever the bullet is activated.
      transform.position = Canon.position;
      hitted = false;
	}
   void OnTriggerEnter2D(Collider2D col){
      if(col){
         if(!hitted){
           if(col.gameObject.layer == Layers.Player || col.gameObject.layer == Layers.Ground){
               // Only the player takes damage; Ground just stops the shot.
               if(col.gameObject.layer == Layers.Player)
               col.GetComponent<PlayerStatus>().RecieveDamage(this);
               GetComponent<Animator>().Play("Explode");
               if(audio){
                  audio.volume = PlayerPrefs.GetFloat("SFX", 0.5f);
                  audio.Play();
               }
               // Ends the Fly loop and makes later triggers ignored.
               hitted = true;
               Invoke("DisableObject", 0.3f);
            }
         }
      }
   }
   IEnumerator Fly () {
		while(!hitted && gameObject.activeInHierarchy){
         // The shooter sets transform.right to the reverse of its aim, so this negative-right step
         // heads toward the target.
         transform.Translate(-Vector3.right * speed * Time.deltaTime);
         yield return null;
      }
	}
   public void Shoot () {
      FlyTrans = null;
      FlyTrans = Fly();
	}
   void Update(){
      if(FlyTrans != null){
         if(!FlyTrans.MoveNext()){
            FlyTrans = null;
         }
      }
   }
   void DisableObject(){
      gameObject.SetActive(false);
   }
}
