/*
 * Builds enemies for tests and checks the hunter-style enemies one by one. Enemies.Make gives a
 * new enemy-layer object a box, a body, an animator in Idle and a sprite. It then runs the
 * caller's parts callback on the object, gives any CharacterBase 100 HP, and lets the fields
 * callback wire the component. Enemies.Level boots the level, clicks Start and subscribes a static
 * kill counter to "EnemyKilled", which AssertKilledOnce reads after two lethal hits. HunterTests
 * step frames and send animation event messages by hand to drive each attack.
 */
using System;
using LanlaRia;
using LanlaRia.Example;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace LanlaRia.Tests
{
	/// <summary>
	/// Builds enemies beside the player and counts what their deaths pay.
	/// </summary>
	static class Enemies
	{
		/// <summary>
		/// An enemy of type T on the enemy layer, with an animator and a sprite.
		/// </summary>
		public static T Make<T> (string name, float x, float y, Action<GameObject> parts = null, Action<T> fields = null) where T : Component
		{
			// Parts runs after the standard components exist, so it can add children such as
			// weapons or weak spots that fields later assigns to the component.
			return Objects.Make<T> (name, x, y, Layers.Enemy, go => {
				Scenes.Box (go, 1, 1);
				Scenes.Body (go, 0, true);
				go.AddComponent<Animator> ().Play ("Idle");
				go.AddComponent<SpriteRenderer> ();
				if (parts != null) parts (go);
			}, e => {
				CharacterBase character = e as CharacterBase;
				// The default HP is set before fields runs, so a test can override it there.
				if (character != null) character.TotalHP = 100;
				if (fields != null) fields (e);
			});
		}

		/// <summary>
		/// A switched-off weapon around its owner, as the scene keeps it until an attack.
		/// </summary>
		public static T Weapon<T> (GameObject owner, string name, float size = 3) where T : EnemyWeapon
		{
			GameObject go = Scenes.Object (name, owner.transform, 0, 0, Layers.Enemy);
			// Both the collider and the weapon component start disabled, so the weapon deals
			// nothing until an attack enables it. The trigger box is 3×3 unless a size is given.
			Scenes.Box (go, size, size, true).enabled = false;
			T weapon = go.AddComponent<T> ();
			weapon.enabled = false;
			return weapon;
		}

		public static ScorpionTest Scorpion (float x, float y)
		{
			NPCWeapon hand = null, tail = null;
			// The hand and tail locals are filled in the parts callback and read in the fields
			// callback.
			return Make<ScorpionTest> ("Scorpion", x, y, go => {
				hand = Weapon<NPCWeapon> (go, "Hand");
				tail = Weapon<NPCWeapon> (go, "Tail");
			}, s => {
				s.Hand = hand;
				s.Tail = tail;
			});
		}

		public static CollisionChecker WeakSpot (GameObject owner, bool trigger = true)
		{
			GameObject go = Scenes.Object ("WeakSpot", owner.transform, 0, 0, Layers.Enemy);
			// Passing trigger false gives a solid box, which the fly trap test uses as the jaw.
			Scenes.Box (go, 1.2f, 1.2f, trigger);
			return go.AddComponent<CollisionChecker> ();
		}

		/// <summary>
		/// "Level 1(1)" started, its kills counted.
		/// </summary>
		public static PlayerStatus Level ()
		{
			PlayerStatus player = Game.Level ();
			// Game.Click asserts that the button takes the click, then runs 30 frames.
			Game.Click ("Start");
			CountKills ();
			return player;
		}

		/// <summary>
		/// Shared by every test and zeroed on each Level call.
		/// </summary>
		public static int kills;
		/// <summary>
		/// The delegate is one static instance, so the same listener is subscribed each time.
		/// Game.Restart removes all listeners before each boot, so each level ends up with a single
		/// counting listener.
		/// </summary>
		static readonly Callback<string> count = name => kills++;

		static void CountKills ()
		{
			// Zeroed before subscribing, so kills from earlier tests are dropped.
			kills = 0;
			EventManager<string>.AddListener ("EnemyKilled", count);
		}

		/// <summary>
		/// Two lethal hits pay the reward and report the kill once.
		/// </summary>
		public static void AssertKilledOnce (Action<IDamager> hit, int reward)
		{
			// The second 1000-damage hit lands on an enemy that is already dead. Coins must rise
			// by the reward exactly once and kills must be 1, so a repeated death fails one of the
			// two checks.
			int coins = Game.Coins;
			hit (new Hit (1000));
			hit (new Hit (1000));
			Assert.Equal (coins + reward, Game.Coins);
			Assert.Equal (1, kills);
		}

		public static bool IsIn (Component c, string state)
		{
			// Reads animator layer 0 only.
			return c.GetComponent<Animator> ().GetCurrentAnimatorStateInfo (0).IsName (state);
		}
	}

	/// <summary>
	/// Job E1: the HunterBase enemies.
	/// </summary>
	public class HunterTests
	{
		readonly PlayerStatus player = Enemies.Level ();

		static void AssertKilledOnce (HunterBase enemy)
		{
			// The method group enemy.RecieveDamage is passed as the hit action.
			Enemies.AssertKilledOnce (enemy.RecieveDamage, enemy.KillReward);
			Assert.Equal (0, enemy.GetHP ());
			Assert.True (Enemies.IsIn (enemy, "Die"));
		}

		[Fact]
		public void ScorpionChasesStrikesWithItsHandAndDies ()
		{
			ScorpionTest scorpion = Enemies.Scorpion (3.5f, 0.5f);
			// Hand is stored as a base type; the cast gives an NPCWeapon whose enabled flag is
			// checked later.
			NPCWeapon hand = (NPCWeapon)scorpion.Hand;
			UnityHost.Run (2);
			// Two frames after spawning, Moving must already be set.
			Assert.True (scorpion.GetComponent<Animator> ().GetBool ("Moving"));
			scorpion.GetComponent<Animator> ().Play ("Run");
			UnityHost.Run (45);
			Assert.True (Enemies.IsIn (scorpion, "Attack1"));
			// After 45 frames running, the scorpion must be in Attack1 and must have closed in
			// below x 2.1.
			Assert.True (scorpion.transform.position.x < 2.1f);
			scorpion.gameObject.SendMessage ("OnAttackAnimationTriggered");
			UnityHost.Run (2);
			// The hand strike is expected to leave the player at 10 HP.
			Assert.Equal (10, player.GetHP ());
			scorpion.gameObject.SendMessage ("OnAttackAnimationEnded");
			Assert.False (hand.enabled);

			scorpion.GetComponent<Animator> ().Play ("Idle");
			// 20 damage out of 100 leaves 80, so the scorpion must show Hurt rather than Die.
			scorpion.RecieveDamage (new Hit (20));
			Assert.True (Enemies.IsIn (scorpion, "Hurt"));
			AssertKilledOnce (scorpion);
		}

		[Fact]
		public void OldScorpionIsHurtThroughItsWeakSpot ()
		{
			NPCWeapon hand = null, tail = null;
			Scorpion scorpion = Enemies.Make<Scorpion> ("Scorpion", 8, 1.5f, go => {
				Enemies.WeakSpot (go);
				hand = Enemies.Weapon<NPCWeapon> (go, "Hand");
				tail = Enemies.Weapon<NPCWeapon> (go, "Tail");
			}, s => {
				s.Hand = hand;
				s.Tail = tail;
				s.TotalHP = 100;
			});
			// The test fires once from x -20 and once from the origin. After 60 frames the old
			// scorpion must have lost HP, reached through its weak spot child.
			player.transform.position = new Vector3 (-20, 1, 0);
			EventManager.Broadcast ("TriggerShoot");
			player.transform.position = new Vector3 (0, 1, 0);
			EventManager.Broadcast ("TriggerShoot");
			UnityHost.Run (60);
			Assert.True (scorpion.GetHP () < 100);
			AssertKilledOnce (scorpion);
		}

		[Fact]
		public void SpiderStrikesWithItsLegWhenClose ()
		{
			NPCWeapon leg = null;
			SpiderTest spider = Enemies.Make<SpiderTest> ("Spider", 3.5f, 0.5f, go => leg = Enemies.Weapon<NPCWeapon> (go, "Leg"), s => {
				s.Leg = leg;
				s.damageRadius = 3;
			});
			UnityHost.Run (30);
			// With damageRadius 3, the strike must land within the trigger call itself. HP is read
			// with no frame run in between, and the leg weapon must stay disabled.
			spider.gameObject.SendMessage ("OnAttackAnimationTriggered");
			Assert.Equal (10, player.GetHP ());
			Assert.False (leg.enabled);
			AssertKilledOnce (spider);
		}

		[Fact]
		public void OldSpiderStrikesAndIsHurtThroughItsWeakSpot ()
		{
			NPCWeapon leg = null;
			Spider spider = Enemies.Make<Spider> ("Spider", 3.5f, 0.5f, go => {
				Enemies.WeakSpot (go);
				leg = Enemies.Weapon<NPCWeapon> (go, "Leg");
			}, s => s.Leg = leg);
			UnityHost.Run (30);
			spider.gameObject.SendMessage ("OnAttackAnimationTriggered");
			// Unlike the newer spider, this one gets two frames after the trigger before HP is
			// checked.
			UnityHost.Run (2);
			Assert.Equal (10, player.GetHP ());
			AssertKilledOnce (spider);
		}

		[Fact]
		public void TickBitesOnTouchAndDiesPayingOnce ()
		{
			int coins = Game.Coins;
			TickTest tick = Enemies.Make<TickTest> ("Tick", 2, 0.5f, null, t => t.KillReward = 50);
			// A dynamic body pushed left at 3 units per second carries the tick into the player.
			tick.rigidbody2D.isKinematic = false;
			tick.rigidbody2D.velocity = new Vector2 (-3, 0);
			UnityHost.Run (30);
			// The test deals no hit, so the 50-coin reward and the single kill must come from the
			// bite alone.
			Assert.Equal (37, player.GetHP ());
			Assert.Equal (coins + 50, Game.Coins);
			Assert.Equal (1, Enemies.kills);
		}

		[Fact]
		public void MosquitoFliesInAndStings ()
		{
			NPCWeapon sting = null;
			Mosqitoes mosquito = Enemies.Make<Mosqitoes> ("Mosquito", 3.5f, 2, go => sting = Enemies.Weapon<NPCWeapon> (go, "Sting"), m => {
				m.Sting = sting;
				m.coolDown = 0;
			});
			// With coolDown 0, the mosquito must already be in Attack after 40 frames.
			UnityHost.Run (40);
			Assert.True (Enemies.IsIn (mosquito, "Attack"));
			mosquito.gameObject.SendMessage ("OnAttackAnimationTriggered");
			UnityHost.Run (30);
			Assert.Equal (10, player.GetHP ());
			mosquito.gameObject.SendMessage ("OnAttackAnimationEnded");
			Assert.False (sting.enabled);
			AssertKilledOnce (mosquito);
		}

		[Fact]
		public void LarvaJumpsAndItsDamagerHurts ()
		{
			LarvalDamager damager = null;
			Larval larva = Enemies.Make<Larval> ("Larval", 2, 0.5f, go => damager = Enemies.Weapon<LarvalDamager> (go, "Damager"), l => {
				l.InitCurve ();
				l.jumpHeight = 2;
			});
			UnityHost.Run (130);
			Assert.True (larva.GetComponent<Animator> ().GetBool ("Moving"));
			// The damager is enabled by hand instead of waiting for an attack to do it.
			damager.enabled = true;
			UnityHost.Run (3);
			Assert.Equal (10, player.GetHP ());
			AssertKilledOnce (larva);
			UnityHost.Run (80);
			// A UnityEngine.Object converts to false once destroyed, so this checks that the dead
			// larva was removed within 80 frames and that nothing was logged as an error.
			Assert.False (larva);
			Assert.Empty (UnityHost.Errors);
		}

		[Fact]
		public void FlyTrapBitesWhatTouchesItsJaw ()
		{
			CollisionChecker jaw = null;
			// The jaw is a solid weak spot, assigned as colChecker.
			FlyTrap trap = Enemies.Make<FlyTrap> ("Venus", 2, 0.5f, go => jaw = Enemies.WeakSpot (go, false), f => f.colChecker = jaw);
			UnityHost.Run (80);
			Assert.True (Enemies.IsIn (trap, "Attack"));
			trap.gameObject.SendMessage ("OnAttackAnimationTrigger");
			// After the attack trigger, the player is moved to 1.5, beside the trap at 2, so it
			// touches the jaw.
			player.transform.position = new Vector3 (1.5f, 1, 0);
			UnityHost.Run (3);
			Assert.Equal (10, player.GetHP ());
			trap.gameObject.SendMessage ("OnAttackAnimationEnded");
			AssertKilledOnce (trap);
		}
	}
}
