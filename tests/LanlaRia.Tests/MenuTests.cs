/*
 * Walks through the menu screens as a player would, from a fresh boot in each test: the home
 * pop-ups and Escape, world and level select through the loading screen, the store and its gun,
 * grenade and gold shops, the hero picker, sound and in-game settings, the sound manager's own
 * calls, the About and Credits scrolls and the final pop-up. Most steps click a named control and
 * then check which panels show, what coins and saved prefs hold, and which scene is loaded. Tests
 * that need a scene piece not in the menu build it in a UnityHost.Build callback first and step a
 * frame so its components start.
 */
using System;
using System.Linq;
using System.Reflection;
using CodeStage.AntiCheat.ObscuredTypes;
using LanlaRia.Example;
using UnityEngine;
using Xunit;

namespace LanlaRia.Tests
{
	/// <summary>
	/// Jobs M1 to M11: the menus from the start.
	/// </summary>
	public class MenuTests
	{
		public MenuTests () { Game.Boot (); }

		[Fact]
		public void HomeMenuOpensEachPopUpAndComesBackThenEscapeQuits ()
		{
			// Each pair holds the home button name and the pop-up it should open; the pop-up must
			// hide the home menu behind the black background and restore both on close.
			foreach (string[] pair in new[] { new[] { "store", "StorePopUp" }, new[] { "sound", "SoundPopUp" }, new[] { "heroes", "HeroeSelectPopUp" }, new[] { "about", "AboutPopUp" } }) {
				Game.Click (pair[0]);
				Assert.True (Game.Showing (pair[1]), pair[1]);
				Assert.False (Game.Showing ("HomeMenu"));
				Assert.True (Game.Showing ("BlackBackground"));

				Game.OffAndOn (pair[1]);
				Game.Click (dfHost.Find ("close"));
				Assert.False (Game.Showing (pair[1]), pair[1]);
				Assert.True (Game.Showing ("HomeMenu"));
				Assert.False (Game.Showing ("BlackBackground"));
			}
			// Quit must not have been called by any pop-up round trip, so the later Escape release
			// is the only cause.
			Assert.False (UnityHost.QuitCalled);

			UnityHost.ReleaseKey (KeyCode.Escape);
			UnityHost.Step ();
			Assert.True (UnityHost.QuitCalled);
			Assert.Empty (UnityHost.Errors);
		}

		[Fact]
		public void WorldAndLevelSelectLoadTheChosenLevelThroughTheLoadingScreen ()
		{
			// Unlocking level 2 of world 2 with three stars checks that the level buttons read
			// world 2's saves, through the "(2)" suffix.
			ObscuredPrefs.SetInt ("Level 2(2) Locked", 0);
			ObscuredPrefs.SetInt ("Level 2(2) Stars", 3);
			Game.Click ("play");
			Game.Click ("world2");
			Assert.True (Game.Showing ("LevelSelectPopUp"));
			Assert.False (Game.Showing ("GameWorldPopUp"));
			LevelItem level2 = Game.Find<LevelItem> ("level2");
			Assert.Equal ("(2)", level2.LevelNameSuffix);
			Assert.False (level2.lockedSprite.IsVisible);
			Assert.All (level2.starSprites, star => Assert.True (star.IsVisible));

			Game.Click ("close");
			Assert.True (Game.Showing ("GameWorldPopUp"));
			Game.Click ("world1");
			Assert.True (Game.Find<LevelItem> ("level1").levelLabel.IsVisible);
			// Level 1 of world 1 reads as unlocked against a default of 1, so the first level is
			// open without being bought.
			Assert.Equal (0, ObscuredPrefs.GetInt ("Level 1(1) Locked", 1));

			dfHost.Click (dfHost.Find ("level1"));
			// The click only takes effect after a frame step, which is why LevelToLoad and the
			// loading scene are checked afterwards.
			UnityHost.Step ();
			Assert.Equal ("Level 1(1)", LoaderScript.LevelToLoad);
			Assert.Equal ("LoadingScreen", Application.loadedLevelName);
			Assert.Empty (UnityHost.Errors);
		}

		/// <summary>
		/// Sets the level to load before the loading scene starts, then runs the given number of
		/// frames; tests pick the count to stop just before or after the hold begins.
		/// </summary>
		static void LoadThroughTheLoadingScreen (int frames)
		{
			LoaderScript.LevelToLoad = "Level 1(1)";
			Application.LoadLevel ("LoadingScreen");
			UnityHost.Run (frames);
		}

