/*
 * Plays the first level from the start, each test with its own freshly loaded player: the
 * on-screen controls and raw touches and the events they send, running, turning and jumping, the
 * gun, missiles, bombs and melee against placed enemies, death in the pit and respawn at the
 * checkpoint, pick-ups, a dragonfly's dropped item, and the camera's follow, freeze, zoom and
 * cutscene. Most tests drive input through the joystick or named buttons, run a set number of
 * frames, and then check velocities, HP, counts of live objects and animator states; some send the
 * upper body's animation events by hand so the attack or throw happens at a known frame.
 */
using System.Collections.Generic;
using System.Linq;
using LanlaRia.Example;
using UnityEngine;
using Xunit;

namespace LanlaRia.Tests
{
	/// <summary>
	/// Jobs P1 to P9: the player in "Level 1(1)" from the start.
	/// </summary>
	public class PlayerTests
	{
		/// <summary>
		/// xUnit builds a new instance for every test, so each test gets a freshly loaded level and
		/// player from this initializer.
		/// </summary>
		readonly PlayerStatus player = Game.Level ();

		Rigidbody2D Body { get { return player.rigidbody2D; } }

		static List<GameObject> ActiveBullets ()
		{
			// Lists the game objects of every bullet still alive.
			return Object.FindObjectsOfType<Bullet> ().Select (b => b.gameObject).ToList ();
		}

		[Fact]
		public void ControlsBroadcastTheirEvents ()
		{
			List<string> heard = new List<string> ();
			foreach (string e in new[] { "JumpButtonPress", "ActionButtonDown", "ActionButtonUp", "BombButtonPress", "HitButtonPress", "ShieldButtonPress" }) {
				// The loop variable is copied so each listener records its own event name.
				string name = e;
				EventManager.AddListener (name, () => heard.Add (name));
			}
			Vector3 stick = Vector3.zero;
			Callback<Vector3> onStick = v => stick = v;
			MoveStick.MoveStickMove += onStick;
			try {
				dfHost.SetJoystick ("MoveStick", new Vector2 (0, 0.5f));
				UnityHost.Step ();
				// A stick at 0.5 up reports 0.25 because the length is squared.
				Assert.Equal (new Vector3 (0, 0.25f, 0), stick);
			}
			finally {
				MoveStick.MoveStickMove -= onStick;
				dfHost.SetJoystick ("MoveStick", Vector2.zero);
			}

			dfHost.Click (dfHost.Find ("JumpButton"));
			dfHost.Press (dfHost.Find ("ActionButton"));
			// The action button held across the press frame and two more frames gives three
			// ActionButtonDown events before the single ActionButtonUp.
			UnityHost.Run (2);
			dfHost.Release (dfHost.Find ("ActionButton"));
			dfHost.Click (dfHost.Find ("BombButton"));
			dfHost.Click (dfHost.Find ("HitButton"));
			dfHost.Click (dfHost.Find ("ShieldButton"));
			Assert.Equal (new[] { "JumpButtonPress", "ActionButtonDown", "ActionButtonDown", "ActionButtonDown", "ActionButtonUp", "BombButtonPress", "HitButtonPress", "ShieldButtonPress" }, heard);

			heard.Clear ();
			UnityHost.Build (() => {
				ActionButtonsHandlers raw = new GameObject ("Raw").AddComponent<ActionButtonsHandlers> ();
				// A touch at x 750 lands in the second rect; with the jump index at 0 that rect is
				// the action button, so only action events may follow.
				raw.rectList = new[] { new Rect (600, 300, 100, 100), new Rect (700, 300, 100, 100) };
				raw.jumpButtonIndex = 0;
			});
			UnityHost.Step ();
			UnityHost.SetTouches (new Touch { fingerId = 3, position = new Vector2 (750, 130), phase = TouchPhase.Began });
			UnityHost.Step ();
			UnityHost.SetTouches (new Touch { fingerId = 3, position = new Vector2 (750, 130), phase = TouchPhase.Ended });
			UnityHost.Step ();
			Assert.Equal (new[] { "ActionButtonDown", "ActionButtonUp" }, heard.Where (e => e.StartsWith ("Action")));

			heard.Clear ();
			UnityHost.Build (() => {
				Object.Destroy (GameObject.Find ("Raw"));
				Controller raw = new GameObject ("Controller").AddComponent<Controller> ();
				// With the jump index now 1 the rect at x 750 is the jump button, and a second
				// finger at x 650 gives the action down and up.
				raw.ButtonRects = new[] { new Rect (600, 300, 100, 100), new Rect (700, 300, 100, 100) };
				raw.jumpButtonIndex = 1;
			});
			UnityHost.Step ();
			UnityHost.SetTouches (new Touch { fingerId = 4, position = new Vector2 (750, 130), phase = TouchPhase.Began });
			UnityHost.Step ();
			UnityHost.SetTouches (new Touch { fingerId = 5, position = new Vector2 (650, 130), phase = TouchPhase.Began });
			UnityHost.Step ();
			UnityHost.SetTouches (new Touch { fingerId = 5, position = new Vector2 (650, 130), phase = TouchPhase.Ended });
			UnityHost.Step ();
			Assert.Equal (new[] { "JumpButtonPress", "ActionButtonDown", "ActionButtonUp" }, heard);
		}

