/*
 * Base for enemies that react to the player a single time: Update sets IsSensePlayer each frame
 * from a Player-mask overlap within SensingRadius, and a bullet hit sets it directly.
 */
using UnityEngine;

namespace LanlaRia {
	public abstract class BackgroundEnemy : MonoBehaviour {

		public int SensingRadius = 4;
		private bool _sensePlayer;

		public bool IsSensePlayer {
			get { return _sensePlayer; }
			protected set {
				// Only a false-to-true change is stored, so the surprise sound and Action run at
				// most once per instance.
				if(_sensePlayer != value && value){
					_sensePlayer = value; 
					DXSoundManager.instance.PlaySound(surpriseClip, false, DXSoundManager.AudioPriority.InteractiveObject);
					Action();
				}
			}
		}
		
		protected abstract void Action();

		protected virtual void Update(){
			IsSensePlayer = Physics2D.OverlapCircle(transform.position, SensingRadius, Mask.Player);
		}

		public virtual void OnBulletHit(){
			IsSensePlayer = true;
		}

		public AudioClip surpriseClip;
	}
}
