/*
 * Two xUnit tests drive the game through the Game and UnityHost helpers and then inspect the live
 * scene. The first resets, credits coins, boots and checks for single persistent managers, ads
 * components, coins and music. The second checks which screens show after clicking play.
 */
using UnityEngine;
using Xunit;

namespace LanlaRia.Tests
{
	public class StartTests
	{
		[Fact]
		public void StartBringsUpOneManagerOfEachThatSurvivesSceneLoads ()
		{
			Game.Fresh ();
			// This balance must match the AllCoins assertion below.
			Unibiller.CreditBalance ("Coins", 1234);
			LanlaRia.Example.Program.Boot (null);

			Assert.Single (Object.FindObjectsOfType<DXGameManager> ());
			Assert.Single (Object.FindObjectsOfType<DXSoundManager> ());
			Assert.True (DXGameManager.instance.gameObject.activeSelf);
			Assert.NotNull (DXGameManager.instance.GetComponent<AdColonyMono> ());
			Assert.NotNull (DXGameManager.instance.GetComponent<InMobiAdsMono> ());
			Assert.Equal (1234, (int)DXGameManager.instance.AllCoins);

			// Takes the first child AudioSource, so the music source is expected to come first.
			AudioSource music = DXSoundManager.instance.GetComponentsInChildren<AudioSource> ()[0];
			Assert.Equal ("HomeMusic", music.clip.name);
			Assert.True (music.isPlaying);

			// Reloading a scene checks that no second manager is created.
			Application.LoadLevel ("Main Menu");
			UnityHost.Run (2);
			Assert.Single (Object.FindObjectsOfType<DXGameManager> ());
			Assert.Single (Object.FindObjectsOfType<DXSoundManager> ());
			Assert.Empty (UnityHost.Errors);
		}

		[Fact]
		public void PlayHidesTheMenuAndOpensTheWorldPopUp ()
		{
			Game.Boot ();

			Game.Click ("play");

			Assert.True (Object.FindObjectOfType<GameWorldPopUp> ().IsShowing);
			Assert.True (Game.Showing ("GameWorldPopUp"));
			Assert.False (Game.Showing ("HomeMenu"));
			Assert.True (Game.Showing ("BlackBackground"));
			Assert.Empty (UnityHost.Errors);
		}
	}
}
