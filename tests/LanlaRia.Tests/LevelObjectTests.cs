/*
 * Tests level objects by groups: vehicles, platforms, hazards and goal items, each on a fresh
 * level. Objects.Make builds an object with its parts, adds the component under test, sets its
 * fields and runs one frame. Objects.Stand puts the player somewhere at rest. Most checks run a
 * fixed number of frames and then read positions, HP, animator states or active flags.
 */
using System;
using System.Linq;
using LanlaRia.Example;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace LanlaRia.Tests
{
	/// <summary>
	/// Builds level objects beside the player of "Level 1(1)", as a scene would hold them.
	/// </summary>
	static class Objects
	{
		/// <summary>
		/// Inside the build step the order is: make the object, add its parts through parts, add T,
		/// then set its fields through fields. Colliders, renderers and animators therefore exist
		/// before T is added, and field values are set only after T exists. made is assigned inside
		/// the lambda, so the value returned is whatever the build step assigned. The closing Step
		/// gives the new component one frame before the caller checks it.
		/// </summary>
		public static T Make<T> (string name, float x, float y, int layer, Action<GameObject> parts = null, Action<T> fields = null) where T : Component
		{
			T made = null;
			UnityHost.Build (() => {
				GameObject go = Scenes.Object (name, null, x, y, layer);
				if (parts != null) parts (go);
				made = go.AddComponent<T> ();
				if (fields != null) fields (made);
			});
			UnityHost.Step ();
			return made;
		}

		public static void Stand (PlayerStatus player, float x, float y)
		{
			// Velocity is zeroed along with the position, so the player starts from rest and
			// earlier motion does not carry it off the spot.
			player.transform.position = new Vector3 (x, y, 0);
			player.rigidbody2D.velocity = Vector2.zero;
		}
	}

	/// <summary>
	/// Job O1: vehicles.
	/// </summary>
	public class VehicleTests
	{
		/// <summary>
		/// A new instance for each test means a freshly loaded level and player for each test.
		/// </summary>
		readonly PlayerStatus player = Game.Level ();

		[Fact]
		public void StandingOnTheCarRidesItToItsEndAndRespawnSendsItHome ()
		{
			// Uses the car already in the scene. The player placed on it at x 70 becomes its
			// child, the car is still near x 70 after 40 frames, and within 500 more both the car
			// and the player are past x 98.
			Car car = Object.FindObjectOfType<Car> ();
			Objects.Stand (player, 70, 2.1f);
			UnityHost.Run (10);
			Assert.Same (car.transform, player.transform.parent);
			UnityHost.Run (30);
			Assert.Equal (70f, car.transform.position.x, 1);
			UnityHost.Run (500);
			Assert.True (car.transform.position.x > 98);
			Assert.True (player.transform.position.x > 98);
			Assert.True (car.GetComponent<Animator> ().GetCurrentAnimatorStateInfo (0).IsName ("Ignition"));

			Game.OffAndOn ("Car");
			EventManager<Transform>.Broadcast ("BeforeRespawn", player.transform);
			// After the respawn broadcast the car must drive back to below x 72 within 600 frames.
			UnityHost.Run (600);
			Assert.True (car.transform.position.x < 72);
		}

		[Fact]
		public void BoatAndOxCartAnimateWhileMovingAndTheFinalCartHidesTheControls ()
		{
			Animator paddle = null;
			// The paddle animator is captured in the parts callback and then handed to the boat in
			// the fields callback.
			Boat boat = Objects.Make<Boat> ("Boat", 5, 0.5f, Layers.Vehicle, go => {
				Scenes.Box (go, 3, 1);
				paddle = go.AddComponent<Animator> ();
			}, b => {
				b.animators = new[] { paddle };
				// A mark at another height: the boat goes along x alone.
				b.endPoint = new Vector3 (9, -1, 0);
				b.waterSplashPrefab = UnityHost.BuildPrefab (null, () => Scenes.Effect ("Splash"));
			});
			boat.Move ();
			UnityHost.Run (5);
			// Moving is true while the boat travels from x 5 toward 9 and false once it has
			// arrived at x 8 or more.
			Assert.True (paddle.GetBool ("Moving"));
			UnityHost.Run (60);
			Assert.False (paddle.GetBool ("Moving"));
			Assert.True (boat.transform.position.x >= 8);

			dfControl jump = Game.Find<dfControl> ("JumpButton");
			OxCart cart = Objects.Make<OxCart> ("OxCart", -5, 0.5f, Layers.Vehicle, go => {
				Scenes.Box (go, 3, 1);
				go.AddComponent<FinalVehicle> ().guis = new[] { jump };
			}, c => {
				c.disablePlayer = true;
				c.endPoint = new Vector3 (-1, 0.5f, 0);
			});
			// No frame runs between Move and the check, so the jump button must be hidden by the
			// Move call itself.
			cart.Move ();
			Assert.False (jump.IsVisible);
			UnityHost.Run (80);
			Assert.True (cart.transform.position.x >= -2);
		}

		[Fact]
		public void PushingCarFastCarAndBurningTires ()
		{
			PushingCar pushing = Objects.Make<PushingCar> ("PushingCar", 3, 0.5f, Layers.Vehicle, go => {
				Scenes.Box (go, 2, 1);
				Scenes.Body (go, 0, true);
				go.AddComponent<Animator> ();
			}, p => p.endPoint = new Vector3 (20, 0.5f, 0));
			// The player stands on the pushing car at x 3. Within 400 frames the car passes x 18,
			// close to its end at x 20.
			Objects.Stand (player, 3, 2);
			UnityHost.Run (400);
			Assert.True (pushing.transform.position.x > 18);

			FastCar fast = Objects.Make<FastCar> ("FastCar", 40, 0.5f, Layers.Enemy, go => {
				Scenes.Box (go, 2, 1, true);
				Scenes.Body (go, 0);
				go.AddComponent<SpriteRenderer> ();
				go.AddComponent<Animator> ();
			}, f => {
				// With visibility turned off as the trigger, only the FastCarTrigger starts it. A
				// speed of -10 sends it left from x 40 toward the player.
				f.useVisibilityAsTrigger = false;
				f.carSpeed = -10;
			});
			Objects.Make<FastCarTrigger> ("FastCarTrigger", player.transform.position.x, 1, Layers.NoCollideProjectile, go => Scenes.Box (go, 2, 2, true), t => t.fastCar = fast);
			UnityHost.Run (5);
			// The trigger removes itself once it fires, and the car must be in its Moving state.
			Assert.Null (GameObject.Find ("FastCarTrigger"));
			Assert.True (fast.GetComponent<Animator> ().GetCurrentAnimatorStateInfo (0).IsName ("Moving"));
			UnityHost.Run (150);
			// After the car passes, the player's HP must be at most 20.
			Assert.True (player.GetHP () <= 20);

			GameObject fire = null;
			SpriteRenderer wheel = null;
			// The tire is placed 4 to the right of and 0.5 above the player. Its fire child starts
			// inactive.
			WheelTire tire = Objects.Make<WheelTire> ("Tire", player.transform.position.x + 4, player.transform.position.y + 0.5f, 0, go => {
				Scenes.Box (go, 1, 1, true);
				wheel = go.AddComponent<SpriteRenderer> ();
				fire = Scenes.Object ("Burning", go.transform);
				fire.SetActive (false);
			}, t => {
				t.burningFX = fire;
				t.wheelRenderes = new Renderer[] { wheel };
			});
			// Picks up the fire bullet and shoots once. The burn then takes effect in stages: the
			// fire shows within 30 frames, the wheel is hidden 70 frames later, and the collider
			// turns off 70 frames after that.
			EventManager<GameItemsInfo>.Broadcast ("PickedUpNewItem", LanlaRia.ItemManager.instance.GetBulletInfoByName ("FireBullet"));
			EventManager.Broadcast ("TriggerShoot");
			UnityHost.Run (30);
			Assert.True (fire.activeSelf);
			UnityHost.Run (70);
			Assert.False (wheel.enabled);
			UnityHost.Run (70);
			Assert.False (tire.collider2D.enabled);
		}
	}

	/// <summary>
	/// Job O2: platforms.
	/// </summary>
	public class PlatformTests
	{
		readonly PlayerStatus player = Game.Level ();

		[Fact]
		public void ElevatorCarriesThePlayerThroughItsPoints ()
		{
			Elevator elevator = Object.FindObjectOfType<Elevator> ();
			// Each loop is capped at 300 steps so the test cannot hang. The assert after a loop
			// then shows whether the elevator really reached the height or the cap was hit first.
			for (int i = 0; i < 300 && elevator.transform.position.y > 0; i++) UnityHost.Step ();
			Objects.Stand (player, 30, 1.1f);
			for (int i = 0; i < 300 && elevator.transform.position.y < 3.5f; i++) UnityHost.Step ();
			Assert.True (elevator.transform.position.y >= 3.5f);
			// A player carried by the elevator must stay 1.25 above it, within one decimal place.
			Assert.Equal (elevator.transform.position.y + 1.25f, player.transform.position.y, 1);
			for (int i = 0; i < 300 && elevator.transform.position.y > 0; i++) UnityHost.Step ();
			Assert.True (elevator.transform.position.y <= 0);
		}

		[Fact]
		public void FallingFragileSplittingAndFloatingGround ()
		{
			FallingGround falling = Objects.Make<FallingGround> ("Falling", -6, 3, Layers.Ground, go => {
				Scenes.Box (go, 2, 0.5f);
				Scenes.Body (go, 0, true);
			}, f => f.delayReturn = 2);
			FragileRock rock = Objects.Make<FragileRock> ("Fragile", -3, 3, Layers.Ground, go => {
				Scenes.Box (go, 2, 0.5f);
				go.AddComponent<SpriteRenderer> ();
				go.AddComponent<AudioSource> ();
			}, r => r.breakClip = UnityHost.Clip ("Break"));
			EarthSplit split = Objects.Make<EarthSplit> ("Split", 4, 3, Layers.Ground, go => {
				Scenes.Box (go, 2, 0.5f);
				go.AddComponent<SpriteRenderer> ();
			});
			FloatingRock floating = Objects.Make<FloatingRock> ("Floating1", 8, 3, Layers.Ground, go => {
				Scenes.Box (go, 2, 0.5f);
				go.AddComponent<SpriteRenderer> ();
				go.AddComponent<Animator> ();
			});

			// The player stands on the falling ground. Within 40 frames its gravity scale must be
			// 5. Within 120 more it must be back at y 3 and kinematic, with delayReturn set to 2.
			Objects.Stand (player, -6, 4.3f);
			UnityHost.Run (40);
			Assert.Equal (5f, falling.rigidbody2D.gravityScale);
			UnityHost.Run (120);
			Assert.Equal (3f, falling.transform.position.y, 2);
			Assert.True (falling.rigidbody2D.isKinematic);

			Objects.Stand (player, -3, 4.3f);
			// Within 70 frames of being stood on, the fragile rock loses its collider and
			// renderer. Its collider is back within 100 more frames.
			UnityHost.Run (70);
			Assert.False (rock.collider2D.enabled);
			Assert.False (rock.renderer.enabled);
			UnityHost.Run (100);
			Assert.True (rock.collider2D.enabled);

			Objects.Stand (player, 4, 4.3f);
			UnityHost.Run (90);
			Assert.False (split.gameObject.activeSelf);

			Objects.Stand (player, 8, 4.3f);
			// The floating rock plays On while stood on. Collapse turns its collider off at once,
			// and within 200 frames it is back at y 3 with the collider on.
			UnityHost.Run (10);
			Assert.True (floating.GetComponent<Animator> ().GetCurrentAnimatorStateInfo (0).IsName ("On"));
			floating.Collapse ();
			Assert.False (floating.collider2D.enabled);
			UnityHost.Run (200);
			Assert.True (floating.collider2D.enabled);
			Assert.Equal (3f, floating.transform.position.y, 1);
		}

		[Fact]
		public void JumperBouncesAndCratesFallOnThePlayer ()
		{
			Objects.Make<Jumper> ("Jumper", 3, 0.25f, Layers.Ground, go => Scenes.Box (go, 2, 0.5f));
			Objects.Stand (player, 3, 2);
			UnityHost.Run (40);
			Assert.True (player.transform.position.y > 3);
			// A bounce must lift the player above y 3 and set MaxHeightVel to 8.
			Assert.Equal (8f, player.MaxHeightVel);

			UnityHost.Run (120);
			Objects.Stand (player, 8, 1);
			UnityHost.Run (10);
			float x = player.transform.position.x;
			GameObject ledge = Scenes.Object ("Ledge", null, x, 5, Layers.Ground);
			Scenes.Box (ledge, 2, 1);
			// The container starts on a ledge at y 5, straight above the player, on layer 15. The
			// ledge's collider is turned off after 10 frames so the container drops. The player
			// must end at HP 10, with the container moved to layer 21.
			HeavyContainer container = Objects.Make<HeavyContainer> ("Container", x, 6, 15, go => {
				Scenes.Box (go, 1, 1);
				Scenes.Body (go);
			});
			UnityHost.Run (10);
			ledge.collider2D.enabled = false;
			UnityHost.Run (90);
			Assert.Equal (10, player.GetHP ());
			Assert.Equal (21, container.gameObject.layer);

			GameObject fx = UnityHost.BuildPrefab (null, () => Scenes.Effect ("Dust"));
			// The chain, the wire and the crate hanging one unit below the wire are all built in
			// one step, with the player placed under them at x -5. Within 90 frames the player
			// must be dying.
			UnityHost.Build (() => {
				GameObject chain = Scenes.Object ("Chain", null, -5, 8);
				Objects.Stand (player, -5, 1);
				BreakableWire wire = Scenes.Object ("Wire", chain.transform, 0, 0, Layers.Enemy).AddComponent<BreakableWire> ();
				Scenes.Box (wire.gameObject, 0.2f, 1, true);
				GameObject crate = Scenes.Object ("Crate", chain.transform, 0, -1);
				Scenes.Box (crate, 1, 1);
				Scenes.Body (crate);
				crate.AddComponent<HeavyCrate> ().HitFXPrefab = fx;
			});
			UnityHost.Run (90);
			Assert.True (player.isDying);
		}

		[Fact]
		public void CrateManagerLowersANewChainAndWireBreaks ()
		{
			GameObject chainPrefab = UnityHost.BuildPrefab (null, () => {
				GameObject root = new GameObject ("ChainRoot");
				Scenes.Object ("Chain", root.transform);
				return root;
			});
			// With stops at (10,6) and (14,6), the lowered chain must reach y 6 within 300 frames
			// and then move on past x 12.
			Objects.Make<HeavyCrateManager> ("Cranes", 10, 10, 0, null, m => {
				m.ChainPrefab = chainPrefab;
				m.StoppingPositions = new[] { new Vector2 (10, 6), new Vector2 (14, 6) };
				m.yieldToMove = 0.5f;
			});
			GameObject chain = GameObject.Find ("Chain");
			UnityHost.Run (300);
			Assert.Equal (6f, chain.transform.position.y, 0);
			Assert.True (chain.transform.position.x > 12);

			BreakableWire wire = Objects.Make<BreakableWire> ("Wire", 0, 5, Layers.Enemy, go => Scenes.Box (go, 1, 1));
			// 39 damage leaves the wire in place, and one more, 40 in all, removes it. The removal
			// shows only after the following step.
			wire.RecieveDamage (new Hit (39));
			Assert.NotNull (GameObject.Find ("Wire"));
			wire.RecieveDamage (new Hit (1));
			UnityHost.Step ();
			Assert.Null (GameObject.Find ("Wire"));
		}
	}

	/// <summary>
	/// Job O3: hazards.
	/// </summary>
	public class HazardTests
	{
		readonly PlayerStatus player = Game.Level ();

		[Fact]
		public void SpearsHurtOnlyWhileArmed ()
		{
			WoodenSpear spear = null;
			// The vertical spears hang at y 6 over the player. After 40 frames HP must be 10, and
			// the group is then turned off so it cannot hit during the horizontal part.
			Objects.Make<WoodenSpearsVertical> ("Spears", 0, 6, 0, go => {
				GameObject s = Scenes.Object ("Spear", go.transform, 0, 0, Layers.CollidePlayerOnly);
				Scenes.Box (s, 0.3f, 2, true);
				Scenes.Body (s, 0);
				spear = s.AddComponent<WoodenSpear> ();
			}, v => {
				v.Spears = new[] { spear };
				v.elapseTime = 0.2f;
			});
			UnityHost.Run (40);
			Assert.Equal (10, player.GetHP ());
			GameObject.Find ("Spears").SetActive (false);

			WoodenSpear flat = null;
			Objects.Make<WoodenSpearHorizontal> ("Row", 0, 0, 0, go => {
				GameObject s = Scenes.Object ("Flat", null, 6, 1, Layers.CollidePlayerOnly);
				Scenes.Box (s, 1, 0.3f, true);
				Scenes.Body (s, 0, true);
				flat = s.AddComponent<WoodenSpear> ();
			}, h => {
				h.Spears = new[] { flat };
				// The flat spear starts at x 6 and drops to (0,1), where the player stands. After
				// one hit HP is 10 and the spear no longer damages, so it hits only once.
				h.dropPositions = new[] { new Vector3 (0, 1, 0) };
				h.elapseTime = 0.1f;
			});
			player.RegainHP (40);
			Objects.Stand (player, 0.5f, 1);
			UnityHost.Run (30);
			Assert.Equal (10, player.GetHP ());
			Assert.False (flat.canDamagePlayer);
		}

		[Fact]
		public void LightningFromACloudStrikesThePlayerBelowIt ()
		{
			LightningBolt bolt = null;
			ThunderCloud cloud = Objects.Make<ThunderCloud> ("Cloud", 0, 8, 0, go => {
				go.AddComponent<Animator> ();
				go.AddComponent<AudioSource> ();
				GameObject b = Scenes.Object ("Bolt", go.transform);
				Scenes.Object ("Beam", b.transform).AddComponent<ParticleSystemRenderer> ();
				bolt = b.AddComponent<LightningBolt> ();
			}, c => {
				// The renderer is added in the fields callback and set on the cloud together with
				// the bolt and its shoot duration.
				c.rend = c.gameObject.AddComponent<SpriteRenderer> ();
				c.bolt = bolt;
				c.yieldShootDuration = 0.5f;
			});
			UnityHost.Run (40);
			Assert.True (cloud.GetComponent<Animator> ().GetBool ("Shoot"));
			// The message makes the bolt strike at once: HP falls from 40 to 30, and the beam's
			// lengthScale must be about 8.
			cloud.gameObject.SendMessage ("OnActivateLightning");
			Assert.Equal (30, player.GetHP ());
			Assert.Equal (8f, bolt.GetComponentInChildren<ParticleSystemRenderer> ().lengthScale, 1);
		}

		[Fact]
		public void GasWindStoneAndWater ()
		{
			Objects.Stand (player, 40, 1);
			// The player stands in the scene's gas at x 40. The loop runs until HP changes from
			// 40, with a cap of 200 steps, and the change must be to 30.
			for (int i = 0; i < 200 && player.GetHP () == 40; i++) UnityHost.Step ();
			Assert.Equal (30, player.GetHP ());

			Objects.Make<WindArea> ("Wind", 0, 3, 0, go => Scenes.Box (go, 4, 6, true), w => w.windDirection = WindArea.WindDirections.Up);
			Objects.Stand (player, 0, 1);
			UnityHost.Run (20);
			Assert.True (player.transform.position.y > 2);

			Objects.Stand (player, 10, 1);
			UnityHost.Run (60);
			// With damage 15 and culling off, the stone is pushed left at 8 from x 16 toward the
			// player at x 10. It must be gone after the hit, and HP goes from 30 to 15.
			RollingStone stone = Objects.Make<RollingStone> ("Stone", 16, 0.5f, 0, go => {
				go.AddComponent<CircleCollider2D> ();
				Scenes.Body (go);
			}, s => {
				s.Damage = 15;
				s.enableCulling = false;
			});
			stone.Activate ();
			stone.rigidbody2D.velocity = new Vector2 (-8, 0);
			UnityHost.Run (60);
			Assert.Null (GameObject.Find ("Stone"));
			Assert.Equal (15, player.GetHP ());

			GameObject water = null;
			WaterPipe pipe = Objects.Make<WaterPipe> ("Pipe", 20, 3, Layers.Enemy, go => {
				Scenes.Box (go, 1, 1);
				water = Scenes.Object ("Jet", go.transform);
				water.SetActive (false);
			}, p => p.water = water);
			// Four hits of 10 turn the jet on and the pipe off. activeSelf reads the jet's own
			// flag, so it stays true even though its parent is now inactive.
			for (int i = 0; i < 4; i++) pipe.RecieveDamage (new Hit (10));
			Assert.True (water.activeSelf);
			Assert.False (pipe.gameObject.activeSelf);

			Objects.Make<WaterPump> ("Pump", 12, 1, 0, go => Scenes.Box (go, 2, 2, true), p => p.pumpClip = UnityHost.Clip ("Pump"));
			// The player first settles for 60 frames at x 10 and then steps into the pump at x 12.
			// MaxHeightVel and the vertical velocity must both be 8.
			Objects.Stand (player, 10, 1);
			UnityHost.Run (60);
			Objects.Stand (player, 12, 1);
			UnityHost.Run (10);
			Assert.Equal (8f, player.MaxHeightVel);
			Assert.Equal (8f, player.rigidbody2D.velocity.y, 1);
		}

		[Fact]
		public void DivingIntoTheLakeSplashes ()
		{
			Objects.Make<Lake> ("Lake", 6, 1, Layers.Water, go => {
				Scenes.Box (go, 4, 2, true);
				go.AddComponent<AudioSource> ();
			});
			GameObject splash = UnityHost.BuildPrefab (null, () => {
				GameObject s = new GameObject ("Splash");
				s.AddComponent<SpriteRenderer> ();
				s.AddComponent<WaterSplash> ().splashClip = UnityHost.Clip ("Splash");
				return s;
			});
			WaterDivable diver = Objects.Make<WaterDivable> ("Diver", 3, 1, 0, go => {
				Scenes.Box (go, 1, 1);
				Scenes.Body (go, 0);
			}, d => {
				d.SplashPrefab = splash;
				d.levelHasWater = true;
			});
			// The diver moves right at 4 from x 3 into the lake around x 6. Within 30 frames it
			// must be in the water with the Splash clip playing.
			diver.rigidbody2D.velocity = new Vector2 (4, 0);
			UnityHost.Run (30);
			Assert.True (diver.isInWater);
			Assert.True (Game.Playing ("Splash"));
		}
	}

	/// <summary>
	/// Job O4: checkpoints, goal and fireworks.
	/// </summary>
	public class GoalTests
	{
		readonly PlayerStatus player = Game.Level ();

		[Fact]
		public void GoalFlagFireworksAndCulling ()
		{
			GoalFlag flag = Objects.Make<GoalFlag> ("Flag", 3, 1, 0, go => {
				Scenes.Box (go, 1, 2, true);
				go.AddComponent<Animator> ();
			});
			Objects.Stand (player, 3, 1);
			// Touching the flag plays Check and turns its collider off, so the goal is reached
			// only once.
			UnityHost.Run (3);
			Assert.True (flag.GetComponent<Animator> ().GetCurrentAnimatorStateInfo (0).IsName ("Check"));
			Assert.False (flag.collider2D.enabled);

			// Three explosions with a yield time of 0.25. Boom is heard within 20 frames, and the
			// firework turns itself off within 40 more.
			FireWork fireWork = Objects.Make<FireWork> ("FireWork", 5, 5, 0, null, f => {
				f.clip = UnityHost.Clip ("Boom", 0.2f);
				f.numberOfExplosion = 3;
				f.yieldTime = 0.25f;
			});
			UnityHost.Run (20);
			Assert.True (Game.Playing ("Boom"));
			UnityHost.Run (40);
			Assert.False (fireWork.gameObject.activeSelf);

			// An object tagged CullingLeft at x -40 is turned off while the player is far from it
			// and turned back on once the player stands at x -30.
			GameObject far = Scenes.Object ("FarThing", null, -40, 1);
			far.tag = "CullingLeft";
			Objects.Make<CullingItem> ("Culling", 0, 0, 0);
			UnityHost.Run (70);
			Assert.False (far.activeSelf);
			Objects.Stand (player, -30, 1);
			UnityHost.Run (70);
			Assert.True (far.activeSelf);
		}
	}
}