		[Fact]
		public void LoadingScreenHoldsTheLevelThenActivatesIt ()
		{
			LoadThroughTheLoadingScreen (2);
			dfProgressBar bar = Game.Find<dfProgressBar> ("ProgressBar");
			dfLabel label = Game.Find<dfLabel> ("LoadingLabel");
			// After 2 + 50 frames the label has not yet reached "Preparing Level"; by 82 frames
			// the bar is full and the scene waits rather than switching.
			UnityHost.Run (50);
			Assert.NotEqual ("Preparing Level", label.Text);

			UnityHost.Run (30);
			Assert.Equal ("Preparing Level", label.Text);
			Assert.Equal (1f, bar.Value);
			Assert.Equal ("LoadingScreen", Application.loadedLevelName);

			// 125 more frames end the hold and bring in the chosen level.
			UnityHost.Run (125);
			Assert.Equal ("Level 1(1)", Application.loadedLevelName);
			Assert.Empty (UnityHost.Errors);

			// A hold that ends off normal time waits for it.
			LoadThroughTheLoadingScreen (82);
			// At half time scale even 300 frames do not end the hold, yet three frames at normal
			// speed do, so the hold is bound to normal time rather than to a frame count.
			Time.timeScale = 0.5f;
			UnityHost.Run (300);
			Assert.Equal ("LoadingScreen", Application.loadedLevelName);
			Time.timeScale = 1;
			UnityHost.Run (3);
			Assert.Equal ("Level 1(1)", Application.loadedLevelName);
		}

		[Fact]
		public void ResumingTheAppWhileALevelWaitsActivatesIt ()
		{
			// 80 frames stop inside the hold, before the level has been activated.
			LoadThroughTheLoadingScreen (80);
			Assert.Equal ("LoadingScreen", Application.loadedLevelName);

			// Sending OnApplicationPause(false) to every object and stepping once must activate
			// the waiting level at once, without the rest of the hold.
			UnityHost.SendToAll ("OnApplicationPause", false);
			UnityHost.Step ();
			Assert.Equal ("Level 1(1)", Application.loadedLevelName);
		}

		[Fact]
		public void StoreOpensEachShopAndComesBack ()
		{
			Game.Click ("store");
			// Each pair holds a store panel and the shop it opens; closing the shop must bring the
			// store back, and a final close returns home.
			foreach (string[] pair in new[] { new[] { "GoldPanel", "GoldShop" }, new[] { "GunPanel", "GunShop" }, new[] { "GrenadePanel", "GrenadeShop" } }) {
				Game.Click (pair[0]);
				Assert.True (Game.Showing (pair[1]), pair[1]);
				Assert.False (Game.Showing ("StorePopUp"));
				Game.Click ("close");
				Assert.False (Game.Showing (pair[1]), pair[1]);
				Assert.True (Game.Showing ("StorePopUp"));
			}
			Game.Click ("close");
			Assert.True (Game.Showing ("HomeMenu"));
			Assert.Empty (UnityHost.Errors);
		}

		/// <summary>
		/// Finds the one gun row whose item is named gun; Single throws if the name matches no row
		/// or more than one.
		/// </summary>
		static GunItems Row (string gun) { return UnityEngine.Object.FindObjectsOfType<GunItems> ().Single (r => r.gInfo.Name == gun); }

		[Fact]
		public void GunShopBuysAndEquipsAGunOrSendsToTheGoldShop ()
		{
			Game.Coins = 20000;
			Game.Click ("store");
			Game.Click ("GunPanel");
			GunItems[] rows = UnityEngine.Object.FindObjectsOfType<GunItems> ();
			// One row for each of the seven guns.
			Assert.Equal (7, rows.Length);
			// The equipped gun's button is named "use" and disabled, so it cannot be clicked
			// again.
			Assert.Equal ("use", Row ("gun1").gunButton.name);
			Assert.False (Row ("gun1").gunButton.IsEnabled);
			Assert.Equal ("20000", Row ("gun2").gunPriceLabel.Text);
			Assert.Equal (0, Row ("gun1").GetComponent<dfControl> ().ZOrder);

			// Gun 2 costs exactly the 20000 coins given, so buying it leaves 0, equips it, renames
			// its button to "use", and frees gun 1's button.
			Game.Click (Row ("gun2").gunButton);
			Assert.Equal (0, Game.Coins);
			Assert.Same (Row ("gun2").gInfo, LanlaRia.ItemManager.instance.GetEquipedGun ());
			Assert.Equal ("use", Row ("gun2").gunButton.name);
			Assert.True (Row ("gun1").gunButton.IsEnabled);
			Assert.Equal (1, ObscuredPrefs.GetInt ("gun2 owned", 0));

			// Re-equipping gun 1 must also clear gun 2's saved equipped flag.
			Game.Click (Row ("gun1").gunButton);
			Assert.Equal ("gun1", LanlaRia.ItemManager.instance.GetEquipedGun ().Name);
			Assert.Equal (0, ObscuredPrefs.GetInt ("gun2 equiped", 1));

			// With 0 coins gun 3 cannot be paid for, so the click opens the gold shop and the gun
			// stays unowned.
			Game.Click (Row ("gun3").gunButton);
			Assert.True (Game.Showing ("GoldShop"));
			Assert.False (Row ("gun3").gInfo.IsOwned);
			Assert.Empty (UnityHost.Errors);
		}

