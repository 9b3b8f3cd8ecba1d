/*
 * Tests the rules behind the level screens: star counting and saving, the order in which levels
 * unlock, how kills are matched to tasks, the save me price, pausing, and the message box.
 * Complete runs a whole level, from boot to the exit popup, with a chosen list of mission events.
 */
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using LanlaRia.Example;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace LanlaRia.Tests
{
	/// <summary>
	/// The rules the level screens rest on.
	/// </summary>
	public class LevelScreenRuleTests
	{
		/// <summary>
		/// Each name starting with "+" is sent as a collected item without the plus, so "+Diamond"
		/// sends "Diamond". Any other name is sent as a kill. Moving the player to x 138 and
		/// running 30 frames reaches the exit, and the level complete popup is returned.
		/// </summary>
		static LevelCompletePopUp Complete (string level, params string[] done)
		{
			Game.Boot ();
			UnityHost.LoadScene (level);
			UnityHost.Run (2);
			Game.Click ("Start");
			foreach (string name in done) {
				if (name.StartsWith ("+")) EventManager<string>.Broadcast ("CollectedMissionItem", name.Substring (1));
				else EventManager<string>.Broadcast ("EnemyKilled", name);
			}
			Game.Player.transform.position = new Vector3 (138, 1, 0);
			UnityHost.Run (30);
			return Object.FindObjectOfType<LevelCompletePopUp> ();
		}

		[Fact]
		public void StarsCountTheTasksDoneAndOnlyABetterResultIsSaved ()
		{
			string[] three = { "venus", "Venus", "+Diamond", "+diamond", "+Banana" };
			// These events give 2 stars, and 2 is saved.
			Assert.Equal (2, Complete ("Level 1(1)", three).starAquired);
			Assert.Equal (2, ObscuredPrefs.GetInt ("Level 1(1) Stars", 0));

			string[] all = three.Concat (Enumerable.Repeat ("Mosquito", 10)).ToArray ();
			// Ten Mosquito kills added to the same events give 3 stars, and 3 replaces the saved
			// 2.
			Assert.Equal (3, Complete ("Level 1(1)", all).starAquired);
			Assert.Equal (3, ObscuredPrefs.GetInt ("Level 1(1) Stars", 0));

			Game.Restart (false);
			Program.Boot (null);
			UnityHost.LoadScene ("Level 1(1)");
			UnityHost.Run (2);
			Game.Click ("Start");
			Game.Player.transform.position = new Vector3 (138, 1, 0);
			UnityHost.Run (30);
			// A run with no task done gives 1 star, and the saved value stays at 3.
			Assert.Equal (1, Object.FindObjectOfType<LevelCompletePopUp> ().starAquired);
			Assert.Equal (3, ObscuredPrefs.GetInt ("Level 1(1) Stars", 0));
		}

		[Fact]
		public void TheLastLevelOfAWorldLeadsToTheNextWorldAndTheLastWorldToTheFinale ()
		{
			Complete ("Level 4(1)");
			// The locked flag is read with a fallback of 1, so 0 means Level 1(2) was written as
			// unlocked.
			Assert.Equal (0, ObscuredPrefs.GetInt ("Level 1(2) Locked", 1));
			Game.Click ("continue");
			Assert.Equal ("Level 1(2)", LoaderScript.LevelToLoad);
			UnityHost.Run (200);
			Assert.Equal ("Level 1(2)", Application.loadedLevelName);

			Complete ("Level 4(4)");
			Game.Click ("continue");
			Assert.Equal ("Finale", LoaderScript.LevelToLoad);
			UnityHost.Run (200);
			Assert.Equal ("Finale", Application.loadedLevelName);
			Game.Player.transform.position = new Vector3 (138, 1, 0);
			UnityHost.Run (30);
			// Reaching the exit of the Finale shows FinalPopUp.
			Assert.True (Game.Showing ("FinalPopUp"));
		}

		[Fact]
		public void AKillCountsOnlyTheFirstOpenTaskInTheName ()
		{
			Game.Level ();
			Mission mission = MissionAndAchivement.instance.GetMission ("Level 1(1)");
			// Eleven kills of a name holding both Mosquito and Venus: the first ten finish the
			// Mosquito task, and the eleventh counts toward Venus, whose remaining count goes from
			// 2 to 1.
			for (int i = 0; i < 11; i++) EventManager<string>.Broadcast ("EnemyKilled", "Big MosquitoVenus");
			Assert.Equal (0, mission.KillTasks[0].remaining);
			Assert.Equal (1, mission.KillTasks[1].remaining);
			// A kill named Spider and a pickup named Diamonds leave both counts unchanged.
			EventManager<string>.Broadcast ("EnemyKilled", "Spider");
			EventManager<string>.Broadcast ("CollectedMissionItem", "Diamonds");
			Assert.Equal (1, mission.KillTasks[1].remaining);
			Assert.Equal (2, mission.CollectTasks[0].remaining);
		}

		[Fact]
		public void SaveMeWithTooFewCoinsOpensTheGoldShopAndTakesNothing ()
		{
			PlayerStatus player = Game.Level ();
			Game.Click ("Start");
			for (int i = 0; i < 4; i++) {
				player.LoseOneLife ();
				player.Respawn ();
			}
			player.OpenPortal ();
			UnityHost.Run (30);
			// 4999 is one coin short of the 5000 that save me takes in the game over test, so the
			// gold shop opens, no coins are taken, and lives stay at -1.
			Game.Coins = 4999;
			Game.Click ("save me");
			Assert.True (Game.Showing ("GoldShop"));
			Assert.Equal (4999, Game.Coins);
			Assert.Equal (-1, player.GetLives ());
		}

		[Fact]
		public void PauseMenuDoesNotOpenWhileTheLevelHasJustLoaded ()
		{
			Game.Level ();
			// Without Start being clicked, neither Pause nor Escape opens the pause menu.
			DXGameManager.instance.Pause ();
			UnityHost.Run (20);
			Assert.False (Game.Showing ("PauseMenu"));
			UnityHost.PressKey (KeyCode.Escape);
			UnityHost.Run (20);
			Assert.False (Game.Showing ("PauseMenu"));
		}

		[Fact]
		public void TheBackKeyPausesALevelWithoutTheBlackBanner ()
		{
			Game.Level ();
			Game.Click ("Start");
			Object.Destroy (GameObject.Find ("BlackBanner"));
			// The step lets the destroy take effect before Escape is pressed. Errors must stay
			// empty.
			UnityHost.Step ();
			UnityHost.PressKey (KeyCode.Escape);
			UnityHost.Run (30);
			Assert.True (Game.Showing ("PauseMenu"));
			Assert.Empty (UnityHost.Errors);
		}

		[Fact]
		public void AMessageBoxWithNoListenerClosesOnItsButtonAndShowsItsButtonsAgain ()
		{
			Game.Level ();
			Game.Click ("Start");
			YNMessageBox box = YNMessageBox.instance;
			// With no listeners left, Yes still has to close the box. When the box is shown again,
			// all its child controls must be visible and enabled.
			box.RemoveAllListeners ();
			Game.OffAndOn ("YNMessageBox");
			box.Show ("Title", "Message", "None");
			UnityHost.Run (30);
			Game.Click ("Yes");
			Assert.False (Game.Showing ("YNMessageBox"));

			box.Show ("Title", "Message", "None");
			UnityHost.Run (30);
			Assert.All (box.GetComponent<dfControl> ().Controls, c => Assert.True (c.IsVisible && c.IsEnabled));
		}
	}
}
