/*
 * Checks the rules the player tests depend on, mostly inside "Level 1(1)": a hero wired by hand
 * still respawns at full HP and is followed by the camera; lives stay between -1 and 3; regained
 * HP stops at the starting 40 and is ignored while dying; landing resets gravity and the jump
 * limit; the stick's length is squared and capped at 1 and sets the aim; and the shield, the coin
 * culling, the twin cannons and the saved bomb count behave as the shops and controls expect.
 */
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using LanlaRia.Example;
using UnityEngine;
using Xunit;

namespace LanlaRia.Tests
{
	/// <summary>
	/// The rules the player's jobs rest on.
	/// </summary>
	public class PlayerRuleTests
	{
		[Fact]
		public void AHeroAndCameraWiredInTheSceneRespawnWithFullHPAndFollow ()
		{
			Game.Boot ();
			// The scene builds the level without its default hero setup, then turns on Sao, points
			// the camera at him and gives him the game manager by hand.
			UnityHost.RegisterScene ("Wired", () => {
				Scenes.Level (false);
				SmoothFollow follow = GameObject.Find ("Main Camera").GetComponent<SmoothFollow> ();
				follow.Sao.SetActive (true);
				follow.target = follow.Sao.transform;
				follow.Sao.GetComponent<PlayerStatus> ().manager = DXGameManager.instance;
			});
			UnityHost.LoadScene ("Wired");
			// Two frames let the scene's components start before the hero is read.
			UnityHost.Run (2);
			PlayerStatus hero = Game.Player;
			int hp = hero.GetHP ();
			hero.RecieveDamage (new Hit (15));
			// Respawn must bring HP back to the value read before the 15 damage.
			hero.Respawn ();
			Assert.Equal (hp, hero.GetHP ());

			dfHost.SetJoystick ("MoveStick", new Vector2 (1, 0));
			UnityHost.Run (120);
			// Holding the stick right for 120 frames takes the camera past x 10, so it follows
			// this hand-wired hero.
			Assert.True (Camera.main.transform.position.x > 10);
		}

		[Fact]
		public void LivesFloorAtMinusOneAndAddLifeCapsAtThree ()
		{
			PlayerStatus player = Game.Level ();
			int lives = 0;
			EventManager<int>.AddListener ("PlayerLivesChanged", v => lives = v);
			// Adding a life at the start already reaches the cap of 3, so the broadcast value
			// stays 3.
			player.AddLife ();
			Assert.Equal (3, lives);
			// Five losses from 3 would reach -2; the count stops at -1, and one added life then
			// gives 0.
			for (int i = 0; i < 5; i++) {
				player.LoseOneLife ();
				player.Respawn ();
			}
			Assert.Equal (-1, player.GetLives ());
			player.AddLife ();
			Assert.Equal (0, lives);
		}

		[Fact]
		public void RegainHPIsClampedToTheStartingHPAndIgnoredWhileDying ()
		{
			PlayerStatus player = Game.Level ();
			// From 40, 8 damage leaves 32 and 5 regained gives 37; 50 more is clamped to 40.
			player.RecieveDamage (new Hit (8));
			player.RegainHP (5);
			Assert.Equal (37, player.GetHP ());
			player.RegainHP (50);
			Assert.Equal (40, player.GetHP ());
			// Losing a life drops HP to 0 and starts dying, during which regaining has no effect.
			player.LoseOneLife ();
			player.RegainHP (10);
			Assert.Equal (0, player.GetHP ());
		}

		[Fact]
		public void LandingRestoresGravityAndTheJumpCap ()
		{
			PlayerStatus player = Game.Level ();
			// The player is dropped from height 4 with raised gravity and a low jump limit, both
			// of which landing must put back to 1 and 5 within 60 frames.
			player.transform.position = new Vector3 (0, 4, 0);
			player.rigidbody2D.gravityScale = 3;
			player.MaxHeightVel = 1;
			UnityHost.Run (60);
			Assert.True (player.Grounded);
			Assert.Equal (1f, player.rigidbody2D.gravityScale);
			Assert.Equal (5f, player.MaxHeightVel);
		}

