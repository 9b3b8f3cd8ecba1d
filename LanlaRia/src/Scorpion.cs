/*
 * A ground enemy that walks to the player, attacks with a Hand or Tail hitbox and steps back
 * between attacks. Chase ends in OnReachedPlayer, which plays an attack. Animation events enable
 * the hitboxes and then start StepBack. StepBack's OnReachedBase starts CountDown, and its timeout
 * chases again. When the player is unsensed, it returns to originPos.
 */
using UnityEngine;
using System.Collections;

public class Scorpion : LanlaRia.HunterBase {

	public CollisionChecker WeakspotCollisionChecker;
	public LanlaRia.EnemyWeapon Hand, Tail;
	public float stoppingDistance = 4f;
	public float speed = 3f;

	protected IEnumerator chasePlayerTrans, fallbackTrans, countDownTimer;
	protected PlayerStatus pStatus;
	protected Vector2 originPos;
	protected bool handAttack = true, isAttacking;
	protected AnimatorStateInfo info;
	protected ColorBlink cBlink;

	void Update( ){
		// A dead scorpion does nothing here; OnDieAnimationEnded destroys it.
		if(hp <= 0){
			return;
		}

		info = animator.GetCurrentAnimatorStateInfo(0);
		if(transform.position.x + 1.5f < Target.transform.position.x){
			transform.rotation = Quaternion.Euler(0, 180, 0);
		}
		else {
			transform.rotation = Quaternion.Euler(0, 0, 0);
		}

		if(IsSensedPlayerPresent){

			if(!pStatus.isDying){
				if(!isAttacking && chasePlayerTrans == null && countDownTimer == null && fallbackTrans == null){
					chasePlayerTrans = Chase(speed, stoppingDistance);
				}

				if(chasePlayerTrans != null && !chasePlayerTrans.MoveNext()){ chasePlayerTrans = null; }
				else if(countDownTimer != null && !countDownTimer.MoveNext()){ countDownTimer = null; }
				else if(fallbackTrans == null && chasePlayerTrans == null && countDownTimer == null && !isAttacking){
					fallbackTrans = StepBack(false);
				}
			}

		}
		else if(chasePlayerTrans != null || (transform.position.ToVector2( ) - originPos).sqrMagnitude >= 2){
			// It walks home if it was chasing or stands more than about 1.41 units (squared 2)
			// from originPos.
			chasePlayerTrans = null;
			fallbackTrans = StepBack(true);
		}

		// fallbackTrans is stepped every frame, whether or not the player is sensed.
		if(fallbackTrans != null && !fallbackTrans.MoveNext()){ fallbackTrans = null; }


	}

	protected override void Start( ){
		base.Start();
		originPos = transform.position;

		pStatus = Target.GetComponent<PlayerStatus>();

		if (!WeakspotCollisionChecker) {
			WeakspotCollisionChecker = GetComponentInChildren<CollisionChecker>();
		}

		// Without a weakspot, no bullets reach RecieveDamage, so the script disables itself.
		if(!WeakspotCollisionChecker){
			enabled = false;
		}
		else {
			WeakspotCollisionChecker.OnTriggerObject = OnTriggerObject;
		}
		cBlink = GetComponent<ColorBlink>();
	}

	public override void Die() {
		base.Die ();
		Hand.enabled = Tail.enabled = false;
		animator.Play("Die");
		animator.SetBool( "ContinueAttack", false );
		animator.SetBool( "Moving", false );
		chasePlayerTrans = countDownTimer = fallbackTrans = null;
	}

	public override void RecieveDamage(IDamager damager) {
		// HP drops only while above zero, and Hurt only interrupts Idle. Every hit cancels the
		// attack and any hand-to-tail follow-up.
		if(hp > 0) { hp -= damager.GetDamage( ); }
		if(hp > 0 && animator) {
			if(cBlink){
				cBlink.Play( false );
			}
			AnimatorStateInfo i = animator.GetCurrentAnimatorStateInfo( 0 );
			if(i.IsName( "Idle" )) {
				animator.Play( "Hurt" );
			}
		}

		isAttacking = handAttack = false;
		animator.SetBool( "ContinueAttack", false );
	}

