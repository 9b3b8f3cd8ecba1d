/*
 * The builder of "Level 1(1)" (and, with the same ground, "Level 2(1)" and "Finale"): ground with a
 * pit, the player (the heroes Sao and Sok, as their scripts read them), the camera, the on-screen
 * controls, checkpoints, a death area, a coin, a fruit, a diamond, a moving platform, a fly trap, a
 * gas leak and a car, the level's screens, and the prefabs the player's scripts load by path. Art and sound are
 * blank placeholders.
 */
using System;
using UnityEngine;

namespace LanlaRia.Example
{
	public static partial class Scenes
	{
		/// <summary>
		/// An object on a layer under parent, at a local position.
		/// </summary>
		public static GameObject Object (string name, Component parent = null, float x = 0, float y = 0, int layer = 0)
		{
			GameObject go = new GameObject (name);
			go.layer = layer;
			// A null parent leaves the object at the scene root, where the local position is also
			// its world position.
			if (parent) go.transform.parent = parent.transform;
			go.transform.localPosition = new Vector3 (x, y, 0);
			return go;
		}

		public static BoxCollider2D Box (GameObject go, float width, float height, bool trigger = false)
		{
			BoxCollider2D box = go.AddComponent<BoxCollider2D> ();
			box.size = new Vector2 (width, height);
			box.isTrigger = trigger;
			return box;
		}

		public static Rigidbody2D Body (GameObject go, float gravityScale = 1, bool kinematic = false)
		{
			Rigidbody2D body = go.AddComponent<Rigidbody2D> ();
			body.gravityScale = gravityScale;
			body.isKinematic = kinematic;
			// fixedAngle stops the physics engine from rotating the body, so each object stays
			// upright.
			body.fixedAngle = true;
			return body;
		}

		/// <summary>
		/// This overload builds the non-final level, with the level-complete popup rather than the
		/// final one.
		/// </summary>
		static void Level () { Level (false); }

		public static void Level (bool final)
		{
			// The prefabs are registered before anything that might load them by path is created.
			Prefabs ();
			// The first ground is centred at x 20 and 60 wide, so it spans -10 to 50. The second
			// is centred at 102 and 96 wide, so it spans 54 to 150. The 4-unit gap between them is
			// the pit, and with a height of 2 centred at y -1, both grounds have their top at y 0.
			Box (Object ("Ground", null, 20, -1, Layers.Ground), 60, 2);
			Box (Object ("Ground", null, 102, -1, Layers.Ground), 96, 2);
			// Level triggers lie on the layer projectiles pass through.
			GameObject pit = Object ("DeathArea", null, 52, -6, Layers.NoCollideProjectile);
			// With zero gravity, the pit's body holds its place. The 10-wide trigger at x 52 spans
			// 47 to 57, covering the gap below ground.
			Body (pit, 0);
			Box (pit, 10, 2, true);
			pit.AddComponent<DeathArea> ();

			// The end checkpoint is built first so that Checkpoint1 can reference it. Checkpoint2
			// itself has no end.
			Checkpoints end = Checkpoint ("Checkpoint2", 60, null);
			Checkpoint ("Checkpoint1", 0, end);

			GameObject coin = Object ("Coin", null, 6, 0.5f, Layers.Consumable);
			// The coin gets a trigger collider and no Rigidbody2D, unlike the pickups made by
			// Pickup.
			coin.AddComponent<CircleCollider2D> ().isTrigger = true;
			coin.AddComponent<Animator> ();
			coin.AddComponent<SpriteRenderer> ();
			coin.AddComponent<Coin> ().pickedCointClip = UnityHost.Clip ("Coin");

			Pickup<Fruits> ("Apple", 12).pickedSound = UnityHost.Clip ("Picked");
			Pickup<ValuableItem> ("Gem", 20).ItemName = "Diamond";

			LevelObjects ();

			// Sao and Sok differ only in the sok flag and in the names used for their clips.
			GameObject sao = Player ("Sao", false), sok = Player ("Sok", true);
			GameObject camera = Object ("Main Camera", null, 2, 2);
			// Object places the camera at z 0, so it is moved to z -10 to sit in front of the z 0
			// plane where everything else lies.
			camera.transform.position = new Vector3 (2, 2, -10);
			camera.tag = "MainCamera";
			camera.AddComponent<Camera> ();
			// As a child of the camera, the Banner box moves with the view. It is 40 tall and sits
			// 12 units left of the camera's centre.
			Box (Object ("Banner", camera.transform, -12, 0, 20), 1, 40);
			SmoothFollow follow = camera.AddComponent<SmoothFollow> ();
			follow.Sao = sao;
			follow.Sok = sok;
			follow.dampSpeed = 5;
			// These bounds clamp the camera between x 0 and 200 and between y -10 and 20.
			follow.minX = 0;
			follow.maxX = 200;
			follow.minY = -10;
			follow.maxY = 20;

			// Controls must run before Screens, because Screens finds "BombButton" by name and
			// GameObject.Find sees only objects that already exist and are active.
			Controls ();
			Screens (final);
		}

