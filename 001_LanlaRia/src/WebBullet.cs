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
		if (col.gameObject.layer == 8)
		{
			PlayerStatus status = col.gameObject.GetComponent<PlayerStatus>();

			#region Instantiate web FX

			// Player is stuck for effectDuration; an earlier pending ResumeBack is cancelled so
			// the new duration counts in full.
			status.DisableInput = true;

			// Cancel cut input behavior if any
			status.CancelInvoke("ResumeBack");
			status.Invoke("ResumeBack", effectDuration);

			EventManager.Broadcast("WebBulletHitPlayer");

			status.sideFX = WebFX;

			WebFX.transform.position = status.transform.position + Vector3.up;
			// Unbinds first so the FX doesn't stay tied to a previous target.
			WebFX.BindObjectPositionWith(null);
			WebFX.BindObjectPositionWith(status.gameObject);
			WebFX.SetActive(true);

			CancelInvoke("DisableFX");
			Invoke("DisableFX", effectDuration);

			#endregion
		}

		// Layer 8 is the player and 10 is the other layer that stops a bullet; the bullet goes
		// back to the pool.
		if (col.gameObject.layer == 8 || col.gameObject.layer == 10)
			gameObject.SetActive(false);
	}

	void FixedUpdate()
	{
		if (inited)
		{
			Vector3 velo = transform.TransformDirection(Vector3.right);
			// Flies along its local right axis, set by LookAtObject2D when fired.
			rigidbody2D.velocity = (velo * speed).ToVector2();
		}
	}

	public void DisableFX()
	{
		WebFX.SetActive(false);
	}

	void OnDisable()
	{
		// Cleared so a pooled bullet stays still until it is fired again.
		inited = false;
	}
}
