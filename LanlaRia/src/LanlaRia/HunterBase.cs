/*
 * Killable enemy base. Start finds an animator and a "Player"-tagged Target, disables the script
 * when no target is found, and widens sensing to 20 in Strike mode. Die pays KillReward into both
 * coin totals, broadcasts "EnemyKilled" with the object name, stops the attack sound and plays the
 * death clip.
 */
using UnityEngine;
namespace LanlaRia
{
    public abstract class HunterBase : EnemyBase
    {
        public AudioClip DieClip;
        public AudioClip AttackClip;

        public Animator animator;

        public float coolDown = 2;

        public int KillReward = 100;

        protected int attackClipID = -1;

        protected override void Start()
        {
            base.Start();

            if (!animator)
            {
                animator = GetComponent<Animator>();
            }
            if (!Target)
            {
                Target = GameObject.FindWithTag("Player");
            }
            if (!Target)
            {
                enabled = false;
            }

            if (Mode == EnemyMode.Strike)
            {
                SensingRadius = 20;
            }
        }

        protected virtual void OnEnable()
        {
            // A killed enemy that gets enabled again is untagged and switched back off at the end
            // of that frame.
            if (IsDead)
            {
                gameObject.tag = "Untagged";
                StartCoroutine(ExtensionMethods.DelayCallbackAtEndOfFrame(this, () => { gameObject.SetActive(false); }));
            }
        }
        public override void Die()
        {
            IsDead = true;
            // With hp left, the hp setter calls Die again, and that call pays.
            if (hp > 0) { hp = 0; return; }
            // Keeps the death animation playing even when the enemy is off-screen.
            animator.cullingMode = AnimatorCullingMode.AlwaysAnimate;
            gameObject.layer = Layers.CollideGroundOnly;
            gameObject.tag = "Untagged";
            DXGameManager.instance.AllCoins += KillReward;
            DXGameManager.instance.CollectedCoins += KillReward;
            EventManager<string>.Broadcast("EnemyKilled", name);

            DXSoundManager ds = DXSoundManager.instance;
            ds.StopAudio(attackClipID);
            ds.PlaySound(DieClip);
        }

        public override void RecieveDamage(IDamager damager)
        {
            base.RecieveDamage(damager);

            // Hurt plays only for hits that leave hp above zero; a lethal hit has already run Die
            // through the hp setter.
            if (animator && hp > 0)
                animator.Play("Hurt");
        }
    }
}
