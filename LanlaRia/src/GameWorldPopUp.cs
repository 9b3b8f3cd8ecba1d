/*
 * Picks a world. A child whose name contains "world" has its last character parsed as the world
 * number; for "world3" that gives 3. The number is handed to the level-select popup, and this
 * popup is hidden while keeping its own caller.
 */
using UnityEngine;


public class GameWorldPopUp : GamePopUp
{
		LevelSelectPopUP lvlPopUp;

		protected override void AfterStart ()
		{
				base.AfterStart ();
				lvlPopUp = FindObjectOfType<LevelSelectPopUP> ();
		}

		protected override void OnPopUpButtonClicked (dfControl source)
		{
				DXSoundManager.instance.PlayButtonClickSound ();

				if (source.name.Contains ("world")) {
						Hide (false);
						int w = (source.name.Substring (source.name.Length - 1, 1)).ToInt ();
						lvlPopUp.world = w;
						// This popup is the caller, so closing level select shows the world list
						// again.
						lvlPopUp.Show (this, true);
				}
				else if (source.name == "close") {
						Hide ();
				}
		}
}