		[Fact]
		public void GrenadeShopUpgradesThePackOrSendsToTheGoldShop ()
		{
			Game.Coins = 50000;
			Game.Click ("store");
			Game.Click ("GrenadePanel");
			GrenadeShop shop = UnityEngine.Object.FindObjectOfType<GrenadeShop> ();

			// Pack 2 costs 20000 here: 50000 drops to 30000 and the bombs go from 3 to 6, after
			// which the pack's button and its price label are off.
			Game.Click (Scenes.Child (shop.Pack2, "upgrade"));
			Assert.Equal (6, ObscuredPrefs.GetInt ("OwnedBombs", 3));
			Assert.Equal (30000, Game.Coins);
			Assert.False (shop.Pack2.IsEnabled);
			Assert.False (Scenes.Child (shop.Pack2, "Price").IsVisible);

			// Pack 3 takes the other 30000 and raises the bombs to 10.
			Game.Click (Scenes.Child (shop.Pack3, "upgrade"));
			Assert.Equal (10, PlayerPrefs.GetInt ("OwnedBombs", 3));
			Assert.Equal (0, Game.Coins);
			Assert.False (shop.Pack3.IsEnabled);

			// After a restart pack 3 must still be disabled, so the upgrade is read back from
			// saved data rather than from the shop's state.
			Game.Restart ();
			Game.Click ("store");
			Game.Click ("GrenadePanel");
			shop = UnityEngine.Object.FindObjectOfType<GrenadeShop> ();
			Assert.False (shop.Pack3.IsEnabled);
			Assert.False (Scenes.Child (shop.Pack3, "Price").IsVisible);
		}

		[Fact]
		public void GrenadeShopWithTooFewCoinsOpensTheGoldShop ()
		{
			// 29999 is one coin short of pack 3, so nothing is spent, the bombs stay at 3, and the
			// gold shop replaces the store.
			Game.Coins = 29999;
			Game.Click ("store");
			Game.Click ("GrenadePanel");
			Game.Click (Scenes.Child (UnityEngine.Object.FindObjectOfType<GrenadeShop> ().Pack3, "upgrade"));
			Assert.True (Game.Showing ("GoldShop"));
			Assert.False (Game.Showing ("StorePopUp"));
			Assert.Equal (3, ObscuredPrefs.GetInt ("OwnedBombs", 3));
			Assert.Equal (29999, Game.Coins);
		}

