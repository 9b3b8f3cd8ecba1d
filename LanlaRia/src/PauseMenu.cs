/*
 * Pause menu that opens when the game pauses or the back key is pressed, unless the settings, gold
 * shop, message box or game-over popup is showing. Restart, main-menu and quit first ask through
 * the shared yes/no message box, recording the choice in state and dimming the menu until the
 * answer reaches OnPopUpButtonClicked. LateUpdate resumes the game whenever time is stopped with
 * none of these popups up.
 */
using UnityEngine;
using PopUP;

public class PauseMenu : MenuPopUp,IPopUpListener
{
	public DXGameManager	gameManager;
	public YNMessageBox msgBox;
	public MenuPopUp settingMenu;
	public GoldShop gShop;
	public GameOverPopUp gOverPopUp;
	public AudioClip	gameMusic;

	/// <summary>
	/// While true, pause events and the back key never open the menu and LateUpdate never resumes
	/// the game; it is public and only read in this class.
	/// </summary>
	public bool justLoaded =true;

	void Start () {
		if( !msgBox )
			msgBox = YNMessageBox.instance;

		gameManager = DXGameManager.instance;
		// Registers for the yes/no answers handled in OnPopUpButtonClicked.
		msgBox.AddListener(this);

		gameManager.OnGamePaused+= OnGamePaused;

		gShop = FindObjectOfType<GoldShop>();

		if(gameMusic )
		{
			DXSoundManager.instance.PlayMusic( gameMusic );
		}

		gOverPopUp = FindObjectOfType<GameOverPopUp>();

	}

	void OnGamePaused(bool paused)
	{
		InGameBlackBanner darkBG =	 FindObjectOfType<InGameBlackBanner>();

		if( paused && !justLoaded && !settingMenu.IsShowing && !gShop.IsShowing && !msgBox.IsShowing
		   && !gOverPopUp.IsShowing)
		{
			if( darkBG )
			{
				darkBG.Show(false, false);
			}

			DXSoundManager.instance.PauseAudios(false);
			Show ();
		}
		else if(!paused && IsShowing && !InTransition)
		{
			if( darkBG )
			{
				darkBG.Hide();
			}

			Minimize();
		}
	}


	enum PauseMenuState{ None, MainMenu, Restart, Quit}
	PauseMenuState state;
	protected override void OnAnyButtonsPressed (dfControl control, dfMouseEventArgs mouseEvent)
	{
		string name = mouseEvent.Source.name.ToLower();

		if( name == "resume" )
		{
			DXSoundManager.instance.ResumeAudios();
			gameManager.Resume();
			Minimize();
		}
		else if( name == "restart" )
		{
			state = PauseMenuState.Restart;
			msgBox.Show("Restart Level","Your progress in this level will be lost.","None");
			// Disabling and dimming the menu keeps it from taking clicks while the question is
			// open; OnPopUpButtonClicked enables it again.
			SetEnabled(false);
		}
		else if ( name == "mainmenu" )
		{
			state = PauseMenuState.MainMenu;
			msgBox.Show("Return to Main Menu","Your progress in this level will be lost.","None");
			SetEnabled(false);
		}
		else
		{
			// Every button name other than resume, restart or mainmenu takes the quit path, first
			// showing an interstitial ad at the GameOver location when one is ready.
			if( ChartboostSDK.Chartboost.hasInterstitial(ChartboostSDK.CBLocation.GameOver))
			{
				ChartboostSDK.Chartboost.showInterstitial( ChartboostSDK.CBLocation.GameOver);
			}
			
			state = PauseMenuState.Quit;
			msgBox.Show("Quit Game","Your progress in this level will be lost.","None");
			SetEnabled(false);
		}
	}

	protected override void OnFullyHidden ()
	{
		// Hiding by any route, including the close and cancel buttons handled in MenuPopUp,
		// resumes the game.
		gameManager.Resume();
	}

	protected override void OnBackKeyPressed ()
	{
		InGameBlackBanner darkBG =	FindObjectOfType<InGameBlackBanner>();

		// Opens only while time runs and nothing else covers the screen; a later back press closes
		// it only while time is stopped and no tween is playing.
		if( Time.timeScale!=0 && !(darkBG && darkBG.show) && !justLoaded && !settingMenu.IsShowing && !gShop.IsShowing && !msgBox.IsShowing )
		{
			if( darkBG )
			{
				darkBG.Show(false, false	);
			}

			DXSoundManager.instance.PauseAudios(false);
			gameManager.Pause();
			Show ();
		}
		else if( Time.timeScale == 0 && IsShowing && !gOverPopUp.IsShowing && !InTransition )
		{
			if( darkBG )
			{
				darkBG.Hide();
			}
			Minimize();
		}
	}

	#region IPopUpListener implementation

	public void OnPopUpShowed ( PopUpBaseClass sender , bool ended = false) {}

	public void OnPopUpHidden ( PopUpBaseClass sender) {}

	public void OnPopUpButtonClicked ( PopUpBaseClass sender ,PopUpButtons button){
		if( button ==	PopUpButtons.YES )
		{
			if( state == PauseMenuState.MainMenu )
			{
				LoaderScript.LevelToLoad = "Main Menu";
				Application.LoadLevel("LoadingScreen");
			}
			else if( state == PauseMenuState.Quit )
			{
				Application.Quit();
			}
			else
			{
				Application.LoadLevel( Application.loadedLevel );
			}
		}
		else
		{
			InGameBlackBanner darkBG =	 FindObjectOfType<InGameBlackBanner>();

			if( darkBG )
			{
				darkBG.Hide();
			}
		}

		// Whatever the answer, the choice is reset and the menu enabled and minimized, which
		// resumes the game through OnFullyHidden once the tween ends.
		state = PauseMenuState.None;
		SetEnabled(true);
		Minimize();
	}

	void LateUpdate()
	{
		if( Time.timeScale==0 && !justLoaded  && !gShop.IsShowing && !IsShowing && !settingMenu.IsShowing && !msgBox.IsShowing
		   && !gOverPopUp.IsShowing)
		{
			gameManager.Resume();
		}
	}

	public void OnPopUpItemClicked ( dfControl source) {}

	#endregion

	/// <summary>
	/// Start subscribes first; a menu enabled again subscribes again.
	/// </summary>
	protected override void OnEnable ()
	{
		base.OnEnable ();
		if( gameManager )
		gameManager.OnGamePaused += OnGamePaused;
	}

	protected override void OnDisable ()
	{
		base.OnDisable ();
		if( gameManager )
		gameManager.OnGamePaused -= OnGamePaused;
		// Frees assets no longer referenced each time the menu is disabled.
		Resources.UnloadUnusedAssets();
	}
}
