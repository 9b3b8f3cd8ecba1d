/*
 * Every timeToSpawn seconds, spawns a dragonfly carrying a random bullet type, unless the previous
 * one still exists; a destroyed object tests as false.
 */
using UnityEngine;
using System.Collections;

public class BulletItemSpawn : MonoBehaviour {

	public BullletItem.BulletType[] bulletTypes;
	public GameObject dragonFlyPrefab;
	public float timeToSpawn = 8f;
	private GameObject dragonFly;

	IEnumerator Start()
	{
		while( true )
		{
			yield return new WaitForSeconds( timeToSpawn );
			if( dragonFly )
			{
				continue;
			}
			
			dragonFly = (GameObject)Instantiate( dragonFlyPrefab );
			// The upper bound is exclusive, so any index is valid; bulletTypes must not be empty.
			int rIndex = Random.Range( 0 , bulletTypes.Length );
			var bType = bulletTypes[ rIndex ];
			var d = dragonFly.GetComponent<DragonFly>();
			if( d )
			{
				var bItem = (BullletItem)d.carryingItem;
				bItem.bulletType = bType;
				bItem.ReInitialize();
			}

			dragonFly.SetActive( true );
		}
	}

}
