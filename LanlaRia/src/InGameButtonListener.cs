/*
 * Maps ButtonClicked events to game actions: the back button toggles pause, and the others load
 * level 0, quit, or reload the current level.
 */
using UnityEngine;

public class InGameButtonListener : MonoBehaviour
{
	DXGameManager	gameManager;
	// Use this for initialization
	void Start () {
		gameManager = DXGameManager.instance;
	}

	void OnEnable()
	{
		EventManager<Buttons>.AddListener("ButtonClicked",OnButtonClicked);
	}

	void OnDisable()
	{
		EventManager<Buttons>.RemoveListener("ButtonClicked",OnButtonClicked);
	}

	void OnButtonClicked( Buttons buttonType )
	{
		if( buttonType == Buttons.BackButton )
		{
			// Any time scale other than exactly 1 counts as paused, so this press resumes.
			if( Time.timeScale==1 )
			{
				gameManager.Pause();
			}
			else
			{
				gameManager.Resume();
			}
		}
		else if( buttonType == Buttons.MainMenu)
		{
			Application.LoadLevel(0);
		}
		else if( buttonType == Buttons.QuitButton)
		{
			Application.Quit();
		}
		else if( buttonType == Buttons.Restart )
		{
			Application.LoadLevel(Application.loadedLevel);
		}
	}
}
