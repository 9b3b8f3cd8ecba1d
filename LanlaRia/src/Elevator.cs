/*
 * Moves a platform through elevatorPoints in order, wrapping to the first. It lerps to each point
 * and then waits waitTime seconds. MoveToNextPos is a hand-stepped enumerator driven from Update,
 * LateUpdate or FixedUpdate as updateType selects. Without requiredToRide it chains legs endlessly
 * from Start. With requiredToRide, each player landing moves it one point, and a Respawn event
 * puts it back at its start position and drops the move.
 */
using UnityEngine;
using System.Collections;

public class Elevator : MonoBehaviour
{
    IEnumerator Trans;
    public float speed = 3f;
    public Vector3[] elevatorPoints;
    public float waitTime = 0f;
    public float stoppingDistance = 1f;
    public UpdateType updateType;

    public bool requiredToRide = false;
    bool playerOn = false;
    int pIndex = -1;
    Vector3 basePos;
    bool started;

    // Use this for initialization
    void Start () {
        basePos = transform.position;

        if (requiredToRide)
            EventManager.AddListener("Respawn", OnRespawn);
        else
            Trans = MoveToNextPos();
        // OnEnable runs before Start on the first enable, so this flag keeps the listener from
        // being added twice.
        started = true;
    }

    // Start listens first; an elevator switched off and on again (as culling does) listens again.
    void OnEnable() {
        if (started && requiredToRide)
            EventManager.AddListener("Respawn", OnRespawn);
    }

    void OnRespawn() {
        // Clearing playerOn lets the next landing move it again. pIndex is kept, so that ride
        // heads for the following point.
        playerOn = false;
        transform.position = basePos;
        Trans = null;
    }

    IEnumerator MoveToNextPos() {
        if (elevatorPoints != null && elevatorPoints.Length > 0) {
            // pIndex starts at -1, so the first leg goes to point 0. With 3 points the order is 0,
            // 1, 2, 0, and so on.
            pIndex = (++pIndex) > elevatorPoints.Length - 1? 0 : pIndex;
            Vector3 desiredPos = elevatorPoints[pIndex];
            Vector3 startedPos = transform.position;
            float t = 0f;
            float d = (desiredPos - transform.position).sqrMagnitude;

            // stoppingDistance is compared with a squared distance: 1 stops within 1 unit, 4
            // within 2 units.
            while (d > stoppingDistance) {
                transform.position = Vector3.Lerp(startedPos, desiredPos, t);
                // Each leg takes about 1/speed seconds regardless of its length.
                t += Time.deltaTime * speed;
                d = (desiredPos - transform.position).sqrMagnitude;
                yield return null;
            }

            t = waitTime;

            while (t > 0) {
                t -= Time.deltaTime;
                yield return null;
            }

            if(!requiredToRide)
                Trans = MoveToNextPos();
        }

        // The trailing yield makes this MoveNext return true, so Update does not null the new
        // Trans just assigned. With requiredToRide the following step ends the enumerator.
        yield return 0;
    }
    
    // Update is called once per frame
    void Update () {
        if (updateType == UpdateType.Update && Trans != null && !Trans.MoveNext()) {
            Trans = null;
        }
    }

    void LateUpdate () {
        if (updateType == UpdateType.LateUpdate && Trans != null && !Trans.MoveNext()) {
            Trans = null;
        }
    }

    void FixedUpdate () {
        if (updateType == UpdateType.FixedUpdate && Trans != null && !Trans.MoveNext()) {
            Trans = null;
        }
    }

    void OnDrawGizmos() {
        if (elevatorPoints != null && elevatorPoints.Length > 0) {
            for (int i = 0; i < elevatorPoints.Length; i++) {
                Gizmos.DrawSphere(elevatorPoints[i], 0.1f);
            }
        }
    }

    void OnCollisionEnter2D(Collision2D col) {
        // playerOn stays true after the ride ends, so later landings do nothing until a Respawn.
        if (requiredToRide && col.gameObject.layer == Layers.Player && !playerOn) {
            playerOn = true;
            Trans = MoveToNextPos();
        }
    }

    /// <summary>
    /// Pairs with OnEnable so that a disabled elevator does not react to Respawn.
    /// </summary>
    void OnDisable() {
        if (requiredToRide)
            EventManager.RemoveListener("Respawn", OnRespawn);
    }
}
