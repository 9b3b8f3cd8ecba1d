/*
 * Key, axis and mouse queries with the same signatures as Unity's Input methods, so an
 * implementation can wrap or replace them.
 */
using UnityEngine;

public interface IInputAdapter
{
	
	bool GetKeyDown( KeyCode key );
	
	bool GetKeyUp( KeyCode key );
	
	float GetAxis( string axisName );
	
	Vector2 GetMousePosition();
	
	bool GetMouseButton( int button );
	
	bool GetMouseButtonDown( int button );
	
	bool GetMouseButtonUp( int button );
	
}
