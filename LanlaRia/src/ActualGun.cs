/*
 * Drives the player's gun. It picks the equipped gun's sprite and matching cannon, keeps a pooled
 * group of bullets for the loaded bullet type, fires volleys on the TriggerShoot event, and throws
 * grenades from a counted stock. Start runs LoadGun, then LoadCannon, then LoadBullet, because
 * each step reads what the one before it set: info, then cannonInfo. Picked-up items swap the
 * bullet or bomb through LoadBullet and LoadBomb, which unload the old effects from DXFXManager
 * before loading new ones. Missile bullets carry a shot budget that Fire spends, and when it runs
 * out Fire falls back to the default bullet.
 */
using UnityEngine;
using System;
using LanlaRia;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Handles firing and logics about actual guns
/// </summary>
public class ActualGun : MonoBehaviour
{
	// Reference to the default bullet,
	// and current loaded bullet
	BulletsInfo defBulletInfo;
	BulletsInfo curBulletInfo;

	BombsInfo curBombInfo;
	CannonInfo cannonInfo;
	ItemManager manager;

	/// <summary>
	/// Remaining special shots. Each MissileBullet load adds 30, and Fire subtracts one per bullet
	/// in a volley (1, 2 or 3).
	/// </summary>
	int specialBulletCounts;
	bool hasSpecialBullet;

	/// <summary>
	/// The currently equipped gun
	/// </summary>
	public GunsInfo info;

	/// <summary>
	/// The available bullet group.
	/// This guns owns one group of
	/// bullet data
	/// </summary>
	public BulletGroup bulletGroup;

	/// <summary>
	/// All the available cannon infos.
	/// Subclass of gunsInfo
	/// </summary>
	public CannonInfo[] AllCannons;

	/// <summary>
	/// The bomb that player throwing
	/// </summary>
	public GameObject bombPrefab;

	/// <summary>
	/// The spawn point of grenade
	/// </summary>
	public GameObject grenadeSpawnPoint;

	/// <summary>
	/// The amount of bombs that player has,
	/// watch out that should be obscured int
	/// </summary>
	ObscuredInt bombAmount = 3;
	/// <summary>
	/// Setting a different value stores it and broadcasts BombAmountChanged. Setting the same value
	/// does nothing.
	/// </summary>
	public ObscuredInt BombsLeft {
		get { return bombAmount; }
		set {
			if (value != bombAmount) {
				bombAmount = value;
				EventManager<int>.Broadcast ("BombAmountChanged", bombAmount);
			}
		}
	}

	/// <summary>
	/// The throw force of the grenade.
	/// Inspector set variable
	/// </summary>
	public float ThrowForce = 200;

	void Start ()
	{
		manager = ItemManager.instance;
		defBulletInfo = BulletsInfo.WaterBullet;
		curBulletInfo = defBulletInfo;
		// Restores the saved bomb stock, or 3 when none is stored.
		BombsLeft = PlayerPrefs.GetInt ("OwnedBombs", 3);
		// Order matters: LoadCannon reads info.Name set by LoadGun, and LoadBullet sizes its pool
		// from the cannonInfo set by LoadCannon.
		LoadGun ();
		LoadCannon ();
		// curBulletInfo already equals the argument here, so this call gets past the early return
		// only while bulletGroup is not yet set.
		LoadBullet (curBulletInfo);
		BombsInfo defBomb = ItemManager.instance.AllBombInfos [0];
		LoadBomb (defBomb);
	}

	/// <summary>
	/// Loads the gun,
	/// find the sprite of the gun's name
	/// in the resources
	/// </summary>
	public void LoadGun ()
	{
		Sprite[] allTex = Resources.LoadAll<Sprite> ("Sprites/guns_sprite");
		info = manager.GetEquipedGun ();

		// Stops at the first sprite whose name equals the gun's name. If none matches, the
		// renderer keeps its current sprite.
		foreach (Sprite tex in allTex) {
			if (tex.name == info.Name) {
				GetComponent<SpriteRenderer> ().sprite = tex; 
				break;
			}
		}
	}

	/// <summary>
	/// Loads the cannon,
	/// find the only available cannon,
	/// where its name contains the gun name.
	/// </summary>
	public void LoadCannon ()
	{
		// Drops the first three characters of the gun name. Every cannon whose name contains the
		// rest is activated and all others are hidden. cannonInfo is assigned only when the gun is
		// equipped or default, and the last match wins.
		string s = info.Name.Remove (0, 3);
		foreach (CannonInfo c in AllCannons) {
			if (c.name.Contains (s)) {
				c.gameObject.SetActive (true);
				if (info.IsEquiped || info.IsDefault) {
					cannonInfo = c;

				}
			} else {
				c.gameObject.SetActive (false);
			}
		}
	}

