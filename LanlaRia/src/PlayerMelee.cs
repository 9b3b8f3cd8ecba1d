/*
 * Deals melee damage while activated. Each frame it finds enemy colliders within radius, damages
 * each collider once per activation, plays a hit sound and shows a pooled hit effect.
 * SetActivate(false) ends the swing and forgets who was hit, so the next activation can hit them
 * again.
 */
using UnityEngine;
using System;

public class PlayerMelee : MonoBehaviour, IDamager
{

	public GameObject hitFX;
	// test fx used to instantiate

	public int Damage = 30;
	// how much damage it'll do

	public float radius = 3;
	// melee range
	public AudioClip contactedHitClip;
	// play this when some enemy is hitted.
	bool _activate;
	// active flag

	GameObject[] allFX;
	// actual fx to play when melle is done.
	dfList<Collider2D> hittedEnemies = new dfList<Collider2D> ();
	// prevent from deading dummy

	public void SetActivate (bool val)
	{
		_activate = val;
		if (!_activate)
			hittedEnemies.Clear ();
	}

	// Use this for initialization
	void Start ()
	{
		// Without a hitFX prefab the component disables itself, so Update never runs. Otherwise
		// hitFX is deactivated before cloning, so the three pooled copies start hidden.
		if (!hitFX) {
			enabled = false;
		} else { 
			allFX = new GameObject[3];
			for (int i = 0; i < allFX.Length; i++) {
				hitFX.SetActive (false);
				allFX [i] = (GameObject)Instantiate (hitFX);
			}
		}
	}

	void ShowAvailableFXAt (Vector3 pos)
	{
		// Uses the first inactive pooled effect. If all three are showing, no effect appears.
		GameObject availableFX = null;
		for (int i = 0; i < allFX.Length; i++) {
			if (!allFX [i].activeInHierarchy) {
				availableFX = allFX [i];
				break;
			}
		}
		if (availableFX) {
			availableFX.transform.position = pos;
			availableFX.SetActive (true);
		}
	}

	// Update is called once per frame
	void Update ()
	{
		if (_activate) {
			Collider2D[] hits = Physics2D.OverlapCircleAll (transform.position, radius, (int)Mask.Enemy);
			if (hits != null && hits.Length > 0) {
				foreach (var g in hits) {
					// hittedEnemies keeps a collider from being damaged more than once per
					// activation. The sound plays for every new collider, even if nothing on it
					// takes damage.
					if (!hittedEnemies.Contains (g)) {
						DXSoundManager.instance.PlaySound (contactedHitClip, false, DXSoundManager.AudioPriority.Player);
						hittedEnemies.Add (g);
						if (g.gameObject.tag != "Boss") {
							// Damage goes to a CharacterBase first, then to a CharacterStatus,
							// looked up on the collider and otherwise on its parent.
							LanlaRia.CharacterBase cb = g.GetComponent<LanlaRia.CharacterBase> ();
							CharacterStatus cs = g.GetComponent<CharacterStatus> ();
							if (cb) {
								ShowAvailableFXAt (g.transform.position);
								cb.RecieveDamage (this);
							} else if (cs) {
								ShowAvailableFXAt (g.transform.position);
								cs.RecieveDamage (this);
							} else if (g.transform.parent) {
								cb = g.transform.parent.GetComponent<LanlaRia.CharacterBase> ();
								cs = g.transform.parent.GetComponent<CharacterStatus> ();
								if (cb) {
									cb.RecieveDamage (this);
									ShowAvailableFXAt (g.transform.parent.position);
								} else if (cs) {
									cs.RecieveDamage (this);
									ShowAvailableFXAt (g.transform.parent.position);
								}
							}
						} else {
							// Bosses take damage only through a BWeakSpot on the collider that was
							// hit, and show no hit effect.
							BWeakSpot b = g.GetComponent<BWeakSpot> ();
							if (b) {
								b.RecieveDamage (this);
							}
						}
					}
				}
			}
		}
	}

	public int GetDamage ()
	{
		return Damage;
	}

	public bool IsBlockable {
		get { return false; }
	}
}
