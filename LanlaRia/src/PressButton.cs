/*
 * Broadcasts the GameObject name plus Press on press, so one script serves many buttons: Fire
 * sends FirePress.
 */
using UnityEngine;

public class PressButton : JoystickButtons
{
	protected override void OnEnable ()
	{
		base.OnEnable ();
		
		ctr.MouseDown += ctr_MouseDown;
	}

	void ctr_MouseDown (dfControl control, dfMouseEventArgs mouseEvent)
	{
		EventManager.Broadcast( name + "Press");
	}

	protected override void OnDisable ()
	{
		base.OnDisable ();
		
		ctr.MouseDown -= ctr_MouseDown;
	}
}
