/*
 * Starts the second boss fight on the first trigger entry. It activates the boss, freezes the
 * camera and turns off the camera's first child, enables the respawn platform and bullet spawner,
 * and plays the music. It then destroys itself so it fires once.
 */
using UnityEngine;

public class Boss2Trigger : MonoBehaviour
{
    public GameObject boss2;
    public BossFigth2Platform platform;
    public AudioClip boss2Clip;

    public GameObject BulletSpawnPoint;

    void OnTriggerEnter2D(Collider2D col)
    {
        boss2.SetActive(true);

        SmoothFollow camera = GameObject.FindObjectOfType<SmoothFollow>();
        camera.transform.GetChild(0).gameObject.SetActive(false);
        camera.useInfo = false;
        camera.Freeze = true;

        platform.enabled = true;

        BulletSpawnPoint.SetActive(true);

        if (boss2Clip)
        {
            DXSoundManager soundManager = DXSoundManager.instance;
            if(soundManager) soundManager.PlayMusic(boss2Clip);
        }

        Destroy(gameObject);
    }
}
