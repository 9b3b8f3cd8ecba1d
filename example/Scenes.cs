/*
 * The scene builders: each creates the objects and field values that scene would hold, as Unity
 * would load them from the scene file. Scenes are registered in build order.
 */
using System;
using UnityEngine;

namespace LanlaRia.Example
{
	public static partial class Scenes
	{
		/// <summary>
		/// Build order is Main Menu, LoadingScreen, the sixteen level scenes, Finale, then Credits.
		/// The inner loop runs over levels, so all four levels of world 1 come before world 2:
		/// world 2, level 3 gives "Level 3(2)". Every level scene shares the Level builder, and
		/// only Finale passes true.
		/// </summary>
		public static void Register ()
		{
			UnityHost.RegisterScene ("Main Menu", MainMenu);
			UnityHost.RegisterScene ("LoadingScreen", LoadingScreen);
			for (int world = 1; world <= 4; world++)
				for (int level = 1; level <= 4; level++)
					UnityHost.RegisterScene ("Level " + level + "(" + world + ")", Level);
			UnityHost.RegisterScene ("Finale", () => Level (true));
			UnityHost.RegisterScene ("Credits", Credits);
		}

		/// <summary>
		/// A UI object under parent with a control of type T, shown or hidden.
		/// </summary>
		public static T Control<T> (string name, Component parent = null, bool shown = true) where T : dfControl
		{
			GameObject go = new GameObject (name);
			// Unity's bool test on the component is false for null, so a control with no parent
			// stays at the scene root.
			if (parent) go.transform.parent = parent.transform;
			T control = go.AddComponent<T> ();
			// Both flags follow shown. A hidden control, and every control under it, then gets no
			// press or click from dfHost.
			control.IsEnabled = control.IsVisible = shown;
			return control;
		}

		/// <summary>
		/// A hidden popup panel holding a control for each name: "close" is a sprite, the others are
		/// buttons.
		/// </summary>
		public static dfControl Panel (string name, params string[] buttons)
		{
			// The panel starts hidden, while its children are created shown. They stay unreachable
			// until the panel itself is enabled and made visible.
			dfControl self = Control<dfPanel> (name, null, false);
			foreach (string button in buttons) {
				// Only the exact name "close" becomes a sprite; any other name, including a typo,
				// becomes a button.
				if (button == "close") Control<dfSprite> (button, self);
				else Control<dfButton> (button, self);
			}
			return self;
		}

		/// <summary>
		/// Only direct children are searched, and the first one whose name matches wins. The result
		/// is null when no child matches, or when the matching child has no dfControl.
		/// </summary>
		public static dfControl Child (Component parent, string name)
		{
			for (int i = 0; i < parent.transform.childCount; i++) {
				Transform child = parent.transform.GetChild (i);
				if (child.name == name) return child.GetComponent<dfControl> ();
			}
			return null;
		}

		/// <summary>
		/// A tween on the control that fades its opacity in.
		/// </summary>
		public static dfTweenFloat FadeIn (dfControl control, float length = 0.3f)
		{
			// The tween is only added and configured, not played. It changes nothing until
			// something calls Play, and the "Opacity" member is looked up by name only when a
			// value is applied.
			dfTweenFloat tween = control.gameObject.AddComponent<dfTweenFloat> ();
			tween.Target = new dfComponentMemberInfo { Component = control, MemberName = "Opacity" };
			tween.StartValue = 0;
			tween.EndValue = 1;
			tween.Length = length;
			return tween;
		}