		/// <summary>
		/// A moving platform, an enemy (a fly trap) and a gas leak before the pit, and after the pit
		/// a car to ride.
		/// </summary>
		static void LevelObjects ()
		{
			// The platform starts level with the ground top and moves between y 5 and y -1.2 at x
			// 30, waiting 1 s at each point.
			GameObject platform = Object ("Elevator", null, 30, -0.25f, Layers.Ground);
			Box (platform, 3, 0.5f);
			Elevator elevator = platform.AddComponent<Elevator> ();
			elevator.elevatorPoints = new[] { new Vector3 (30, 5, 0), new Vector3 (30, -1.2f, 0) };
			elevator.waitTime = 1;
			elevator.speed = 1;

			GameObject leak = Object ("GasLeak", null, 40, 1);
			Box (leak, 2, 2, true);
			// The gas effect is parented under the leak so that it moves and toggles with it.
			Effect ("Gas").transform.parent = leak.transform;
			leak.AddComponent<GasLeak> ();

			// Named for the mission's kill task.
			GameObject venus = Object ("Venus", null, 16, 1, Layers.Enemy);
			Box (venus, 1, 2);
			venus.AddComponent<Animator> ();
			venus.AddComponent<SpriteRenderer> ();
			// The Jaw is a separate enemy-layer box on the upper left of the body, and it carries
			// its own CollisionChecker.
			Box (Object ("Jaw", venus.transform, -0.4f, 0.5f, Layers.Enemy), 0.6f, 0.6f).gameObject.AddComponent<CollisionChecker> ();
			FlyTrap trap = venus.AddComponent<FlyTrap> ();
			trap.TotalHP = 45;
			trap.DieClip = UnityHost.Clip ("VenusDie");

			GameObject carObject = Object ("Car", null, 70, 0.5f, Layers.Vehicle);
			Box (carObject, 4, 1);
			carObject.AddComponent<Animator> ();
			carObject.AddComponent<AudioSource> ().clip = UnityHost.Clip ("Engine", 2f);
			Car car = carObject.AddComponent<Car> ();
			car.mode = LanlaRia.Vehicle.VehicleMode.RequiredToRide;
			// The car drives to x 100, which lies on the second ground (54 to 150), past the pit.
			car.endPoint = new Vector3 (100, 0.5f, 0);
			car.drivingClip = UnityHost.Clip ("Driving", 2f);
		}

		/// <summary>
		/// A pick-up lying on the ground.
		/// </summary>
		static T Pickup<T> (string name, float x) where T : ConsumableItems
		{
			GameObject go = Object (name, null, x, 0.5f, Layers.Consumable);
			// Unlike the coin, a pickup has gravity and a solid, non-trigger collider, so it
			// settles on the ground.
			Body (go);
			go.AddComponent<CircleCollider2D> ();
			go.AddComponent<SpriteRenderer> ();
			go.AddComponent<Animator> ();
			T item = go.AddComponent<T> ();
			// preInitialize is set on every item this helper creates.
			item.preInitialize = true;
			return item;
		}

