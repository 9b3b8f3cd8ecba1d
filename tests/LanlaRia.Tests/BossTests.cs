/*
 * Builds each boss fight out of plain scene objects and walks it from its gate to its defeat,
 * checking what the player, camera, music, hp bar and banners show at each stage. The static
 * Bosses class holds the shared parts: a body tagged "Boss" with a trigger box and an Animator,
 * weak spots as child triggers, damagers whose colliders start off, switched-off objects that the
 * fight turns on, and a gate at x = 3, where every test stands the player. The fights are driven
 * by sending animation-handler messages by hand and by running the host for a given number of
 * steps, so each assertion depends on the order of those sends and runs. Weak spot hits of 100
 * show up as 50 taken from the boss's HP.
 */
using System;
using LanlaRia.Example;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace LanlaRia.Tests
{
	/// <summary>
	/// The parts every boss fight shares: the hp bar, the banners, a body tagged "Boss".
	/// </summary>
	static class Bosses
	{
		/// <summary>
		/// Tests read its IsVisible and Value to follow what the fight shows of the boss's hp.
		/// </summary>
		public static dfProgressBar HpBar () { return Scenes.Control<dfProgressBar> ("BossHP", null, false); }

		/// <summary>
		/// Banners start off, so a test can check that the fight turns them on and the defeat turns
		/// them off.
		/// </summary>
		public static GameObject Banner ()
		{
			GameObject banner = Scenes.Object ("Banner");
			banner.SetActive (false);
			return banner;
		}

		public static GameObject Body (string name, float x, float y, bool active = true)
		{
			// On the Enemy layer with a 2 by 2 trigger box; passing active = false leaves the body
			// for a gate or lift to turn on, which is what the Boss2 to Boss8 fights check.
			GameObject boss = Scenes.Object (name, null, x, y, Layers.Enemy);
			boss.tag = "Boss";
			Scenes.Box (boss, 2, 2, true);
			Scenes.Body (boss, 0);
			// The state a controller would enter first.
			boss.AddComponent<Animator> ().Play ("Idle");
			boss.AddComponent<SpriteRenderer> ();
			if (!active) boss.SetActive (false);
			return boss;
		}

		/// <summary>
		/// Boss 1 with its chest, its fight area from left to x = 20, and the whole field in range.
		/// </summary>
		public static BossStatus One (float left)
		{
			// TotalHP 1000 is the base for the half-HP split in BossRuleTests; LCorner sits at
			// (left, 4) and RCorner at (20, -1), so left = -5 puts the gate and the player at x =
			// 3 inside the area and left = 10 does not.
			GameObject body = Body ("Boss", 16, 1);
			BossStatus boss = body.AddComponent<BossStatus> ();
			boss.TotalHP = 1000;
			boss.limitedDistance = 1000;
			boss.Chest = WeakSpot<BossWeakspot> (body);
			boss.LCorner = Scenes.Object ("LCorner", null, left, 4).transform;
			boss.RCorner = Scenes.Object ("RCorner", null, 20, -1).transform;
			return boss;
		}

		public static T WeakSpot<T> (GameObject boss, float x = 0, float y = 0) where T : BWeakSpot
		{
			// A child of the boss at a local offset, tagged "Boss" like the body, with its own 1
			// by 1 trigger; the caller passes the spot to the AI or hits it directly.
			GameObject spot = Scenes.Object ("WeakSpot", boss.transform, x, y, Layers.Enemy);
			spot.tag = "Boss";
			Scenes.Box (spot, 1, 1, true);
			return spot.AddComponent<T> ();
		}

		/// <summary>
		/// A damager on a switched-off trigger around the boss.
		/// </summary>
		public static T Damager<T> (Component parent, string name, float size = 6) where T : Component
		{
			// The box starts disabled; tests that need a hit right away enable collider2D
			// themselves, as with the Boss3 tongue, the Boss4 head and the Boss8 scythe, while the
			// others are left as they are.
			GameObject go = Scenes.Object (name, parent.transform, 0, 0, Layers.Enemy);
			Scenes.Box (go, size, size, true).enabled = false;
			return go.AddComponent<T> ();
		}

		/// <summary>
		/// A switched-off object the fight turns on.
		/// </summary>
		public static GameObject Off (string name)
		{
			// Gives a test a target whose activeSelf turns true only if the fight enables it.
			GameObject go = Scenes.Object (name);
			go.SetActive (false);
			return go;
		}

		/// <summary>
		/// The trigger that starts the fight, in the player's way.
		/// </summary>
		public static T Gate<T> (string name) where T : Component
		{
			// Placed at (3, 1) on the NoCollideProjectile layer with a 1 by 2 trigger, the same
			// spot where each test stands the player to start the fight.
			GameObject trigger = Scenes.Object (name, null, 3, 1, Layers.NoCollideProjectile);
			Scenes.Box (trigger, 1, 2, true);
			return trigger.AddComponent<T> ();
		}

		/// <summary>
		/// Hits of 100 on the weak spot: those short of the threshold leave the boss standing, the
		/// one that reaches it plays Hurt.
		/// </summary>
		public static void AssertFlinchesAt (Component boss, BWeakSpot spot, int hits)
		{
			// The loop runs hits - 1 times, so with hits = 6 five hits land without a flinch and
			// the sixth must bring Hurt.
			for (int i = 1; i < hits; i++) spot.RecieveDamage (new Hit (100));
			Assert.False (IsIn (boss, "Hurt"));
			spot.RecieveDamage (new Hit (100));
			Assert.True (IsIn (boss, "Hurt"));
		}

		/// <summary>
		/// The killing blow plays Die; the end of that animation clears the arena.
		/// </summary>
		public static void Defeat (Component boss, Action kill)
		{
			// Only the kill runs before Die is checked, so setting HP to 0 by itself has to start
			// the death animation.
			kill ();
			Assert.True (IsIn (boss, "Die"));
			Send (boss, "OnDieAnimationEnded");
			// Unity removes destroyed objects at the end of a frame, so this Step lets callers
			// check with GameObject.Find that the boss is gone.
			UnityHost.Step ();
		}

		public static bool IsIn (Component c, string state) { return Enemies.IsIn (c, state); }

		/// <summary>
		/// SendMessage reaches every component on the object, so a handler can be called by hand at
		/// a chosen moment instead of waiting for an animation to reach it.
		/// </summary>
		public static void Send (Component c, string message) { c.gameObject.SendMessage (message); }
	}

	/// <summary>
	/// Boss fights 1 to 8 from their triggers to their defeat.
	/// </summary>
	public class BossTests
	{
		/// <summary>
		/// The player and the Start click come before each test, because xUnit builds a new
		/// instance for every test.
		/// </summary>
		readonly PlayerStatus player = Game.Level ();

		public BossTests () { Game.Click ("Start"); }

		[Fact]
		public void Boss1WalksInFightsAndFallsRevealingTheGoal ()
		{
			BossStatus boss = null;
			GoalFlag goal = null;
			GameObject banner = null, spawner = null;
			BossCutscene cutscene = null;
			UnityHost.Build (() => {
				boss = Bosses.One (-5);
				GameObject body = boss.gameObject;
				boss.Cannon = Scenes.Object ("Cannon", body.transform).transform;
				boss.hpUI = Bosses.HpBar ();
				boss.DieExplosionFX = Scenes.Object ("Explosion");
				boss.DropFX = Scenes.Object ("Drop");
				boss.RockProjectilePrefab = UnityHost.BuildPrefab (null, () => {
					GameObject rock = Scenes.Object ("Rock", null, 0, 0, Layers.Enemy);
					Scenes.Body (rock, 1);
					return rock;
				});
				boss.Banners = new[] { banner = Bosses.Banner () };
				goal = Scenes.Object ("Goal", null, 30, 1).AddComponent<GoalFlag> ();
				goal.gameObject.AddComponent<Animator> ();
				spawner = Scenes.Object ("AmmoDrops");
				spawner.SetActive (false);
				GameObject trigger = Scenes.Object ("BossGate", null, 3, 1, Layers.NoCollideProjectile);
				Scenes.Box (trigger, 1, 2, true);
				cutscene = trigger.AddComponent<BossCutscene> ();
				cutscene.Boss = body;
				cutscene.sceneCamera = Camera.main.gameObject;
				// A mark higher than the boss: the walk is along x alone.
				cutscene.endPos = new Vector3 (13, 3, 0);
				cutscene.BulletRandomSpawn = spawner;
				cutscene.bossClip = UnityHost.Clip ("BossMusic", 100);
			});
			// After one Step and before the player reaches the gate, the boss is still disabled.
			UnityHost.Step ();
			Assert.False (boss.enabled);
			// Three steps on the gate are enough for the cutscene to pause the player, freeze the
			// camera and switch to the boss music.
			Objects.Stand (player, 3, 1);
			UnityHost.Run (3);
			Assert.True (player.IsPaused);
			Assert.True (Camera.main.GetComponent<SmoothFollow> ().Freeze);
			Assert.Equal ("BossMusic", Game.Music.clip.name);
			// The walk to endPos takes up to 400 steps; after it the boss, the ammo drops, the
			// banner and the hp bar are on and the player can move again.
			UnityHost.Run (400);
			Assert.True (boss.enabled);
			Assert.False (player.IsPaused);
			Assert.True (spawner.activeSelf);
			Assert.True (banner.activeSelf);
			Assert.True (boss.hpUI.IsVisible);

			// At full HP of 1000, above half, the first choice is Shoot, as in the rule test.
			Bosses.Send (boss, "OnIdleAnimationStart");
			UnityHost.Run (30);
			Assert.True (Bosses.IsIn (boss, "Shoot"));
			Bosses.Send (boss, "OnAnimationShoot");
			// Unity names an instantiated copy after its prefab with "(Clone)" added, so this
			// checks that the shot spawned a rock.
			Assert.NotNull (GameObject.Find ("Rock(Clone)"));
			Bosses.Send (boss, "EarthQuake");
			Assert.Equal (10, player.GetHP ());

			// A closed chest takes nothing; once it is open, a 100 hit takes 50, and the bar's
			// Value follows HP to 950.
			boss.Chest.RecieveDamage (new Hit (100));
			Assert.Equal (1000, boss.HP);
			Bosses.Send (boss, "OnChestOpened");
			boss.Chest.RecieveDamage (new Hit (100));
			Assert.Equal (950, boss.HP);
			Assert.Equal (950f, boss.hpUI.Value);

			Bosses.Defeat (boss, () => boss.HP = 0);
			Assert.False (boss.hpUI.IsVisible);
			Assert.False (banner.activeSelf);
			// Beating boss 1 sets the goal's Animator to Check and removes the object named
			// "Boss".
			Assert.True (Bosses.IsIn (goal, "Check"));
			Assert.Null (GameObject.Find ("Boss"));
		}

		[Fact]
		public void Boss2RisesBreathesFireFlinchesAndFalls ()
		{
			Boss2AI boss = null;
			Boss2Weakspot spot = null;
			BossFigth2Platform platform = null;
			GameObject banner = null, spawn = null, body = null;
			UnityHost.Build (() => {
				// Inactive until the gate runs, which the activeSelf check after the player steps
				// on it confirms.
				body = Bosses.Body ("Boss2", 12, 1, false);
				boss = body.AddComponent<Boss2AI> ();
				boss.TotalHP = 1000;
				boss.brainUpdateFreq = 0.2f;
				boss.hpUI = Bosses.HpBar ();
				boss.banners = new[] { banner = Bosses.Banner () };
				boss.BreathTrails.Add (new Vector2 (9, 1));
				boss.HitTrails.Add (new Vector2 (8, 1));
				GameObject flames = Scenes.Object ("Flames", body.transform);
				flames.AddComponent<ParticleSystem> ();
				// Flame sits under an object with a ParticleSystem and has IsFlame set, while Mace
				// hangs directly off the body; both use 12 by 12 trigger boxes that start
				// disabled.
				boss.Flame = Bosses.Damager<Boss2Damager> (flames.transform, "Flame", 12);
				boss.Flame.IsFlame = true;
				boss.Mace = Bosses.Damager<Boss2Damager> (body.transform, "Mace", 12);
				spot = Bosses.WeakSpot<Boss2Weakspot> (body);
				platform = Scenes.Object ("Platform").AddComponent<BossFigth2Platform> ();
				// A floating rock on the Ground layer under the platform, which stays disabled
				// until the gate turns the platform on.
				GameObject rock = Scenes.Object ("Rock1", platform.transform, 4, 3, Layers.Ground);
				Scenes.Box (rock, 2, 0.5f);
				rock.AddComponent<Animator> ();
				rock.AddComponent<FloatingRock> ();
				platform.enabled = false;
				spawn = Bosses.Off ("AmmoDrops");
				Boss2Trigger gate = Bosses.Gate<Boss2Trigger> ("Boss2Gate");
				gate.boss2 = body;
				gate.platform = platform;
				gate.BulletSpawnPoint = spawn;
			});
			Objects.Stand (player, 3, 1);
			UnityHost.Run (3);
			Assert.True (body.activeSelf);
			Assert.True (platform.enabled);
			Assert.True (spawn.activeSelf);
			Assert.True (Camera.main.GetComponent<SmoothFollow> ().Freeze);
			Assert.Equal (1000f, boss.hpUI.Value);

			// After the idle message, 200 steps lead to Blow; the flame message then costs the
			// player HP within two steps, leaving 20.
			Bosses.Send (boss, "OnIdleAnimation");
			UnityHost.Run (200);
			Assert.True (Bosses.IsIn (boss, "Blow"));
			Bosses.Send (boss, "OnActivateFlame");
			UnityHost.Run (2);
			Assert.Equal (20, player.GetHP ());

			// Six hits of 100 taking 50 each bring 1000 down to 700, with the flinch on the sixth.
			Bosses.AssertFlinchesAt (boss, spot, 6);
			Assert.Equal (700, boss.HP);

			boss.HP = 0;
			Assert.True (Bosses.IsIn (boss, "Die"));
			Assert.False (boss.hpUI.IsVisible);
			// Until the death animation ends the camera stays frozen; after that message and one
			// Step it is released, the banner goes off and Boss2 is gone.
			Bosses.Send (boss, "OnDieAnimationEnded");
			UnityHost.Step ();
			Assert.False (Camera.main.GetComponent<SmoothFollow> ().Freeze);
			Assert.False (banner.activeSelf);
			Assert.Null (GameObject.Find ("Boss2"));
		}

		[Fact]
		public void Boss3ChasesShootsItsTongueFlinchesFromAnyPartAndFalls ()
		{
			Boss3AI boss = null;
			Boss3Weakspot head = null;
			GameObject body = null, banner = null, jumper = null, spawn = null;
			UnityHost.Build (() => {
				body = Bosses.Body ("Boss3", 12, 1, false);
				boss = body.AddComponent<Boss3AI> ();
				boss.TotalHP = 1000;
				boss.brainUpdateFreq = 0.2f;
				boss.tongueDistance = 5;
				boss.hpUI = Bosses.HpBar ();
				boss.banners = new[] { banner = Bosses.Banner () };
				boss.body = Bosses.WeakSpot<Boss3Weakspot> (body);
				head = Bosses.WeakSpot<Boss3Weakspot> (body, -1, 1);
				// The tongue's box is enabled here so it can hit as soon as it is activated; the
				// tail's stays off.
				boss.tongue = Bosses.Damager<Boss3Damager> (body.transform, "Tongue", 1);
				boss.tongue.collider2D.enabled = true;
				boss.tail = Bosses.Damager<Boss3Damager> (body.transform, "Tail", 1);
				jumper = Scenes.Object ("Jumper");
				jumper.SetActive (false);
				boss.jumper = jumper;
				spawn = Bosses.Off ("AmmoDrops");
				Boss3Trigger gate = Bosses.Gate<Boss3Trigger> ("Boss3Gate");
				gate.boss3 = body;
				gate.BulletSpawnPoint = spawn;
			});
			Objects.Stand (player, 3, 1);
			UnityHost.Run (3);
			Assert.True (body.activeSelf);
			Assert.True (banner.activeSelf);
			// Instead of freezing the camera, this gate turns off SmoothFollow's useInfo, and the
			// defeat in other fights turns it back on.
			Assert.False (Camera.main.GetComponent<SmoothFollow> ().useInfo);

			UnityHost.Run (80);
			// Playing Running by hand, after 80 steps, moves the AI on; 120 more steps lead to
			// Shoot.
			body.GetComponent<Animator> ().Play ("Running");
			UnityHost.Run (120);
			Assert.True (Bosses.IsIn (boss, "Shoot"));
			Bosses.Send (boss, "OnActivateTongue");
			// The tongue is moved onto the player so that one activation hits regardless of where
			// the boss has gone.
			boss.tongue.transform.position = player.transform.position;
			UnityHost.Run (2);
			Assert.Equal (20, player.GetHP ());

			// A head hit of 100 takes 50 without a flinch; the second hit brings Hurt and resets
			// GetTotalDamageRecieved to 0, whichever part it landed on.
			head.RecieveDamage (new Hit (100));
			Assert.Equal (950, boss.HP);
			Assert.False (Bosses.IsIn (boss, "Hurt"));
			head.RecieveDamage (new Hit (100));
			Assert.True (Bosses.IsIn (boss, "Hurt"));
			Assert.Equal (0, boss.GetTotalDamageRecieved ());

			Bosses.Defeat (boss, () => boss.HP = 0);
			// Defeat turns on the jumper and hides the hp bar and banner.
			Assert.True (jumper.activeSelf);
			Assert.False (boss.hpUI.IsVisible);
			Assert.False (banner.activeSelf);
		}

		[Fact]
		public void Boss4ClimbsItsWallsBitesAndComesUprightWhenKilled ()
		{
			Boss4AI boss = null;
			Boss4Weakspot spot = null;
			GameObject body = null, door = null, blast = null, floor = null, spawn = null;
			UnityHost.Build (() => {
				body = Bosses.Body ("Boss4", 14, 1.2f, false);
				// The body's box is solid rather than a trigger, unlike the default from
				// Bosses.Body.
				body.GetComponent<BoxCollider2D> ().isTrigger = false;
				boss = body.AddComponent<Boss4AI> ();
				boss.TotalHP = 1000;
				boss.brainUpdateFreq = 0.2f;
				boss.hpUI = Bosses.HpBar ();
				boss.Head = Bosses.Damager<Boss4Damager> (body.transform, "Head", 1);
				boss.Head.collider2D.enabled = true;
				boss.bulletInitializer = body.transform;
				boss.webBulletPrefab = UnityHost.BuildPrefab (null, () => {
					GameObject web = Scenes.Object ("Web", null, 0, 0);
					Scenes.Body (web, 0, true);
					web.AddComponent<WebBullet> ().WebFXPrefab = Scenes.Object ("WebFX");
					web.SetActive (false);
					return web;
				});
				// Four limits: the floor corners at x 10 and 20 on y = 1, and the tops of the same
				// walls at y = 6.
				boss.AreaLimitPoints = new[] { Scenes.Object ("L", null, 10, 1).transform, Scenes.Object ("R", null, 20, 1).transform, Scenes.Object ("LT", null, 10, 6).transform, Scenes.Object ("RT", null, 20, 6).transform };
				door = Scenes.Object ("Door");
				blast = Scenes.Object ("DoorBlast");
				blast.SetActive (false);
				boss.Door = door;
				boss.DoorExplosionFX = new[] { blast };
				spot = Bosses.WeakSpot<Boss4Weakspot> (body);
				floor = Scenes.Object ("UpperFloor");
				floor.SetActive (false);
				spawn = Bosses.Off ("AmmoDrops");
				Boss4Trigger gate = Bosses.Gate<Boss4Trigger> ("Boss4Gate");
				gate.Boss4 = body;
				gate.UpperFloor = floor;
				gate.BulletRandomSpawn = spawn;
			});
			Objects.Stand (player, 3, 1);
			UnityHost.Run (3);
			Assert.True (body.activeSelf);
			Assert.True (floor.activeSelf);
			Assert.True (boss.hpUI.IsVisible);

			UnityHost.Run (90);
			Assert.True (boss.GetComponent<Animator> ().GetBool ("Moving"));
			body.GetComponent<Animator> ().Play ("Run");
			UnityHost.Run (120);
			Assert.True (Bosses.IsIn (boss, "Jump"));
			// Ten steps after the jump message the body is still upright at 0 degrees; 60 more
			// steps later it sits at 270 degrees on a wall.
			Bosses.Send (boss, "OnJumpAnimation");
			UnityHost.Run (10);
			Assert.Equal (0f, boss.transform.rotation.eulerAngles.z, 1);
			UnityHost.Run (60);
			Assert.Equal (270f, boss.transform.rotation.eulerAngles.z, 1);

			Bosses.Send (boss, "OnBiteAnimation");
			boss.Head.transform.position = player.transform.position;
			UnityHost.Run (2);
			Assert.Equal (20, player.GetHP ());

			Bosses.AssertFlinchesAt (boss, spot, 6);

			// After the death begins, 40 steps bring the rotation back to 0; only the end of the
			// death animation removes the door and shows the blast.
			boss.HP = 0;
			Assert.True (Bosses.IsIn (boss, "Die"));
			UnityHost.Run (40);
			Assert.Equal (0f, boss.transform.rotation.eulerAngles.z, 1);
			Bosses.Send (boss, "OnDieAnimationEnded");
			UnityHost.Step ();
			Assert.False (door.activeSelf);
			Assert.True (blast.activeSelf);
			Assert.False (boss.hpUI.IsVisible);
		}

		[Fact]
		public void Boss5FliesOverStrikesWithLightningBlowsWindFlinchesAndFalls ()
		{
			Boss5AI boss = null;
			Boss5WeakSpot left = null, right = null;
			GameObject body = null, banner = null, spawn = null;
			UnityHost.Build (() => {
				body = Bosses.Body ("Boss5", 10, 4, false);
				// A solid body at y = 4 above the player, with a wing weak spot one unit to each
				// side.
				body.GetComponent<BoxCollider2D> ().isTrigger = false;
				boss = body.AddComponent<Boss5AI> ();
				boss.TotalHP = 1000;
				boss.brainUpdateFreq = 0.2f;
				boss.flyingClip = UnityHost.Clip ("flying", 1);
				boss.confuseClip = UnityHost.Clip ("confuse", 1);
				boss.hpUI = Bosses.HpBar ();
				boss.banners = new[] { banner = Bosses.Banner () };
				left = Bosses.WeakSpot<Boss5WeakSpot> (body, -1, 0);
				right = Bosses.WeakSpot<Boss5WeakSpot> (body, 1, 0);
				boss.wings = new[] { left, right };
				boss.windArea = Bosses.Damager<Boss5Damager> (body.transform, "Wind", 12);
				GameObject bolt = Scenes.Object ("Bolt", body.transform);
				Scenes.Object ("Beam", bolt.transform).AddComponent<ParticleSystemRenderer> ();
				boss.bolt = bolt.AddComponent<LightningBolt> ();
				spawn = Bosses.Off ("AmmoDrops");
				Boss5Trigger gate = Bosses.Gate<Boss5Trigger> ("Boss5Gate");
				gate.Boss5 = body;
				gate.BulletSpawnPoint = spawn;
			});
			Objects.Stand (player, 3, 1);
			UnityHost.Run (3);
			Assert.True (body.activeSelf);
			Assert.True (banner.activeSelf);
			Assert.False (Camera.main.GetComponent<SmoothFollow> ().useInfo);

			// The attack choice is not fixed, so the loop steps up to 400 times until ThunderBolt,
			// by which time the boss must be within 1.5 of the player's x = 3.
			for (int i = 0; i < 400 && !Bosses.IsIn (boss, "ThunderBolt"); i++) UnityHost.Step ();
			Assert.True (Bosses.IsIn (boss, "ThunderBolt"));
			Assert.InRange (boss.transform.position.x, 1.5f, 4.5f);
			// The lightning leaves the player at 30, and the wind after two steps at 10;
			// OnWindAttackEnded closes that attack before the weak spot hits.
			Bosses.Send (boss, "OnShootAnimation");
			Assert.Equal (30, player.GetHP ());
			Bosses.Send (boss, "OnWindAttackAnimation");
			UnityHost.Run (2);
			Assert.Equal (10, player.GetHP ());
			Bosses.Send (boss, "OnWindAttackEnded");

			// One hit on each wing: the first takes 50 with no flinch, the second brings Hurt and,
			// 60 steps later, the confused state.
			left.RecieveDamage (new Hit (100));
			Assert.Equal (950, boss.HP);
			Assert.False (Bosses.IsIn (boss, "Hurt"));
			right.RecieveDamage (new Hit (100));
			Assert.True (Bosses.IsIn (boss, "Hurt"));
			UnityHost.Run (60);
			Assert.True (boss.isConfusing);
			// A second landing while stunned keeps a single stun loop.
			boss.transform.position += Vector3.up;
			UnityHost.Run (30);

			Bosses.Defeat (boss, () => boss.HP = 0);
			// Defeat must stop both the flying and the confuse clips and restore the camera's
			// useInfo.
			Assert.False (Game.Playing ("flying"));
			Assert.False (Game.Playing ("confuse"));
			Assert.False (banner.activeSelf);
			Assert.False (boss.hpUI.IsVisible);
			Assert.True (Camera.main.GetComponent<SmoothFollow> ().useInfo);
		}

		[Fact]
		public void Boss6WalksUpPunchesFlinchesAndBreaksTheWallWhenKilled ()
		{
			Boss6AI boss = null;
			Boss6WeakSpot spot = null;
			GameObject body = null, wall = null, rubble = null;
			UnityHost.Build (() => {
				body = Bosses.Body ("Boss6", 12, 1, false);
				boss = body.AddComponent<Boss6AI> ();
				boss.TotalHP = 1000;
				boss.brainUpdateFreq = 0.2f;
				boss.hpUI = Bosses.HpBar ();
				// Fist and Horn share one hit FX prefab and are placed one unit in front of the
				// body at different heights.
				GameObject hit = UnityHost.BuildPrefab (null, () => Scenes.Effect ("PunchFX"));
				boss.Fist = Scenes.Object ("Fist", body.transform, -1, 0.5f).AddComponent<Boss6Damager> ();
				boss.Fist.HitFXPrefab = hit;
				boss.Horn = Scenes.Object ("Horn", body.transform, -1, 1.5f).AddComponent<Boss6Damager> ();
				boss.Horn.HitFXPrefab = hit;
				spot = Bosses.WeakSpot<Boss6WeakSpot> (body);
				boss.weakspots = new[] { spot };
				boss.PowerFlameFX = Scenes.Object ("PowerFlame");
				wall = Scenes.Object ("Wall");
				rubble = Scenes.Object ("WallBreak");
				rubble.SetActive (false);
				boss.wall = wall;
				boss.wallBreakFX = new[] { rubble };
				// This gate turns on only the objects it is given, here the body itself.
				Bosses.Gate<Boss6Trigger> ("Boss6Gate").objectsToEnable = new[] { body };
			});
			Objects.Stand (player, 3, 1);
			UnityHost.Run (3);
			Assert.True (body.activeSelf);
			Assert.True (boss.hpUI.IsVisible);
			Assert.False (Camera.main.GetComponent<SmoothFollow> ().useInfo);

			UnityHost.Run (100);
			body.GetComponent<Animator> ().Play ("Walking");
			// Walking is played by hand after 100 steps, then the loop steps up to 300 times until
			// Punch comes up.
			for (int i = 0; i < 300 && !Bosses.IsIn (boss, "Punch"); i++) UnityHost.Step ();
			Assert.True (Bosses.IsIn (boss, "Punch"));
			Bosses.Send (boss, "OnActivateFist");
			// Half a unit above the player's position; one Step later the player is at 20 and the
			// fist is disarmed, so it cannot hit twice.
			boss.Fist.transform.position = player.transform.position + Vector3.up * 0.5f;
			UnityHost.Step ();
			Assert.Equal (20, player.GetHP ());
			Assert.False (boss.Fist.canDamagePlayer);

			// Two hits: the first leaves the boss standing, the second brings Hurt.
			Bosses.AssertFlinchesAt (boss, spot, 2);

			Bosses.Defeat (boss, () => boss.HP = 0);
			// Defeat hides the wall and shows the rubble in its place.
			Assert.False (wall.activeSelf);
			Assert.True (rubble.activeSelf);
			Assert.False (boss.hpUI.IsVisible);
		}

		[Fact]
		public void Boss7SlashesStabsTheGroundLosesAndRegrowsItsSwordAndFalls ()
		{
			Boss7AI boss = null;
			Boss7WeakSpot spot = null;
			SkelectonSword sword = null;
			GroundSword trap = null;
			GameObject body = null, banner = null, spawn = null;
			UnityHost.Build (() => {
				body = Bosses.Body ("Boss7", 12, 1, false);
				boss = body.AddComponent<Boss7AI> ();
				boss.walkClip = UnityHost.Clip ("Walk");
				boss.TotalHP = 1000;
				boss.brainUpdateFreq = 0.2f;
				boss.hpUI = Bosses.HpBar ();
				boss.banners = new[] { banner = Bosses.Banner () };
				GameObject blade = Scenes.Object ("Sword", body.transform, -1, 0, Layers.Enemy);
				blade.tag = "Boss";
				Scenes.Box (blade, 1, 1, true);
				blade.AddComponent<SpriteRenderer> ();
				sword = blade.AddComponent<SkelectonSword> ();
				// SwordDurable 60 is the damage each sword hit below deals, used to stop the walk
				// and later to break the sword.
				sword.SwordDurable = 60;
				boss.sword = sword;
				spot = Bosses.WeakSpot<Boss7WeakSpot> (body);
				boss.weakspots = new[] { spot };
				GroundSwords swords = Scenes.Object ("GroundSwords").AddComponent<GroundSwords> ();
				GameObject spike = Scenes.Object ("Spike", swords.transform, 3, 1, Layers.Enemy);
				Scenes.Box (spike, 1, 2, true);
				spike.AddComponent<Animator> ();
				trap = spike.AddComponent<GroundSword> ();
				spike.SetActive (false);
				swords.swords = new[] { trap };
				boss.gSwords = swords;
				spawn = Bosses.Off ("AmmoDrops");
				Boss7Trigger gate = Bosses.Gate<Boss7Trigger> ("Boss7Gate");
				gate.boss7 = body;
				gate.BulletSpawnPoint = spawn;
			});
			Objects.Stand (player, 3, 1);
			UnityHost.Run (3);
			Assert.True (body.activeSelf);
			Assert.True (spawn.activeSelf);
			Assert.True (banner.activeSelf);

			UnityHost.Run (80);
			body.GetComponent<Animator> ().Play ("Walking");
			UnityHost.Run (5);
			Assert.True (Game.Playing ("Walk"));
			// During Walking the walk clip plays; a 60 hit on the sword must zero the velocity and
			// stop the clip at once.
			sword.RecieveDamage (new Hit (60));
			Assert.Equal (Vector2.zero, boss.rigidbody2D.velocity);
			Assert.False (Game.Playing ("Walk"));
			UnityHost.Run (130);
			// After 130 steps, the idle message and the Idle state are set by hand before Walking,
			// so that the loop can reach Slash.
			Bosses.Send (boss, "OnIdleAnimation");
			body.GetComponent<Animator> ().Play ("Idle");
			UnityHost.Run (30);
			body.GetComponent<Animator> ().Play ("Walking");
			for (int i = 0; i < 300 && !Bosses.IsIn (boss, "Slash"); i++) UnityHost.Step ();
			Assert.True (Bosses.IsIn (boss, "Slash"));
			Bosses.Send (boss, "OnActivateSword");
			sword.transform.position = player.transform.position;
			UnityHost.Run (2);
			Assert.Equal (20, player.GetHP ());

			// The ground spike sits at x = 3 under the player, so stabbing the ground has the
			// player dying within two steps, and the blade is disarmed.
			Bosses.Send (boss, "OnStabbedGround");
			UnityHost.Run (2);
			Assert.True (player.isDying);
			Assert.False (sword.canDamagePlayer);

			// A second 60 hit sets swordBroke and hides the blade; 130 steps later the sword is
			// back with SwordGrow and its renderer on.
			sword.RecieveDamage (new Hit (60));
			Assert.True (boss.swordBroke);
			Assert.False (sword.renderer.enabled);
			UnityHost.Run (130);
			Assert.False (boss.swordBroke);
			Assert.True (Bosses.IsIn (boss, "SwordGrow"));
			Assert.True (sword.renderer.enabled);

			// Idle is restored by hand before the flinch check, which again needs two hits.
			Bosses.Send (boss, "OnIdleAnimation");
			body.GetComponent<Animator> ().Play ("Idle");
			UnityHost.Step ();
			Bosses.AssertFlinchesAt (boss, spot, 2);

			Bosses.Defeat (boss, () => boss.HP = 0);
			Assert.False (banner.activeSelf);
			Assert.False (boss.hpUI.IsVisible);
			Assert.True (Camera.main.GetComponent<SmoothFollow> ().useInfo);
		}

		[Fact]
		public void Boss8WaitsAtTheTopOfTheLiftCutsSummonsAndFalls ()
		{
			Boss8AI boss = null;
			Boss8Elevator lift = null;
			GameObject body = null, spawn = null;
			UnityHost.Build (() => {
				body = Bosses.Body ("Boss8", 14, 7, false);
				// The portal is added before Boss8AI, and autoSpawn is off, so Larval only appear
				// when the boss calls for them.
				body.AddComponent<EnemyPortal> ();
				boss = body.AddComponent<Boss8AI> ();
				boss.TotalHP = 1000;
				boss.brainUpdateFreq = 0.2f;
				boss.hpUI = Bosses.HpBar ();
				boss.head = Bosses.WeakSpot<Boss8WeakSpot> (body, 0, 1);
				boss.body = Bosses.WeakSpot<Boss8WeakSpot> (body);
				boss.scythe = Bosses.Damager<Boss8Damager> (body.transform, "Scythe", 1);
				boss.scythe.collider2D.enabled = true;
				EnemyPortal portal = body.GetComponent<EnemyPortal> ();
				portal.autoSpawn = false;
				portal.spawnFXPrefab = UnityHost.BuildPrefab (null, () => Scenes.Effect ("SpawnFX"));
				portal.enemyPrefabs = new[] { UnityHost.BuildPrefab (null, () => {
					GameObject go = Scenes.Object ("Larval", null, 0, 0, Layers.Enemy);
					go.AddComponent<Animator> ();
					go.AddComponent<Larval> ().InitCurve ();
					return go;
				}) };
				spawn = Bosses.Off ("AmmoDrops");
				// The lift is a 2 by 3 trigger at x = 3 with a Ground floor just below, so the
				// player standing at (3, 1) rides it up toward skyPosition.
				GameObject liftObject = Scenes.Object ("Lift", null, 3, 0);
				Scenes.Box (liftObject, 2, 3, true);
				Scenes.Box (Scenes.Object ("Floor", liftObject.transform, 0, -0.25f, Layers.Ground), 3, 0.5f);
				lift = liftObject.AddComponent<Boss8Elevator> ();
				lift.skyPosition = new Vector3 (3, 6, 0);
				lift.boss8 = body;
				lift.BulletSpawnPoint = spawn;
			});
			Objects.Stand (player, 3, 1);
			UnityHost.Run (3);
			Assert.True (player.IsPaused);
			// The player stays paused during the ride; after 150 steps it is released above y = 5
			// with the boss and ammo drops on.
			UnityHost.Run (150);
			Assert.True (body.activeSelf);
			Assert.True (spawn.activeSelf);
			Assert.False (player.IsPaused);
			Assert.True (player.transform.position.y > 5);
			Assert.True (boss.hpUI.IsVisible);

			Bosses.Send (boss, "OnVisible");
			for (int i = 0; i < 300 && !Bosses.IsIn (boss, "NormalCut"); i++) UnityHost.Step ();
			Assert.True (Bosses.IsIn (boss, "NormalCut"));
			Bosses.Send (boss, "OnActivateSword");
			boss.scythe.transform.position = player.transform.position;
			UnityHost.Run (2);
			Assert.Equal (20, player.GetHP ());
			// Three deactivation messages are expected to leave exactly two Larval in the scene.
			for (int i = 0; i < 3; i++) Bosses.Send (boss, "OnDeactivateSword");
			Assert.Equal (2, Object.FindObjectsOfType<Larval> ().Length);

			// Only the body spot brings Hurt after one hit, the head spot does not.
			boss.head.RecieveDamage (new Hit (100));
			Assert.False (Bosses.IsIn (boss, "Hurt"));
			boss.body.RecieveDamage (new Hit (100));
			Assert.True (Bosses.IsIn (boss, "Hurt"));

			boss.HP = 0;
			Assert.True (Bosses.IsIn (boss, "Die"));
			Bosses.Send (boss, "OnDieAnimationEnded");
			// After the death animation ends, 150 steps bring the lift back below y = 1.5 and the
			// camera's useInfo back on.
			UnityHost.Run (150);
			Assert.False (boss.hpUI.IsVisible);
			Assert.True (lift.transform.position.y < 1.5f);
			Assert.True (Camera.main.GetComponent<SmoothFollow> ().useInfo);
		}

		[Fact]
		public void TheFinaleBossFadesAndOpensTheWayWhenBeaten ()
		{
			BossFinale finale = null;
			GameObject banner = null, exit = null;
			SmoothFollow follow = Camera.main.GetComponent<SmoothFollow> ();
			UnityHost.Build (() => {
				GameObject heart = Scenes.Object ("Heart", null, 10, 2, Layers.Enemy);
				heart.tag = "Boss";
				Scenes.Box (heart, 2, 2, true);
				SpriteRenderer look = heart.AddComponent<SpriteRenderer> ();
				finale = heart.AddComponent<BossFinale> ();
				// HP 200 and a fade of 0.5 are the numbers the checks below rely on.
				finale.HP = 200;
				finale.HPBar = Bosses.HpBar ();
				finale.sm = follow;
				finale.banner = banner = Scenes.Object ("FinaleBanner");
				exit = Scenes.Object ("Exit");
				exit.SetActive (false);
				finale.ObjectsToEnable = new[] { exit };
				finale.fadeDuration = 0.5f;
			});
			// After 200 steps the bar shows and the camera field of view is at 70.
			UnityHost.Run (200);
			Assert.True (finale.HPBar.IsVisible);
			Assert.Equal (70f, Camera.main.fieldOfView);

			// A 200 hit leaves the bar at 100, half of it taken; the second hit ends the fight and
			// hides the bar.
			finale.RecieveDamage (new Hit (200));
			Assert.Equal (100f, finale.HPBar.Value);
			finale.RecieveDamage (new Hit (200));
			Assert.False (finale.HPBar.IsVisible);
			// Within 40 steps the sprite's alpha fades to 0, the exit turns on and the banner goes
			// off; 200 more steps bring the field of view to 45.
			UnityHost.Run (40);
			Assert.Equal (0f, finale.GetComponent<SpriteRenderer> ().color.a, 2);
			Assert.True (exit.activeSelf);
			Assert.False (banner.activeSelf);
			UnityHost.Run (200);
			Assert.Equal (45f, Camera.main.fieldOfView);
		}
	}
}
