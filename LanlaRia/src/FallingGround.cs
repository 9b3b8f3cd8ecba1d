/*
 * Ground that falls when the player lands on it and, if delayReturn is positive, comes back later.
 * After delayFall seconds the body gets gravity 5 and turns dynamic. After delayReturn seconds its
 * gravity is cleared, it turns kinematic and it snaps back to its Start position.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(Rigidbody2D))]
public class FallingGround : MonoBehaviour {

    public float delayFall = 0.5f;
    public float delayReturn = 5f;
    Vector3 basePos;

    void OnCollisionEnter2D(Collision2D col) {
        // Zero gravity marks the resting state, so contacts while falling start nothing.
        if (col.gameObject.layer == Layers.Player && rigidbody2D.gravityScale == 0) {
            // Stopping both by name first leaves only one fall and one return timer running.
            StopCoroutine("DelayFall");
            StopCoroutine("DelayReturn");
            StartCoroutine ("DelayFall");
            if(delayReturn > 0f)
                StartCoroutine("DelayReturn");
        }
    } 

    IEnumerator DelayFall() {
        yield return new WaitForSeconds (delayFall);
        rigidbody2D.gravityScale = 5f;
        rigidbody2D.isKinematic = false;
    }

    IEnumerator DelayReturn() {
        yield return new WaitForSeconds (delayReturn);
        rigidbody2D.gravityScale = 0f;
        rigidbody2D.isKinematic = true;
        transform.position = basePos;
    }

	// Use this for initialization
	void Start () {
        basePos = transform.position;
	}
}