		static Checkpoints Checkpoint (string name, float x, Checkpoints end)
		{
			// A checkpoint is a 2x2 trigger whose centre is 1 unit above the ground top.
			GameObject go = Object (name, null, x, 1, Layers.NoCollideProjectile);
			Box (go, 2, 2, true);
			Checkpoints checkpoint = go.AddComponent<Checkpoints> ();
			checkpoint.endCheckPoint = end;
			return checkpoint;
		}

		/// <summary>
		/// A hero, inactive until SmoothFollow picks it.
		/// </summary>
		static GameObject Player (string name, bool sok)
		{
			GameObject root = Object (name, null, 0, 1, Layers.Player);
			root.tag = "Player";
			// The root is deactivated before its components are added, so their Awake and OnEnable
			// wait until the hero is activated.
			root.SetActive (false);
			Body (root);
			// The collider gets a new PhysicsMaterial2D of its own instead of sharing one.
			Box (root, 1, 2).sharedMaterial = new PhysicsMaterial2D ();
			root.AddComponent<Animator> ();
			PlayerStatus status = root.AddComponent<PlayerStatus> ();
			status.Sok = sok;
			status.groundChecker = Object ("GroundChecker", root.transform, 0, -1);
			status.SpawningFX = Effect ("SpawningFX");
			status.SpawningFX.transform.parent = root.transform;
			status.SpawningFX.SetActive (false);
			foreach (string clip in new[] { "respawn", "running", "Die", "jump", "grounded", "normalHit", "throwGrenade", "shield", "shieldDeflect", "hurt" })
				typeof(PlayerStatus).GetField (clip + "Clip").SetValue (status, UnityHost.Clip (name + " " + clip, 0.3f));
			// This overwrites the running clip that the loop already set, replacing 0.3 with 0.5.
			status.runningClip = UnityHost.Clip (name + " running", 0.5f);

			GameObject lower = Object ("LowerBody", root.transform);
			status.lowerAnimator = lower.AddComponent<Animator> ();
			status.lowerAnimator.Play ("Idle");
			lower.AddComponent<SpriteRenderer> ();
			PlayerLowerBody legs = lower.AddComponent<PlayerLowerBody> ();
			legs.wallChecker = Object ("WallChecker", lower.transform, 0.6f, -0.8f);

			GameObject upper = Object ("UpperBody", root.transform, 0, 0.5f);
			status.upperAnimator = upper.AddComponent<Animator> ();
			status.upperAnimator.Play ("Idle");
			upper.AddComponent<SpriteRenderer> ();
			PlayerUpperBody arms = upper.AddComponent<PlayerUpperBody> ();
			// The upper body reads the same PlayerStatus that owns its animator.
			arms.status = status;
			arms.melee = Object ("Melee", upper.transform, 0.8f, 0).AddComponent<PlayerMelee> ();
			arms.melee.hitFX = UnityHost.BuildPrefab (null, () => Effect ("HitFX"));
			arms.melee.contactedHitClip = UnityHost.Clip ("Hit");

			GameObject gunObject = Object ("Gun", upper.transform, 0.5f, 0);
			gunObject.AddComponent<SpriteRenderer> ();
			ActualGun gun = gunObject.AddComponent<ActualGun> ();
			gun.grenadeSpawnPoint = Object ("GrenadeSpawnPoint", gunObject.transform, 0.5f, 0.5f);
			// Cannon N serves gunN: guns 4 and 5 have two muzzles, the others one.
			gun.AllCannons = new CannonInfo[7];
			for (int i = 0; i < 7; i++) {
				GameObject cannon = Object ("Cannon" + (i + 1), gunObject.transform, 0.8f, 0);
				// The indices 3 and 4 are Cannon4 and Cannon5. Their second muzzle sits 0.2 above
				// the first.
				int muzzles = i == 3 || i == 4 ? 2 : 1;
				for (int m = 0; m < muzzles; m++) Object ("Muzzle", cannon.transform, 0, 0.2f * m).AddComponent<Animator> ();
				gun.AllCannons[i] = cannon.AddComponent<CannonInfo> ();
			}
			return root;
		}

