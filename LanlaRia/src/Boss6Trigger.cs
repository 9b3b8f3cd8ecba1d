/*
 * On any collider entering, turns on the listed objects, hides the main camera's first child,
 * clears SmoothFollow.useInfo and starts the boss music when a clip and the sound manager exist.
 * On exit it shows the child again and sets useInfo back to true; neither handler checks the
 * collider's layer.
 */
using UnityEngine;

public class Boss6Trigger : MonoBehaviour
{
    public GameObject[] objectsToEnable;
    public AudioClip bossClip;

    void OnTriggerEnter2D(Collider2D col)
    {
        if (objectsToEnable != null && objectsToEnable.Length > 0)
        {
            foreach (GameObject obj in objectsToEnable) obj.SetActive(true);
        }

        SmoothFollow follower = Camera.main.GetComponent<SmoothFollow>();
        Camera.main.transform.GetChild(0).gameObject.SetActive(false);
        follower.useInfo = false;

        if (bossClip)
        {
            DXSoundManager soundMan = DXSoundManager.instance;

            if (soundMan)
            {
                soundMan.PlayMusic(bossClip);
            }
        }
    }

    void OnTriggerExit2D(Collider2D col)
    {
        SmoothFollow follower = Camera.main.GetComponent<SmoothFollow>();

        Camera.main.transform.GetChild(0).gameObject.SetActive(true);
        follower.useInfo = true;
    }
}
