/*
 * Base for pausable bodies that push their own gravity each physics step along upDirection, scaled
 * by the world gravity's y value. Subclasses must set upDirection; while it is zero no force is
 * added.
 */
using UnityEngine;

public abstract class CustomGravity2D : LanlaRia.ManualPausable {

    protected Vector2 upDirection;
    protected bool useGravity = true;

    protected virtual void FixedUpdate()
    {
        if (rigidbody2D && useGravity)
        {
            rigidbody2D.AddForce(upDirection * Physics2D.gravity.y);
        }
    }
}