		static void MainMenu ()
		{
			DXGameManager manager = DXGameManager.instance;
			DXSoundManager sound = DXSoundManager.instance;
			sound.buttonClickClip = UnityHost.Clip ("ButtonClick", 0.2f);
			sound.purchasedClip = UnityHost.Clip ("Purchased");
			new GameObject ("Ads").AddComponent<Ads> ();

			dfControl homePanel = Panel ("HomeMenu", "play", "store", "sound", "heroes", "about");
			// Panel hides every popup. The home menu is the one turned back on, so it is the
			// screen showing when the scene starts.
			homePanel.IsEnabled = homePanel.IsVisible = true;
			TestHomeScreen home = homePanel.gameObject.AddComponent<TestHomeScreen> ();
			home.blackBackground = Control<dfSprite> ("BlackBackground", null, false);
			home.homeScreenMusic = UnityHost.Clip ("HomeMusic", 60f);

			Panel ("GameWorldPopUp", "world1", "world2", "world3", "world4", "close").gameObject.AddComponent<GameWorldPopUp> ();

			dfControl levels = Panel ("LevelSelectPopUp", "close");
			LevelItem[] items = new LevelItem[4];
			for (int i = 0; i < items.Length; i++) {
				// This builds buttons "level1" to "level4". LevelName has no world suffix, so i =
				// 2 gives "Level 3" with label text "3".
				dfControl button = Control<dfButton> ("level" + (i + 1), levels);
				LevelItem item = items[i] = button.gameObject.AddComponent<LevelItem> ();
				item.LevelName = "Level " + (i + 1);
				item.levelLabel = Control<dfLabel> ("label", button);
				item.levelLabel.Text = (i + 1).ToString ();
				// The star sprites are kept in the order star1, star2, star3.
				item.starSprites = new[] { Control<dfSprite> ("star1", button), Control<dfSprite> ("star2", button), Control<dfSprite> ("star3", button) };
				item.lockedSprite = Control<dfSprite> ("lock", button);
			}
			// The array is handed over only after all four items are filled in.
			levels.gameObject.AddComponent<LevelSelectPopUP> ().levelItems = items;

			Panel ("StorePopUp", "GoldPanel", "GunPanel", "GrenadePanel", "close").gameObject.AddComponent<StorePopUp> ();
			// This builds a separate "GoldShop" panel. Its returned component is not needed here.
			GoldShop ();

			dfControl gunShop = Panel ("GunShop", "close");
			dfScrollPanel scroll = Control<dfScrollPanel> ("GunScroll", gunShop);
			// GunRow builds the row object, which becomes the list's GunItemPrefab.
			Control<dfPanel> ("GunList", scroll).gameObject.AddComponent<GunPanel> ().GunItemPrefab = UnityHost.BuildPrefab (null, GunRow);
			gunShop.gameObject.AddComponent<GunShop> ().useClip = UnityHost.Clip ("Use");

			dfControl grenades = Panel ("GrenadeShop", "close");
			dfControl[] packs = new dfControl[2];
			for (int i = 0; i < packs.Length; i++) {
				// i + 2 names the packs "Pack2" and "Pack3", so packs[0] is Pack2. Each pack gets
				// its own "upgrade" button and "Price" panel.
				packs[i] = Control<dfPanel> ("Pack" + (i + 2), grenades);
				Control<dfButton> ("upgrade", packs[i]);
				Control<dfPanel> ("Price", packs[i]);
			}
			GrenadeShop grenadeShop = grenades.gameObject.AddComponent<GrenadeShop> ();
			grenadeShop.Pack2 = packs[0];
			grenadeShop.Pack3 = packs[1];

			dfControl heroes = Panel ("HeroeSelectPopUp", "SaoButton", "SokButton", "unlock", "close");
			HeroeSelectPopUp heroSelect = heroes.gameObject.AddComponent<HeroeSelectPopUp> ();
			heroSelect.saoSprite = Control<dfSprite> ("Sao", heroes);
			heroSelect.sokSprite = Control<dfSprite> ("Sok", heroes);
			// Only Sok is tinted dark grey. Sao keeps the default white color.
			heroSelect.sokSprite.Color = new Color (0.3f, 0.3f, 0.3f, 1);
			heroSelect.saoSelectedSprite = Control<dfSprite> ("SaoSelected", heroes);
			heroSelect.sokSelectedSprite = Control<dfSprite> ("SokSelected", heroes);
			FadeIn (heroSelect.saoSelectedSprite);
			FadeIn (heroSelect.sokSelectedSprite);
			heroSelect.priceLabel = Control<dfLabel> ("price", heroes);
			((dfLabel)heroSelect.priceLabel).Text = "85000";
			// The cast holds because Panel created "unlock" as a dfButton, not a sprite.
			heroSelect.unlockButton = (dfButton)Child (heroes, "unlock");
			heroSelect.selectClip = UnityHost.Clip ("Select");

			dfControl soundPanel = Panel ("SoundPopUp", "close");
			SoundPopUp soundPopUp = soundPanel.gameObject.AddComponent<SoundPopUp> ();
			soundPopUp.SFXSlider = Control<dfSlider> ("SFX", soundPanel);
			soundPopUp.MusicSlider = Control<dfSlider> ("Music", soundPanel);

			dfControl about = Panel ("AboutPopUp", "close");
			dfScrollPanel aboutScroll = Control<dfScrollPanel> ("AboutScroll", about);
			Control<dfLabel> ("link", aboutScroll).gameObject.AddComponent<HyperLinkLabel> ();
			about.gameObject.AddComponent<AboutPopUp> ();
		}

		/// <summary>
		/// The three buy buttons are looked up by the names Panel gave them. Their array order
		/// follows the amounts 10000, 25000, 80000.
		/// </summary>
		public static GoldShop GoldShop ()
		{
			dfControl gold = Panel ("GoldShop", "buy10000", "buy25000", "buy80000", "close");
			Control<dfSprite> ("removeads", gold).gameObject.AddComponent<RemoveAdsBTN> ();
			GoldShop shop = gold.gameObject.AddComponent<GoldShop> ();
			shop.buyButtons = new[] { (dfButton)Child (gold, "buy10000"), (dfButton)Child (gold, "buy25000"), (dfButton)Child (gold, "buy80000") };
			return shop;
		}

		// The row of the gun shop's list, a prefab.
		static GameObject GunRow ()
		{
			// The row is created with no parent. Its price label sits one level deeper, inside
			// "PriceBox".
			dfControl row = Control<dfPanel> ("GunItem");
			GunItems item = row.gameObject.AddComponent<GunItems> ();
			item.gunNameLabel = Control<dfLabel> ("name", row);
			item.gunPriceLabel = Control<dfLabel> ("price", Control<dfPanel> ("PriceBox", row));
			item.gunSprite = Control<dfSprite> ("icon", row);
			item.gunButton = Control<dfButton> ("buy", row);
			return row.gameObject;
		}

		static void LoadingScreen ()
		{
			dfControl screen = Control<dfPanel> ("Loading");
			// The loader lives on its own root object, not on the screen panel it drives.
			LoaderScript loader = new GameObject ("Loader").AddComponent<LoaderScript> ();
			loader.loadingLabel = Control<dfLabel> ("LoadingLabel", screen);
			loader.loadingLabel.Text = "Loading";
			loader.progress = Control<dfProgressBar> ("ProgressBar", screen);
		}

		static void Credits ()
		{
			dfScrollPanel scroll = Control<dfScrollPanel> ("Credits");
			// The home button starts hidden and has a fade-in tween for when it is shown.
			dfButton home = Control<dfButton> ("home", scroll, false);
			FadeIn (home);
			Credits credits = scroll.gameObject.AddComponent<Credits> ();
			credits.homeButton = home;
			credits.endY = 300;
			credits.music = UnityHost.Clip ("CreditsMusic", 120f);
		}
	}
}
