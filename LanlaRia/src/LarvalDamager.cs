/*
 * Gives the larva's weapon its own type that keeps EnemyWeapon's behaviour as it is.
 */
using UnityEngine;

public class LarvalDamager : LanlaRia.EnemyWeapon
{
}
