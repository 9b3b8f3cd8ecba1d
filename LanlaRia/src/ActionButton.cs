/*
 * Turns presses on an on-screen control into ActionButtonDown and ActionButtonUp broadcasts; while
 * the press is held, Down is sent again every frame, and dragging off the control counts as a
 * release.
 */
using UnityEngine;

public class ActionButton : JoystickButtons {
	bool isMouseDown;

	protected override void OnEnable ()
	{
		base.OnEnable ();

		ctr.MouseDown += ctr_MouseDown;
		ctr.MouseUp	+= ctr_MouseUp;
	}

	void ctr_MouseUp (dfControl control, dfMouseEventArgs mouseEvent)
	{
		isMouseDown = false;
		EventManager.Broadcast("ActionButtonUp");
	}

	void ctr_MouseDown (dfControl control, dfMouseEventArgs mouseEvent)
	{
		isMouseDown =true;
		EventManager.Broadcast("ActionButtonDown");
	}

	void Update()
	{
		if( isMouseDown )
		{
			// The pointer leaving the control ends the press here, so listeners never keep seeing
			// Down for a button the finger has slid away from.
			if( ctr.ContainsMouse )
			{
				EventManager.Broadcast("ActionButtonDown");
			}
			else
			{
				isMouseDown = false;
				EventManager.Broadcast("ActionButtonUp");
			}
		}
	}

	protected override void OnDisable ()
	{
		base.OnDisable ();

		ctr.MouseDown -= ctr_MouseDown;
		ctr.MouseUp	-= ctr_MouseUp;
	}
}
