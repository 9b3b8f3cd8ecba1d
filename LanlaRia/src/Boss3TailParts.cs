/*
 * Forwards a tail segment's trigger hits to the tail damager, falling back to one found in the
 * scene.
 */
using UnityEngine;

public class Boss3TailParts : MonoBehaviour
{
    public Boss3Damager tailRoot;

    void Start()
    {
        if (!tailRoot) tailRoot = GameObject.FindObjectOfType<Boss3Damager>();
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        if (tailRoot)
            tailRoot.OnTailPartCollide(col);
    }
}
