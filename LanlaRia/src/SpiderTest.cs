/*
 * A spider enemy whose behaviour runs as three IEnumerators that Update advances by hand with
 * MoveNext. Chase moves toward the player along x, and OnReachedPlayer then starts a single leg
 * attack. After the attack ends, StepBack retreats, and reaching that point starts CountDown,
 * whose timeout starts the next chase. Damage comes from an overlap-circle check when the attack
 * animation event fires. The spider backs off when the player is dying, returns to its spawn point
 * when the player is out of range, and dies when tipped to 90–270 degrees.
 */
using System.Collections;
using LanlaRia;
using UnityEngine;


    /// <summary>
    /// Chase and StepBack set x velocity on the Rigidbody2D, so Unity adds one if it is missing.
    /// </summary>
    [RequireComponent(typeof(Rigidbody2D))]
    public class SpiderTest : HunterBase
    {
        public EnemyWeapon Leg;

        /// <summary>
        /// Radius in world units of the circle around the spider's position that is tested for the
        /// player when the attack event fires.
        /// </summary>
        public float damageRadius = 1;
        public float stoppingDistance = 4;
        public float speed = 3;

        protected IEnumerator chasePlayerTrans;
        protected IEnumerator fallbackTrans;
        protected IEnumerator countDownTimer;

        protected PlayerStatus pStatus;

        protected Vector2 originPos;

        /// <summary>
        /// True from the start of an attack until the attack ends or damage is taken; while true,
        /// Update starts no new chase.
        /// </summary>
        private bool isAttacking = false;

        protected AnimatorStateInfo info;

        protected ColorBlink cBlink;

        void Update()
        {
            // Uses hp as the death test. Die sets hp to 0, so after any death Update does nothing.
            if (hp <= 0) return;

            var z = transform.rotation.eulerAngles.z;
            // A z angle from 90 to 270 inclusive counts as tipped over. For example, 180 kills the
            // spider, while 89 and 271 do not.
            if (z >= 90 && z <= 270)
            {
                Die();
                return;
            }


            info = animator.GetCurrentAnimatorStateInfo(0);
            // Scale x is negative when the player is more than 1.5 units to the right and positive
            // otherwise. StepBack's target side depends on this sign.
            if (transform.position.x + 1.5f < Target.transform.position.x)
            {
                transform.SetLocalScale("x", -Mathf.Abs(transform.localScale.x));
            }
            else
            {
                transform.SetLocalScale("x", Mathf.Abs(transform.localScale.x));
            }

            if (IsSensedPlayerPresent)
            {
                if (!pStatus.isDying)
                {
                    if (!isAttacking && chasePlayerTrans == null && countDownTimer == null && fallbackTrans == null)
                        chasePlayerTrans = Chase(speed, stoppingDistance);

                    // If the chase finishes this frame, it is cleared and the other branches are
                    // skipped. The last branch starts a step back to near the player only when no
                    // phase or attack is active.
                    if (chasePlayerTrans != null && !chasePlayerTrans.MoveNext())
                    {
                        chasePlayerTrans = null;
                    }
                    else if (countDownTimer != null && !countDownTimer.MoveNext())
                    {
                        countDownTimer = null;
                    }
                    else if (fallbackTrans == null && chasePlayerTrans == null && countDownTimer == null && !isAttacking)
                    {
                        fallbackTrans = StepBack(false,speed*0.7f,0.3f);
                    }
                }
                else
                {
                    // While the player is dying, chase and countdown are dropped. A single step
                    // back to near the player starts and is kept until it finishes.
                    chasePlayerTrans = null;
                    countDownTimer = null;

                    if(fallbackTrans == null)
                        fallbackTrans = StepBack(false, speed * 0.7f, 0.3f);
                }
            }
            else if (chasePlayerTrans != null || (fallbackTrans == null && (transform.position.ToVector2() - originPos).sqrMagnitude >= 2))
            {
                chasePlayerTrans = null;
                fallbackTrans = StepBack(true, speed * 0.7f, 0.3f);
            }

            // The step back is advanced outside the sensing branches, so it keeps running whether
            // or not the player is sensed.
            if (fallbackTrans != null && !fallbackTrans.MoveNext())
            {
                fallbackTrans = null;
            }
        }

        protected override void Start()
        {
            base.Start();
            originPos = transform.position;
            pStatus = Target.GetComponent<PlayerStatus>();
            cBlink = GetComponent<ColorBlink>();
        }


        public override void Die()
        {
            base.Die();
            // hp is forced to 0 so that Update and every handler that checks hp stop acting, even
            // after a death from tipping over with hp left.
            hp = 0;
            Leg.enabled = false;
            animator.Play("Die");
            animator.SetBool("Moving", false);
            chasePlayerTrans = countDownTimer = fallbackTrans = null;
        }

        public override void RecieveDamage(IDamager damager)
        {
            // Damage is subtracted only while hp is positive. The blink and the Hurt animation
            // play only if the spider survives, and Hurt plays only from Idle.
            if (hp > 0)
                hp -= damager.GetDamage();

            if (hp > 0 && animator)
            {
                if (cBlink)
                {
                    cBlink.Play();
                }

                var info1 = animator.GetCurrentAnimatorStateInfo(0);

                if (info1.IsName("Idle"))
                {
                    animator.Play("Hurt");
                }
            }

            // A hit clears isAttacking, so on the next frame Update may start a new chase even
            // while the attack animation still plays.
            isAttacking = false;
        }

        void OnTriggerObject(Collider2D col)
        {
            // Only colliders on the Projectile layer carrying a Bullet cause damage.
            if (col && col.gameObject.layer == Layers.Projectile)
            {
                var bullet = col.GetComponent<Bullet>();
                if (bullet)
                {
                    RecieveDamage(bullet);
                }
            }
        }


        /// <summary>
        /// Called from inside Chase, both when the player is reached and when the chase times out
        /// after 7 seconds. The Moving flag and isAttacking are reset before the hp check.
        /// </summary>
        void OnReachedPlayer()
        {
            
            
            animator.SetBool("Moving", false);
            isAttacking = false;

            if(hp <= 0) return;

            // A dying player is not attacked; the spider backs off to its standing point near the
            // player instead.
            if (pStatus.isDying)
            {
                fallbackTrans = StepBack(false, speed * 0.7f, 0.3f);
            }
            else
            {
                isAttacking = true;
                // Animator.Play with an int treats the value as a state hash, so the cast
                // CharacterStates.Attack value selects the state.
                animator.Play((int)CharacterStates.Attack);

                // The attack sound plays when the attack starts, whether or not the strike later
                // hits.
                attackClipID = DXSoundManager.instance.PlaySound(AttackClip, false, DXSoundManager.AudioPriority.Enemies);
                fallbackTrans = null;
            }
            chasePlayerTrans = countDownTimer = null;
        }

        void OnReachedBase()
        {
            isAttacking = false;
            animator.SetBool("Moving", false);
            if (hp <= 0) return;
            fallbackTrans = countDownTimer = null;

            if (IsSensedPlayerPresent)
            {
                countDownTimer = CountDown();
            }

        }

        void OnCountDownTimedOut()
        {
            chasePlayerTrans = countDownTimer = null;
            chasePlayerTrans = Chase(speed, stoppingDistance);
        }

        void OnAttackAnimationTriggered()
        {
            if (hp <= 0) return;

            // The leg is enabled and then the circle test runs at this single moment. A
            // Player-mask collider within damageRadius takes the Leg's damage once, and the leg is
            // switched off again.
            Leg.enabled = true;
            //do the attack
            if (Physics2D.OverlapCircle(transform.position, damageRadius, (int)Mask.Player) && Leg.enabled)
            {
                Target.GetComponent<PlayerStatus>().RecieveDamage(Leg);
                Leg.enabled = false;
            }

        }

        void OnAttackAnimationEnded()
        {
            if (hp <= 0) return;

            // The spider always retreats after an attack: toward originPos if the player is no
            // longer sensed, and otherwise to its standing point near the player.
            Leg.enabled = false;
            isAttacking = false;

            // A hit during the attack may have started a chase; the step back replaces it.
            chasePlayerTrans = fallbackTrans = null;
            fallbackTrans = StepBack(!IsSensedPlayerPresent, speed * 0.7f, 0.3f);
           
        }

        void OnDieAnimationEnded()
        {
            Destroy(gameObject);
        }



        /// <summary>
        /// Moves along x only, with d as the squared horizontal gap. With stoppingDistance 4 passed
        /// as sDistance, the loop ends within 2 units of the player. Velocity is set only in the
        /// Run state, and the loop gives up after 7 seconds of frame time.
        /// </summary>
        IEnumerator Chase(float _speed = 4, float sDistance = 1)
        {
            Vector2 tPos = Target.transform.position;
            Vector2 cPos = transform.position;
            tPos.y = cPos.y;
            float d = (tPos - cPos).sqrMagnitude;

            float dirX = (cPos.x > tPos.x ? -1 : 1) * _speed;
            animator.SetBool("Moving", true);
            float cancelTime = 7;
            while (d >= sDistance)
            {
                if (info.IsName("Run"))
                {

                    rigidbody2D.SetVelocity("x", dirX);

                    tPos = Target.transform.position;
                    cPos = transform.position;
                    tPos.y = cPos.y;
                    d = (tPos - cPos).sqrMagnitude;
                    dirX = (cPos.x > tPos.x ? -1 : 1) * _speed;
                }

                cancelTime -= Time.deltaTime;
                if (cancelTime <= 0)
                    break;

                yield return null;
            }

            // The spider stops and calls OnReachedPlayer after a timeout too, so an attack starts
            // even if the player is still far away.
            rigidbody2D.SetVelocity("x", 0);
            animator.SetBool("Moving", false);
            OnReachedPlayer();

            // This extra yield makes the MoveNext that ran the callback return true; only the
            // following call returns false.
            yield return 0;
        }


        /// <summary>
        /// With stoppingDistance 4 and sDistance 0.3, the target point is 3.7 from the player's x,
        /// on the side the spider faces from.
        /// </summary>
        IEnumerator StepBack(bool toOriginPos = false, float _speed = 1, float sDistance = 0.3f)
        {
            float cancelTime = 7;

            Vector2 cPos = Target.transform.position;
            // The target point is computed once here and is not updated as the player moves.
            Vector2 tPos = !toOriginPos ? cPos - Vector2.right * (stoppingDistance - sDistance) * (transform.localScale.x > 0 ? -1 : 1) : originPos;
            tPos.y = transform.position.y;
            cPos = transform.position;
            float d = (tPos - cPos).sqrMagnitude;

            // The direction is also fixed. The loop ends when the squared distance drops below
            // sDistance, so with 0.3 the spider stops within about 0.55 units.
            float dirX = (cPos.x > tPos.x ? -1 : 1) * _speed;
            animator.SetBool("Moving", true);
            while (d >= sDistance)
            {
                if (info.IsName("Run"))
                {
                    rigidbody2D.SetVelocity("x", dirX);

                    cPos = transform.position;
                    d = (tPos - cPos).sqrMagnitude;
                }

                cancelTime -= Time.deltaTime;
                if (cancelTime <= 0)
                    break;

                yield return null;
            }

            rigidbody2D.SetVelocity("x", 0);
            animator.SetBool("Moving", false);
            // Reaching the point or timing out both hand over to OnReachedBase, which may start
            // the countdown.
            OnReachedBase();

            yield return 0;
        }

        /// <summary>
        /// Counts down coolDown seconds of frame time and then calls OnCountDownTimedOut from
        /// inside this MoveNext; a coolDown of 0 or less times out on the first call.
        /// </summary>
        IEnumerator CountDown()
        {
            float t = coolDown;
            while (t > 0)
            {
                t -= Time.deltaTime;

                yield return null;
            }

            OnCountDownTimedOut();

            yield return 0;
        }

    }
