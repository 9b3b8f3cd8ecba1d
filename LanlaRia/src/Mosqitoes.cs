/*
 * A flying enemy that chases, stings and retreats. Update advances at most one of three
 * enumerators built by MoveToPosition. The chase flies to where the player was when it started,
 * and its end starts the Attack animation, whose events enable Sting and begin a dive. A hit or
 * the end of an attack starts a fallback to the spawn point. When dead, the mosquito sinks until
 * no camera sees it and is then destroyed.
 */
using UnityEngine;
using System.Collections;

public class Mosqitoes : LanlaRia.HunterBase {

	public LanlaRia.EnemyWeapon Sting;

	public float Speed = 4;
	public float StoppingDistance = 3;
	public float delayFallback = 1;

	private IEnumerator MoveToPlayerTrans, FallbackTrans, AttackTrans;
	
	private Vector2 originPos;
	private bool IsAtOriginPos;
	private float attackCooldown;

	private PlayerStatus pStatus;

	public override void Die() {
		base.Die ();
		MoveToPlayerTrans = FallbackTrans = AttackTrans = null;
		animator.Play("Die");
	}
	
	public override void RecieveDamage(IDamager damager) {
		base.RecieveDamage(damager);
		MoveToPlayerTrans = FallbackTrans = AttackTrans = null;
		Fallback();
		// While the player is unsensed, each hit widens SensingRadius by 2.
		if(!IsSensedPlayerPresent) {
			SensingRadius += 2;
		}
	}

	protected override void Start () {
		base.Start ();
		originPos = transform.position;

		if(animator == null) {
			animator = GetComponent<Animator>();
		}

		if(Sting == null){
			Sting = GetComponentInChildren<LanlaRia.EnemyWeapon>();
		}

		if(!rend){
			rend = GetComponentInChildren<Renderer>();
		}

		pStatus = FindObjectOfType<PlayerStatus>();
	}

	void Update() {
		if(hp <= 0) {
			transform.position -= Vector3.up * Speed * Time.deltaTime;
			if(!rend.isVisible){
				Destroy(gameObject);
			}
			return;
		}

		// Facing changes only while Sting is off, so a dive keeps its heading; it turns to Y 180
		// when the player is more than 1.5 units to the right.
		if (!Sting.enabled) {
			if(transform.position.x + 1.5f < Target.transform.position.x){
				transform.rotation = Quaternion.Euler(0, 180, 0);
			}
			else {
				transform.rotation = Quaternion.Euler(0, 0, 0);
			}
		}

		if(IsSensedPlayerPresent && !pStatus.isDying) {
			if(MoveToPlayerTrans == null && FallbackTrans == null && AttackTrans == null) {
				ChasePlayer();
			}
		}
		else if(!IsAtOriginPos && FallbackTrans == null && AttackTrans == null){
			MoveToPlayerTrans = null;
			Fallback();
		}

		if(MoveToPlayerTrans != null && !MoveToPlayerTrans.MoveNext()){ MoveToPlayerTrans = null; }
		else if(FallbackTrans != null && !FallbackTrans.MoveNext()){ FallbackTrans = null; }
		else if(AttackTrans != null && !AttackTrans.MoveNext()){ AttackTrans = null; }
	}

	void OnMoveToPlayerTransitionEnded(){
		// This cooldown is the start delay of the next chase, so the first chase begins at once
		// (attackCooldown starts at 0) and later ones wait coolDown seconds.
		attackCooldown = coolDown;
		if(IsSensedPlayerPresent) {
			AttackPlayer();
		}
		else {
			Fallback();
		}
	}

	void OnAttackPlayerTransitionEnded(){

	}



	void OnReachedOriginPosition(){
		Sting.enabled = false;
		IsAtOriginPos = true;
	}

	void Fallback() {
		Sting.enabled = false;
		FallbackTrans = MoveToPosition(originPos, Speed * (2f/3f), Random.Range(1f, 4f), delayFallback, OnReachedOriginPosition);
	}

	void ChasePlayer() {
		Sting.enabled = false;
		MoveToPlayerTrans = MoveToPosition(Target.transform.position.ToVector2(), Speed, StoppingDistance, attackCooldown, OnMoveToPlayerTransitionEnded);
	}

	void AttackPlayer() {
		animator.Play("Attack");
	}

	void OnAttackAnimationTriggered() {
		Sting.enabled = true;
		AttackTrans = MoveToPosition(Target.transform.position, Speed * (4f/3f), 0.2f, 0, OnAttackPlayerTransitionEnded);
		attackClipID = DXSoundManager.instance.PlaySound(AttackClip, false, DXSoundManager.AudioPriority.Enemies);
	}

	void OnAttackAnimationEnded() {
		Sting.enabled = false;
		AttackTrans = MoveToPlayerTrans = null;
		Fallback();
	}

	/// <summary>
	/// After the delay, it flies straight along a direction fixed at the start until the squared
	/// distance is at most stoppingDis; StoppingDistance 3 ends about 1.73 units away.
	/// </summary>
	IEnumerator MoveToPosition(Vector2 pos, float speed = 3, float stoppingDis = 1, float delay = 0, Callback callback = null){
		float t = delay;
		while(t > 0){
			t -= Time.deltaTime;
			yield return null;
		}
		float d = (transform.position.ToVector2( ) - pos).sqrMagnitude;
		Vector3 dir = (pos - transform.position.ToVector2( )).normalized * speed;
		while(d > stoppingDis){
			transform.position += dir * Time.deltaTime;
			d = (transform.position.ToVector2( ) - pos).sqrMagnitude;
			yield return null;
		}

		if(callback != null) {
			callback();
		}
		yield return 0;
	}
}
