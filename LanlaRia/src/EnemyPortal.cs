/*
 * Summons enemies around the portal and caps how many of its spawns are alive at once. Start
 * disables the portal when the FX or the enemy prefabs are missing. Otherwise it preloads spawn
 * effects and, while autoSpawn holds, calls SpawnEnemy every interval seconds. SpawnEnemy prunes
 * destroyed enemies and, when under maxEnemyRespawn, plays the summoning sound and creates up to
 * enemySpawnCount random enemies, each with an effect at a random point near the portal.
 */
using UnityEngine;
using System.Collections;
using LanlaRia;

public class EnemyPortal : MonoBehaviour
{
    ArrayList spawnedEnemies;
    public float interval = 3f;
    public GameObject spawnFXPrefab;
    public GameObject[] enemyPrefabs;
    public int enemySpawnCount = 2;
    public int maxEnemyRespawn = 4;
    public EnemyBase.EnemyMode enemyMode = EnemyBase.EnemyMode.Strike;
    public bool autoSpawn = true;
    public bool enemyCullable = false;
    string fxName = "ESpawnFX";
    public AudioClip summoningClip;
    private DXFXManager fxManager;

    IEnumerator Start()
    {
        // Dont Spawn Enemy
        if (!spawnFXPrefab || enemyPrefabs == null || enemyPrefabs.Length == 0) {
            gameObject.SetActive(false);
            yield break;
        }

        spawnedEnemies = new ArrayList();
        fxManager = DXFXManager.instance;
        // Pools as many effects as there are enemy prefabs, under fxName.
        fxManager.Load(fxName, spawnFXPrefab, enemyPrefabs.Length);

        while (autoSpawn) {
            yield return new WaitForSeconds(interval);
            SpawnEnemy();
        }
    }

    public void SpawnEnemy()
    {
        // spawnedEnemies is created in Start, so SpawnEnemy must not run before it.
        if (spawnedEnemies.Count > 0)
        {
            for (int i = spawnedEnemies.Count - 1; i >= 0; i--)
            {
                GameObject gObj = (GameObject)spawnedEnemies[i];
                // Destroyed Unity objects test false, so dead enemies leave the count here.
                if (!gObj)
                    spawnedEnemies.RemoveAt(i);
            }
        }

        if (spawnedEnemies.Count < maxEnemyRespawn)
        {
            DXSoundManager.instance.PlaySound(summoningClip, false, DXSoundManager.AudioPriority.Effect);
            
            for (int i = 0; i < enemySpawnCount; i++) {
                // The point lies within ±4 in x and ±2 in y of the portal.
                Vector3 randomVector = RandomVector3 (transform.position, 4, 2);
                GameObject fx = fxManager.GetAvailableFX(fxName);

                if (fx) {
                    fx.transform.position = randomVector;
                    fx.SetActive(true);
                }

                // The integer Range excludes its maximum, so any prefab index from 0 to Length-1
                // can be chosen.
                int id = UnityEngine.Random.Range(0, enemyPrefabs.Length);
                GameObject instantiatedEnemy = Instantiate(enemyPrefabs[id], randomVector, Quaternion.identity) as GameObject;
                HunterBase hunter = instantiatedEnemy.GetComponent<HunterBase>();

                if (hunter)
                    hunter.Mode = enemyMode;

                instantiatedEnemy.tag = enemyCullable? "CullingLeft" : "Untagged";
                spawnedEnemies.Add(instantiatedEnemy);

                // With a cap of 4 and 3 alive, only one of the requested enemies is created.
                if (spawnedEnemies.Count >= maxEnemyRespawn)
                    break;
            }

        }
    }

    /// <summary>
    /// The count is stored, so it also applies to later automatic spawns.
    /// </summary>
    public void SpawnEnemy(int count) {
        enemySpawnCount = count;
        SpawnEnemy();
    }

    private Vector3 RandomVector3(Vector3 center, float x, float y)
    {
        Vector3 temp = center;
        temp.x += UnityEngine.Random.Range(-x, x);
        temp.y += UnityEngine.Random.Range(-y, y);
        return temp;
    }
}
