/*
 * Tests the screens and services of a level from the briefing on: pausing, backgrounding, mission
 * counters, the exit and game over popups, the HUD, overlays, ads, the cheat response and data
 * files. Each test gets a freshly loaded level and player, and most begin by clicking Start to
 * close the briefing. UnityHost and Game stand in for the engine and the user, and they report
 * scene loads, quits and errors.
 */
using System;
using System.IO;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using GameLibrary.Data;
using LanlaRia.Example;
using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;

namespace LanlaRia.Tests
{
	/// <summary>
	/// Jobs L1 to L10: the screens and services of a level from the start.
	/// </summary>
	public class LevelScreenTests
	{
		/// <summary>
		/// xUnit makes a new instance for each test, so this is the player of that test's fresh
		/// level. After a restart, Game.Player is a different object.
		/// </summary>
		readonly PlayerStatus player = Game.Level ();

		static void Started ()
		{
			Game.Click ("Start");
		}

		[Fact]
		public void PauseMenuPausesResumesAndConfirmsRestartHomeAndQuit ()
		{
			Started ();
			Game.OffAndOn ("PauseMenu");
			Game.Click ("PauseButton");
			// Pausing sets timeScale to 0, shows the black banner and hides the jump button, and
			// resume reverses each of these.
			Assert.Equal (0f, Time.timeScale);
			Assert.True (Game.Showing ("PauseMenu"));
			Assert.True (Game.Find<InGameBlackBanner> ("BlackBanner").show);
			Assert.False (Game.Showing ("JumpButton"));
			Game.Click ("resume");
			Assert.Equal (1f, Time.timeScale);
			Assert.False (Game.Showing ("PauseMenu"));
			Assert.True (Game.Showing ("JumpButton"));

			UnityHost.PressKey (KeyCode.Escape);
			UnityHost.Run (30);
			Assert.True (Game.Showing ("PauseMenu"));
			Game.Click ("restart");
			Assert.True (Game.Showing ("YNMessageBox"));
			Assert.Equal ("Restart Level", Object.FindObjectOfType<YNMessageBox> ().titleLabel.Text);
			// Answering No closes the box and leaves time running.
			Game.Click ("No");
			Assert.False (Game.Showing ("YNMessageBox"));
			Assert.Equal (1f, Time.timeScale);

			Game.Click ("PauseButton");
			Game.Click ("quit");
			Game.Click ("Yes");
			// The quit is only recorded, so the test can go on with the same level.
			Assert.True (UnityHost.QuitCalled);

			Game.Click ("PauseButton");
			Game.Click ("restart");
			Game.Click ("Yes");
			// Confirming restart reloads Level 1(1) with a new player.
			Assert.NotSame (player, Game.Player);
			Assert.Equal ("Level 1(1)", Application.loadedLevelName);

			Game.Click ("Start");
			Game.Click ("PauseButton");
			Game.Click ("mainmenu");
			Game.Click ("Yes");
			// The main menu is reached through LoadingScreen, which loads Main Menu within 200
			// frames.
			Assert.Equal ("LoadingScreen", Application.loadedLevelName);
			UnityHost.Run (200);
			Assert.Equal ("Main Menu", Application.loadedLevelName);
		}

		[Fact]
		public void BackgroundingPausesOnlyOutsideTheMenus ()
		{
			Started ();
			// Going to the background in a level pauses it at once, and the pause menu shows
			// within 20 frames.
			UnityHost.SendToAll ("OnApplicationPause", true);
			Assert.True (DXGameManager.instance.IsPaused);
			UnityHost.Run (20);
			Assert.True (Game.Showing ("PauseMenu"));

			Application.LoadLevel ("Main Menu");
			UnityHost.Run (2);
			// In Main Menu, returning unpauses and going to the background again does not pause.
			UnityHost.SendToAll ("OnApplicationPause", false);
			Assert.False (DXGameManager.instance.IsPaused);
			UnityHost.SendToAll ("OnApplicationPause", true);
			Assert.False (DXGameManager.instance.IsPaused);
		}

