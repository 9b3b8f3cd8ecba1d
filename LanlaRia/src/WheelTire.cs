/*
 * When a FireBullet projectile enters the trigger, it turns on burningFX, hides the wheel
 * renderers after timeToHideTires seconds and disables the collider one second later. It destroys
 * its own object once burningFX has been destroyed.
 */
using UnityEngine;
using System.Collections;

public class WheelTire : MonoBehaviour {

	public GameObject burningFX;
	public float timeToHideTires = 1.0f;
	public Renderer[] wheelRenderes;

	void OnTriggerEnter2D(Collider2D col)
	{
		// The activeInHierarchy check below keeps a second fire
		// bullet from restarting the sequence.
		if (col.gameObject.layer == Layers.Projectile) 
		{
			Bullet bullet = col.gameObject.GetComponent<Bullet>();
			if(bullet && !burningFX.activeInHierarchy && bullet.GetBulletName() == "FireBullet")
			{
				burningFX.SetActive(true);
				StartCoroutine("HideRenderer");
			}
		}
	}
	
	IEnumerator HideRenderer()
	{
		yield return new WaitForSeconds(timeToHideTires);
		
		if(wheelRenderes != null && wheelRenderes.Length > 0)
		{
			foreach(Renderer re in wheelRenderes)
			{
				re.enabled = false;
			}
		}
		
		yield return new WaitForSeconds(1.0f);
		
		collider2D.enabled = false;
	}
	
	void LateUpdate()
	{
		if (burningFX == null) 
		{
			Destroy(gameObject);
		}
	}
}
