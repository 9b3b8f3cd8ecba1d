/*
 * Describes a bullet by name and damage, with a static preset for each named bullet type.
 */
using UnityEngine;


public class BulletsInfo : GameItemsInfo {

	public int Damage;

	public BulletsInfo () {

	}

	public BulletsInfo (string name, int damage = 20) {
		Name = name;
		Damage = damage;
	}

	/// <summary>
	/// Each preset builds a new instance on every read, so changing one, such as setting IsOwned,
	/// does not affect the next read of the same property.
	/// </summary>
	public static BulletsInfo WaterBullet {
		get {
			return new BulletsInfo ("WaterBullet", 15);
		}
	}

	public static BulletsInfo FireBullet {
		get {
			return new BulletsInfo ("FireBullet", 18);
		}
	}

	public static BulletsInfo LightningBullet {
		get {
			return new BulletsInfo ("LightningBullet", 23);
		}
	}

	public static BulletsInfo NeedleBullet {
		get {
			return new BulletsInfo ("NeedleBullet", 23);
		}
	}

	public static BulletsInfo MissileBullet {
		get {
			return new BulletsInfo ("MissileBullet", 40);
		}
	}

	public static BulletsInfo PoisonBullet {
		get {
			return new BulletsInfo ("PoisonBullet", 22);
		}
	}

}