	/// <summary>
	/// Loads the bullet.
	/// </summary>
	/// <param name="bInfo">B info.</param>
	public void LoadBullet (BulletsInfo bInfo)
	{
		// Reloading the current bullet keeps the existing pool. For a missile it only adds 30 more
		// shots, so two missile pickups in a row give 60.
		if (bInfo == curBulletInfo && bulletGroup) {
			if (bInfo.Name.HasIn ("MissileBullet")) {
				specialBulletCounts += 30;
				hasSpecialBullet = true;
			}
			return;
		}
		DXFXManager dx = DXFXManager.instance;
		// The old bullet's side effects are keyed by its name and are unloaded before switching.
		dx.Unload (curBulletInfo.Name);
		curBulletInfo = bInfo;
		FindObjectOfType<PlayerUpperBody> ().shootClip = Resources.Load<AudioClip> ("Sounds/" + bInfo.Name);
		if (!bulletGroup) {
			bulletGroup = new BulletGroup ();
		} else {
			bulletGroup.Unload ();
		}
		// Switching to a missile adds 30 to any remaining count, while any other bullet clears the
		// special budget.
		if (bInfo.Name.HasIn ("MissileBullet")) {
			specialBulletCounts += 30;
			hasSpecialBullet = true;
		} else {
			specialBulletCounts = 0;
			hasSpecialBullet = false;
		}
		GameObject bp = Resources.Load<GameObject> ("Prefab/" + bInfo.Name);
		bulletGroup.bulletPrefab = bp;
		// Pool size is cannonCount × 7, tripled for a triple cannon: 2 twin cannons give 14
		// bullets, and 1 triple cannon gives 21.
		bulletGroup.Load (bInfo, cannonInfo.cannonCount * 7 *
            (info.CannonType == GunsInfo.GunType.TripleCannon ? 3 : 1));
		GameObject sideFx = Resources.Load<GameObject> ("Prefab/" + bInfo.Name + "SideFX");
		// Side effects are optional. When a SideFX prefab exists, one copy is pooled per bullet.
		if (sideFx) {
			dx.Load (bInfo.Name, sideFx, bulletGroup.Count);
		}
	}

	/// <summary>
	/// Loads the bomb.
	/// </summary>
	/// <param name="bInfo">B info.</param>
	public void LoadBomb (BombsInfo bInfo)
	{
		// Null or already-loaded bombs are ignored.
		if (bInfo == curBombInfo || bInfo == null) {
			return;
		}
		DXFXManager dx = DXFXManager.instance;
		// The previous bomb is unequipped and its effects unloaded before the new one takes over.
		if (curBombInfo) {
			curBombInfo.IsEquiped = false;
			dx.Unload (curBombInfo.Name);
		}
		curBombInfo = bInfo;
		curBombInfo.IsEquiped = true;
		GameObject fx = Resources.Load<GameObject> ("Prefab/" + curBombInfo.Name + "FX");
		if (fx) {
			// Pools five copies of the bomb's effect.
			dx.Load (curBombInfo.Name, fx, 5);
		}
		bombPrefab = Resources.Load<GameObject> ("Prefab/" + curBombInfo.Name);
	}


	void OnEnable ()
	{
		EventManager.AddListener ("TriggerShoot", Fire);
		EventManager<GameItemsInfo>.AddListener ("PickedUpNewItem", OnPickedUpNewItem);
		EventManager.AddListener ("Respawn", OnRespawn);
		EventManager.AddListener ("ThrowGrenade", OnThrowGrenade);
	}

	void OnDisable ()
	{
		EventManager.RemoveListener ("TriggerShoot", Fire);
		EventManager<GameItemsInfo>.RemoveListener ("PickedUpNewItem", OnPickedUpNewItem);
		EventManager.RemoveListener ("Respawn", OnRespawn);
		EventManager.RemoveListener ("ThrowGrenade", OnThrowGrenade);
		if (curBulletInfo) {
			curBulletInfo.IsEquiped = false;
		}
		if (defBulletInfo) {
			defBulletInfo.IsEquiped = false;
		}
	}

	void OnThrowGrenade ()
	{
		if (!bombPrefab) {
			return;
		}
        // Spends a bomb first. If that takes the stock below zero, the throw is cancelled, the
        // count is clamped back to 0, and the bomb is marked unequipped and unowned. With 1 bomb
        // left, the count becomes 0 and the grenade is still thrown.
        BombsLeft = BombsLeft - 1;

		if (BombsLeft < 0) {
			BombsLeft = 0;
			if (curBombInfo) {
				curBombInfo.IsEquiped = false;
				curBombInfo.IsOwned = false;
			}
			return;
		} else {
			EventManager<int>.Broadcast ("BombAmountChanged", (int)bombAmount);
		}
		GameObject g = (GameObject)Instantiate (bombPrefab);
		g.GetComponent<Bomb> ().Init (curBombInfo);
		Transform spawnPoint = grenadeSpawnPoint.transform;
		g.transform.position = spawnPoint.position;
		g.SetActive (true);
		// Clears any leftover velocity so the throw depends only on the force below.
		g.rigidbody2D.velocity = Vector2.zero;
		Vector2 direction = spawnPoint.TransformDirection (Vector3.right);
		// The horizontal push follows the spawn point's facing, while the upward part is fixed at
		// 0.9. Facing right with ThrowForce 200 gives a force of (200, 180).
		g.rigidbody2D.AddForce (new Vector2 (direction.x, 0.9f) * ThrowForce);
	}
#region FiringMechanism

