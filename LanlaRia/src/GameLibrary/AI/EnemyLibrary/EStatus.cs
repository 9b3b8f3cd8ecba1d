/*
 * Tracks enemy health and state on top of CharacterStatus, copying the current animator state of
 * layer 0 into states every frame for the behaviour code to read. Starting HP is cached in Start
 * and put back whenever the object is enabled again, so reused enemies come back at full health.
 * Player contacts go to the OnTouchPlayer callback when one is set, and the first contact with
 * layer 20 after each enable broadcasts TouchedBanner with this transform. Dying adds rewardScore
 * to both coin counters and broadcasts EnemyKilled.
 */
using UnityEngine;

namespace GameLibrary.AI.EnemyLibrary
{
    /// <summary>
    /// a simple health status class for enemy (boss and mids)
    /// </summary>
    public abstract class EStatus : CharacterStatus
    {
        public CharacterStates states;
        public Animator animator;
        public Callback<Collider2D> OnTouchPlayer;
        public bool IsDead ;
        public bool canDamagePlayer;
        public bool touchedBanner ;
        public int rewardScore = 100;
        public GameObject fx { get; protected set; }

        private void OnEnable()
        {
            // A _cacheHP of 0 means Start has not stored it yet, as on the first enable, so HP is
            // kept as set.
            HP = _cacheHP != 0 ? _cacheHP : HP;
            IsDead = false;
        }

        private void OnDisable()
        {
            lastCollider = null;
            touchedBanner = false;
        }


        protected override void Die()
        {
            IsDead = true;
            animator.Play("Die");
            DXGameManager.instance.AllCoins += rewardScore ;
            DXGameManager.instance.CollectedCoins += rewardScore;
            EventManager<string>.Broadcast("EnemyKilled", gameObject.name );
        }


		public override void RecieveDamage(IDamager damager)	 
		{
			// A dead enemy ignores further hits, so damage cannot run its handling again.
			if( IsDead )
			{
				return;
			}

			base.RecieveDamage(damager);

			// The Hurt state plays only while HP stays above zero.
			if( HP > 0)
			{
				animator.Play((int)CharacterStates.Hurt);
			}
		}

        void Start()
        {
            _cacheHP = HP;
        }

        protected virtual void OnTriggerEnter2D(Collider2D col)
        {
            if( OnTouchPlayer != null && col && col.gameObject.layer == Layers.Player)
            {
                OnTouchPlayer(col);
            }

            // The flag limits the broadcast to once per enabled life; OnDisable clears it.
            if( !touchedBanner && col && col.gameObject.layer == 20)
            {
                touchedBanner = true ; 
                EventManager<Transform>.Broadcast("TouchedBanner", this.transform);
            }
        }

        void Update()
        {
            states = (CharacterStates)animator.GetCurrentAnimatorStateInfo(0).nameHash;
        }

    }
}
