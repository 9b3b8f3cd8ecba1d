/*
 * Turns on the DragonFly object when anything enters this trigger, then destroys itself so it
 * fires once.
 */
using UnityEngine;

public class DragonFlyCaller : MonoBehaviour
{

    public GameObject DragonFly;
    void OnTriggerEnter2D(Collider2D col) 
    {
        if (DragonFly)
        {
            DragonFly.SetActive(true);
        }

        Destroy(gameObject);
    }
}