		[Fact]
		public void LeftHalfTouchStickMovesThePlayer ()
		{
			// The touch starts on the left half and drags 100 pixels right, which is expected to
			// give full running speed of 10.
			UnityHost.SetTouches (new Touch { fingerId = 1, position = new Vector2 (100, 100), phase = TouchPhase.Began });
			UnityHost.Step ();
			UnityHost.SetTouches (new Touch { fingerId = 1, position = new Vector2 (200, 100), phase = TouchPhase.Moved });
			UnityHost.Run (10);
			Assert.Equal (10f, Body.velocity.x, 3);
			Assert.True (player.transform.position.x > 1);

			// Lifting the finger stops the run within two frames.
			UnityHost.SetTouches (new Touch { fingerId = 1, position = new Vector2 (200, 100), phase = TouchPhase.Ended });
			UnityHost.Run (2);
			Assert.Equal (0f, Body.velocity.x, 3);
		}

		[Fact]
		public void StickRunsAndTurnsAndJumpWorksOnlyOnTheGround ()
		{
			Assert.True (player.Grounded);
			dfHost.SetJoystick ("MoveStick", new Vector2 (-1, 0));
			UnityHost.Run (5);
			Assert.Equal (-10f, Body.velocity.x, 3);
			// Running left turns the hero to y 180, and running right turns him back to 0.
			Assert.Equal (180f, player.transform.rotation.eulerAngles.y, 1);
			dfHost.SetJoystick ("MoveStick", new Vector2 (1, 0));
			UnityHost.Run (5);
			Assert.Equal (0f, player.transform.rotation.eulerAngles.y, 1);
			dfHost.SetJoystick ("MoveStick", Vector2.zero);
			UnityHost.Run (2);

			float ground = player.transform.position.y;
			dfHost.Click (dfHost.Find ("JumpButton"));
			UnityHost.Run (10);
			Assert.False (player.Grounded);
			// Ten frames into a jump he is airborne, rising no faster than MaxHeightVel.
			Assert.True (Body.velocity.y > 0 && Body.velocity.y <= player.MaxHeightVel);
			float top = player.transform.position.y;
			// A second jump press in the air must not raise the upward speed to 5 or more.
			dfHost.Click (dfHost.Find ("JumpButton"));
			UnityHost.Run (3);
			Assert.True (Body.velocity.y < 5);

			// Up to 120 steps are allowed for landing, which also plays the grounded sound and
			// returns him to the starting height.
			for (int i = 0; i < 120 && !player.Grounded; i++) UnityHost.Step ();
			Assert.True (player.Grounded);
			Assert.True (Game.Playing ("Sao grounded"));
			UnityHost.Run (10);
			Assert.Equal (ground, player.transform.position.y, 1);
			Assert.True (top > ground);
		}

		[Fact]
		public void ActionButtonFiresTheEquippedGunAndABulletHurtsAnEnemy ()
		{
			// The enemy sits in the line of fire at x 6; held fire gives one bullet at speed 10
			// and a second after 14 more frames.
			Larval enemy = Game.Enemy (6, 1.5f);
			dfHost.Press (dfHost.Find ("ActionButton"));
			UnityHost.Step ();
			GameObject bullet = Assert.Single (ActiveBullets ());
			Assert.Equal (10f, bullet.rigidbody2D.velocity.x, 3);
			UnityHost.Run (14);
			Assert.Equal (2, ActiveBullets ().Count);
			dfHost.Release (dfHost.Find ("ActionButton"));
			UnityHost.Run (40);

			Assert.Empty (ActiveBullets ());
			// Both bullets are gone after 40 frames, and the enemy's HP has dropped from the 100
			// the far enemy in the melee test keeps to 70.
			Assert.Equal (70, enemy.GetHP ());
			Assert.Contains (Object.FindObjectsOfType<CFX_AutoDestructShuriken> (), fx => fx.name.StartsWith ("WaterBulletSideFX"));
			Assert.Empty (UnityHost.Errors);
		}