		[Fact]
		public void HeroSelectUnlocksAndSelectsSokAndTheLevelActivatesHim ()
		{
			Game.Click ("heroes");
			HeroeSelectPopUp popUp = UnityEngine.Object.FindObjectOfType<HeroeSelectPopUp> ();
			// Sok is still locked, so picking him must leave Sao selected.
			Game.Click ("SokButton");
			Assert.Equal (1, ObscuredPrefs.GetInt ("SaoSelected", 1));
			Assert.True (popUp.saoSelectedSprite.IsVisible);

			Game.Click ("unlock");
			Assert.True (Game.Showing ("GoldShop"));
			Game.Click ("close");
			Assert.Equal (0, ObscuredPrefs.GetInt ("SokUnlocked", 0));

			// 90000 minus the 85000 unlock leaves 5000; the unlock button then hides.
			Game.Coins = 90000;
			Game.OffAndOn ("HeroeSelectPopUp");
			Game.Click ("unlock");
			Assert.Equal (5000, Game.Coins);
			Assert.False (popUp.unlockButton.IsVisible);
			// Quitting before the restart checks that the unlock is saved by then.
			Program.Run ("quit");
			Game.Restart ();
			Assert.Equal (1, ObscuredPrefs.GetInt ("SokUnlocked", 0));
			Game.Click ("heroes");
			popUp = UnityEngine.Object.FindObjectOfType<HeroeSelectPopUp> ();

			// Once unlocked, picking Sok clears SaoSelected and shows only his selection sprite at
			// full opacity.
			Game.Click ("SokButton");
			Assert.Equal (0, ObscuredPrefs.GetInt ("SaoSelected", 1));
			Assert.True (popUp.sokSelectedSprite.IsVisible);
			Assert.False (popUp.saoSelectedSprite.IsVisible);
			Assert.Equal (1f, popUp.sokSelectedSprite.Opacity);

			// Both heroes start inactive, so any active one afterwards was switched on by
			// SmoothFollow from the saved choice.
			GameObject sao = new GameObject ("Sao"), sok = new GameObject ("Sok");
			sao.SetActive (false);
			sok.SetActive (false);
			SmoothFollow follow = null;
			UnityHost.Build (() => {
				follow = new GameObject ("Main Camera").AddComponent<SmoothFollow> ();
				follow.Sao = sao;
				follow.Sok = sok;
			});
			// With SaoSelected at 0, the camera script must activate Sok, leave Sao off and follow
			// Sok's transform.
			Assert.True (sok.activeSelf);
			Assert.False (sao.activeSelf);
			Assert.Same (sok.transform, follow.target);
		}

		static void CompletePurchase (PurchasableItem item)
		{
			// What the store would send for a paid purchase; only a test does this.
			FieldInfo field = typeof(Unibiller).GetField ("onPurchaseCompleteEvent", BindingFlags.Static | BindingFlags.NonPublic);
			// GetUninitializedObject runs no constructor, so every field of this event keeps its
			// default value.
			PurchaseEvent e = (PurchaseEvent)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject (typeof(PurchaseEvent));
			((Action<PurchaseEvent>)field.GetValue (null)) (e);
		}

		[Fact]
		public void GoldShopAsksTheStoreWhichAnswersUnpaid ()
		{
			PurchasableItem failed = null;
			Action<PurchasableItem> onFailed = item => failed = item;
			// The handler is removed in the finally block so a failing assert cannot leave it
			// attached for later tests.
			Unibiller.onPurchaseFailed += onFailed;
			try {
				Game.Coins = 100;
				Game.Click ("store");
				Game.Click ("GoldPanel");
				Game.Click ("buy25000");
				// A 25000 pack answered as failed must leave the coins unchanged; the failure
				// hands back the store item at index 1.
				Assert.Same (Unibiller.AllPurchasableItems[1], failed);
				Assert.Equal (100, Game.Coins);

				Game.Click ("removeads");
				Assert.Equal ("com.fenmevia.removeads", failed.Id);
			}
			finally {
				Unibiller.onPurchaseFailed -= onFailed;
			}

			// 9990000 on top of the 100 gives 9990100, above the first pack's 9989999 limit, so
			// after the completed purchase every buy button must be disabled.
			Unibiller.CreditBalance ("Coins", 9990000);
			CompletePurchase (Unibiller.AllPurchasableItems[0]);
			// A completed purchase plays the "Purchased" clip on one of the sound manager's
			// sources.
			Assert.Contains (DXSoundManager.instance.GetComponentsInChildren<AudioSource> (), a => a.isPlaying && a.clip.name == "Purchased");
			GoldShop shop = UnityEngine.Object.FindObjectOfType<GoldShop> ();
			Assert.All (shop.buyButtons, b => Assert.False (b.IsEnabled));
		}

		[Fact]
		public void AddGoldButtonOpensTheGoldShopAndPauses ()
		{
			// The AddGold button is built with its script and stepped once so the script starts
			// before the click.
			UnityHost.Build (() => Scenes.Control<dfButton> ("AddGold").gameObject.AddComponent<AddGoldButton> ());
			UnityHost.Step ();
			Game.OffAndOn ("AddGold");
			Game.Click ("AddGold");
			Assert.True (Game.Showing ("GoldShop"));
			// Opening the gold shop this way must also pause the game with a time scale of 0.
			Assert.True (DXGameManager.instance.IsPaused);
			Assert.Equal (0f, Time.timeScale);
		}

