/*
 * Checks each frame for the player within 3 units. On the first detection it shows the
 * level-complete popup, or the final popup if there is none. It then pauses the player, stops its
 * Animator and disables itself so this runs once.
 */
using UnityEngine;

public class LevelExit : MonoBehaviour {

    void Update()
    {
        if(Physics2D.OverlapCircle(transform.position ,3,(int)Mask.Player))
        {
            var levelComplete = FindObjectOfType<LevelCompletePopUp>();
            if(levelComplete)
            {
                levelComplete.Show(null, false);
            }
            else
            {
                var finalComplete = FindObjectOfType<FinalPopUp>();
                if(finalComplete)
                {
                    finalComplete.Show(null, false);
                }
            }
            var status = FindObjectOfType<PlayerStatus>();
            status.IsPaused = true;
            status.GetComponent<Animator>().enabled = false;
            enabled = false;
        }
    }
}