		[Fact]
		public void MissilesLastThirtyRoundsThenWaterBulletsComeBack ()
		{
			ActualGun gun = Object.FindObjectOfType<ActualGun> ();
			EventManager<GameItemsInfo>.Broadcast ("PickedUpNewItem", LanlaRia.ItemManager.instance.GetBulletInfoByName ("MissileBullet"));
			Assert.Equal (30, gun.GetSpecialBulletAmount ());
			for (int i = 0; i < 30; i++) EventManager.Broadcast ("TriggerShoot");
			Assert.Equal (0, gun.GetSpecialBulletAmount ());
			Assert.All (Object.FindObjectsOfType<Bullet> (), b => Assert.Equal ("MissileBullet", b.GetBulletName ()));

			EventManager.Broadcast ("TriggerShoot");
			Assert.Contains (Object.FindObjectsOfType<Bullet> (), b => b.GetBulletName () == "WaterBullet");
			Assert.Equal ("Sounds/WaterBullet", "Sounds/" + Object.FindObjectOfType<PlayerUpperBody> ().shootClip.name);
		}

		[Fact]
		public void BombButtonThrowsABombThatExplodesOnAnEnemy ()
		{
			ActualGun gun = Object.FindObjectOfType<ActualGun> ();
			Assert.Equal (3, (int)gun.BombsLeft);
			Larval enemy = Game.Enemy (3, 0.5f, 150);
			dfHost.Click (dfHost.Find ("BombButton"));
			Assert.True (player.upperAnimator.GetCurrentAnimatorStateInfo (0).IsName ("Push"));
			// The throw happens on the upper body's OnThrowGrenade animation event, sent here by
			// hand, which takes one of the 3 bombs.
			GameObject.Find ("UpperBody").SendMessage ("OnThrowGrenade");
			Assert.Equal (2, (int)gun.BombsLeft);
			Assert.Single (Object.FindObjectsOfType<Bomb> ());
			UnityHost.Run (60);

			Assert.Empty (Object.FindObjectsOfType<Bomb> ());
			// The enemy given 150 HP is left on 50 after the explosion.
			Assert.Equal (50, enemy.GetHP ());
			Assert.True (Game.Playing ("Explosion"));
		}

		[Fact]
		public void BombLandingExplodesASecondLaterAndBombItemAddsOne ()
		{
			ActualGun gun = Object.FindObjectOfType<ActualGun> ();
			GameObject.Find ("UpperBody").SendMessage ("OnThrowGrenade");
			// The thrown bomb is still there after 20 frames and gone after 100 more.
			UnityHost.Run (20);
			Assert.Single (Object.FindObjectsOfType<Bomb> ());
			UnityHost.Run (100);
			Assert.Empty (Object.FindObjectsOfType<Bomb> ());

			UnityHost.Build (() => {
				// The bomb item is placed on the player's spot, so it is picked up within two
				// frames and brings the bombs back from 2 to 3.
				GameObject item = Scenes.Object ("Bomb1Item", null, 0, 1, Layers.Consumable);
				Scenes.Body (item, 0, true);
				item.AddComponent<CircleCollider2D> ().isTrigger = true;
				item.AddComponent<SpriteRenderer> ();
				item.AddComponent<Animator> ();
				item.AddComponent<BombItem> ().BombName = "Bomb1";
			});
			UnityHost.Run (2);
			Assert.Equal (3, (int)gun.BombsLeft);
		}

		[Fact]
		public void MeleeHitsEachEnemyOnceAndShieldStopsTheRun ()
		{
			Larval near = Game.Enemy (2.5f, 1.5f), far = Game.Enemy (9, 1.5f);
			dfHost.Click (dfHost.Find ("HitButton"));
			Assert.True (player.upperAnimator.GetCurrentAnimatorStateInfo (0).IsName ("MeleeAttack"));
			// The strike and its end come from the animation events sent by hand; only the near
			// enemy at x 2.5 is in reach, and it takes one hit of 30.
			GameObject.Find ("UpperBody").SendMessage ("OnMeleeAnimation");
			UnityHost.Run (5);
			GameObject.Find ("UpperBody").SendMessage ("OnMeleeAnimationEnded");
			Assert.Equal (70, near.GetHP ());
			Assert.Equal (100, far.GetHP ());

			dfHost.Click (dfHost.Find ("ShieldButton"));
			Assert.True (player.isShielded);
			dfHost.SetJoystick ("MoveStick", new Vector2 (1, 0));
			UnityHost.Run (5);
			// While shielded the stick cannot move him; dropping the shield restores full speed.
			Assert.Equal (0f, Body.velocity.x, 3);
			dfHost.Click (dfHost.Find ("ShieldButton"));
			UnityHost.Run (5);
			Assert.False (player.isShielded);
			Assert.Equal (10f, Body.velocity.x, 3);
		}

