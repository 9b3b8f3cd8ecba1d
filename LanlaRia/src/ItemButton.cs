/*
 * Broadcasts ItemButtonPress when its control is pressed; JoystickButtons handles deactivating it
 * while paused.
 */
using UnityEngine;

public class ItemButton : JoystickButtons {

	protected override void OnEnable ()
	{
		base.OnEnable ();
		
		ctr.MouseDown += ctr_MouseDown;
	}
	
	void ctr_MouseDown (dfControl control, dfMouseEventArgs mouseEvent)
	{
		EventManager.Broadcast("ItemButtonPress");
	}

	protected override void OnDisable ()
	{
		base.OnDisable ();
		
		ctr.MouseDown -= ctr_MouseDown;
	}
}
