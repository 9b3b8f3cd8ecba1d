using UnityEngine;

namespace GameLibrary.AI.EnemyLibrary
{
    /// <summary>
    /// damage interface of a general enemy (also can implements the IDamager) for creating new enemy
    /// </summary>
    public abstract class EDamager : MonoBehaviour , IDamager
    {
        public EStatus status;
        protected bool isBlockable = true;
        public int Damage = 10;

        public int GetDamage()
        {
            return Damage;
        }

        public bool IsBlockable
        {
            get { return isBlockable; }
        }


        GameObject lastPrey;

        /// <summary>
        /// lastPrey stops one attack from hitting the same player more than once.
        /// </summary>
        protected virtual void OnTriggerEnter2D(Collider2D col)
        {
            if ( status.canDamagePlayer && col && 
                 lastPrey != col.gameObject && col.gameObject.layer == Layers.Player)
            {
                lastPrey = col.gameObject;
                OnTouchedPlayer( col.GetComponent<CharacterStatus>());
            }
        }

        protected virtual void OnTouchedPlayer(CharacterStatus pStatus)
        {
            if (pStatus)
            {
                pStatus.RecieveDamage(this);
            }
        }

        void Start()
        {
            // Lets the status collider forward player contacts here, so hits register from either
            // collider.
            status.OnTouchPlayer = OnTriggerEnter2D;
        }

        void Update()
        {
            // Once the damage window closes, the same player can be hit again on the next attack.
            if (!status.canDamagePlayer)
            {
                lastPrey = null;
            }
        }

     
    }
}
