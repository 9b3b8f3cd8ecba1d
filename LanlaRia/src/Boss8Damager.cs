/*
 * Gives the scythe field of Boss8AI its own type that keeps Boss7Damager's behaviour as it is.
 */
using UnityEngine;

public class Boss8Damager : Boss7Damager
{

}
