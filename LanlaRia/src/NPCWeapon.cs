/*
 * An EnemyWeapon with nothing of its own, so it keeps the one-hit-per-activation rule and 30
 * default damage.
 */
using UnityEngine;
using LanlaRia;

public class NPCWeapon : EnemyWeapon {
	
}
