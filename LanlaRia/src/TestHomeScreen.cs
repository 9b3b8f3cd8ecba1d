using System;
using UnityEngine;

    /// <summary>
    /// Home menu: each button hides the menu and opens its pop-up, a black background covers the
    /// screen while hidden, and Escape quits.
    /// </summary>
    public class TestHomeScreen : GamePopUp
    {
        public dfControl blackBackground;

        public AudioClip homeScreenMusic;

        private DXSoundManager soundManager;

        /// <summary>
        /// True while the menu is fully displayed
        /// </summary>
        private bool fullyShown = true;

        /// <summary>
        /// Routes menu button clicks to their pop-ups
        /// </summary>
        /// <param name="source">clicked control</param>
        override protected void OnPopUpButtonClicked(dfControl source)
        {
            // Only dfButton clicks are handled; other controls are ignored.
            if (source.GetType() == typeof(dfButton))
            {
                DXSoundManager.instance.PlayButtonClickSound();

                var name = source.name;
                // Open the game world
                if (name == "play")
                {
                    Hide();
                    // Passing this as caller lets the opened pop-up return to the menu.
                    FindObjectOfType<GameWorldPopUp>().Show(this, true);
                }
                // Open the store
                else if (name == "store")
                {
                    Hide();
                    FindObjectOfType<StorePopUp>().Show(this, true);
                }
                // Open the sound settings
                else if (name == "sound")
                {
                    Hide();
                    FindObjectOfType<SoundPopUp>().Show(this, true);
                }
                // Open the hero selection
                else if (name == "heroes")
                {
                    Hide();
                    FindObjectOfType<HeroeSelectPopUp>().Show(this, true);
                }
                // Open the about screen
                else if (name == "about")
                {
                    Hide();
                    FindObjectOfType<AboutPopUp>().Show(this, true);
                }
            }
        }
        /// <summary>
        /// Shows the menu and hides the black background
        /// </summary>
        /// <param name="caller">pop-up that opened this menu</param>
        /// <param name="replace">whether the caller is replaced</param>
        public override void Show(GamePopUp caller, Boolean replace)
        {
            base.Show(caller, replace);
            blackBackground.SetControlActive(false);
        }


        /// <summary>
        /// Hides the menu and shows the black background
        /// </summary>
        protected override void Hide()
        {
            // Cleared before hiding so Escape cannot quit while the menu is leaving or hidden.
            fullyShown = false;
            base.Hide();
            blackBackground.SetControlActive(true);
        }


        /// <summary>
        /// Hides the menu and shows the black background
        /// </summary>
        /// <param name="showLastCaller">whether the previous pop-up is shown again</param>
        protected override void Hide(Boolean showLastCaller)
        {
            fullyShown = false;
            base.Hide(showLastCaller);
            blackBackground.SetControlActive(true);
        }

        /// <summary>
        /// Quits the application when Escape is released while the menu is fully shown
        /// </summary>
        protected override void Update()
        {
            // Quits only after OnFullyShown has set fullyShown, so Escape pressed during a
            // transition is ignored.
            if (fullyShown && Input.GetKeyUp(KeyCode.Escape))
            {
                Application.Quit();
            }
        }


        /// <summary>
        /// Marks the menu as fully displayed
        /// </summary>
        protected override void OnFullyShown()
        {
            base.OnFullyShown();
            fullyShown = true;
        }


        /// <summary>
        /// Plays the home screen music
        /// </summary>
        protected override void AfterStart()
        {
            base.AfterStart();
            soundManager = DXSoundManager.instance;
            if (soundManager && homeScreenMusic)
            {
                soundManager.PlayMusic(homeScreenMusic);
            }
        }
    }