		[Fact]
		public void MissionBriefingShowsTheLevelsTasksUntilStart ()
		{
			LevelMissionLoader loader = Object.FindObjectOfType<LevelMissionLoader> ();
			Assert.True (Game.Showing ("LevelMissionLoader"));
			// The briefing shows one sprite and one count for each task: Mosquito x 10 and Venus x
			// 2 to kill, Diamond and Banana to collect.
			Assert.Equal (new[] { "MosquitoThumb", "VenusThumb" }, loader.KillSprites.Select (s => s.SpriteName));
			Assert.Equal (new[] { "x 10", "x 2" }, loader.KillLabels.Select (l => l.Text));
			Assert.Equal (new[] { "Diamond", "Banana" }, loader.CollectSprites.Select (s => s.SpriteName));
			Assert.True (Game.Find<InGameBlackBanner> ("BlackBanner").show);
			Assert.True (Object.FindObjectOfType<PauseMenu> ().justLoaded);

			Game.Click ("Start");
			Assert.False (Game.Showing ("LevelMissionLoader"));
			Assert.False (Object.FindObjectOfType<PauseMenu> ().justLoaded);
			Assert.False (Game.Find<InGameBlackBanner> ("BlackBanner").show);
		}

		[Fact]
		public void TutorialFadesOnTheFirstTouchAndTheIntroRemovesItself ()
		{
			LevelMissionLoader loader = null;
			// Built on its own: the briefing starts disabled, and the tutorial holds it and a
			// hidden button to show later.
			UnityHost.Build (() => {
				loader = Scenes.Panel ("Briefing", "Start").gameObject.AddComponent<LevelMissionLoader> ();
				loader.KillSprites = loader.CollectSprites = new[] { Scenes.Control<dfSprite> ("a"), Scenes.Control<dfSprite> ("b") };
				loader.KillLabels = loader.CollectLabels = new[] { Scenes.Control<dfLabel> ("c"), Scenes.Control<dfLabel> ("d") };
				loader.enabled = false;
				GameObject cover = new GameObject ("Tutorial");
				cover.AddComponent<GUITexture> ().color = Color.white;
				Tutorial tutorial = cover.AddComponent<Tutorial> ();
				tutorial.mLoader = loader;
				tutorial.guiObjects = new dfControl[] { Scenes.Control<dfButton> ("Hidden", null, false) };
				GameObject intro = new GameObject ("Intro");
				intro.AddComponent<SpriteRenderer> ();
				intro.AddComponent<LevelLoadTransition> ();
			});
			UnityHost.Run (30);
			Assert.NotNull (GameObject.Find ("Tutorial"));
			// One touch that begins at (400,240) is enough. Within 80 frames the tutorial is gone,
			// the briefing is enabled, and the hidden button shows.
			UnityHost.SetTouches (new Touch { fingerId = 1, position = new Vector2 (400, 240), phase = TouchPhase.Began });
			UnityHost.Run (80);
			Assert.Null (GameObject.Find ("Tutorial"));
			Assert.True (loader.enabled);
			Assert.True (Game.Showing ("Hidden"));
			Assert.True (Game.Showing ("Briefing"));
			UnityHost.Run (40);
			// The intro with LevelLoadTransition removes itself within 40 more frames.
			Assert.Null (GameObject.Find ("Intro"));
		}

		[Fact]
		public void KillsAndPickUpsCountTheMissionDown ()
		{
			Started ();
			Game.OffAndOn ("LevelCompletePopUp");
			// A kill named "Mosquito(Clone)" counts toward the Mosquito task and shows " 1 / 10"
			// with its thumbnail. The panel hides within 150 frames.
			EventManager<string>.Broadcast ("EnemyKilled", "Mosquito(Clone)");
			UnityHost.Step ();
			MissionItemPanel panel = Object.FindObjectOfType<MissionItemPanel> ();
			Assert.True (Game.Showing ("MissionItemPanel"));
			Assert.Equal (" 1 / 10", panel.itemLabel.Text);
			Assert.Equal ("MosquitoThumb", panel.itemSprite.SpriteName);
			UnityHost.Run (150);
			Assert.False (Game.Showing ("MissionItemPanel"));

			Game.OffAndOn ("MissionItemPanel");
			Objects.Stand (player, 18, 1);
			// Moving right from x 18 picks up a diamond, which shows " 1 / 2" and leaves 1
			// remaining.
			dfHost.SetJoystick ("MoveStick", new Vector2 (1, 0));
			UnityHost.Run (20);
			Assert.Equal (" 1 / 2", panel.itemLabel.Text);
			Assert.Equal ("Diamond", panel.itemSprite.SpriteName);
			Assert.Equal (1, MissionAndAchivement.instance.GetMission ("Level 1(1)").CollectTasks[0].remaining);
			UnityHost.Run (150);
			Assert.False (Game.Showing ("MissionItemPanel"));
		}

