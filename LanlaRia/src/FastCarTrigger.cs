/*
 * Starts the linked FastCar on any trigger entry, then destroys itself.
 */
using UnityEngine;

public class FastCarTrigger : MonoBehaviour
{

    public FastCar fastCar;
    void OnTriggerEnter2D(Collider2D col)
    {
        if (fastCar)
            fastCar.Move();
        Destroy(gameObject);
    }
}