		/// <summary>
		/// A particle effect that switches itself off when it has played.
		/// </summary>
		public static GameObject Effect (string name)
		{
			GameObject fx = new GameObject (name);
			fx.AddComponent<ParticleSystem> ();
			// OnlyDeactivate switches the effect off instead of destroying it, so it can be
			// reused.
			fx.AddComponent<CFX_AutoDestructShuriken> ().OnlyDeactivate = true;
			return fx;
		}

		static void Prefabs ()
		{
			foreach (string bullet in new[] { "WaterBullet", "FireBullet", "LightningBullet", "NeedleBullet", "MissileBullet", "PoisonBullet" }) {
				// Copying the loop variable gives each lambda its own name, so each prefab builder
				// uses the bullet it was created for.
				string name = bullet;
				UnityHost.BuildPrefab ("Prefab/" + name, () => {
					GameObject go = Object (name, null, 0, 0, Layers.Projectile);
					Body (go, 0, true);
					go.AddComponent<CircleCollider2D> ().radius = 0.2f;
					// The collider is fetched again because the radius assignment above discarded
					// the reference that AddComponent returned.
					go.GetComponent<CircleCollider2D> ().isTrigger = true;
					go.AddComponent<SpriteRenderer> ();
					if (name == "FireBullet") go.AddComponent<ParticleSystem> ();
					// FireBullet, NeedleBullet and MissileBullet get their own scripts.
					// WaterBullet, LightningBullet and PoisonBullet all fall through to Bullet.
					Type script = name == "FireBullet" ? typeof(FireBullet) : name == "NeedleBullet" ? typeof(NeedleBullet) : name == "MissileBullet" ? typeof(HommingMissle) : typeof(Bullet);
					go.AddComponent (script);
					return go;
				});
				UnityHost.BuildPrefab ("Prefab/" + name + "SideFX", () => Effect (name + "SideFX"));
			}
			UnityHost.BuildPrefab ("Prefab/Bomb1", () => {
				GameObject go = Object ("Bomb1", null, 0, 0, Layers.Projectile);
				// A bomb, unlike the bullets, is a dynamic body with gravity and a solid collider.
				Body (go);
				go.AddComponent<CircleCollider2D> ().radius = 0.3f;
				go.AddComponent<SpriteRenderer> ();
				go.AddComponent<Bomb> ().explosionClip = UnityHost.Clip ("Explosion");
				return go;
			});
			UnityHost.BuildPrefab ("Prefab/Bomb1FX", () => Effect ("Bomb1FX"));
			UnityHost.BuildPrefab ("Prefab/PickedItemFX", () => Effect ("PickedItemFX"));
		}

		/// <summary>
		/// The on-screen controls: the move stick, jump, action, bomb, hit and shield buttons, and
		/// the left-half touch stick.
		/// </summary>
		static void Controls ()
		{
			dfControl hud = Control<dfPanel> ("HUD");
			dfControl stick = Control<dfSprite> ("MoveStick", hud);
			stick.gameObject.AddComponent<dfTouchJoystick> ();
			stick.gameObject.AddComponent<MoveStick> ();
			Control<dfButton> ("JumpButton", hud).gameObject.AddComponent<JumpButton> ();
			Control<dfButton> ("ActionButton", hud).gameObject.AddComponent<ActionButton> ();
			Control<dfButton> ("BombButton", hud).gameObject.AddComponent<BombButton> ();
			// The hit and shield buttons share the PressButton script and differ only by name.
			Control<dfButton> ("HitButton", hud).gameObject.AddComponent<PressButton> ();
			Control<dfButton> ("ShieldButton", hud).gameObject.AddComponent<PressButton> ();
			VJoystick touch = new GameObject ("VJoystick").AddComponent<VJoystick> ();
			// The stick's area is the 160x160 rectangle at the origin.
			touch.movRect = new Rect (0, 0, 160, 160);
		}
	}
}
