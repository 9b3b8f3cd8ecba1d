/*
 * Broadcasts BombButtonPress when its control is pressed; pause handling comes from
 * JoystickButtons.
 */
using UnityEngine;

public class BombButton : JoystickButtons {

	protected override void OnEnable ()
	{
		base.OnEnable ();

		ctr.MouseDown += ctr_MouseDown;
	}
	
	void ctr_MouseDown (dfControl control, dfMouseEventArgs mouseEvent)
	{
		EventManager.Broadcast("BombButtonPress");
	}

	protected override void OnDisable ()
	{
		base.OnDisable ();
		
		ctr.MouseDown -= ctr_MouseDown;
	}
}