		[Fact]
		public void DyingInThePitRespawnsAtTheCheckpointWithFullHP ()
		{
			int hp = -1;
			EventManager<int>.AddListener ("PlayerHPChanged", v => hp = v);
			// 15 damage takes 40 to 25 and knocks him upward in the Hurt state.
			player.RecieveDamage (new Hit (15));
			Assert.Equal (25, hp);
			Assert.True (player.upperAnimator.GetCurrentAnimatorStateInfo (0).IsName ("Hurt"));
			Assert.True (player.rigidbody2D.velocity.y > 0);

			// Dropped into the pit at x 52 he loses all HP and one of his 3 lives and starts
			// dying.
			player.transform.position = new Vector3 (52, 0, 0);
			player.rigidbody2D.velocity = Vector2.zero;
			UnityHost.Run (90);
			Assert.Equal (0, player.GetHP ());
			Assert.Equal (2, player.GetLives ());
			Assert.True (player.isDying);

			// The respawn waits for the die animation's end event; after it he is back at x 0 on
			// the ground with 40 HP.
			GameObject.Find ("UpperBody").SendMessage ("OnDieAnimationEnded");
			UnityHost.Run (130);
			Assert.False (player.isDying);
			Assert.Equal (40, player.GetHP ());
			Assert.Equal (0f, player.transform.position.x, 1);
			Assert.True (player.Grounded);
			UnityHost.Run (250);
			// The camera must have come back to the checkpoint, within x 0.5 to 3.5.
			Assert.InRange (Camera.main.transform.position.x, 0.5f, 3.5f);
			player.RecieveDamage (new Hit (15));
			Assert.Equal (25, player.GetHP ());

			// Killed while running, he slides to rest by friction short of the pit.
			UnityHost.Run (90);
			player.transform.position = new Vector3 (20, 0.5f, 0);
			dfHost.SetJoystick ("MoveStick", new Vector2 (1, 0));
			UnityHost.Run (30);
			// 100 damage kills him mid-run; friction alone must bring him to rest between x 30 and
			// 50, before the pit at 52.
			player.RecieveDamage (new Hit (100));
			UnityHost.Run (300);
			Assert.Equal (0f, Body.velocity.x);
			Assert.InRange (player.transform.position.x, 30, 50);
		}

		[Fact]
		public void CoinAndFruitArePickedUp ()
		{
			// The 20 damage leaves 20 HP, so the apple's healing can be seen below.
			player.RecieveDamage (new Hit (20));
			UnityHost.Run (90);
			string collected = null;
			EventManager<string>.AddListener ("CollectedMissionItem", item => collected = item);
			dfHost.SetJoystick ("MoveStick", new Vector2 (1, 0));
			UnityHost.Run (45);
			// The coin adds 5 and is counted by the game manager; its collider is off at once.
			Assert.Equal (5, Game.Coins);
			Assert.Equal (5, (int)DXGameManager.instance.CollectedCoins);
			Assert.False (GameObject.Find ("Coin").collider2D.enabled);

			// Up to 60 steps are allowed to reach the apple; between the two checks the coins rise
			// from 5 to 95 and HP from 20 to 30.
			for (int i = 0; i < 60 && GameObject.Find ("Apple"); i++) UnityHost.Step ();
			Assert.NotNull (GameObject.Find ("PickedItemFX(Clone)"));
			Assert.Equal (95, Game.Coins);
			Assert.Equal (30, player.GetHP ());
			Assert.Equal ("Apple", collected);
			Assert.Null (GameObject.Find ("Apple"));
			Assert.Null (GameObject.Find ("Coin"));
		}

