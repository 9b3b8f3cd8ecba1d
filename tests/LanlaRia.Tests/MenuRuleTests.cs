/*
 * Checks the rules under the menu tests: which stars and lock a level button shows, and that a
 * locked level loads nothing; that the item list is seeded once and a serialized purchase survives
 * a restart; that setting the coin total moves the store balance and broadcasts; and where the
 * hero unlock and the gold-shop packs draw their coin limits.
 */
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using LanlaRia.Example;
using UnityEngine;
using Xunit;

namespace LanlaRia.Tests
{
	/// <summary>
	/// The rules the menu jobs rest on.
	/// </summary>
	public class MenuRuleTests
	{
		/// <summary>
		/// xUnit builds a new instance for every test, so every test starts from its own boot.
		/// </summary>
		public MenuRuleTests () { Game.Boot (); }

		[Fact]
		public void LevelItemShowsLockAndTheFirstStarsAndALockedLevelLoadsNothing ()
		{
			ObscuredPrefs.SetInt ("Level 2(1) Locked", 0);
			ObscuredPrefs.SetInt ("Level 2(1) Stars", 2);
			Game.Click ("play");
			Game.Click ("world1");

			// Two saved stars show only the first two of level 2's three star sprites, while level
			// 3 has no saved unlock and so must show the lock with no label and no stars.
			LevelItem level2 = Game.Find<LevelItem> ("level2"), level3 = Game.Find<LevelItem> ("level3");
			Assert.Equal (new[] { true, true, false }, level2.starSprites.Select (s => s.IsVisible));
			Assert.True (level3.IsLocked);
			Assert.True (level3.lockedSprite.IsVisible);
			Assert.False (level3.levelLabel.IsVisible);
			Assert.All (level3.starSprites, s => Assert.False (s.IsVisible));

			// "none" is a marker: had the click on the locked level3 chosen a level, this value
			// would be overwritten and the next assert would fail.
			LoaderScript.LevelToLoad = "none";
			Game.Click ("level3");
			Assert.Equal ("none", LoaderScript.LevelToLoad);
			Assert.Equal ("Main Menu", Application.loadedLevelName);
			Assert.True (Game.Showing ("LevelSelectPopUp"));
		}

		[Fact]
		public void ItemManagerSeedsOnceAndSerializeKeepsABoughtGun ()
		{
			LanlaRia.ItemManager items = LanlaRia.ItemManager.instance;
			// The flag reads 0 against a default of 1, so booting has already seeded the items and
			// cleared it.
			Assert.Equal (0, ObscuredPrefs.GetInt ("JustStart", 1));
			Assert.Equal ("Blue-S", items.AllGuns[1].DisplayName);
			Assert.Equal (20000, items.AllGuns[1].Price);
			items.AllGuns[1].IsOwned = true;
			items.AllGuns[0].IsEquiped = false;
			items.AllGuns[1].IsEquiped = true;
			// Serialize must run before the restart; the asserts after it read only what was
			// saved.
			items.Serialize ();

			Game.Restart ();
			items = LanlaRia.ItemManager.instance;
			Assert.True (items.AllGuns[1].IsOwned);
			Assert.Same (items.AllGuns[1], items.GetEquipedGun ());
			// Gun 0 stays owned even though it was unequipped, and gun 2 was never bought, so only
			// gun 1's change came from the save.
			Assert.True (items.AllGuns[0].IsOwned);
			Assert.False (items.AllGuns[2].IsOwned);
		}

		[Fact]
		public void AllCoinsAppliesTheDifferenceAndBroadcastsGoldChanged ()
		{
			// Over one credit and three assignments, the last of which repeats 200, the listener
			// is expected to fire 3 times in all.
			int changed = 0;
			EventManager.AddListener ("GoldChanged", () => changed++);
			Unibiller.CreditBalance ("Coins", 150);

			// 150 to 120 takes 30 off the store balance and 120 to 200 adds 80, so the balance
			// always ends equal to the assigned total.
			Game.Coins = 120;
			Assert.Equal (120m, Unibiller.GetCurrencyBalance ("Coins"));
			Game.Coins = 200;
			Assert.Equal (200m, Unibiller.GetCurrencyBalance ("Coins"));
			Game.Coins = 200;
			Assert.Equal (3, changed);
		}

		[Fact]
		public void HeroUnlockAtExactly85000LeavesNothing ()
		{
			// 85000 is exactly the unlock price, so the unlock spends every coin, and the gold
			// shop must not open for lack of funds.
			Game.Coins = 85000;
			Game.Click ("heroes");
			Game.Click ("unlock");
			Assert.Equal (0, Game.Coins);
			Assert.Equal (1, ObscuredPrefs.GetInt ("SokUnlocked", 0));
			Assert.False (Game.Showing ("GoldShop"));
		}

		[Fact]
		public void GoldShopValidateDisablesPacksThatWouldPassTheMaximum ()
		{
			GoldShop shop = Object.FindObjectOfType<GoldShop> ();
			// Each pack's limit is tested as a pair one coin apart: the first button turns on
			// between 9989999 and 9989998, the second between 9974999 and 9974998, and the third
			// between 9919999 and 9919998, with the pack flags in c[1] to c[3].
			foreach (int[] c in new[] {
				new[] { 9999999, 0, 0, 0 }, new[] { 9989999, 0, 0, 0 }, new[] { 9989998, 1, 0, 0 },
				new[] { 9974999, 1, 0, 0 }, new[] { 9974998, 1, 1, 0 }, new[] { 9919999, 1, 1, 0 }, new[] { 9919998, 1, 1, 1 } }) {
				Game.Coins = c[0];
				shop.Validate ();
				Assert.Equal (new[] { c[1] == 1, c[2] == 1, c[3] == 1 }, shop.buyButtons.Select (b => b.IsEnabled));
			}
		}
	}
}
