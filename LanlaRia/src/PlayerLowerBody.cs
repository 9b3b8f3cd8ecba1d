/*
 * Moves and jumps the player's body from input events, writing velocity to the rigidbody it
 * controls and setting the Animator's Speed and Jump values. Horizontal input arrives through both
 * the MoveStick delegate and the MoveStickUpdate event, and both call the same handler. Update
 * tunes the collider's shared physics material so the player grips when standing idle and slides
 * freely in a jump. Because the material is shared, every collider using it sees the same
 * friction.
 */
using UnityEngine;

public class PlayerLowerBody : MonoBehaviour
{
	/// <summary>
	/// The actual rigid body.
	/// </summary>
	public Rigidbody2D actualRigidBody;

	/// <summary>
	/// The player status.
	/// </summary>
	public PlayerStatus status;

    /// <summary>
    /// Player couldn't go through this wall for wall check
    /// </summary>
    public GameObject wallChecker;
	Animator animator;
	Collider2D _actualCollider2D;
    bool jumpClicked;

	[SerializeField]
	float MoveSpeed = 10;
	[SerializeField]
	float JumpForce= 30;
	
	void OnJumpButtonPress ()
	{
		Jump ();
	}

	void Jump ()
	{
		// A jump needs the player grounded and not hurt, dying, paralyzed, shielded, paused or
		// input-locked. Pressing jump while shielded drops the shield instead.
		if (status.state != CharacterStates.Hurt &&
		    animator.GetBool ("IsGrounded") && 
		    !status.isDying && !status.isParalyzed &&
		    !status.isShielded && !status.IsPaused && !status.DisableInput) {
			jumpClicked = true;
			// Friction is zeroed for the jump, and Update sets it again once the player is
			// grounded.
			_actualCollider2D.sharedMaterial.friction = 0;
			animator.SetBool ("Jump", true);
			// With the default JumpForce of 30, this pushes 300 upward.
			actualRigidBody.AddForce (Vector2.up * JumpForce * 10);
			status.soundManager.StopAudio (status.runningAudioID);
			status.runningAudioID = -1;
			if (status.jumpClip)
				status.soundManager.PlaySound (status.jumpClip, false, DXSoundManager.AudioPriority.Player);
		} else if (status.isShielded) {
			status.isShielded = false;
			status.Shield ();
			return;
		}
	}

	void OnDestroy ()
	{
		EventManager.RemoveListener ("JumpButtonPress", OnJumpButtonPress);
		MoveStick.MoveStickMove -= OnMoveStickUpdateLower;
		EventManager<Vector3>.RemoveListener ("MoveStickUpdate", OnMoveStickUpdateLower);
	}

	void Start ()
	{
		MoveStick.MoveStickMove += OnMoveStickUpdateLower;
		EventManager<Vector3>.AddListener ("MoveStickUpdate", OnMoveStickUpdateLower);

		EventManager.AddListener ("JumpButtonPress", OnJumpButtonPress);
		animator = GetComponent<Animator> ();

		if (!actualRigidBody)
			actualRigidBody = transform.parent.GetComponent<Rigidbody2D> ();

		_actualCollider2D = transform.parent.GetComponent<Collider2D> ();
		if (!status)
			status = transform.parent.GetComponent<PlayerStatus> ();
	}

	bool IsPositive (float val)
	{
		return val > 0;
	}

	void LateUpdate ()
	{
		// Jump is cleared at the end of every frame, so the Animator sees it only during the frame
		// it was set.
		animator.SetBool ("Jump", false);
	}

	void Update ()
	{ 
		//this is the physic meterial of ground
		if (status.Grounded) {
			jumpClicked = false;
			// Grounded friction is 0.4, raised to 1 when the state is Idle.
			_actualCollider2D.sharedMaterial.friction = 0.4f;
			if (status.state == CharacterStates.Idle)
				_actualCollider2D.sharedMaterial.friction = 1;
		} else if (status.state == CharacterStates.Jump) {
			_actualCollider2D.sharedMaterial.friction = 0f;
		}
	}

	void OnMoveStickUpdateLower (Vector3 directionVector)
	{
		// Move
		float actualVelocity = 0;
		// Starts from the horizontal velocity of whatever the player is parented to (a rigidbody,
		// a Vehicle using physics, or a Rhino), so the player is carried along with it.
		if (status.transform.parent) {
			if (status.transform.parent.rigidbody2D) {
				actualVelocity = status.transform.parent.rigidbody2D.velocity.x;
			} else {
				LanlaRia.Vehicle v = status.transform.parent.GetComponent<LanlaRia.Vehicle> ();
				if (v && v.useRigidBody) {
					actualVelocity = v.GetRelativeVelocityX ().x;
				} else {
					Rhino r = status.transform.parent.GetComponent<Rhino> ();
					if (r) {
						actualVelocity = r.rigidbody2D.velocity.x;
					}
				}
			}
		}

		animator.SetFloat ("Speed", status.DisableInput ? 0f : Mathf.Abs (directionVector.x));

		if (status.isDying || status.DisableInput)
			return;
		// Stick input under 0.2 counts as no movement, and the body then keeps only the carrier's
		// velocity.
		if (status.isParalyzed || status.isShielded || status.state == CharacterStates.Hidding || status.IsPaused || Mathf.Abs (directionVector.x) < 0.2f) {
			animator.SetFloat ("Speed", 0f);
			actualRigidBody.velocity = new Vector2 (actualVelocity, actualRigidBody.velocity.y);
			status.state = CharacterStates.Idle;
		} else {
			float movingDirection = directionVector.x < 0 ? -1 : 1;
			// In the air or just after a jump, a box from 1.8 above the wall checker to one unit
			// ahead of the ground checker is tested against ground, vehicle and layer 20. Any
			// overlap cancels the move, so the player cannot push into a wall mid-air.
			if (!status.Grounded || jumpClicked) {
				Vector3 wallCheckerPos = wallChecker.transform.position;
				Vector3 groundCheckerPos = status.groundChecker.transform.position;
				Vector3 okToMoveTopLeftCorner = wallCheckerPos + Vector3.up * 1.8f;
				Vector3 bottomRightCornerOfOKToMove = groundCheckerPos + Vector3.right * movingDirection;
				if (Physics2D.OverlapArea (okToMoveTopLeftCorner,
					                  bottomRightCornerOfOKToMove,
					                  (int)Mask.Ground | (int)Mask.Vehicle | 1 << 20)) {
					return;
				}
			}
            
			// Adds MoveSpeed to the carrier's speed: on a carrier moving at 3, with the stick
			// right and MoveSpeed 10, velocity x becomes 13.
			actualVelocity += MoveSpeed * movingDirection;
			actualRigidBody.velocity = new Vector2 (actualVelocity, actualRigidBody.velocity.y);
			status.state = CharacterStates.Run;
		}
	}

}
