/*
 * Hides the listed GUI controls; a null or empty list does nothing.
 */
using UnityEngine;

public class FinalVehicle : MonoBehaviour {

    public dfControl [] guis;
    public void DisablePlayer()
    {
        if (guis != null && guis.Length > 0)
        {
            foreach (dfControl c in guis)
            {
                c.SetControlActive(false);
            }
        }
    }
}
