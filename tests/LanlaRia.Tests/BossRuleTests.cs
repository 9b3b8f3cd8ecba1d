/*
 * Checks single boss rules apart from a full fight: which attack boss 1 opens with at a given HP,
 * how much a weak spot passes on, that a damager hits once per arming, that the Boss4 gate puts
 * the camera back where it found it, and that the finale works without an hp bar. Each test gets a
 * fresh player from the field initialiser. The Boss helper builds boss 1 from the shared Bosses
 * helpers, then drives it into its first attack choice.
 */
using LanlaRia.Example;
using UnityEngine;
using Xunit;

namespace LanlaRia.Tests
{
	/// <summary>
	/// The rules the boss fights rest on.
	/// </summary>
	public class BossRuleTests
	{
		/// <summary>
		/// xUnit builds a new instance for each test, so every test starts from its own Game.Level
		/// call.
		/// </summary>
		readonly PlayerStatus player = Game.Level ();

		/// <summary>
		/// Sets HP after the build and one Step, then sends the idle-start message and runs 30
		/// steps so the boss has picked its first attack by the time it returns.
		/// </summary>
		static BossStatus Boss (int hp)
		{
			BossStatus boss = null;
			UnityHost.Build (() => boss = Bosses.One (10));
			boss.HP = hp;
			UnityHost.Step ();
			Bosses.Send (boss, "OnIdleAnimationStart");
			UnityHost.Run (30);
			return boss;
		}

		[Fact]
		public void BossOneOpensWithShotsAboveHalfAndWithJumpsBelow ()
		{
			// Against a TotalHP of 1000, 600 is above half and opens with Shoot, while 300 and 50
			// open with Jump; another Game.Level call comes before each new boss.
			Assert.True (Bosses.IsIn (Boss (600), "Shoot"));
			Game.Level ();
			Assert.True (Bosses.IsIn (Boss (300), "Jump"));
			Game.Level ();
			Assert.True (Bosses.IsIn (Boss (50), "Jump"));
		}

		[Fact]
		public void AWeakSpotTakesItsShareRoundedDown ()
		{
			BossStatus boss = Boss (1000);
			boss.Chest.damageReduceRate = 25;
			Bosses.Send (boss, "OnChestOpened");
			// Expected 17: a 25 percent cut of 22 is 5.5, counted as 5, so 22 - 5 = 17 reaches the
			// boss.
			boss.Chest.RecieveDamage (new Hit (22));
			Assert.Equal (1000 - 17, boss.HP);
			Bosses.Send (boss, "OnChestClosed");
			boss.Chest.RecieveDamage (new Hit (22));
			Assert.Equal (1000 - 17, boss.HP);
		}

		[Fact]
		public void ADamagerHitsOncePerWindow ()
		{
			// The blade is a 1 by 1 trigger at (10, 1), armed once here and once more before the
			// last hit.
			Boss7Damager blade = Objects.Make<Boss7Damager> ("Blade", 10, 1, Layers.Enemy, go => Scenes.Box (go, 1, 1, true));
			blade.canDamagePlayer = true;
			Objects.Stand (player, 10, 1);
			UnityHost.Run (2);
			Assert.Equal (20, player.GetHP ());
			// Stepping out to x = 0 and back in makes a new entry; HP stays at 20 because the
			// first hit used up the arming.
			Objects.Stand (player, 0, 1);
			UnityHost.Run (2);
			Objects.Stand (player, 10, 1);
			UnityHost.Run (2);
			Assert.Equal (20, player.GetHP ());
			blade.canDamagePlayer = true;
			Objects.Stand (player, 0, 1);
			UnityHost.Run (2);
			Objects.Stand (player, 10, 1);
			UnityHost.Run (2);
			Assert.Equal (0, player.GetHP ());
		}

		[Fact]
		public void TheBoss4GateLowersTheCameraOnlyAsOftenAsItRaisedIt ()
		{
			UnityHost.Build (() => {
				Boss4Trigger gate = Bosses.Gate<Boss4Trigger> ("Boss4Gate");
				gate.Boss4 = Bosses.Off ("Boss4");
				gate.UpperFloor = Bosses.Off ("UpperFloor");
				gate.BulletRandomSpawn = Bosses.Off ("AmmoDrops");
			});
			SmoothFollow follow = Camera.main.GetComponent<SmoothFollow> ();
			float y = follow.offset.y;
			// The player crosses the gate at x = 3 and leaves to x = 8 twice; offset.y must end
			// within three decimals of where it began.
			for (int i = 0; i < 2; i++) {
				Objects.Stand (player, 3, 1);
				UnityHost.Run (3);
				Objects.Stand (player, 8, 1);
				UnityHost.Run (3);
			}
			Assert.Equal (y, follow.offset.y, 3);
		}

		[Fact]
		public void TheFinaleBossWithoutAnHpBarStillOpensTheWay ()
		{
			// HPBar is never assigned; one 200 hit on 100 HP must still turn on the exit within 70
			// steps.
			BossFinale finale = null;
			GameObject exit = null;
			UnityHost.Build (() => {
				GameObject heart = Scenes.Object ("Heart", null, 10, 2, Layers.Enemy);
				Scenes.Box (heart, 2, 2, true);
				finale = heart.AddComponent<BossFinale> ();
				finale.HP = 100;
				finale.sm = Camera.main.GetComponent<SmoothFollow> ();
				finale.banner = Scenes.Object ("FinaleBanner");
				exit = Bosses.Off ("Exit");
				finale.ObjectsToEnable = new[] { exit };
			});
			UnityHost.Run (60);
			finale.RecieveDamage (new Hit (200));
			UnityHost.Run (70);
			Assert.True (exit.activeSelf);
		}
	}
}
