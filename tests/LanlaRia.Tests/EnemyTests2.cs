/*
 * Checks the remaining enemy groups: EStatus enemies, the golem and explosion egg, background
 * creatures, the dragonfly and cyclist, and the spawners. Each class loads a fresh level through
 * its player field. Classes built on Enemies.Level also click Start and count kills; the rest use
 * Game.Level alone. Enemies and props are assembled by hand from boxes, bodies, animators and
 * child objects. The tests then run frames and send animation event messages themselves to step
 * each enemy through attack, damage and death.
 */
using System;
using GameLibrary.AI.EnemyLibrary;
using LanlaRia;
using LanlaRia.Example;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace LanlaRia.Tests
{
	/// <summary>
	/// Job E2: the EStatus enemies.
	/// </summary>
	public class EStatusEnemyTests
	{
		readonly PlayerStatus player = Enemies.Level ();

		static void AssertKilledOnce (EStatus enemy)
		{
			// EStatus enemies pay rewardScore, so that is the reward checked, and IsDead must be
			// set after the two lethal hits.
			Enemies.AssertKilledOnce (enemy.RecieveDamage, enemy.rewardScore);
			Assert.True (enemy.IsDead);
		}

		[Fact]
		public void MosquitoSwoopsAndItsDamagerStings ()
		{
			MosquitoStatus status = null;
			MosquitoBehaviors mosquito = Enemies.Make<MosquitoBehaviors> ("Mosquito", 4, 2, go => {
				// The box is made a trigger, and MosquitoStatus is added in the parts callback so
				// that fields can hand it to the behaviour.
				go.GetComponent<BoxCollider2D> ().isTrigger = true;
				status = go.AddComponent<MosquitoStatus> ();
				status.animator = go.GetComponent<Animator> ();
				// The sting child's damager holds the same status object as the behaviour.
				Scenes.Object ("Sting", go.transform).AddComponent<MosquitoDamager> ().status = status;
			}, m => {
				m.status = status;
				m.actualSelf = m.GetComponent<SpriteRenderer> ();
				m.strikeCoolDown = 0.2f;
				m.stoppingDistance = 2;
			});
			// With stoppingDistance 2 and a 0.2 strike cooldown, the mosquito must be in Attack
			// after 60 frames.
			UnityHost.Run (60);
			Assert.True (Enemies.IsIn (mosquito, "Attack"));
			// The damage animation event must set canDamagePlayer, and 30 frames later the sting
			// must have left the player at 30 HP.
			mosquito.gameObject.SendMessage ("OnDamageAnimationTriggered");
			Assert.True (status.canDamagePlayer);
			UnityHost.Run (30);
			Assert.Equal (30, player.GetHP ());
			status.RecieveDamage (new Hit (10));
			// The status sits on the same GameObject, so IsIn finds the mosquito's animator
			// through it.
			Assert.True (Enemies.IsIn (status, "Hurt"));
			AssertKilledOnce (status);
			Assert.Empty (UnityHost.Errors);
		}

		[Fact]
		public void PupalTurretShootsAtThePlayer ()
		{
			pupalStatus status = null;
			GameObject cannon = null;
			// The projectile prefab carries a trigger box, a body, an audio source and an animator
			// beside its ShitBullet.
			GameObject shot = UnityHost.BuildPrefab (null, () => {
				GameObject s = Scenes.Object ("Shit", null, 0, 0);
				Scenes.Box (s, 0.3f, 0.3f, true);
				Scenes.Body (s, 0, true);
				s.AddComponent<AudioSource> ();
				s.AddComponent<Animator> ();
				s.AddComponent<ShitBullet> ();
				return s;
			});
			pupalBehaviours pupal = Enemies.Make<pupalBehaviours> ("Pupal", 8, 1.5f, go => {
				status = go.AddComponent<pupalStatus> ();
				status.animator = go.GetComponent<Animator> ();
				// The cannon child sits 0.5 left of the turret and is handed to the behaviour as
				// shitCannon.
				cannon = Scenes.Object ("Cannon", go.transform, -0.5f, 0);
			}, p => {
				p.status = status;
				p.shitCannon = cannon;
				p.shitPrefab = shot;
				p.rend = p.GetComponent<SpriteRenderer> ();
			});
			// After 130 frames the turret must be in Attack before OnShoot is sent by hand. The
			// shot must leave the player at 30 HP within 30 frames.
			UnityHost.Run (130);
			Assert.True (Enemies.IsIn (pupal, "Attack"));
			pupal.gameObject.SendMessage ("OnShoot");
			UnityHost.Run (30);
			Assert.Equal (30, player.GetHP ());
			AssertKilledOnce (status);
			// After death, the turret's layer is expected to be 19.
			Assert.Equal (19, status.gameObject.layer);
		}

		[Fact]
		public void TickDropsOnThePlayerBitesAndDies ()
		{
			int coins = Game.Coins;
			Tick tick = Enemies.Make<Tick> ("Tick", 0, 3.5f, go => {
				// Parts makes the body dynamic and the box a trigger; gravityScale 0 is set in
				// fields, once the component exists.
				go.rigidbody2D.isKinematic = false;
				go.GetComponent<BoxCollider2D> ().isTrigger = true;
			}, t => {
				t.animator = t.GetComponent<Animator> ();
				t.rigidbody2D.gravityScale = 0;
			});
			// The test deals no damage, so the tick must die from its own bite within 60 frames,
			// paying rewardScore once and counting one kill.
			UnityHost.Run (60);
			Assert.Equal (30, player.GetHP ());
			Assert.True (tick.IsDead);
			Assert.Equal (coins + tick.rewardScore, Game.Coins);
			Assert.Equal (1, Enemies.kills);
		}

		[Fact]
		public void CockroachLeapsAtThePlayer ()
		{
			Cockroach roach = Enemies.Make<Cockroach> ("Cockroach", 3, 1, go => go.GetComponent<BoxCollider2D> ().isTrigger = true, c => {
				c.animator = c.GetComponent<Animator> ();
				// Two keys of value 1 at times 0 and 1 make curveX flat at 1.
				c.curveX.AddKey (0, 1);
				c.curveX.AddKey (1, 1);
				c.Speed = 4;
			});
			UnityHost.Run (60);
			Assert.Equal (30, player.GetHP ());
			AssertKilledOnce (roach);
		}
	}

	/// <summary>
	/// Job E3: the golem and the explosion egg.
	/// </summary>
	public class GolemAndEggTests
	{
		readonly PlayerStatus player = Enemies.Level ();

		[Fact]
		public void GolemRollsIntoThePlayerAndPaysWhenKilled ()
		{
			// A dynamic trigger body with gravity 0 lets the golem move without falling.
			Golem golem = Enemies.Make<Golem> ("Rock_man", 3.5f, 0.5f, go => {
				go.GetComponent<BoxCollider2D> ().isTrigger = true;
				go.rigidbody2D.isKinematic = false;
				go.rigidbody2D.gravityScale = 0;
			});
			// One frame must be enough for the golem to set Roll.
			UnityHost.Step ();
			Assert.True (golem.animator.GetBool ("Roll"));
			golem.gameObject.SendMessage ("OnRollingAnimationTrigger");
			UnityHost.Run (40);
			Assert.Equal (10, player.GetHP ());

			int coins = Game.Coins;
			// A single 40-damage hit must kill it, paying killReward once, counting one kill and
			// leaving it on layer 19.
			golem.RecieveDamage (new Hit (40));
			Assert.Equal (coins + golem.killReward, Game.Coins);
			Assert.Equal (1, Enemies.kills);
			Assert.Equal (19, golem.gameObject.layer);
		}

		/// <summary>
		/// Builds a nest object at x with the egg as its child. The explosion effect is a second
		/// child of the nest, switched off at the start.
		/// </summary>
		static ExplosionEgg Egg (string nest, float x)
		{
			ExplosionEgg egg = null;
			// Transform serves as the component type because every GameObject has one.
			Objects.Make<Transform> (nest, x, 0.5f, 0, go => {
				GameObject e = Scenes.Object ("Egg", go.transform, 0, 0, Layers.Enemy);
				Scenes.Box (e, 0.8f, 0.8f);
				e.AddComponent<AudioSource> ();
				egg = e.AddComponent<ExplosionEgg> ();
				egg.rend = e.AddComponent<SpriteRenderer> ();
				egg.explosionRadius = 2;
				egg.explosionFX = Scenes.Object ("Boom", go.transform);
				egg.explosionFX.SetActive (false);
			});
			return egg;
		}

		[Fact]
		public void EggExplodesNearThePlayerOrWhenShot ()
		{
			// The egg at 1.5 must go off by itself within 40 frames, leaving the player at 30 HP,
			// its collider off and its effect on. The egg at 20 is only shot.
			ExplosionEgg egg = Egg ("Nest", 1.5f), shotEgg = Egg ("Nest2", 20);
			UnityHost.Run (40);
			Assert.Equal (30, player.GetHP ());
			Assert.False (egg.collider2D.enabled);
			Assert.True (egg.explosionFX.activeSelf);

			shotEgg.RecieveDamage (new Hit (40));
			Assert.False (shotEgg.collider2D.enabled);
		}
	}

	/// <summary>
	/// Job E4: the background creatures.
	/// </summary>
	public class BackgroundCreatureTests
	{
		/// <summary>
		/// Uses Game.Level alone, so there is no Start click and no kill counting.
		/// </summary>
		readonly PlayerStatus player = Game.Level ();

		static T Creature<T> (string name, float x, Action<GameObject> parts = null) where T : Component
		{
			// Each creature gets a 1×1 trigger box, a body, an animator and a sprite. Parts runs
			// last, so it can change the box.
			return Objects.Make<T> (name, x, 0.5f, 0, go => {
				Scenes.Box (go, 1, 1, true);
				Scenes.Body (go, 0);
				go.AddComponent<Animator> ();
				go.AddComponent<SpriteRenderer> ();
				if (parts != null) parts (go);
			});
		}

		[Fact]
		public void StartledRhinoChargesAndHitsThePlayer ()
		{
			Rhino rhino = Creature<Rhino> ("Rhino", -3);
			UnityHost.Step ();
			// One frame after spawning at -3, the rhino must be in Surprise. Ending that animation
			// by hand must lead to a hit that leaves the player at 20 HP within 20 frames.
			Assert.True (Enemies.IsIn (rhino, "Surprise"));
			rhino.gameObject.SendMessage ("OnSurpriseAnimationEnded");
			UnityHost.Run (20);
			Assert.Equal (20, player.GetHP ());
			Assert.Equal (19, rhino.gameObject.layer);
		}

		[Fact]
		public void ShotCreaturesAreStartledAndRunOff ()
		{
			Tiger tiger = Creature<Tiger> ("Tiger", 10);
			tiger.OnBulletHit ();
			Assert.True (Enemies.IsIn (tiger, "Surprise"));
			tiger.gameObject.SendMessage ("OnSurpriseAnimationEnded");
			UnityHost.Run (5);
			Assert.True (tiger.rigidbody2D.velocity.x > 0);

			CrocBehavior croc = Creature<CrocBehavior> ("Croc", 12);
			croc.OnBulletHit ();
			// The croc's layer must be 19 as soon as it is hit, before its surprise ends.
			Assert.Equal (19, croc.gameObject.layer);
			croc.gameObject.SendMessage ("OnSurpriseAnimationEnded");
			UnityHost.Run (5);
			// xUnit's precision argument compares to one decimal place, so the croc's speed must
			// round to 10.0.
			Assert.Equal (10f, croc.rigidbody2D.velocity.x, 1);
		}

		[Fact]
		public void BeetleRollsDungAndTheElephantTramples ()
		{
			// A ball that rolls on; the stand-in does not turn bodies, so its rolling is a frictionless slide.
			Dung dung = Creature<Dung> ("Dung", 3, go => {
				go.GetComponent<BoxCollider2D> ().isTrigger = false;
				go.GetComponent<BoxCollider2D> ().sharedMaterial = new PhysicsMaterial2D { friction = 0 };
			});
			// dung.Damage is set to 10, and gravity 0 keeps the dung from falling.
			dung.Damage = 10;
			dung.rigidbody2D.gravityScale = 0;
			BeetleBehavior beetle = Objects.Make<BeetleBehavior> ("Beetle", 6, 0.5f, 0, go => {
				go.AddComponent<Animator> ();
				go.AddComponent<SpriteRenderer> ();
				// Rotated 180 about y, the beetle faces the other way.
				go.transform.rotation = Quaternion.Euler (0, 180, 0);
			}, b => b.Poop = dung.gameObject);
			// No frame runs before this check, so the beetle must be in Attack from creation.
			Assert.True (Enemies.IsIn (beetle, "Attack"));
			beetle.gameObject.SendMessage ("OnLegCollidePoop");
			UnityHost.Run (60);
			Assert.Equal (30, player.GetHP ());
			Assert.True (Enemies.IsIn (dung, "Explode"));

			// The player regains 40 HP before the elephant arrives. Its trample must leave the
			// player at 10 with the elephant moving left.
			player.RegainHP (40);
			Elephan elephant = Creature<Elephan> ("Elephant", 4);
			UnityHost.Run (60);
			Assert.Equal (10, player.GetHP ());
			Assert.True (elephant.rigidbody2D.velocity.x < 0);
		}
	}

	/// <summary>
	/// Job E5: the dragonfly and the cyclist.
	/// </summary>
	public class DragonFlyAndCyclistTests
	{
		readonly PlayerStatus player = Game.Level ();

		[Fact]
		public void CyclistThanksAndPaysOnceItsEnemiesAreGone ()
		{
			// While the guard larva at 7 exists, the cyclist must stay unsaved. Destroying the
			// guard must set Saved and play the Thanks clip within two frames.
			Larval guard = Game.Enemy (7, 1.5f);
			Cycling cyclist = Objects.Make<Cycling> ("Cyclist", 5, 0.5f, 0, go => {
				Scenes.Box (go, 1, 1, true);
				Scenes.Body (go, 0);
				go.AddComponent<Animator> ();
			}, c => {
				c.rend = c.gameObject.AddComponent<SpriteRenderer> ();
				c.thankClip = UnityHost.Clip ("Thanks");
			});
			UnityHost.Run (5);
			Assert.False (cyclist.GetComponent<Animator> ().GetBool ("Saved"));
			int coins = Game.Coins;
			Object.Destroy (guard.gameObject);
			UnityHost.Run (2);
			Assert.True (cyclist.GetComponent<Animator> ().GetBool ("Saved"));
			Assert.True (Game.Playing ("Thanks"));
			cyclist.GetComponent<Animator> ().Play ("Run");
			UnityHost.Run (5);
			// Once running, the cyclist must have paid 300 coins and be moving right.
			Assert.Equal (coins + 300, Game.Coins);
			Assert.True (cyclist.rigidbody2D.velocity.x > 0);
		}

		[Fact]
		public void APooledDragonFlyOffScreenAheadIsSwitchedOffAgainAfterReuse ()
		{
			// Placed at x 60 with disableOnly set, the dragonfly must be switched off right after
			// creation. Enabling it again must be undone within one frame.
			DragonFly fly = Objects.Make<DragonFly> ("DragonFly", 60, 3, Layers.Enemy, go => go.AddComponent<Animator> (), d => {
				d.rend = d.gameObject.AddComponent<SpriteRenderer> ();
				d.disableOnly = true;
				d.flySpeed = 0;
			});
			Assert.False (fly.gameObject.activeSelf);
			fly.gameObject.SetActive (true);
			UnityHost.Step ();
			Assert.False (fly.gameObject.activeSelf);
		}
	}

	/// <summary>
	/// Job E6: the spawners.
	/// </summary>
	public class SpawnerTests
	{
		readonly PlayerStatus player = Game.Level ();

		static GameObject LarvaPrefab ()
		{
			return UnityHost.BuildPrefab (null, () => {
				GameObject go = Scenes.Object ("Larval", null, 0, 0, Layers.Enemy);
				Scenes.Box (go, 1, 1);
				go.AddComponent<Animator> ();
				go.AddComponent<SpriteRenderer> ();
				Larval larva = go.AddComponent<Larval> ();
				larva.TotalHP = 30;
				// As in Game.Enemy, jumpHeight 0 keeps the spawned larva in place.
				larva.jumpHeight = 0;
				larva.InitCurve ();
				return go;
			});
		}

		[Fact]
		public void PortalSpawnsOnItsInterval ()
		{
			EnemyPortal portal = Objects.Make<EnemyPortal> ("Portal", 20, 3, 0, null, p => {
				p.enemyPrefabs = new[] { LarvaPrefab () };
				p.spawnFXPrefab = UnityHost.BuildPrefab (null, () => Scenes.Effect ("SpawnFX"));
				p.interval = 0.5f;
			});
			// At a 0.5 interval, 35 frames must produce exactly two larvae, and the first found
			// must be in Strike mode.
			UnityHost.Run (35);
			Larval[] spawned = Object.FindObjectsOfType<Larval> ();
			Assert.Equal (2, spawned.Length);
			Assert.Equal (EnemyBase.EnemyMode.Strike, spawned[0].Mode);
		}

		[Fact]
		public void GeneratorPlacesACulledEnemyAtItsPositions ()
		{
			// The generator stands at 30 with positions 35 and 45. The scorpion at -20 is expected
			// to be culled and placed again by the generator.
			EGenerator generator = Objects.Make<EGenerator> ("Generator", 30, 1, 0, null, g => g.Positions.AddRange (new[] { new Vector3 (35, 1, 0), new Vector3 (45, 1, 0) }));
			ScorpionTest scorpion = Enemies.Scorpion (-20, 0.5f);
			UnityHost.Run (2);
			Assert.True (scorpion.gameObject.activeSelf);
			// The scorpion must be active again at the generator's old x of 30, and the generator
			// itself must have moved to 45.
			Assert.Equal (30f, scorpion.transform.position.x);
			Assert.Equal (45f, generator.transform.position.x);
		}

		[Fact]
		public void FightAreaFreezesTheCameraUntilItsEnemiesAreDead ()
		{
			Larval a = Game.Enemy (6, 1.5f), b = Game.Enemy (8, 1.5f);
			GameObject door = Scenes.Object ("Door");
			door.SetActive (false);
			// The fight area is a trigger circle at 5 holding the inactive door as objToEnable.
			Objects.Make<FightArea> ("Fight", 5, 1, Layers.NoCollideProjectile, go => go.AddComponent<CircleCollider2D> ().isTrigger = true, f => f.objToEnable = door);
			SmoothFollow follow = Camera.main.GetComponent<SmoothFollow> ();
			Objects.Stand (player, 5, 1);
			UnityHost.Run (3);
			// Standing in the area for 3 frames must freeze the camera.
			Assert.True (follow.Freeze);
			a.RecieveDamage (new Hit (1000));
			UnityHost.Run (30);
			// Killing one of the two larvae must keep the camera frozen; killing both must
			// unfreeze it and switch the door on.
			Assert.True (follow.Freeze);
			b.RecieveDamage (new Hit (1000));
			UnityHost.Run (30);
			Assert.False (follow.Freeze);
			Assert.True (door.activeSelf);
		}
	}
}
