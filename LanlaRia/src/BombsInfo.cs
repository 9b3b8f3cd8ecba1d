/*
 * Describes a bomb by damage and explosion radius, plus the shared item flags set by the full
 * constructor; ToString reports only the two bomb stats.
 */
using UnityEngine;


public class BombsInfo : WeaponItemInfo {
	
	public int Damage;
	public float ExplosionRadius;
	
	public BombsInfo () {
		
	}
	
	/// <summary>
	/// eRadius is taken as an int and widened into the float ExplosionRadius.
	/// </summary>
	public BombsInfo (string name, int damage = 20, int eRadius = 5, bool isDefault = false, bool isOwned = false, bool isEquiped = false) {
		Name = name;
		IsDefault = isDefault;
		IsOwned = isOwned;
		IsEquiped = isEquiped;
		Damage = damage;
		ExplosionRadius = eRadius;
	}
	
	public override string ToString ()
	{
		string str = string.Format ("Damage = {0}\nExplosion Radius = {1}",
		                            Damage, ExplosionRadius);
		
		
		return str;
	}
	
}
