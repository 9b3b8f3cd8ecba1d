/*
 * Each frame reads a named touch joystick and raises MoveStickMove with the shaped vector.
 */
using UnityEngine;

public class MoveStick : JoystickButtons
{
	public  string		JoystickID	= "MoveStick";

	void Update()
	{
		Vector2 vec = dfTouchJoystick.GetJoystickPosition(JoystickID);

		Vector3 v3 = new Vector3( vec.x, vec.y,0);

		if( v3 != Vector3.zero )
		{
			// Keeps the direction but squares the length capped at 1, so a half push of 0.5 yields
			// 0.25, giving finer control near the centre.
			float magnitude = v3.magnitude;
			v3 /= magnitude;
			magnitude = Mathf.Min(1f, magnitude);
			magnitude *= magnitude;
			v3 *= magnitude;
		}

		if( MoveStickMove != null )
			MoveStickMove(v3);
	}

	public static	event Callback<Vector3> MoveStickMove;
}
