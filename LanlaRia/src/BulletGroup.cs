/*
 * Keeps a fixed set of bullets made from one prefab and hands them out in round-robin order. Load
 * must run before Count or GetAvailableBullet, and Unload releases the bullets.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
public class BulletGroup {
	public GameObject bulletPrefab;
	private ICollection bulletCollection;
	private IEnumerator bulletEnumerator;
	public int Count {
		get {
			return bulletCollection.Count;
		}
		
	}
	public GameObject GetAvailableBullet () {
		// Past the last bullet, the enumerator is reset and moved to the first one; with 3 bullets
		// the order is 0, 1, 2, 0, 1.
		if (!bulletEnumerator.MoveNext ()) {
			bulletEnumerator.Reset ();
			bulletEnumerator.MoveNext ();
		}
		
		GameObject bullet = (GameObject)bulletEnumerator.Current;
		// A bullet still in flight is handed out anyway, after ShowFX is played on it.
		if (bullet.activeInHierarchy) {
			bullet.GetComponent<Bullet> ().ShowFX (bullet);
		}
		
		return bullet;
	}
	
	public void Load (BulletsInfo bInfo, int amount = 10) {
		GameObject[] Collection = new GameObject[amount];
		for (int i = 0; i < amount; i++) {
			Collection [i] = (GameObject)GameObject.Instantiate (bulletPrefab);
			Collection [i].GetComponent<Bullet> ().Init (bInfo);
			Collection [i].SetActive (false);
		}
		
		bulletCollection = Collection;
		bulletEnumerator = bulletCollection.GetEnumerator ();
		
	}
	public void Unload () {
		foreach (GameObject bullet in bulletCollection) {
			if (bullet.activeInHierarchy) {
				bullet.GetComponent<Bullet> ().selfDestruct = true;
			} else {
				
				GameObject.Destroy (bullet);
			}
		}
		bulletCollection = null;
	}
	
	public static implicit operator bool (BulletGroup bGroup) {
		return bGroup != null;
	}
	
	
}
