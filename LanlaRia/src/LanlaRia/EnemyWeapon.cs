/*
 * A weapon hitbox that hurts the player once per activation: enabling the component turns its
 * collider on and clears touched, and the first Player-layer contact passes this weapon to that
 * object's CharacterStatus.RecieveDamage.
 */
using UnityEngine;

namespace LanlaRia {
	public abstract class EnemyWeapon : MonoBehaviour, IDamager {

		public bool	touched;
		public int Damage = 30;
		public bool	isBlockable = true;

		public int GetDamage(){
			return Damage;
		}

		public bool IsBlockable { get { return isBlockable; } }


		void OnEnable(){
			touched = false;
			collider2D.enabled = true;
		}

		void OnDisable(){
			collider2D.enabled = false;
		}
	
		protected virtual void OnTriggerEnter2D(Collider2D col) {
			if (col && col.gameObject.layer == Layers.Player && !touched) {
				touched = true;
				col.GetComponent<CharacterStatus>().RecieveDamage(this);
			}
		}

	}
}
