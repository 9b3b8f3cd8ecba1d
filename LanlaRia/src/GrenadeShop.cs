using UnityEngine;

using CodeStage.AntiCheat.ObscuredTypes;

public class GrenadeShop : GamePopUp
{
		private const int pack2Price = 20000;
		private const int pack3Price = 30000;

		public dfControl Pack2;
		public dfControl Pack3;

		/// <summary>
		/// Sells two bomb-capacity upgrades whose level is stored in ObscuredPrefs under
		/// "OwnedBombs", with a default of 3. Pack2 raises the level to 6 for 20000 coins, and
		/// Pack3 raises it to 10 for 30000. An owned pack is disabled and its first dfPanel child
		/// deactivated. Without enough coins, the popup hides while keeping its caller and opens
		/// the gold shop.
		/// </summary>
		protected override void AfterStart ()
		{
				// Restores the bought state at start. A stored 6 or more disables Pack2, and
				// exactly 10 also disables Pack3, so a stored 6 leaves Pack3 for sale.
				int boxCount = ObscuredPrefs.GetInt ("OwnedBombs", 3);
				if (boxCount >= 6) {
						Pack2.IsEnabled = false;
						for (int i = 0; i < Pack2.Controls.Count; i++) {
								// Only the first child whose exact type is dfPanel is deactivated.
								if (Pack2.Controls [i].GetType () == typeof(dfPanel)) {
                                    Pack2.Controls[i].SetControlActive (false);
										break;
								}
						}
						if (boxCount == 10) {
								Pack3.IsEnabled = false;
								for (int i = 0; i < Pack3.Controls.Count; i++) {
										if (Pack3.Controls [i].GetType () == typeof(dfPanel)) {
                                            Pack3.Controls[i].SetControlActive (false);
												break;
										}
								}
						}
				}
		}

		protected override void OnPopUpButtonClicked (dfControl source)
		{
				if (source.name == "upgrade") {
						// Upgrade buttons share the name "upgrade" and are told apart by their
						// parent pack.
						if (source.Parent == Pack2) {
								int gold = DXGameManager.instance.AllCoins;
								// For example, 25000 coins minus 20000 gives 5000, which is
								// enough, while 15000 coins falls short.
								if (gold - pack2Price >= 0) {
										DXSoundManager.instance.PlayPurchasedSound ();
										DXGameManager.instance.AllCoins -= pack2Price;

										Pack2.IsEnabled = false;
										for (int i = 0; i < Pack2.Controls.Count; i++) {
												if (Pack2.Controls [i].GetType () == typeof(dfPanel)) {
                                                    Pack2.Controls[i].SetControlActive(false);
														break;
												}
										}

										ObscuredPrefs.SetInt ("OwnedBombs", 6);
										// Save writes the new level to storage right away.
										ObscuredPrefs.Save ();
								}
								else {
										// Hiding with false keeps this popup's caller. The gold
										// shop gets this popup as its caller, so closing it
										// returns here, and this popup's close still returns to
										// its own opener.
										Hide (false);
										FindObjectOfType<GoldShop> ().Show (this);
								}
						}
						else if (source.Parent == Pack3) {
								int gold = DXGameManager.instance.AllCoins;
								if (gold - pack3Price >= 0) {
										DXSoundManager.instance.PlayPurchasedSound ();
										DXGameManager.instance.AllCoins -= pack3Price;

										// Buying Pack3 also locks Pack2, matching the start-up
										// rule that 10 is at least 6.
										Pack2.IsEnabled = false;
										for (int i = 0; i < Pack2.Controls.Count; i++) {
												if (Pack2.Controls [i].GetType () == typeof(dfPanel)) {
                                                    Pack2.Controls[i].SetControlActive(false);
														break;
												}
										}

										Pack3.IsEnabled = false;
										for (int i = 0; i < Pack3.Controls.Count; i++) {
												if (Pack3.Controls [i].GetType () == typeof(dfPanel)) {
                                                    Pack3.Controls[i].SetControlActive(false);
														break;
												}
										}

										ObscuredPrefs.SetInt ("OwnedBombs", 10);
										ObscuredPrefs.Save ();
								}
								else {
										Hide (false);
										FindObjectOfType<GoldShop> ().Show (this);
								}
						}
				}
				else if (source.name == "close") {
						base.OnPopUpButtonClicked (source);
				}
		}
}
