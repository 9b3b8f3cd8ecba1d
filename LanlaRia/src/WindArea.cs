/*
 * While the player is inside the trigger, every LateUpdate overwrites one axis of the player's
 * Rigidbody2D velocity with windForce along windDirection and leaves the other axis as it was.
 */
using UnityEngine;

public class WindArea : MonoBehaviour {
	
	public enum WindDirections
	{
		Left = 0,
		Up,
		Right,
		Down,
	}
	
	public WindDirections windDirection = WindDirections.Up;
	public float windForce = 10.0f;
	
	private bool playerEntered = false;
	private Rigidbody2D playerRigidBody;
	
	void OnTriggerEnter2D(Collider2D col)
	{
		// The rigidbody is cached on entry and used until exit.
		if (col.gameObject.layer == Layers.Player) 
		{
			playerEntered = true;
			playerRigidBody = col.gameObject.rigidbody2D;
		}
	}
	
	void OnTriggerExit2D(Collider2D col)
	{
		if (col.gameObject.layer == Layers.Player) 
		{
			playerEntered = false;
		}
	}
		
	void LateUpdate()
	{
		if (playerEntered) 
		{
			Vector2 _Dir = windDirection == WindDirections.Up ? Vector2.up : (windDirection == WindDirections.Down ? -Vector2.up : (windDirection == WindDirections.Left ? -Vector2.right : Vector2.right));	
			Vector2 _VCurrent = playerRigidBody.velocity;
			
			if(windDirection == WindDirections.Down || windDirection == WindDirections.Up)
			{
				// Example: Up with windForce 10 sets the vertical velocity to exactly 10 each
				// frame, replacing falling or jump speed instead of adding to it.
				playerRigidBody.velocity = new Vector2(_VCurrent.x, _Dir.y * windForce);
			}
			else
			{
				playerRigidBody.velocity = new Vector2(_Dir.x * windForce, _VCurrent.y);		
			}
		}
	}
}
