using UnityEngine;

public class Controller : MonoBehaviour {


	// Use this for initialization
	void Start () {
	    int width  = Screen.width  ;
	    int height = Screen.height ;
		
		for ( int i = 0 ; i < ButtonRects.Length ; i++ )
		{
			// Rects are authored for an 800 by 480 layout and anchored to the bottom-right corner
			// of the real screen.
			Rect r = new Rect(ButtonRects[i]); //make a new rect using an old one.
		    // e.g. x 700 on a 1280-wide screen gives 1280 - 100 = 1180.
		    r.x    = width  - (800 - r.x) ;    //based on device resolution
		    r.y    = height - (480 - r.y) ;
			ButtonRects[i] = r;				  //store the new position
			
			
		}
		
	}
	
	void OnTouchBegan( int id , Vector2 pos )
	{
		
		
		Vector2 t = pos.TouchToScreenCoord() ;
		
		for ( int i = 0 ; i < ButtonRects.Length ; i++ )
		{
			
			Rect r = ButtonRects[i];
			
			// Only the first matching rect responds to a touch.
			if ( r.Contains( t ) )
			{
				
				// if button is fire button store this fingers id for checking later
				// due to no OnMouse its necessary to keep track of fire buttons id so that we can
				// tell when a user has released it.
				if ( i == fireButtonIndex )
				{
					lastFingerID = id;	
				}
				
				OnButtonDown(i);	
				break;
			}
			
		}
		
	}
	
	void OnTouchMoved( int id, Vector2 pos )
	{
	}
	
	void OnTouchEnded( int id )
	{
		// Only the finger that pressed the fire button can release it.
		if ( lastFingerID == id )
		{
			EventManager.Broadcast("ActionButtonUp");
			lastFingerID = -1;
		}
	}
	
	/// <summary>
	/// Checks the touch.
	/// </summary>
	void CheckTouch()
	{
		if ( Input.touchCount > 0 )
		{
			for ( int i = 0 ; i < Input.touchCount ; i++ )
			{	
				// store touch at index i temporarily so that we don't end up performing multiple operations on Input.touch[i]
				Touch t = Input.touches[i];
				
				if ( t.phase == TouchPhase.Began )
				{	
					OnTouchBegan( t.fingerId , t.position );	
				}
				else if ( t.phase == TouchPhase.Moved || t.phase == TouchPhase.Stationary )
				{	
					OnTouchMoved ( t.fingerId , t.position );
				}
				else if ( t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled )
				{	
					OnTouchEnded( t.fingerId );	
				}
				
			}
		}
	}
	
	/// <summary>
	/// Determines if a button with the given index  is down.
	/// </summary>
	/// <param name='index'>
	/// Index of button to check
	/// </param>
	void OnButtonDown( int index )
	{
		
		if ( index == jumpButtonIndex )
		{
			EventManager.Broadcast("JumpButtonPress");
		}
		else if ( index == fireButtonIndex ) 
		{
			EventManager.Broadcast("ActionButtonDown");
		}
		
	}
	
	// Update is called once per frame
	void Update () {
	    CheckTouch();
	}
	
	void OnGUI()
	{
	}
	
	public Rect[] ButtonRects;
	public int fireButtonIndex; 
	public int lastFingerID = -1;
	public int jumpButtonIndex = 1 ;
	
}
