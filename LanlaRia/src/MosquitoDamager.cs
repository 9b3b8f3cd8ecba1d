/*
 * Adds nothing to EDamager; it is a separate component type for mosquitoes.
 */
using UnityEngine;
using GameLibrary.AI.EnemyLibrary;

public class MosquitoDamager : EDamager {
}
