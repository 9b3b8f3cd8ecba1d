/*
 * Starts the third boss fight on any trigger entry. It activates the boss, stops the camera using
 * its info, plays the music and enables the bullet spawner. It then disables its own collider so
 * it fires once.
 */
using UnityEngine;

public class Boss3Trigger : MonoBehaviour
{
    public GameObject boss3;
    public AudioClip boss3Clip;

    public GameObject BulletSpawnPoint;
    void OnTriggerEnter2D(Collider2D col)
    {
        if (boss3) boss3.SetActive(true);
        
        SmoothFollow camera = GameObject.FindObjectOfType<SmoothFollow>();
        if (camera) camera.useInfo = false;

        if (boss3Clip)
        {
            DXSoundManager soundManager = DXSoundManager.instance;
            if (soundManager) soundManager.PlayMusic(boss3Clip);
        }

        BulletSpawnPoint.SetActive(true);

        collider2D.enabled = false;
    }
}
