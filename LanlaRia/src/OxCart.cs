/*
 * A vehicle that can first disable the player through FinalVehicle on Move, then does the base
 * move and sets Moving on each listed animator. It clears the flags when the base transition ends.
 */
using UnityEngine;
using LanlaRia;

public class OxCart : Vehicle
{
    public Animator[] animators;
    public bool disablePlayer;

    public override void Move(bool goRight = true)
    {
        if (disablePlayer)
        {
            // This needs a FinalVehicle on the same object whenever disablePlayer is set.
            GetComponent<FinalVehicle>().DisablePlayer();
        }

        base.Move(goRight);

        if (animators != null && animators.Length > 0)
        {
            for (int i = 0; i < animators.Length; i++)
            {
                animators[i].SetBool("Moving", true);
            }
        }
    }

    protected override void OnTransitionEnded()
    {
        if (animators != null && animators.Length > 0)
        {
            for (int i = 0; i < animators.Length; i++)
            {
                animators[i].SetBool("Moving", false);
            }
        }
    }
}
