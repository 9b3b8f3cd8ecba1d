/*
 * When Die runs, turns on the linked water object and hides the pipe.
 */
using UnityEngine;

public class WaterPipe : CharacterStatus
{
    public GameObject water;

    protected override void Die()
    {
        if (water)
            water.SetActive(true);
        gameObject.SetActive(false);
    }
}
