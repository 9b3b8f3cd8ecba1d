/*
 * Pauses the game when clicked and deactivates itself while the manager reports a pause; the
 * handlers are removed on disable.
 */
using UnityEngine;

using CodeStage.AntiCheat.ObscuredTypes;
using PopUP;

public class PauseButton : MonoBehaviour
{
		dfControl self;

		private DXGameManager manager;

		void Start ()
		{
				self = GetComponent<dfControl> ();

				self.Click +=  OnPauseButtonClicked;

				manager = DXGameManager.instance;
				manager.OnGamePaused += OnGamePaused;
		}

		void OnGamePaused (bool args)
		{
				// A true argument means paused, so the button is deactivated until resume.
				self.SetControlActive (!args);
		}

		void OnPauseButtonClicked (dfControl control, dfMouseEventArgs mouseEvent)
		{
				// Only clicks on the button itself count, and only when timeScale is exactly 1.
				if (mouseEvent.Source == self && Time.timeScale == 1f) {
						manager.Pause ();
				}
		}

		/// <summary>
		/// Start subscribes first; a button enabled again subscribes again.
		/// </summary>
		void OnEnable ()
		{
				if (self) {
						self.Click +=  OnPauseButtonClicked;
						manager.OnGamePaused += OnGamePaused;
				}
		}

		void OnDisable ()
		{
				// Each unsubscribe is guarded, since Start sets these fields and may not have run.
				if (self)
						self.Click -= OnPauseButtonClicked;
				if (manager)
						manager.OnGamePaused -= OnGamePaused;
		}
}
