/*
 * Adds nothing to EStatus; it is a separate component type for mosquitoes.
 */
using UnityEngine;
using GameLibrary.AI.EnemyLibrary;

public class MosquitoStatus : EStatus {
}