		[Fact]
		public void ShotDragonFlyDropsItsItemAndPays ()
		{
			BulletItemSpawn spawn = null;
			UnityHost.Build (() => {
				// The prefab is a motionless dragonfly at x 6 carrying a missile pack as its
				// child.
				GameObject prefab = UnityHost.BuildPrefab (null, () => {
					GameObject fly = Scenes.Object ("DragonFly", null, 6, 1.5f, Layers.Enemy);
					Scenes.Box (fly, 1, 1);
					fly.AddComponent<Animator> ();
					DragonFly dragonFly = fly.AddComponent<DragonFly> ();
					dragonFly.rend = fly.AddComponent<SpriteRenderer> ();
					dragonFly.flySpeed = 0;
					GameObject item = Scenes.Object ("MissilePack", fly.transform, 0, -0.5f, Layers.Consumable);
					Scenes.Body (item, 0);
					item.AddComponent<CircleCollider2D> ().isTrigger = true;
					item.AddComponent<SpriteRenderer> ();
					item.AddComponent<Animator> ();
					dragonFly.carryingItem = item.AddComponent<BullletItem> ();
					return fly;
				});
				spawn = new GameObject ("Spawn").AddComponent<BulletItemSpawn> ();
				spawn.dragonFlyPrefab = prefab;
				spawn.bulletTypes = new[] { BullletItem.BulletType.MissileBullet };
			});
			// The spawner is given 8 * 60 + 2 frames to send out exactly one dragonfly.
			UnityHost.Run (8 * 60 + 2);
			DragonFly df = Assert.Single (Object.FindObjectsOfType<DragonFly> ());

			dfHost.Press (dfHost.Find ("ActionButton"));
			UnityHost.Step ();
			dfHost.Release (dfHost.Find ("ActionButton"));
			UnityHost.Run (40);
			// One shot kills it, pays 40 coins, and drops the item free of its parent.
			Assert.Equal (40, Game.Coins);
			Assert.True (df.GetComponent<Animator> ().GetCurrentAnimatorStateInfo (0).IsName ("Die"));
			BullletItem item = Object.FindObjectOfType<BullletItem> ();
			Assert.Null (item.transform.parent);

			dfHost.SetJoystick ("MoveStick", new Vector2 (1, 0));
			UnityHost.Run (60);
			Assert.Null (Object.FindObjectOfType<BullletItem> ());
			// Walking into the dropped pack gives the 30 missiles.
			Assert.Equal (30, Object.FindObjectOfType<ActualGun> ().GetSpecialBulletAmount ());
		}

		[Fact]
		public void CameraFollowsTheHeroNeverBackAndZooms ()
		{
			Camera cam = Camera.main;
			Assert.True (GameObject.Find ("Sao").activeSelf);
			Assert.Null (GameObject.Find ("Sok"));
			dfHost.SetJoystick ("MoveStick", new Vector2 (1, 0));
			UnityHost.Run (120);
			float x = cam.transform.position.x;
			Assert.True (x > 10);
			dfHost.SetJoystick ("MoveStick", new Vector2 (-1, 0));
			UnityHost.Run (30);
			// Running back for 30 frames must not move the camera back.
			Assert.True (cam.transform.position.x >= x);

			SmoothFollow follow = cam.GetComponent<SmoothFollow> ();
			// While frozen the camera stays where it was even as the hero runs.
			follow.Freeze = true;
			x = cam.transform.position.x;
			dfHost.SetJoystick ("MoveStick", new Vector2 (1, 0));
			UnityHost.Run (30);
			Assert.Equal (x, cam.transform.position.x, 3);
			follow.Freeze = false;
			dfHost.SetJoystick ("MoveStick", Vector2.zero);

			UnityHost.Build (() => {
				GameObject view = Scenes.Object ("PointView", null, player.transform.position.x, 1);
				Scenes.Box (view, 4, 4, true);
				// Standing in the view box zooms the field of view to 80, and leaving it by 10
				// units returns it to 60.
				view.AddComponent<PointViewTrigger> ().FOW = 80;
			});
			UnityHost.Run (200);
			Assert.Equal (80f, cam.fieldOfView);
			player.transform.position = player.transform.position + Vector3.right * 10;
			UnityHost.Run (200);
			Assert.Equal (60f, cam.fieldOfView);
			x = cam.transform.position.x;

			int reached = 0;
			EventManager.AddListener ("CutSceneReachDestination", () => reached++);
			UnityHost.Build (() => {
				GameObject trigger = Scenes.Object ("Cutscene", null, player.transform.position.x, player.transform.position.y);
				Scenes.Box (trigger, 1, 2, true);
				// The trigger sits on the player and sends the camera 20 units past its position;
				// the player stays paused until the destination event fires, once.
				trigger.AddComponent<CutsceneSwitch> ().CutsceneTarget = Scenes.Object ("There", null, x + 20, 2).transform;
			});
			UnityHost.Run (2);
			Assert.True (player.IsPaused);
			UnityHost.Run (200);
			Assert.Equal (1, reached);
			Assert.False (player.IsPaused);
		}
	}
}
