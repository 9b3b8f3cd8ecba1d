/*
 * Enemy base that adds a player-sensing circle and off-screen culling. After CharacterBase's Start
 * it takes a child renderer. In each LateUpdate, an enemy not in Strike mode that is invisible and
 * more than 10 units left of Target deactivates itself.
 */
using UnityEngine;
namespace LanlaRia
{
    public abstract class EnemyBase : CharacterBase 
    {
        protected Renderer rend;

        public enum EnemyMode
        {
            Normal,
            Strike
        }
        public EnemyMode Mode;

        public GameObject Target;

        public int SensingRadius = 4;

        public bool IsSensedPlayerPresent
        {
            get
            {
                // True when any collider in the Mask.Player layers lies within SensingRadius.
                return Physics2D.OverlapCircle(transform.position, SensingRadius, Mask.Player);
            }
        }

        public override void Die()
        {
        }  
      
        protected override void Start()
        {
            base.Start();
            rend = GetComponentInChildren<Renderer>();
        }
        
        protected virtual void LateUpdate()
        {
            if (Mode != EnemyMode.Strike  && rend && !rend.isVisible)
            { 
                if (transform.position.x + 10 < Target.transform.position.x)
                {
                    gameObject.SetActive(false);
                    EventManager<GameObject>.Broadcast("EnemyDisabled", gameObject);
                }
            }
        }
    }
}
