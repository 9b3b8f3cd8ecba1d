/*
 * While enabled, handles each BeforeRespawn by placing the player 2 units above the first child
 * whose collider is enabled; if none is enabled, the position is left unchanged.
 */
using UnityEngine;

public class BossFigth2Platform : MonoBehaviour
{
    void OnEnable()
    {
        EventManager<Transform>.AddListener("BeforeRespawn", OnBeforeRespawn);
    }
    void OnDisable()
    {
        EventManager<Transform>.RemoveListener("BeforeRespawn", OnBeforeRespawn);
    }

    void OnBeforeRespawn(Transform player)
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            if(transform.GetChild(i).collider2D.enabled)
            {
                player.position = transform.GetChild(i).position + Vector3.up * 2;
                break;
            }
        }
    }
}
