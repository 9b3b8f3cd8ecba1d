/*
 * A background enemy that plays Surprise on Action and moves to the CollideGroundOnly layer. When
 * Surprise ends, Update steps a Run iterator once per frame. The iterator turns the croc around
 * and drives it at 10 units per second until its sprite leaves view, and then the croc is
 * deactivated.
 */
using UnityEngine;
using System.Collections;
using LanlaRia;

public class CrocBehavior : BackgroundEnemy {

   private Animator animator;
   public SpriteRenderer actualSelf;
   private IEnumerator trans;
	// Use this for initialization
	void Start () {
      animator = GetComponent<Animator>();

	}
   IEnumerator Run(){
      transform.rotation = Quaternion.Euler(Vector3.up * 180);
      animator.Play("Run");
      while (gameObject.activeInHierarchy) {
         rigidbody2D.velocity = new Vector2(10.0f, rigidbody2D.velocity.y);
         yield return null;
      }
      yield return 0;
   }

   void OnSurpriseAnimationEnded () {
      trans = Run();
   }

	// Update is called once per frame
   protected override void Update () {
      base.Update ();
      if(trans != null){
         if(actualSelf && !actualSelf.isVisible){
            gameObject.SetActive(false);
         }
         // The first MoveNext runs the turn and the Run animation; each later one sets the
         // velocity again.
         if(!trans.MoveNext()){
            trans = null;
         }
      }
   }
   protected override void Action () {
      animator.Play("Surprise");
      // CollideGroundOnly is also set on pupal death.
      gameObject.layer = Layers.CollideGroundOnly; 
   }
   public override void OnBulletHit () {
      base.OnBulletHit ();
   }
}