		[Fact]
		public void ReachingTheExitShowsStarsUnlocksAndContinues ()
		{
			Started ();
			// The 250 collected coins show as the reward, and with no task done the result is 1
			// star, with only the first star visible.
			DXGameManager.instance.CollectedCoins = 250;
			player.transform.position = new Vector3 (138, 1, 0);
			UnityHost.Run (30);
			LevelCompletePopUp popUp = Object.FindObjectOfType<LevelCompletePopUp> ();
			Assert.True (Game.Showing ("LevelCompletePopUp"));
			Assert.True (player.IsPaused);
			Assert.Equal (1, popUp.starAquired);
			Assert.True (popUp.Stars[0].IsVisible);
			Assert.False (popUp.Stars[1].IsVisible);
			Assert.Equal ("250", popUp.rewardLabel.Text);
			// Both reads use fallbacks that differ from the expected values, so a pass means Level
			// 2(1) was unlocked and 1 star was saved.
			Assert.Equal (0, ObscuredPrefs.GetInt ("Level 2(1) Locked", 1));
			Assert.Equal (1, ObscuredPrefs.GetInt ("Level 1(1) Stars", 0));

			Game.Click ("continue");
			Assert.Equal ("Level 2(1)", LoaderScript.LevelToLoad);
			Assert.Equal ("LoadingScreen", Application.loadedLevelName);
			UnityHost.Run (200);
			Assert.Equal ("Level 2(1)", Application.loadedLevelName);
		}

		[Fact]
		public void LevelCompleteRestartsAndGoesHome ()
		{
			Started ();
			player.transform.position = new Vector3 (138, 1, 0);
			UnityHost.Run (30);
			Game.Click ("restart");
			Assert.NotSame (player, Game.Player);
			Assert.Equal ("Level 1(1)", Application.loadedLevelName);
			Game.Click ("Start");
			Game.Player.transform.position = new Vector3 (138, 1, 0);
			UnityHost.Run (30);
			Game.Click ("home");
			Assert.Equal ("Main Menu", LoaderScript.LevelToLoad);
		}

		void LoseEveryLife ()
		{
			// Four lives are lost, but only the first three are followed by a respawn, so the last
			// loss leaves the player down. The portal and 30 frames then bring up the game over
			// popup.
			for (int i = 0; i < 4; i++) {
				player.LoseOneLife ();
				if (i < 3) player.Respawn ();
			}
			player.OpenPortal ();
			UnityHost.Run (30);
		}

		[Fact]
		public void GameOverStaysPausedAndSaveMeBuysALife ()
		{
			Started ();
			LoseEveryLife ();
			Assert.True (Game.Showing ("GameOverPopUp"));
			// Game over stops time and music, and time is still stopped 30 frames later.
			Assert.Equal (0f, Time.timeScale);
			Assert.False (Game.Music.isPlaying);
			UnityHost.Run (30);
			Assert.Equal (0f, Time.timeScale);

			Game.Coins = 6000;
			Game.Click ("save me");
			// Save me takes 5000 of 6000 coins, restarts time and brings lives back to 0. Within
			// 90 frames the player has 40 HP again and is no longer dying.
			Assert.Equal (1000, Game.Coins);
			Assert.Equal (1f, Time.timeScale);
			Assert.False (Game.Showing ("GameOverPopUp"));
			Assert.Equal (0, player.GetLives ());
			UnityHost.Run (90);
			Assert.Equal (40, player.GetHP ());
			Assert.False (player.isDying);
		}

