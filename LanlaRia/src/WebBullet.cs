/*
 * Pooled web projectile that flies along its local right at speed while inited. Hitting the player
 * locks input for effectDuration seconds, broadcasts WebBulletHitPlayer and pins this bullet's web
 * FX to the player until the same time has passed. Hitting the player or the ground returns the
 * bullet to the pool.
 */
using UnityEngine;

public class WebBullet : MonoBehaviour
{
	public bool inited;
	public float speed = 4f, effectDuration = 2f;

	public GameObject WebFXPrefab;
	private GameObject WebFX;

	void Start()
	{
		WebFX = Instantiate(WebFXPrefab) as GameObject;
		WebFX.SetActive(false);
	}

	void OnTriggerEnter2D(Collider2D col)
	{
		// On Hit player
		if (col.gameObject.layer == Layers.Player)
		{
			PlayerStatus status = col.gameObject.GetComponent<PlayerStatus>();

			#region Instantiate web FX

			status.DisableInput = true;

			// Cancel cut input behavior if any
			status.CancelInvoke("ResumeBack");
			// Restarting the timer lets a second hit extend the lock instead of letting an older
			// release cut it short.
			status.Invoke("ResumeBack", effectDuration);

			EventManager.Broadcast("WebBulletHitPlayer");

			status.sideFX = WebFX;

			WebFX.transform.position = status.transform.position + Vector3.up;
			WebFX.BindObjectPositionWith(null);
			WebFX.BindObjectPositionWith(status.gameObject);
			WebFX.SetActive(true);

			CancelInvoke("DisableFX");
			Invoke("DisableFX", effectDuration);

			#endregion
		}

		// Player and Ground are the layers that stop a bullet; the bullet goes
		// back to the pool.
		if (col.gameObject.layer == Layers.Player || col.gameObject.layer == Layers.Ground)
			gameObject.SetActive(false);
	}

	void FixedUpdate()
	{
		if (inited)
		{
			Vector3 velo = transform.TransformDirection(Vector3.right);
			rigidbody2D.velocity = (velo * speed).ToVector2();
		}
	}

	public void DisableFX()
	{
		WebFX.SetActive(false);
	}

	/// <summary>
	/// Cleared so a reused bullet isn't driven before OnShootAnimation aims it.
	/// </summary>
	void OnDisable()
	{
		inited = false;
	}
}
