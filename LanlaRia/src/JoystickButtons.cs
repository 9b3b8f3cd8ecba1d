/*
 * Base for on-screen buttons: Awake finds the control and game manager, and while enabled the
 * button follows pause changes by deactivating its control on pause.
 */
using UnityEngine;

public abstract class JoystickButtons : MonoBehaviour {
	protected dfControl ctr;
	DXGameManager manager;
	bool isBombButton;

	protected virtual void Awake () {
		manager	= DXGameManager.instance;
		ctr = GetComponent<dfControl>();
		isBombButton = name.ToLower().Contains("bomb");
	}

	protected virtual void OnEnable()
	{
		manager.OnGamePaused += GameManager_OnGameStateChanged;
	}

	protected virtual	 void GameManager_OnGameStateChanged (bool paused)
	{
		// On resume, a control whose name contains bomb becomes active only if the gun still has
		// bombs left.
		if( !paused && isBombButton )
		{
			ActualGun ag = FindObjectOfType<ActualGun>();
			ctr.SetControlActive( ag.BombsLeft > 0 );
		}
		else
		{
			ctr.SetControlActive( !paused );
		}
	}

	protected virtual void OnDisable()
	{
		manager.OnGamePaused -= GameManager_OnGameStateChanged;
	}
}