		[Fact]
		public void GameOverRestartsAndGoesHome ()
		{
			Started ();
			LoseEveryLife ();
			// Restart is clicked here through dfHost.Find and dfHost.Click.
			dfHost.Click (dfHost.Find ("restart"));
			UnityHost.Run (5);
			Assert.NotSame (player, Game.Player);
			Game.Click ("Start");
			// The field still holds the old player, so the second round of lost lives goes through
			// Game.Player.
			Game.Player.LoseOneLife ();
			for (int i = 0; i < 3; i++) {
				Game.Player.Respawn ();
				Game.Player.LoseOneLife ();
			}
			Game.Player.OpenPortal ();
			UnityHost.Run (30);
			Game.Click ("home");
			Assert.Equal ("LoadingScreen", Application.loadedLevelName);
		}

		[Fact]
		public void HudFollowsLivesHPBombsAmmoAndCoins ()
		{
			Started ();
			PlayerStatusUIs hud = Object.FindObjectOfType<PlayerStatusUIs> ();
			player.RecieveDamage (new Hit (15));
			// 15 damage from 40 leaves the HP bar at 25. Losing a life hides the third life icon.
			Assert.Equal (25f, hud.HPProgUI.Value);
			player.LoseOneLife ();
			Assert.Equal (new[] { true, true, false }, hud.liveUIs.Select (l => l.IsVisible));
			EventManager<GameItemsInfo>.Broadcast ("PickedUpNewItem", LanlaRia.ItemManager.instance.GetBulletInfoByName ("MissileBullet"));
			UnityHost.Step ();
			// Picking up the missile bullet shows its ammo, 30, and makes the label's parent
			// visible.
			Assert.Equal (" x 30", hud.SpecialBulletLabel.Text);
			Assert.True (hud.SpecialBulletLabel.Parent.IsVisible);

			dfLabel coins = Game.Find<dfLabel> ("Coins");
			Game.Coins = 1000;
			UnityHost.Run (30);
			Assert.Equal ("1000", coins.Text);
			Game.OffAndOn ("AddBomb");
			Game.OffAndOn ("MoneySpend");
			// Adding a bomb costs 500: the coins go from 1000 to 500, bombs to 4, and the spend
			// label shows -500 before it fades to 0 within 30 frames.
			Game.Click ("AddBomb");
			Assert.Equal (4, (int)Object.FindObjectOfType<ActualGun> ().BombsLeft);
			Assert.Equal (" x 4", hud.BombLabel.Text);
			Assert.Equal ("500", coins.Text);
			Assert.Equal ("-500 [color yellow]G[/color]", Game.Find<dfLabel> ("MoneySpend").Text);
			UnityHost.Run (30);
			Assert.Equal (0f, Game.Find<dfLabel> ("MoneySpend").Opacity);

			Game.Coins = 100;
			// With 100 coins, fewer than the 500 a bomb costs, the gold shop opens and the game is
			// paused.
			Game.Click ("AddBomb");
			Assert.True (Game.Showing ("GoldShop"));
			Assert.True (DXGameManager.instance.IsPaused);
		}

		[Fact]
		public void BossQuoteOverlayPausesUntilTappedAfterItsFade ()
		{
			Started ();
			GUITexturePopUp quote = null;
			dfControl jump = Game.Find<dfControl> ("JumpButton");
			UnityHost.Build (() => {
				GameObject go = new GameObject ("Quote");
				go.AddComponent<GUITexture> ();
				quote = go.AddComponent<GUITexturePopUp> ();
				quote.fadeDuration = 0.5f;
				quote.dfControlsToDisable = new[] { jump };
			});
			UnityHost.Step ();
			// Showing the quote pauses the player and hides the jump button.
			quote.Show ();
			Assert.True (player.IsPaused);
			Assert.False (jump.IsVisible);
			// A release during the 0.5 second fade is ignored, and the player is still paused.
			UnityHost.ReleaseMouseButton (0);
			UnityHost.Run (10);
			Assert.True (player.IsPaused);
			UnityHost.Run (30);
			Assert.Equal (1f, quote.guiTexture.color.a);
			// Once alpha has reached 1, a release closes the quote: the player is unpaused, the
			// button is back and alpha returns to 0.
			UnityHost.ReleaseMouseButton (0);
			UnityHost.Run (40);
			Assert.False (player.IsPaused);
			Assert.True (jump.IsVisible);
			Assert.Equal (0f, quote.guiTexture.color.a);
		}

