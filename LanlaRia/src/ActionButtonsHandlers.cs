/*
 * Reads raw touches on the right half of the screen against configured rectangles, broadcasting
 * JumpButtonPress or ActionButtonDown on a hit and ActionButtonUp when that finger lifts. Only one
 * finger is tracked at a time, through rID, which is -1 while none is held.
 */
using UnityEngine;

public class ActionButtonsHandlers : MonoBehaviour
{
	public Rect[]		rectList;
	public bool			showGUI;
	public int			jumpButtonIndex;
	public int			shootButtonIndex =1;


	int HW;
	int rID =-1;

	void Start()
	{
		HW = Screen.width	/2;

		int w = Screen.width;
		int h = Screen.height;

		for(int i=0;i<rectList.Length;i++ )
		{
			Rect rect = new Rect(rectList[i]);
			// Rectangles are authored for an 800 by 480 layout and anchored to the bottom-right
			// corner: on a 1280 by 720 screen, an x of 700 becomes 1280 - 100 = 1180.
			rect.x = w - (800-rect.x);
			rect.y = h - (480-rect.y);

			rectList[i]	= rect;
		}
	}

	void OnGUI()
	{
		if( !showGUI ) 	return;

		foreach( Rect rect in rectList )
		{
			GUI.Box(rect,"Rect");
		}
	}

	void Update()
	{
		if(Input.touchCount>0)
		{
			foreach(Touch touch in	Input.touches)
			{
				if( touch.phase == TouchPhase.Began )
				{
					OnTouchBegan(touch);
				}
				else if( touch.phase == TouchPhase.Ended ||	 touch.phase ==	 TouchPhase.Canceled )
				{
					OnTouchEnded(touch);
				}
			}
		}
	}

	void OnTouchBegan( Touch touch )
	{
		if( rID == -1 )
		{
			if( touch.position.x	> HW )
			{
				Vector2 pos = touch.position.TouchToScreenCoord();

				{
					if( rectList[jumpButtonIndex] .Contains(pos) ) // if jump
					{
						EventManager.Broadcast("JumpButtonPress");
					}
					else if( rectList[shootButtonIndex].Contains(pos) )
					{		      	// if shoot
						EventManager.Broadcast("ActionButtonDown");
					}
					else
					{
						return;
					}
				}

				// rID is always -1 at this point, so this just stores the finger; its release
				// sends ActionButtonUp even when the press was a jump.
				rID = rID==-1 ? touch.fingerId : rID;
			}
		}
	}

	void OnTouchEnded( Touch touch )
	{
		if( rID == touch.fingerId )
		{
			rID = -1;
			EventManager.Broadcast("ActionButtonUp");
		}
	}
}
