/*
 * Virtual stick driven by the first touch that begins on the left half of the screen; its offset
 * from the stick rectangle's centre is broadcast as MoveStickUpdate each polled frame, and its
 * release sends a zero vector and OnLeftTouchEnded. updateType picks whether touches are polled in
 * Update, FixedUpdate or LateUpdate.
 */
using UnityEngine;

public class VJoystick : MonoBehaviour {

	public Rect		movRect;
	public int		lId = -1;
	public float 	HWScreen;
	public UpdateType updateType = UpdateType.Update;
	public bool		dynamicStick = true;

	Vector2	sPos,ePos;
	Vector2 defMovRectPos;

	void Start () {
		HWScreen = Screen.width / 2;
		defMovRectPos = new Vector2(0,Screen.height-movRect.height);
		movRect.x = defMovRectPos.x;
		movRect.y = defMovRectPos.y;
	}

	public static event Callback<float, float> OnLeftTouchMoved;
	public static event Callback OnLeftTouchEnded;

	void Update()
	{
		if( updateType == UpdateType.Update )
		{
			CheckTouchInput();
		}
	}

	void FixedUpdate()
	{
		if( updateType == UpdateType.FixedUpdate )
		{
			CheckTouchInput();
		}
	}

	void LateUpdate()
	{
		if( updateType == UpdateType.LateUpdate )
		{
			CheckTouchInput();
		}
	}

	void CheckTouchInput()
	{
		if(Input.touchCount>0)
		{
			foreach(Touch touch in	Input.touches)
			{
				if( touch.phase == TouchPhase.Began )
				{
					OnTouchBegan(touch);
				}
				else if( touch.phase == TouchPhase.Moved ||
				        touch.phase == TouchPhase.Stationary )
				{
					OnTouchMoved(touch);
				}
				else
				{
					OnTouchEnded(touch);
				}
			}
		}
	}

	void OnTouchBegan( Touch touch )
	{
		if( lId == -1 )
		{
			if( touch.position.x	<= HWScreen )
			{
				lId = touch.fingerId;
				sPos = touch.position;

				if( dynamicStick)
				{
					movRect.x = sPos.x - movRect.width/2f;
					// movRect uses GUI coordinates, so y is flipped from touch space; the
					// rectangle is centred on the touch but kept off the left edge and no lower
					// than its default bottom-anchored spot.
					movRect.y = Screen.height - sPos.y - movRect.width/2f;
					movRect.x = movRect.x<0?0:movRect.x;
					movRect.y = movRect.y>defMovRectPos.y?defMovRectPos.y:movRect.y;
				}

				sPos = movRect.center;
			}
		}
	}

	void OnTouchMoved( Touch touch)
	{
		if( touch.fingerId	== lId )
		{
			ePos = touch.position.TouchToScreenCoord();
			Vector2 vec = ePos-sPos;

			// The offset is divided by half the rectangle width and clamped: with a width of 200,
			// a 150-pixel drag to the right gives x = 1.
			float x = Mathf.Clamp(vec.x/(movRect.width/2f),-1,1);
			float y = Mathf.Clamp(vec.y/(movRect.width/2f),-1,1);

			EventManager<Vector3>.Broadcast("MoveStickUpdate", new Vector3(x, -y));
		}
	}

	void OnTouchEnded ( Touch touch)
	{
		if( touch.fingerId	== lId )
		{
			lId			= -1;
			sPos = ePos = Vector2.zero;

			if( OnLeftTouchEnded!=null )
				OnLeftTouchEnded();

			EventManager<Vector3>.Broadcast("MoveStickUpdate", Vector3.zero);
		}
	}

	void OnGUI()
	{
	}



}
