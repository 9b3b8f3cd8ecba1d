/*
 * One-shot trigger: the first collider of any layer to enter wakes the boss and a bullet spawn
 * point, starts boss music, then removes this trigger.
 */
using UnityEngine;

public class Boss7Trigger : MonoBehaviour {

    public GameObject boss7;
    public AudioClip bossClip;
    public GameObject BulletSpawnPoint;

    void OnTriggerEnter2D(Collider2D col)
    {
        if (boss7)
        {
            boss7.SetActive(true);
        }
        BulletSpawnPoint.SetActive(true);
        if (bossClip)
        {
            var dx = DXSoundManager.instance;
            if (dx) dx.PlayMusic(bossClip);
        }
        Destroy(gameObject);
    }
}
