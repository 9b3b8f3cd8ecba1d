/*
 * Keeps the item catalogue in a lazily created singleton. On the first run the constructor seeds
 * ObscuredPrefs with default data for seven guns. It then builds fixed bullet and bomb tables and
 * loads seven GunsInfo records back from those prefs. Callers look items up by name or find the
 * equipped gun, change the GunsInfo objects in AllGuns, and call Serialize to write them back
 * under the same keys.
 */
using UnityEngine;

namespace LanlaRia {
	public class ItemManager {
		public static ItemManager _instance;
		public BulletsInfo[] AllBulletInfos;
		public BombsInfo[] AllBombInfos;
		public GunsInfo[] AllGuns;

		public ItemManager() {
			// "JustStart" defaults to 1, so a missing key counts as a first run; it is set to 0
			// and saved below, so the seed is written once.
			if(CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("JustStart", 1) == 1) {
				//Define Gun
				int[] GunsOwned = new int[7] {	1, 0, 0, 0, 0, 0, 0 };
				int[] GunPrice = new int[7] {	0, 20000, 25000, 50000, 60000, 80000, 100000 };
				int[] GunFireRate = new int[7] {	10, 22, 37, 10, 27, 10, 32 };
				GunsInfo.GunType[] GunType = new GunsInfo.GunType[7] {	GunsInfo.GunType.OneCannon, GunsInfo.GunType.OneCannon, GunsInfo.GunType.OneCannon,
																		GunsInfo.GunType.TwinCannon, GunsInfo.GunType.TwinCannon, GunsInfo.GunType.TripleCannon,
																		GunsInfo.GunType.TripleCannon };
				string[] GunDisplayName = new string[7] {	"Green-S", "Blue-S", "Brown-S", "Purple-D", "Red-D", "Green-T", "Blue-T" };
				// GunsOwned feeds both the owned and the equiped keys, so at first only gun1 is
				// owned and equipped. Keys are "gun{i} <field>" with i counting from 1, hence i-1:
				// for i=3 this writes "gun3 price" 25000, "gun3 fireRate" 37, OneCannon and
				// "Brown-S".
				for(int i = 1; i <= 7; ++i) {
					string gunName = string.Format("gun{0}", i);
					CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt(gunName+" owned", GunsOwned[i-1]);
					CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt(gunName+" equiped", GunsOwned[i-1]);
					CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt(gunName+" price", GunPrice[i-1]);
					CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt(gunName+" fireRate", GunFireRate[i-1]);
					CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt(gunName+" cannonType", (int)GunType[i-1]);
					CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString(gunName+" displayName", GunDisplayName[i-1]);
				}
				CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("JustStart", 0);
				CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.Save();
			}

			AllBulletInfos = new BulletsInfo[6] {
				BulletsInfo.WaterBullet,      BulletsInfo.FireBullet,  BulletsInfo.LightningBullet,
				BulletsInfo.NeedleBullet, BulletsInfo.MissileBullet, BulletsInfo.PoisonBullet
			};

			AllBombInfos = new BombsInfo[6] {
				new BombsInfo("Bomb1", 100, 3, false, false, false),
				new BombsInfo("Bomb2", 140, 4, false, false, false),
				new BombsInfo("Bomb3", 180, 4, false, false, false),
				
				new BombsInfo("Bomb4", 220, 4, false, false, false),
				new BombsInfo("Bomb5", 260, 5, false, false, false),
				new BombsInfo("Bomb6", 300, 5, false, false, false)
			};

			AllGuns = new GunsInfo[7];

			// Reads back the keys seeded above; the fallback values apply only to a missing key.
			// IsDefault is not stored and is recomputed as true for gun1 only.
			for(int i=1; i<=7; ++i){
				string gunName = "gun" + i;
				GunsInfo info = new GunsInfo();
				info.Name = gunName;
				info.IsOwned = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt(gunName + " owned", 0).ToBool();
				info.IsEquiped = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt(gunName + " equiped", 0).ToBool();
				info.Price = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt(gunName + " price", 200);
				info.IsDefault = (i==1? true : false);
				info.DisplayName = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString(gunName + " displayName", "Blue-S");
				info.CannonType = (GunsInfo.GunType)CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt(gunName + " cannonType", 0);
				info.FireRate = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt(gunName + " fireRate", 10);
				AllGuns[i-1] = info;
			}
		}
		
		public static ItemManager instance { 
			get { 
				if(_instance == null){
					_instance = new ItemManager();
				}
				return _instance;
			}
		}
		
		/// <summary>
		/// Linear search on Name; returns null for an empty table or when nothing matches.
		/// </summary>
		public BulletsInfo GetBulletInfoByName(string bName){
			if(AllBulletInfos == null || AllBulletInfos.Length == 0)
				return null;
			
			for(int i=0; i< AllBulletInfos.Length; ++i){
			   if(AllBulletInfos[i].Name == bName) {
					return AllBulletInfos[i];
				}
			}
			return null;
		}
		
		public BombsInfo GetBombInfoByName(string bName){
			if(AllBombInfos == null || AllBombInfos.Length == 0)
				return null;
			
			for(int i=0; i< AllBombInfos.Length; ++i){
				if(AllBombInfos[i].Name == bName) {
					return AllBombInfos[i];
				}
			}
			return null;
		}

		/// <summary>
		/// If several guns are marked as equipped, the lowest-numbered one is returned; if none is,
		/// the result is null.
		/// </summary>
		public GunsInfo GetEquipedGun(){
			GunsInfo[] infos = AllGuns;
			if(infos == null || infos.Length == 0 ) {
				return null;
			}
			for(int i= 0; i < infos.Length; ++i){
				if(infos[i].IsEquiped){
					return infos[i];
				}
			}
			return null;
		}
		
		/// <summary>
		/// Writes each gun back to the keys the constructor reads, gun1 from index 0, then saves;
		/// Name and IsDefault are not written.
		/// </summary>
		public void Serialize(){
			GunsInfo[] infos = AllGuns;
			if(infos == null || infos.Length == 0 ) {
				return;
			}
			for(int i = 1; i <= infos.Length; ++i){
				string gunName = string.Format("gun{0}", i);
				GunsInfo info = infos[i-1];
				CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt(gunName+" owned", info.IsOwned? 1 : 0);
				CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt(gunName+" equiped", info.IsEquiped? 1 : 0);
				CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt(gunName+" price", info.Price);
				CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt(gunName+" fireRate", info.FireRate);
				CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt(gunName+" cannonType", (int)info.CannonType);
				CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString(gunName+" displayName", info.DisplayName);
			}
			CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.Save();
		}
	}
}
