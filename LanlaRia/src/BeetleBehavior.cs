/*
 * Starts a beetle's Attack animation the first time it is seen. In OnLegCollidePoop it pushes a
 * dung ball along the beetle's facing and turns the ball's gravity on. The Dung component then
 * hits the player once for unblockable damage, stops and explodes.
 */
using UnityEngine;

public class BeetleBehavior : MonoBehaviour {
   public GameObject Poop;
   public bool flagged;
   private Animator animator;
   private Renderer rend;
   /// <summary>
   /// The enum value is passed to Animator.Play as a state hash, so it must match the Attack
   /// state's hash.
   /// </summary>
   private const int attackStateHash = (int)CharacterStates.Attack;
   
   // Use this for initialization
   void Start () {
      rend = GetComponentInChildren<Renderer>();
      if(!Poop){
         Poop = GameObject.Find("Dung");
      }
      animator = GetComponent<Animator>();
	}
   void Update(){
      if(!flagged){
         if(rend.isVisible){
            // Latched, so Attack plays only once even if the beetle leaves view and comes back.
            flagged = true;
            animator.Play(attackStateHash);
         }
      }
   }
   void OnLegCollidePoop(){
      Vector2 directionV = transform.TransformDirection(Vector3.right);
      Poop.rigidbody2D.velocity += directionV * 2;
      Poop.rigidbody2D.gravityScale = 1;
   }
   
}public class Dung : MonoBehaviour, IDamager{
   private Animator animator;
   public int Damage = 70;
   public int GetDamage ()
   {
      return Damage;
   }
   
   public bool IsBlockable {
      get {
         return false;
      }   
   }
   void Start () {
      animator = GetComponent<Animator> ();
   }
   void OnCollisionEnter2D (Collision2D coli) {
      if (coli.gameObject.layer == Layers.Player) {
         coli.gameObject.GetComponent<CharacterStatus> ().RecieveDamage (this);
         collider2D.enabled = false;
         rigidbody2D.velocity = Vector2.zero;
         animator.Play ("Explode");
      }
   }
}
