/*
 * Moves a vehicle along X between its start position and endPoint. Move creates a MoveEnum
 * enumerator, which this class steps by hand from whichever of Update, LateUpdate or FixedUpdate
 * updateMode names. With useRigidBody it sets a Rigidbody2D velocity instead of moving the
 * transform. In RequiredToRide mode the vehicle listens for "BeforeRespawn" while enabled and
 * heads back to its start when that event fires.
 */
using UnityEngine;
using System.Collections;

namespace LanlaRia {
	public abstract class Vehicle : MonoBehaviour {

		public enum VehicleMode { NotImportant, RequiredToRide }
		public VehicleMode mode;
		public UpdateType updateMode;
		public float speed = 4f, stoppingDistance = 1f;
		public Vector3 endPoint;
		public bool useRigidBody;
		
		protected IEnumerator moveTransition;
		protected Vector3 basePos;
		protected bool started;
		
		protected virtual void Start() {
			if(useRigidBody){
				gameObject.AddComponent<Rigidbody2D>();
				rigidbody2D.fixedAngle = true;
			}
			// basePos is the destination of a leftward move.
			basePos = transform.position;
			if(mode == VehicleMode.RequiredToRide){
				EventManager<Transform>.AddListener("BeforeRespawn", OnBeforeRespawn);
			}
			started = true;
		}

		/// <summary>
		/// Start listens first; a vehicle switched off and on again (as culling does) listens again.
		/// </summary>
		protected virtual void OnEnable() {
			// The first OnEnable runs before Start, so the started check keeps that call from
			// adding the listener a second time.
			if(started && mode == VehicleMode.RequiredToRide){
				EventManager<Transform>.AddListener("BeforeRespawn", OnBeforeRespawn);
			}
		}

		protected virtual void OnDisable() {
			if(mode == VehicleMode.RequiredToRide){
				EventManager<Transform>.RemoveListener("BeforeRespawn", OnBeforeRespawn);
			}
		}

		protected virtual void Update() {
			if(updateMode != UpdateType.Update)
				return;

			// Only one of the three callbacks steps the transition each frame; in FixedUpdate mode
			// Time.deltaTime returns the fixed step.
			if (moveTransition != null && !moveTransition.MoveNext()){ moveTransition = null; }
		}

		void LateUpdate() {
			if(updateMode != UpdateType.LateUpdate)
				return;
			
			if (moveTransition != null && !moveTransition.MoveNext()){ moveTransition = null; }
		}

		void FixedUpdate() {
			if(updateMode != UpdateType.FixedUpdate)
				return;
			
			if (moveTransition != null && !moveTransition.MoveNext()){ moveTransition = null; }
		}

		/// <summary>
		/// Replaces any running transition, so a call mid-move turns the vehicle around at once.
		/// </summary>
		public virtual void Move(bool goRight = true){
			moveTransition = MoveEnum(goRight);
		}

		protected virtual IEnumerator MoveEnum(bool goRight = true){
			float dirX = goRight ? 1 : -1;
			Vector3 destination = goRight ? endPoint: basePos;
			// Squared distance, so stoppingDistance is compared as a squared value: 1 means within
			// 1 unit, 4 means within 2 units. Only X is moved, so only X is measured.
			float dis = (destination.x - transform.position.x) * (destination.x - transform.position.x);

			while (dis > stoppingDistance) {
				if(useRigidBody){
					rigidbody2D.velocity = Vector2.right * dirX * speed;
				}
				else {					
					transform.position += dirX * Vector3.right * speed * Time.deltaTime;
				}
				dis = (destination.x - transform.position.x) * (destination.x - transform.position.x);
				yield return null;
			}
			if(useRigidBody){
				rigidbody2D.velocity = Vector2.zero;
			}
			
			// The final yield makes MoveNext return true once more, so an OnTransitionEnded
			// override that calls Move keeps its new transition instead of having it cleared in
			// the same step.
			OnTransitionEnded();
			yield return 0;
		}

		protected virtual void OnTransitionEnded(){

		}

		protected virtual void OnBeforeRespawn(Transform sender){
			moveTransition = null;
			Move(false);
		}

		public virtual Vector2 GetRelativeVelocityX(){
			return new Vector2(rigidbody2D.velocity.x, 0);
		}
	}
}