		[Fact]
		public void SoundPopUpAppliesVolumesAndTheyAreKeptAfterARestart ()
		{
			Game.Click ("sound");
			Game.OffAndOn ("SoundPopUp");
			dfSlider sfx = Game.Find<dfSlider> ("SFX"), music = Game.Find<dfSlider> ("Music");
			Assert.Equal (0.5f, sfx.Value);
			Assert.Equal (0.5f, music.Value);

			// The music slider acts at once on the music source's volume.
			music.Value = 0.8f;
			Assert.Equal (0.8f, Game.Music.volume);
			// The SFX slider is changed between a press and a release, and the release is expected
			// to play the button click sound.
			dfHost.Press (sfx);
			sfx.Value = 0.25f;
			dfHost.Release (sfx);
			AudioSource[] sources = DXSoundManager.instance.GetComponentsInChildren<AudioSource> ();
			Assert.Equal (0.25f, sources[1].volume);
			Assert.Contains (sources, a => a.isPlaying && a.clip.name == "ButtonClick");

			Game.Click ("close");
			Game.Restart ();
			sources = DXSoundManager.instance.GetComponentsInChildren<AudioSource> ();
			// After a restart the saved volumes are back on the sources: music on source 0 and SFX
			// on source 24 as well as on the slider.
			Assert.Equal (0.8f, sources[0].volume);
			Assert.Equal (0.25f, sources[24].volume);
			Game.Click ("sound");
			Assert.Equal (0.25f, Game.Find<dfSlider> ("SFX").Value);
		}

		[Fact]
		public void SettingMenuInGamePausesAndCloseSavesAndResumes ()
		{
			SettingMenuUI menu = null;
			UnityHost.Build (() => {
				// The panel has a "close" child, and the two tweens are named for the maximize and
				// minimize moves the menu uses.
				dfControl panel = Scenes.Panel ("SettingMenu", "close");
				foreach (string name in new[] { "Maximize", "Minimize" })
					panel.gameObject.AddComponent<dfTweenVector3> ().TweenName = name;
				menu = panel.gameObject.AddComponent<SettingMenuUI> ();
				menu.SFXSlider = Scenes.Control<dfSlider> ("SFX", panel);
				menu.MusicSlider = Scenes.Control<dfSlider> ("Music", panel);
				// The Setting button is wired to the new menu so its click opens this panel.
				Scenes.Control<dfButton> ("Setting").gameObject.AddComponent<SettingButton> ().settingMenu = menu;
			});
			UnityHost.Step ();
			Game.OffAndOn ("SettingMenu");
			Game.Click ("Setting");
			Assert.True (menu.IsShowing);
			Assert.True (DXGameManager.instance.IsPaused);
			// While the menu is open the game is paused and the Setting button is hidden.
			Assert.False (Game.Showing ("Setting"));
			Assert.Equal (0.5f, menu.MusicSlider.Value);

			menu.MusicSlider.Value = 0.1f;
			Assert.Equal (0.1f, Game.Music.volume);
			Game.Click (Scenes.Child (menu, "close"));
			Assert.False (DXGameManager.instance.IsPaused);
			Assert.Equal (1f, Time.timeScale);
			// Closing the menu resumes at time scale 1 and saves the music volume to "Music".
			Assert.Equal (0.1f, PlayerPrefs.GetFloat ("Music", 0.5f));
			Assert.True (Game.Showing ("Setting"));
		}

