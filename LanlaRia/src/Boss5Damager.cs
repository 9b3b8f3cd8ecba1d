/*
 * Wind zone that harms and pushes the player while canDamagePlayer is on. Entering the trigger
 * deals damage at once and starts a tick that repeats it every 0.5 s. Update pushes the player
 * along x, away from the zone, each frame. Activate and Deactivate switch the collider, the flag
 * and the wind effects.
 */
using UnityEngine;
using System.Collections;

public class Boss5Damager : MonoBehaviour, IDamager {

	public int Damage = 20;
	public bool IsBlockable { get { return false; }}
	public float windForce = 5;
	public bool canDamagePlayer;
	public GameObject [] windFX;
	PlayerStatus pStatus;
	bool playerInRange;

	public int GetDamage ()
	{
		return Damage;
	}

	// Use this for initialization
	void Awake () {
		pStatus = FindObjectOfType<PlayerStatus>();

		// With no effects assigned, every direct child becomes one.
		if(windFX.Length == 0)
		{
			windFX = new GameObject[transform.childCount];
			for(int i=0; i<transform.childCount; i++)
			{
				windFX[i] = transform.GetChild(i).gameObject;
			}
		}
	}

	void OnTriggerEnter2D(Collider2D col)
	{
		// The flag stops a second collider on the player from restarting the tick.
		if(col.gameObject.layer == Layers.Player && !playerInRange)
		{
			// Stopping first keeps a single tick loop.
			StopCoroutine("DamageInflict");
			StartCoroutine("DamageInflict");
			playerInRange = true;
			if(canDamagePlayer)
				pStatus.RecieveDamage(this);
		}
	}

	void OnTriggerExit2D(Collider2D col)
	{
		if(col.gameObject.layer == Layers.Player)
		{
			StopCoroutine("DamageInflict");
			playerInRange = false;
		}
	}

	void Update()
	{
		if(playerInRange && canDamagePlayer)
		{
			pStatus.rigidbody2D.AddForce((transform.position.x > pStatus.transform.position.x ? -Vector2.right : Vector2.right) * windForce);
		}
		else if(!canDamagePlayer)
		{
			// Once the flag goes off, range and ticking are cleared every frame, so only a new
			// trigger entry restarts damage.
			StopCoroutine("DamageInflict");
			playerInRange = false;
		}
	}

	IEnumerator DamageInflict()
	{
		while(true)
		{
			yield return new WaitForSeconds(0.5f);

			if(playerInRange && canDamagePlayer)
				pStatus.RecieveDamage(this);
		}
	}

	public void Deactivate()
	{
		collider2D.enabled = false;
		playerInRange = false;
		canDamagePlayer = false;
		for(int i=0; i<windFX.Length; i++)
		{
			windFX[i].SetActive(false);
		}

	}

	public void Activate()
	{
		canDamagePlayer = true;
		collider2D.enabled = true;
		for(int i=0; i<windFX.Length; i++)
		{
			windFX[i].SetActive(true);
		}
	}
}
