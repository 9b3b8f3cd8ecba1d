/*
 * A fixed ring of pre-made bullet instances for one gun. Call Initialize first to fill the ring.
 * After that, callers take the bullet at the current index and advance it with IterateNext.
 * FreeBullets destroys every instance and the package itself.
 */
using UnityEngine;

public class BulletPakage : MonoBehaviour
{
    [SerializeField]
    private GameObject bulletPrefab;                                //子彈prefab
    private GameObject[] allBullets;                                //彈匣內含的所有子彈
    [SerializeField]
    private int maxBulletOut = 10;                                  //允許出現的最大子彈數量
    private int cBulletIndex;                                       //子彈索引

    public void Initialize()
    {
        // Creates maxBulletOut inactive instances, placed 200 units up. With the default of 10
        // that makes slots 0 to 9.
        allBullets = new GameObject[maxBulletOut];
        for (int i = 0; i < maxBulletOut; i++)
        {
            allBullets[i] = Instantiate(bulletPrefab, Vector3.up * 200f, Quaternion.identity) as GameObject;
            allBullets[i].SetActive(false);
        }
    }

    public void FreeBullets()
    {
        for(int i=0; i< allBullets.Length; i++)
        {
            // After this, allBullets is null, so GetCurrentBullet and IterateNext must not be
            // called again.
            Destroy(allBullets[i]);
            allBullets[i] = null;
        }
        allBullets = null;
        Destroy(gameObject);
    }

    public GameObject GetCurrentBullet()
    {
        //獲得目前所在索引的子彈物件
        if (allBullets[cBulletIndex] != null)
        {
            // The slot is returned whether or not that bullet is still flying. Past maxBulletOut
            // shots, the oldest bullet is reused.
            return allBullets[cBulletIndex];
        }
        return null;
    }

    public void IterateNext()
    {
        cBulletIndex++;
        // Wraps at maxBulletOut, so with 10 bullets indices 0 to 9 are used.
        if (cBulletIndex >= maxBulletOut)
        {
            cBulletIndex = 0;
        }
    }
}
