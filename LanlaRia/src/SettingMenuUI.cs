/*
 * Settings popup with SFX and music sliders. Music volume is applied on every value change. SFX
 * volume is applied on mouse release and previewed with a click sound. The sliders are loaded from
 * PlayerPrefs whenever the menu becomes enabled. The close button or the back key saves them,
 * minimizes the menu and resumes the game if it is stopped. Maximize and Minimize also show and
 * hide the black banner.
 */
using UnityEngine;

using PopUP;

public class SettingMenuUI : MenuPopUp
{
		public dfSlider SFXSlider;
		public dfSlider MusicSlider;
		private DXSoundManager soundManager;

		protected override void Awake ()
		{
				base.Awake ();

				soundManager = DXSoundManager.instance;
		}

		protected override void OnEnable ()
		{
				base.OnEnable ();

				self.IsEnabledChanged  += HandleIsEnabledChanged;
				SFXSlider.MouseUp += SFXSlider_MouseUp;
				MusicSlider.ValueChanged += MusicSlider_ValueChanged;
		}

		void MusicSlider_ValueChanged (dfControl control, float value)
		{
				soundManager.SetMusicVolume (MusicSlider.Value);
		}

		void SFXSlider_MouseUp (dfControl control, dfMouseEventArgs mouseEvent)
		{
				soundManager.SetSoundsVolume (SFXSlider.Value);
				soundManager.PlayButtonClickSound ();
		}

		void HandleIsEnabledChanged (dfControl control, bool value)
		{
				if (value) {
						// Both values default to 0.5 when nothing is saved.
						SFXSlider.Value     = PlayerPrefs.GetFloat ("SFX", .5f);
						MusicSlider.Value   = PlayerPrefs.GetFloat ("Music", .5f);
				}
		}

		protected override void OnDisable ()
		{
				base.OnDisable ();

				self.IsEnabledChanged  -= HandleIsEnabledChanged;
				SFXSlider.MouseUp      -= SFXSlider_MouseUp;
				MusicSlider.ValueChanged -= MusicSlider_ValueChanged;
		}

		protected override void OnAnyButtonsPressed (dfControl control, dfMouseEventArgs mouseEvent)
		{
				dfControl source = mouseEvent.Source;
				// Only a child whose name passes HasIn with "close" acts here, and the base
				// handler is not called.
				if (source != self && (source.name.HasIn ("close"))) {

						PlayerPrefs.SetFloat ("SFX", SFXSlider.Value);
						PlayerPrefs.SetFloat ("Music", MusicSlider.Value);
						PlayerPrefs.Save ();

						Minimize ();

						// Resume runs only when the game is fully stopped.
						if (Time.timeScale == 0f) {
								DXGameManager.instance.Resume ();
						}

						soundManager.PlayButtonClickSound ();
				}
		}

		protected override void OnBackKeyPressed ()
		{
				if (IsShowing) {

						PlayerPrefs.SetFloat ("SFX", SFXSlider.Value);
						PlayerPrefs.SetFloat ("Music", MusicSlider.Value);
						PlayerPrefs.Save ();

						Minimize ();

						if (Time.timeScale == 0f) {
								DXGameManager.instance.Resume ();
						}

						soundManager.PlayButtonClickSound ();
				}
		}

		/// <summary>
		/// Set when the show animation finishes and cleared by Minimize.
		/// </summary>
		bool isFullyShown;

		public override void Maximize ()
		{
				var blackBanner = FindObjectOfType<InGameBlackBanner> ();
				if (blackBanner)
						blackBanner.Show (false, false);
				base.Maximize ();
		}

		public override void Minimize ()
		{
				// A Minimize before the menu is fully shown does nothing, though the callers'
				// save, resume and sound still run.
				if (isFullyShown) {
						var blackBanner = FindObjectOfType<InGameBlackBanner> ();
						if (blackBanner) {
								blackBanner.Hide ();
						}
						base.Minimize ();
						isFullyShown = false;
				}
		}

		protected override void OnFullyShowed ()
		{
				base.OnFullyShowed ();
				isFullyShown = true;
		}
}