	/// <summary>
	/// Fires bulletPerShot bullets, all placed at cannon 0, fanned out from -angleStep: three
	/// bullets at step 0.2 get local directions with y of -0.2, 0 and 0.2. Each direction is scaled
	/// by info.FireRate to give the velocity.
	/// </summary>
	void OneCannonShot (int bulletPerShot = 1, float angleStep = 0)
	{
		GameObject bullet;
		float angle = -angleStep;
		for (int i = 0; i < bulletPerShot; i++) {
			bullet = bulletGroup.GetAvailableBullet ();
			cannonInfo.MakeObjectRelate (bullet, 0);
			bullet.gameObject.SetActive (true);
			bullet.rigidbody2D.velocity = (Vector2)(bullet.transform.TransformDirection (1, angle, -1) * info.FireRate);
			angle += angleStep;
		}
	}

	public void Fire ()
	{
		// If no gun info is known yet, fetches the equipped gun, and skips this shot if none is
		// found.
		if (!info) {
			manager = manager == null ? ItemManager.instance : manager;
			if (manager != null) {
				info = manager.GetEquipedGun ();
			}
			if (!info)
				return;
		}
		if (info.CannonType == GunsInfo.GunType.TwinCannon) {
			// Each volley spends as many special shots as bullets it fires, so 30 shots last 15
			// twin volleys. The default bullet is reloaded only when a later call finds the count
			// at 0, before that volley fires.
			if(defBulletInfo != curBulletInfo && hasSpecialBullet && specialBulletCounts > 0) {
                specialBulletCounts -= 2;
			} else if (specialBulletCounts <= 0 && hasSpecialBullet) {
				LoadBullet (defBulletInfo);
				specialBulletCounts = 0;
				hasSpecialBullet = false;
			}

			GameObject bullet;
			// Twin cannons fire one bullet straight along each cannon's own right direction.
			for (int i = 0; i < cannonInfo.cannonCount; i++) {
				bullet = bulletGroup.GetAvailableBullet ();
				cannonInfo.MakeObjectRelate (bullet, i);
				bullet.gameObject.SetActive (true);
				bullet.rigidbody2D.velocity = (Vector2)(bullet.transform.TransformDirection (Vector3.right) * info.FireRate);
			}
		} else if (info.CannonType == GunsInfo.GunType.TripleCannon) {
			if (defBulletInfo != curBulletInfo && hasSpecialBullet && specialBulletCounts > 0) {
                specialBulletCounts -= 3;
			} else if (specialBulletCounts <= 0 && hasSpecialBullet) {
				LoadBullet (defBulletInfo);
				specialBulletCounts = 0;
				hasSpecialBullet = false;
			}

			// Triple cannons fire a three-bullet spread, so 30 missile shots last 10 volleys.
			OneCannonShot (3, 0.2f);

        } else {

            if (defBulletInfo != curBulletInfo && hasSpecialBullet && specialBulletCounts > 0) {
                specialBulletCounts -= 1;
            } else if (specialBulletCounts <= 0 && hasSpecialBullet) {
                LoadBullet(defBulletInfo);
                specialBulletCounts = 0;
                hasSpecialBullet = false;
            }

            OneCannonShot();
		}
	}
	#endregion

	void OnPickedUpNewItem (GameItemsInfo itemInfo)
	{ 

		// Requires an exact BulletsInfo type. Anything else is cast to BombsInfo, which throws if
		// the item is neither.
		if (itemInfo.GetType () == typeof(BulletsInfo)) {
			BulletsInfo b = itemInfo as BulletsInfo;
			LoadBullet (b);

		} else {
			BombsInfo b = (BombsInfo)itemInfo;
			// A bomb pickup adds one to the stock and equips that bomb type.
			BombsLeft = BombsLeft + 1;
			LoadBomb (b);
		}
	}

	void OnRespawn ()
	{
		// Respawning returns to the default bullet, which clears any special shots.
		LoadBullet (defBulletInfo);
	}

	public int GetSpecialBulletAmount ()
	{
		return specialBulletCounts;
	}
}
