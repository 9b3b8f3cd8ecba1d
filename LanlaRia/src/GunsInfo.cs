/*
 * Defines the shared item record, with a name, default, owned and equipped flags, and an implicit
 * bool conversion. An empty weapon subtype lets guns and bombs come back from one lookup. The gun
 * record adds display name, price, fire rate and cannon type.
 */
using UnityEngine;
using System;

public abstract class GameItemsInfo {
	
	public string Name;
	public bool IsDefault;
	public bool IsOwned;
	public bool IsEquiped;

	public override string ToString ()
	{
		return Name;
	}

	//This for the overrided operator true;
	public static implicit operator bool(GameItemsInfo item) {
		// Allows if (item) as a null test; the comparison here is by reference, since no equality
		// operator is overloaded.
		return (item != null);
	}
	
}

public abstract class WeaponItemInfo : GameItemsInfo {

}

public class GunsInfo : WeaponItemInfo {

	public string DisplayName;
	/// <summary>
	/// Price keeps this default of 100 because neither constructor sets it.
	/// </summary>
	public int Price = 100;

	public int FireRate;

	public GunType CannonType;

	public enum GunType {
		OneCannon, TwinCannon, TripleCannon
	}

	public GunsInfo () {
		
	}

	public GunsInfo (string name, int fireRate = 20, GunType gunType = GunType.OneCannon, bool isDefault = false, bool isOwned = false, bool isEquiped = false) {
		FireRate = fireRate;
		CannonType = gunType;
		Name = name;
		IsDefault = isDefault;
		IsOwned = isOwned;
		IsEquiped = isEquiped;
	}

	public override string ToString ()
	{
		string str = string.Format ("Fire Rate = {0}\n\nCannon Type = {1}\n\n IsOwned = {2} IsEquiped = {3}",
		                            new object[] {FireRate, CannonType, IsOwned, IsEquiped});

		str = str + "\n\nPrice = " + Price.ToString();
		                            
		                            return str;
	}

}