	private void OnTriggerObject(Collider2D col){
		if (col && col.gameObject.layer == Layers.Projectile){
			Bullet b = col.GetComponent<Bullet>();
			if(b){
				RecieveDamage(b);
			}
		}
	}
	private void OnReachedPlayer(){
		animator.SetBool( "ContinueAttack", false );
		animator.SetBool( "Moving", false );
		isAttacking = false;
		if(hp <= 0){
			return;
		}
		if (pStatus.isDying){
			fallbackTrans = StepBack(false);
		}
		else {
			isAttacking = true;
			// A grounded player gets the hand attack; an airborne one gets the tail.
			if(pStatus.Grounded){
				handAttack = true;
				animator.Play("Attack1");
			}
			else {
				handAttack = false;
				animator.Play("Attack2");
			}
			fallbackTrans = null;
		}
		chasePlayerTrans = countDownTimer = null;
	}

	private void OnReachedBase(){
		isAttacking = false;
		animator.SetBool( "ContinueAttack", false );
		animator.SetBool( "Moving", false );
		if(hp <= 0){
			return;
		}
		fallbackTrans = countDownTimer = null;
		if(IsSensedPlayerPresent){
			countDownTimer = CountDown();
		}
	}
	
	private void OnCountDownTimedOut(){
		chasePlayerTrans = countDownTimer = null;
		chasePlayerTrans = Chase(speed, stoppingDistance);
	}

	private void OnAttackAnimationTriggered(){
		if(hp <= 0){
			return;
		}
		// After a hand hit, ContinueAttack is true, so the chained trigger enables Tail.
		if(handAttack && !animator.GetBool( "ContinueAttack" )){
			Hand.enabled = true;
		}
		else {
			Tail.enabled = true;
		}
	}
	private void OnAttackAnimationEnded(){
		if(hp <= 0){
			return;
		}
		if(Hand.enabled) {
			Hand.enabled = false;
			// It chains into the tail only if the hand touched the player; a tail attack always
			// ends the chain.
			animator.SetBool( "ContinueAttack", Hand.touched );
		}
		else if(Tail.enabled) {
			Tail.enabled = false;
			animator.SetBool( "ContinueAttack", false );
		}

		if( !animator.GetBool( "ContinueAttack" )){
			isAttacking = false;
			fallbackTrans = null;
			// It steps back beside the player if still sensed, otherwise to originPos.
			fallbackTrans = StepBack( !IsSensedPlayerPresent );
		}

	
	}

	void OnDieAnimationEnded() {
		Destroy(gameObject);
	}

	/// <summary>
	/// Only horizontal distance counts, compared squared, so stoppingDistance 4 stops about 2 units
	/// away. It re-aims each step and pauses while Hurt plays.
	/// </summary>
	private IEnumerator Chase(float speed = 4, float sDistance = 1){
		Vector2 tPos = Target.transform.position;
		Vector2 cPos = transform.position;
		tPos.y = cPos.y;
		float d = (tPos - cPos).sqrMagnitude;
		Vector3 dirX = (cPos.x > tPos.x ? Vector3.left : Vector3.right) * speed;
		while(d >= sDistance){
			animator.SetBool( "Moving", true );
			if(!info.IsName("Hurt")){
				transform.position += dirX * Time.deltaTime;
				tPos = Target.transform.position;
				cPos = transform.position;
				tPos.y = cPos.y;
				d = (tPos - cPos).sqrMagnitude;
				dirX = (cPos.x > tPos.x ? Vector3.left : Vector3.right) * speed;
			}
			yield return null;
		}
		animator.SetBool( "Moving", false );
		OnReachedPlayer();
		yield return 0;
	}
	
	private IEnumerator StepBack(bool toOriginPos = false, float speed = 1, float sDistance = 0.3f){
		// The target is stoppingDistance minus sDistance from the player on the scorpion's side:
		// with 4 and 0.3, that is 3.7 units, reached to within about 0.55 units.
		Vector2 cPos = Target.transform.position;
		Vector2 tPos = !toOriginPos ? cPos - Vector2.right * (stoppingDistance - sDistance) *
			(transform.rotation.eulerAngles.y == 0 ? -1 : 1) : originPos;
		tPos.y = transform.position.y;
		cPos = transform.position;
		float d = (tPos - cPos).sqrMagnitude;
		Vector3 dirX = (transform.position.x > tPos.x ? Vector3.left : Vector3.right) * speed;
		while(d >= sDistance){
			animator.SetBool( "Moving", true );
			transform.position += dirX * Time.deltaTime;
			cPos = transform.position;
			d = (tPos - cPos).sqrMagnitude;
			yield return null;
		}
		animator.SetBool( "Moving", false );
		OnReachedBase();
		yield return 0;
	}
	
	private IEnumerator CountDown() {
		// Waits coolDown seconds before the next chase.
		float t = coolDown;
		while(t > 0){
			t -= Time.deltaTime;
			yield return null;
		}
		OnCountDownTimedOut();
		yield return 0;
	}

}
