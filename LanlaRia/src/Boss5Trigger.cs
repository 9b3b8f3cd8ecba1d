/*
 * Any collider entering while the boss is inactive activates it, turns this trigger off, starts
 * boss music and enables the spawn point.
 */
using UnityEngine;

public class Boss5Trigger : MonoBehaviour {

	public GameObject Boss5;
	public AudioClip bossClip;
	public GameObject BulletSpawnPoint;

	void OnTriggerEnter2D(Collider2D col)
	{
		if(Boss5 && Boss5.activeInHierarchy)
			return;

		Boss5.SetActive(true);
		collider2D.enabled = false;

		if(bossClip)
		{
			DXSoundManager sm = DXSoundManager.instance;

			if(sm)
				sm.PlayMusic(bossClip);
		}

		BulletSpawnPoint.SetActive(true);
	}
}
