/*
 * Ends a run. Show pauses the game behind the black banner and plays the game-over clip. The
 * restart button reloads the current level. The home button goes through the loading screen to the
 * main menu. The save-me button spends 5000 coins on an extra life, or sends the player to the
 * gold shop.
 */
using UnityEngine;

using CodeStage.AntiCheat.ObscuredTypes;

public class GameOverPopUp : GamePopUp
{
		public AudioClip overClip;

		public override void Show (GamePopUp caller, bool replace = true)
		{
				IsShowing = true;
				var blackBanner = FindObjectOfType<InGameBlackBanner> ();
				if (blackBanner) {
						blackBanner.Show (true, true);
						DXGameManager.instance.Pause ();
				}
		
				if (overClip) {
						DXSoundManager man = DXSoundManager.instance;
						// All audio is stopped before the game-over clip plays.
						man.StopAudios (true);
						if (man) {
								man.PlaySound (overClip, false, DXSoundManager.AudioPriority.Effect);
						}
				}
				
				base.Show (caller, replace);
		}

		protected override void OnPopUpButtonClicked (dfControl source)
		{
				if (source.name == "restart") {
						DXSoundManager.instance.PlayButtonClickSound ();
						// The button is disabled so repeat clicks during the async load start no
						// second load.
						Application.LoadLevelAsync (Application.loadedLevel);
						source.IsEnabled = false;
				}
				else if (source.name == "home") {
						DXSoundManager.instance.PlayButtonClickSound ();
						LoaderScript.LevelToLoad = "Main Menu";
						Application.LoadLevel ("LoadingScreen");
				}
				else if (source.name == "save me") {
						// Hide runs first in both branches, and this class's Hide resumes the
						// game.
						Hide ();

						// For example, 5200 coins pass this check and leave 200 after the
						// deduction below.
						if (DXGameManager.instance.AllCoins >= 5000) {
								var blackBanner = FindObjectOfType<InGameBlackBanner> ();
								if (blackBanner)
										blackBanner.Hide ();
						
								DXSoundManager.instance.PlayMusic ();
								DXSoundManager.instance.PlayPurchasedSound ();
								DXGameManager.instance.AllCoins -= 5000;

								PlayerStatus ps = FindObjectOfType<PlayerStatus> ();
								if (ps) {
										ps.AddLife ();
										ps.OpenPortal ();
								}

								DXGameManager.instance.Resume ();
						}
						else {
								DXSoundManager.instance.PlayButtonClickSound ();
								// With this popup as caller, closing the gold shop shows the
								// game-over popup again.
								FindObjectOfType<GoldShop> ().Show (this);
						}
				}
		}

		protected override void Hide ()
		{
				DXGameManager.instance.Resume ();
				base.Hide ();
		}

		/// <summary>
		/// Left empty so the Escape key cannot dismiss the game-over screen.
		/// </summary>
		protected override void OnBackButtonPress ()
		{
		}
}
