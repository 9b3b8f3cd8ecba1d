/*
 * Sinks a platform distanceDownInMeter units once the player touches it, then deactivates it. The
 * first player collision creates MoveDown, Update steps it each frame, and the object switches off
 * when it ends. Collisions during the move are ignored.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(Renderer))]
public class EarthSplit : MonoBehaviour {

    Vector3 desiredPos;
    public float distanceDownInMeter = 10f;
    public float speed = 4f;
    IEnumerator trans = null;
    // Use this for initialization
    void Start () {
        // The target is fixed from the position at Start.
        desiredPos = transform.position - Vector3.up * distanceDownInMeter;
    }
    
    // Update is called once per frame
    void Update () {
        if (trans != null && !trans.MoveNext()) {
            trans = null;
            gameObject.SetActive(false);
        }
    }

    void OnCollisionEnter2D(Collision2D col) {
        if (col.gameObject.layer == Layers.Player && trans == null)
            trans = MoveDown();
    }

    IEnumerator MoveDown() {
        Vector3 startedPos = transform.position;
        float t = 0f;
        // d is a squared distance, so the move stops within 1 unit of the target.
        float d = (desiredPos - transform.position).sqrMagnitude;

        while (d > 1f) {
            transform.position = Vector3.Lerp(startedPos, desiredPos, t);
            // t grows by deltaTime*speed, so the descent takes about 1/speed seconds whatever the
            // distance.
            t += Time.deltaTime * speed;
            d = (desiredPos - transform.position).sqrMagnitude;
            yield return null;
        }
        yield return 0;
    }    
}
