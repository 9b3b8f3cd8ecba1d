/*
 * Opens the settings menu and pauses the game on click, and hides and disables itself while the
 * manager reports a pause; the handlers are removed on disable.
 */
using UnityEngine;

using CodeStage.AntiCheat.ObscuredTypes;
using PopUP;

public class SettingButton : MonoBehaviour
{
		dfControl self;

		public MenuPopUp settingMenu;

		private DXGameManager manager;

		void Start ()
		{
				self = GetComponent<dfControl> ();

				self.Click +=  OnSettingButtonClicked;

				manager = DXGameManager.instance;
				manager.OnGamePaused += OnGamePaused;
		}

		/// <summary>
		/// Start subscribes first; a button enabled again subscribes again.
		/// </summary>
		void OnEnable ()
		{
				if (self) {
						self.Click +=  OnSettingButtonClicked;
						manager.OnGamePaused += OnGamePaused;
				}
		}

		void OnDisable ()
		{
				if (self)
						self.Click -= OnSettingButtonClicked;
				if (manager)
						manager.OnGamePaused -= OnGamePaused;
		}

		void OnGamePaused (bool paused)
		{
				// Paused hides and disables the button, and resume brings it back.
				self.IsEnabled = self.IsVisible = !paused;
		}

		void OnSettingButtonClicked (dfControl control, dfMouseEventArgs mouseEvent)
		{
				// HalfPaused is raised before Pause is called, so it is already set when Pause
				// runs.
				manager.HalfPaused = true;
				settingMenu.Show ();
				manager.Pause ();
		}
}
