/*
 * Holds the gun, bullet and bomb catalogs and answers queries over them: owned versus shop guns,
 * the equipped or default item of each kind, and lookups by exact name. The lookups scan the
 * arrays in order and return the first match, or null if nothing matches. OwnedGuns builds a new
 * filtered array on each read.
 */
using UnityEngine;
using System.Linq;

public class AllGameItemInfo {

	public GunsInfo[] AllGuns;
	public BulletsInfo[] AllBullets;
	public BombsInfo[] AllBombs;
	
	//Public Properties
	
	public GunsInfo[] OwnedGuns {
		
		get {
			
			if (AllGuns != null && AllGuns.Length > 0) {
				return (from g in AllGuns where g.IsOwned == true select g).ToArray ();
			}
			
			return null;
		}
	}
	
	public GunsInfo[] GunsOnShop {
		
		get {
			
			if (AllGuns != null && AllGuns.Length > 0) {
				return (from g in AllGuns where g.IsOwned == false select g).ToArray ();
			}
			
			return null;
		}
	}
	
	#region Functions
	
	/// <summary>
	/// An equipped owned gun is returned at once; otherwise the last owned gun flagged default is
	/// returned, or null. AllGuns must be non-empty, because OwnedGuns is null otherwise.
	/// </summary>
	public GunsInfo GetEquipedGun () {
		
		GunsInfo cBow = null;
		
		foreach (GunsInfo item in OwnedGuns) {
			
			if (item.IsEquiped) {
				return item;
			} else if (item.IsDefault) {
				cBow = item;
			}
		}
		
		return cBow;
	}
	
	public BulletsInfo GetDefaultBullet () {
		
		foreach (BulletsInfo item in AllBullets) {
			
			if (item.IsDefault) {
				return item;
			}
		}
		
		return null;
		
	}
	
	public BulletsInfo GetEquipedBullet () {
		
		BulletsInfo defaultBullet = null;
		
		foreach (BulletsInfo item in AllBullets) {
			
			// An equipped default bullet is only kept as the fallback, so any equipped non-default
			// bullet wins wherever it sits in the array.
			if (item.IsEquiped && !item.IsDefault) {
				return item;
			} else if (item.IsDefault) 
				defaultBullet = item;
		}
		
		return defaultBullet;
		
	}
	
	/// <summary>
	/// Returns the first bomb flagged IsDefault; IsEquiped is not consulted.
	/// </summary>
	public BombsInfo GetEquipedBomb () {
		
		foreach (BombsInfo item in AllBombs) {
			
			if (item.IsDefault) {
				return item;
			}
			
		}
		
		return null;
	}
	
	public GunsInfo GetGunInfoByName (string gName) {
		
		foreach (GunsInfo item in AllGuns) {
			if (item.Name == gName) return item; 
		}
		
		return null;
	}
	
	public BulletsInfo GetBulletInfoByName (string bName) {
		foreach (BulletsInfo item in AllBullets) {
			if (item.Name == bName) return item; 
		}
		
		return null;
	}

	public BombsInfo GetBombInfoByName (string bName) {
		foreach (BombsInfo item in AllBombs) {
			if (item.Name == bName) return item; 
		}
		
		return null;
	}
	
	/// <summary>
	/// Guns are searched before bombs, so a gun and a bomb sharing a name resolve to the gun;
	/// bullets are never searched.
	/// </summary>
	public WeaponItemInfo GetWeaponInfoByName (string itemName) {
		foreach (GunsInfo item in AllGuns) {
			if (item.Name == itemName) return item; 
		}
		
		foreach (BombsInfo bombItem in AllBombs) {
			if (bombItem.Name == itemName) return bombItem; 
		}
		
		return null;
	}
	
	public override string ToString ()
	{
		string str = "All Guns: \n";
		
		foreach (GunsInfo item in AllGuns) {
			str += item.ToString () + "\n";
		}
		
		str += "\nOwned Guns: \n";
		
		foreach (GunsInfo item in OwnedGuns) {
			str += item.ToString () + "\n";
		}
		return str;
	}
	
	public void SerializeData () {
	}
	
	#endregion
	
}
