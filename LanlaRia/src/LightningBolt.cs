/*
 * Beam attack fired by Boss5AI. Start hides the beam renderer, disables the component when no
 * renderer child exists, and swaps the explosion prefab for one scene instance reused by every
 * shot. Activate turns toward the target and casts along its right axis against Ground. On a hit
 * it stretches the beam to that distance, replays the explosion there, and damages the player
 * found near the hit point or, without useRadius, in the box along the beam. A miss shows the beam
 * unchanged and deals no damage.
 */
using UnityEngine;

public class LightningBolt : MonoBehaviour, IDamager {
		
	public int damage = 10;
	public bool IsBlockable { get { return true; } }
	public float explodeRadius = 1.3f;
	public bool useRadius = true;
	ParticleSystemRenderer pRender;

	public GameObject groundExplodeFX;

	public int GetDamage ()
	{
		return damage;
	}

	// Use this for initialization
	void Start () {
		pRender = GetComponentInChildren<ParticleSystemRenderer>();
		pRender.gameObject.SetActive(false);

		enabled = pRender;

		if(groundExplodeFX)
		{
			groundExplodeFX = (GameObject)Instantiate(groundExplodeFX);
		}
	}

	public void Activate (Vector3 targetPos)
	{
		transform.LookAtObject2D(targetPos);
		RaycastHit2D hit = Physics2D.Raycast(transform.position.ToVector2(), transform.right, Mathf.Infinity, (int)Mask.Ground);
		if(hit)
		{
			float distance = (transform.position.ToVector2() - hit.point).magnitude;
			pRender.lengthScale = distance;
			pRender.transform.SetPosition("localx", distance);
			if(groundExplodeFX)
			{
				groundExplodeFX.SetActive(false);
				groundExplodeFX.particleSystem.Simulate(0);
				groundExplodeFX.transform.position = hit.point;
				groundExplodeFX.SetActive(true);
			}
			Collider2D col = null;
			if (useRadius) {
				col = Physics2D.OverlapCircle(hit.point, explodeRadius, (int)Mask.Player);
			} else {
				Vector3 pRenderPosition = pRender.transform.position + (Vector3.right * 0.2f);
				Vector3 pLightningPosition = transform.position - (Vector3.right * 0.2f);
				col = Physics2D.OverlapArea (pLightningPosition, pRenderPosition, (int)Mask.Player);
			}

			if(col)
				col.GetComponent<PlayerStatus>().RecieveDamage(this);
		}
		pRender.gameObject.SetActive(true);
	}
}