		[Fact]
		public void AdRequestsAnswerNoFillAndTheGameGoesOn ()
		{
			Started ();
			InGameBlackBanner banner = Object.FindObjectOfType<InGameBlackBanner> ();
			Ads ads = banner.GetComponent<Ads> ();
			Assert.False (ads.autoShowInterstitial);
			banner.Show (true);
			// Only the two argument call asks for an interstitial. None ever loads, and Hide
			// clears the request with time still at 1.
			banner.Show (true, true);
			UnityHost.Run (5);
			Assert.True (ads.shouldShowInterstital);
			Assert.False (InMobiAdsMono.interstitialLoaded);
			banner.Hide ();
			Assert.False (ads.shouldShowInterstital);
			Assert.Equal (1f, Time.timeScale);

			UnityHost.Build (() => {
				GameObject go = new GameObject ("AdBanner");
				go.AddComponent<GUITexture> ().pixelInset = new Rect (0, 0, 80, 80);
				go.AddComponent<AdsBanner> ();
				go.AddComponent<AdFloodMono> ();
			});
			UnityHost.Run (2);
			// An 80 by 80 inset is moved by half its size, to (-40,-40), which centres it on the
			// object. The errors are joined so a failure prints them all.
			Assert.Equal (new Rect (-40, -40, 80, 80), GameObject.Find ("AdBanner").guiTexture.pixelInset);
			Assert.Equal ("", string.Join ("\n", UnityHost.Errors));
		}

		[Fact]
		public void DetectedCheatingWipesTheProfileAndQuits ()
		{
			Game.Coins = 700;
			PlayerPrefs.SetInt ("OwnedBombs", 10);
			// The cheat response sets coins to 0, makes OwnedBombs read 3, which is also the
			// fallback, and quits.
			GameObject.Find ("_DXGameManager").SendMessage ("OnCheatingDetected");
			UnityHost.Step ();
			Assert.Equal (0, Game.Coins);
			Assert.Equal (3, PlayerPrefs.GetInt ("OwnedBombs", 3));
			Assert.True (UnityHost.QuitCalled);
		}

		/// <summary>
		/// Plain public fields, so the object can be written to XML and read back below.
		/// </summary>
		public class Save
		{
			public string Hero;
			public int Level;
		}

		[Fact]
		public void DataFilesWriteReadAndDeleteUnderTheDataPath ()
		{
			// A path that starts with a slash is taken under Application.dataPath, and the text
			// read back ends with a newline.
			DataFiles.CreateFile ("/notes.txt");
			Assert.True (File.Exists (Path.Combine (Application.dataPath, "notes.txt")));
			DataFiles.SaveFile ("/notes.txt", "Sao");
			string text;
			DataFiles.OpenFile ("/notes.txt", out text);
			Assert.Equal ("Sao" + Environment.NewLine, text);
			DataFiles.DeleteFile ("/notes.txt");
			Assert.False (File.Exists (Path.Combine (Application.dataPath, "notes.txt")));

			string absolute = Path.Combine (Application.dataPath, "save.xml");
			// Here a full path is passed, with the last argument set to false, for both the write
			// and the read.
			DataFiles.WriteDataInXmlFormat (absolute, new Save { Hero = "Sok", Level = 3 }, false);
			Save back;
			DataFiles.LoadDataInXmlFormat (absolute, out back, false);
			Assert.Equal ("Sok", back.Hero);
			Assert.Equal (3, back.Level);
			// Loading a file that is not there throws FileNotFoundException.
			Assert.Throws<FileNotFoundException> (() => DataFiles.LoadDataInXmlFormat ("/missing.xml", out back));
		}
	}
}
