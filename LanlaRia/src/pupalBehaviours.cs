/*
 * A stationary enemy that turns toward its target. While the target is within lineOfSight and the
 * enemy is Idle, it attacks after attackCoolDown seconds, firing one reused ShitBullet from
 * shitCannon. Update handles facing, detection, death and removal once off-screen behind the
 * player. The isPlayerDetected setter schedules each attack.
 */
using UnityEngine;

public class pupalBehaviours : MonoBehaviour {
   public GameObject target;
   private GameObject shit;
   private const string attackMethod = "Attack";
   private const int attackStateHash = (int)CharacterStates.Attack;
   private const float distanceToRemove = 10.0f;
   public SpriteRenderer rend;
   public GameObject shitCannon, shitPrefab;
   public pupalStatus status;
   private Animator animator;
   private bool isDetected;
   public int lineOfSight = 20;
   public int attackCoolDown = 2;
   public GameObject ExplosionFX;
   public bool isPlayerDetected{
      set{
         // Acts only on a change, so each rising edge schedules one Attack. In range and Idle, it
         // attacks 2 s later and leaves Idle while attacking; when it returns to Idle still in
         // range, the next attack is scheduled.
         if(isDetected != value){
            isDetected = value;
            if(isDetected && !status.IsDead){
               CancelInvoke(attackMethod);
               Invoke(attackMethod, attackCoolDown);
            }
         }
      }
   }
   
	void Start () {
      animator = GetComponent<Animator>();
      shit = (GameObject)Instantiate(shitPrefab);
      shit.GetComponent<ShitBullet>().Canon = shitCannon.transform;
      // Squared once here (20 becomes 400) so that Update can compare it with sqrMagnitude.
      lineOfSight *= lineOfSight;
      
      if(!target)
         target = GameObject.FindWithTag("Player");
	}
   void Attack () {
		if(!status.IsDead){
         animator.Play(attackStateHash);
      }
	}
   void OnShoot(){
      // Toggling the bullet off and on reruns its OnEnable, which returns it to the cannon and
      // clears its hit flag.
      shit.SetActive(false);
      Vector3 direction = (target.transform.position - shitCannon.transform.position).normalized;
      shit.SetActive(true);
      shit.transform.right = -direction;
      shit.GetComponent<ShitBullet>().Shoot();
   }
   void negative(ref float r){
      r = r > 0 ? -r : r;
   }
	void RotateChar (float d = 3) {
		Vector3 newScale = transform.localScale;
		// Facing is set by the scale sign: a target more than d units to the right makes x
		// negative, and anything else makes it positive.
		if(target.transform.position.x > transform.position.x + d){
			negative(ref newScale.x);
		}else{
			newScale.x = Mathf.Abs(newScale.x);
		}
		transform.localScale = newScale;
	}
	// Update is called once per frame
	void Update () {
      if(rend && !rend.isVisible){
         if(transform.position.x + distanceToRemove < target.transform.position.x){
            OnDieAnimationEnded();
         }
      }
      if(status.IsDead){
         if(status.states != CharacterStates.Die){
            status.animator.Play("Die");
         }
         isPlayerDetected = false;
         CancelInvoke (attackMethod);
         return;
      }
      RotateChar ();
      float distanceSqr = (transform.position - target.transform.position).sqrMagnitude;
      if(distanceSqr <= lineOfSight && status.states == CharacterStates.Idle){
         isPlayerDetected = true;
         
      }else{
         isPlayerDetected = false;
      }
  	}
   
   void OnExplode(){
      if(ExplosionFX){
         ExplosionFX.transform.position = transform.position;
         ExplosionFX.SetActive(true);
      }
   }
   void OnDieAnimationEnded(){
      isPlayerDetected = false;
      // Turning the status off and on runs its OnDisable and OnEnable before the object is
      // destroyed.
      status.enabled = false;
      status.enabled = true;
      if(status.fx){
         Destroy(status.fx);
      }
      Destroy(gameObject);
   }
}