		[Fact]
		public void TwinCannonsSpendTwoMissilesAShot ()
		{
			Game.Boot ();
			LanlaRia.ItemManager items = LanlaRia.ItemManager.instance;
			// Gun 0 is unequipped and gun 3 owned and equipped before the level loads, so the
			// level arms the player with it.
			items.AllGuns[0].IsEquiped = false;
			items.AllGuns[3].IsOwned = items.AllGuns[3].IsEquiped = true;
			UnityHost.LoadScene ("Level 1(1)");
			UnityHost.Run (2);
			ActualGun gun = Object.FindObjectOfType<ActualGun> ();
			EventManager<GameItemsInfo>.Broadcast ("PickedUpNewItem", items.GetBulletInfoByName ("MissileBullet"));
			EventManager.Broadcast ("TriggerShoot");
			// The missile pickup gives 30; one twin shot takes 2 to leave 28 and spawns two
			// bullets.
			Assert.Equal (28, gun.GetSpecialBulletAmount ());
			Assert.Equal (2, Object.FindObjectsOfType<Bullet> ().Length);
			// Fourteen more shots use the last 28, and the next shot falls back to water bullets.
			for (int i = 0; i < 14; i++) EventManager.Broadcast ("TriggerShoot");
			Assert.Equal (0, gun.GetSpecialBulletAmount ());
			EventManager.Broadcast ("TriggerShoot");
			Assert.Contains (Object.FindObjectsOfType<Bullet> (), b => b.GetBulletName () == "WaterBullet");
		}

		[Fact]
		public void MoveStickSquaresItsLengthUpToOne ()
		{
			Game.Level ();
			Vector3 heard = Vector3.zero;
			Callback<Vector3> onStick = v => heard = v;
			MoveStick.MoveStickMove += onStick;
			try {
				// Lengths are squared: a stick at -0.5 gives -0.25.
				dfHost.SetJoystick ("MoveStick", new Vector2 (-0.5f, 0));
				UnityHost.Step ();
				Assert.Equal (-0.25f, heard.x, 4);
				// (3, 4) has length 5, which is capped to 1, so the direction comes back as (0.6,
				// 0.8).
				dfHost.SetJoystick ("MoveStick", new Vector2 (3, 4));
				UnityHost.Step ();
				Assert.Equal (0.6f, heard.x, 4);
				Assert.Equal (0.8f, heard.y, 4);
			}
			finally {
				MoveStick.MoveStickMove -= onStick;
			}
		}

		[Fact]
		public void UpperBodyAimsByTheStickAngle ()
		{
			PlayerStatus player = Game.Level ();
			// Each row is stick x, stick y, then the expected AimUp, HalfAimUp and AimDown flags:
			// straight up aims up, straight down aims down, the two upward diagonals half aim, and
			// the downward diagonal sets none.
			foreach (float[] c in new[] { new[] { 1f, 1f, 0, 1, 0 }, new[] { 0f, 1f, 1, 0, 0 }, new[] { 0f, -1f, 0, 0, 1 }, new[] { 1f, -1f, 0, 0, 0 }, new[] { -1f, 1.5f, 0, 1, 0 } }) {
				dfHost.SetJoystick ("MoveStick", new Vector2 (c[0], c[1]));
				UnityHost.Step ();
				Assert.Equal (new[] { c[2] == 1, c[3] == 1, c[4] == 1 }, new[] { "AimUp", "HalfAimUp", "AimDown" }.Select (player.upperAnimator.GetBool));
			}
		}

		[Fact]
		public void ShieldDeflectsOnlyBlockableDamage ()
		{
			PlayerStatus player = Game.Level ();
			dfHost.Click (dfHost.Find ("ShieldButton"));
			// The 10 damage marked as blockable is deflected, so HP stays at 40 and the upper body
			// plays Deflect.
			player.RecieveDamage (new Hit (10, true));
			Assert.Equal (40, player.GetHP ());
			Assert.True (player.upperAnimator.GetCurrentAnimatorStateInfo (0).IsName ("Deflect"));
			// Damage not marked as blockable passes the shield and takes HP to 30.
			player.RecieveDamage (new Hit (10));
			Assert.Equal (30, player.GetHP ());
		}

		[Fact]
		public void ACoinLeftTwentyBehindIsHidden ()
		{
			PlayerStatus player = Game.Level ();
			GameObject coin = GameObject.Find ("Coin");
			// At x 25 the coin is still active; at x 27 it has been switched off.
			player.transform.position = new Vector3 (25, 1, 0);
			UnityHost.Run (70);
			Assert.True (coin.activeSelf);
			player.transform.position = new Vector3 (27, 1, 0);
			UnityHost.Run (70);
			Assert.False (coin.activeSelf);
		}

		[Fact]
		public void LevelStartsWithTheBombsTheShopSold ()
		{
			Game.Boot ();
			// The bomb count saved by the grenade shop must be what the level's gun starts with.
			ObscuredPrefs.SetInt ("OwnedBombs", 6);
			UnityHost.LoadScene ("Level 1(1)");
			UnityHost.Run (2);
			Assert.Equal (6, (int)Object.FindObjectOfType<ActualGun> ().BombsLeft);
		}
	}
}
