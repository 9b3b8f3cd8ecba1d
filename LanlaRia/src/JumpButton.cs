/*
 * Broadcasts JumpButtonPress when its control is pressed, with pause handling inherited from
 * JoystickButtons.
 */
using UnityEngine;

public class JumpButton : JoystickButtons {

	protected override void OnEnable ()
	{
		base.OnEnable ();
		ctr.MouseDown += ctr_MouseDown;
	}

	void ctr_MouseDown (dfControl control, dfMouseEventArgs mouseEvent)
	{
		EventManager.Broadcast("JumpButtonPress");
	}

	protected override void OnDisable ()
	{
		base.OnDisable ();
		ctr.MouseDown -= ctr_MouseDown;
	}
}