		[Fact]
		public void SoundManagerPlaysPausesResumesAndStopsItsSources ()
		{
			DXSoundManager sound = DXSoundManager.instance;
			AudioClip shot = UnityHost.Clip ("Shot", 5f);
			// Two plays of the same clip must get different ids, and the second, started with
			// true, must loop.
			int first = sound.PlaySound (shot), second = sound.PlaySound (shot, true);
			Assert.NotEqual (first, second);
			// A null clip is refused with -1 instead of an id.
			Assert.Equal (-1, sound.PlaySound (null));
			Assert.True (sound.GetAudioSourceByID (second).loop);
			AudioSource idle = new GameObject ("Idle").AddComponent<AudioSource> (), running = new GameObject ("Running").AddComponent<AudioSource> ();
			idle.clip = running.clip = shot;
			running.Play ();
			// Of the two registered outside sources only one is playing, which shows below that
			// resuming brings back only what was playing.
			sound.RegisterAudioToList (idle);
			sound.RegisterAudioToList (running);

			// Pausing covers the sound sources but not the music.
			sound.PauseAudios ();
			Assert.False (sound.GetAudioSourceByID (first).isPlaying);
			Assert.True (Game.Music.isPlaying);
			// Resuming one id restarts only that source; ResumeAudios then restarts the rest.
			sound.ResumeAudio (first);
			Assert.True (sound.GetAudioSourceByID (first).isPlaying);
			Assert.False (sound.GetAudioSourceByID (second).isPlaying);
			sound.ResumeAudios ();
			Assert.True (sound.GetAudioSourceByID (second).isPlaying);
			Assert.True (running.isPlaying);
			Assert.False (idle.isPlaying);

			// Stopping with another clip returns the id, while stopping with the clip the source
			// plays returns -1; in both cases the source is left stopped.
			Assert.Equal (first, sound.StopAudio (first, UnityHost.Clip ("Other")));
			Assert.Equal (-1, sound.StopAudio (first, shot));
			Assert.False (sound.GetAudioSourceByID (first).isPlaying);

			// Mute and the sound volume reach the sound sources only, while the music has its own
			// volume setter.
			sound.SetMuteAudios (true);
			Assert.True (sound.GetAudioSourceByID (second).mute);
			Assert.False (Game.Music.mute);
			sound.SetSoundsVolume (0.2f);
			sound.SetMusicVolume (0.7f);
			Assert.Equal (0.2f, sound.GetAudioSourceByID (second).volume);
			Assert.Equal (0.7f, Game.Music.volume);

			// Passing true to StopAudios stops the music too.
			sound.StopAudios (true);
			Assert.False (Game.Music.isPlaying);
			Assert.False (sound.GetAudioSourceByID (second).isPlaying);
		}

		[Fact]
		public void AboutScrollsUntilHeldAndItsLinkOpens ()
		{
			Game.Click ("about");
			dfScrollPanel scroll = Game.Find<dfScrollPanel> ("AboutScroll");
			float y = scroll.ScrollPosition.y;
			UnityHost.Run (10);
			// The about panel scrolls by 20 over 10 frames while nothing holds it.
			Assert.Equal (y + 20, scroll.ScrollPosition.y);

			Game.OffAndOn ("AboutPopUp");
			dfHost.Press (scroll);
			// While pressed the scroll position stays put; released, it moves another 20.
			UnityHost.Run (10);
			Assert.Equal (y + 20, scroll.ScrollPosition.y);
			dfHost.Release (scroll);
			UnityHost.Run (10);
			Assert.Equal (y + 40, scroll.ScrollPosition.y);

			Game.Click ("link");
			// The link opens the url a new HyperLinkLabel starts with, and opens it once.
			Assert.Equal (new HyperLinkLabel ().url, Assert.Single (UnityHost.OpenedUrls));
		}

		[Fact]
		public void CreditsShowTheHomeButtonAfterALoopAndGoHome ()
		{
			Application.LoadLevel ("Credits");
			// At 200 frames the home button is still hidden; by 310 frames it shows while the
			// credits music plays.
			UnityHost.Run (200);
			Assert.False (Game.Find<dfControl> ("home").IsVisible);
			UnityHost.Run (110);
			Assert.True (Game.Showing ("home"));
			Assert.Equal ("CreditsMusic", Game.Music.clip.name);

			Game.Click ("home");
			// Going home routes through the loading screen with "Main Menu" as the level, which
			// then loads within 200 frames.
			Assert.Equal ("Main Menu", LoaderScript.LevelToLoad);
			Assert.Equal ("LoadingScreen", Application.loadedLevelName);
			UnityHost.Run (200);
			Assert.Equal ("Main Menu", Application.loadedLevelName);
		}

		[Fact]
		public void FinalPopUpContinuesToTheCreditsOrOpensItsUrl ()
		{
			FinalPopUp final = null;
			UnityHost.Build (() => final = Scenes.Panel ("FinalPopUp", "Continue", "rate").gameObject.AddComponent<FinalPopUp> ());
			UnityHost.Step ();
			// The pop-up is shown directly and given 30 frames before its buttons are clicked.
			final.Show (null);
			UnityHost.Run (30);

			Game.Click ("rate");
			// Rate opens the pop-up's own url once; Continue, after a frame, loads the credits.
			Assert.Equal (final.url, Assert.Single (UnityHost.OpenedUrls));
			dfHost.Click (dfHost.Find ("Continue"));
			UnityHost.Step ();
			Assert.Equal ("Credits", Application.loadedLevelName);
		}
	}
}
