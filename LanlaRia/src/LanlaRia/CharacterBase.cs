/*
 * Base for characters with hit points. Start fills hp from TotalHP, and the hp setter clamps the
 * value to zero and calls Die whenever a new value lands at zero or below.
 */
using UnityEngine;
namespace LanlaRia
{
    public abstract class CharacterBase : MonoBehaviour
    {
        protected bool IsDead = false;

        protected int hp
        {
            get { return _hp; }
            set
            {
                // Writing the current value is ignored, so setting 0 on a character already at 0
                // does not call Die again.
                if (_hp != value)
                {
                    _hp = value;
                    if (_hp <= 0)
                    {
                        IsDead = true;
                        _hp = 0;
                        Die();
                    }
                }
            }
        }
        private int _hp;
        public int TotalHP;

        protected virtual void Start()
        {
            hp = TotalHP;
        }
        /// <summary>
        /// Apply damage to this character
        /// </summary>
        public virtual void RecieveDamage(IDamager damager)
        {
            // Damage is ignored once hp is at zero.
            if (hp > 0)
            {
                hp -= damager.GetDamage();
            }
        }

        public int GetHP()
        {
            return _hp;
        }

        public abstract void Die();
    }


}
