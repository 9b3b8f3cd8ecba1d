/*
 * Passes this object's 2D trigger-enter and collision-enter events to callbacks that other code
 * assigns, and ignores an event whose callback is unset.
 */
using UnityEngine;

public class CollisionChecker : MonoBehaviour {

    public Callback<Collider2D> OnTriggerObject;
    public Callback<Collision2D> OnCollideObject;

    void OnTriggerEnter2D(Collider2D col) {
        if (OnTriggerObject != null)
            OnTriggerObject.Invoke(col);
    }
    
    void OnCollisionEnter2D(Collision2D col) {
        if (OnCollideObject != null)
            OnCollideObject.Invoke(col);
    }
}
