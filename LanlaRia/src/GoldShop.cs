/*
 * Sells coin packs through Unibiller. Each of the three buy buttons starts a purchase of the item
 * at the same index, but only once Unibiller is initialised. Show and Hide also show and hide the
 * in-game black banner. After the popup is fully shown, Validate disables each pack that would
 * push coins to MAXCOIN.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class GoldShop : GamePopUp
{
		public const int MAXCOIN = 9999999;
		public dfButton[] buyButtons;

		protected override void OnPopUpButtonClicked (dfControl source)
		{
				// Only controls whose exact type is dfButton are treated as buy buttons.
				if (source.GetType () == typeof(dfButton)) {
						if (!Unibiller.Initialised)
							return;
						if (source == buyButtons [0]) {
                          Unibiller.initiatePurchase(Unibiller.AllPurchasableItems[0]);
				        }
						else if (source == buyButtons [1]) {
                          Unibiller.initiatePurchase(Unibiller.AllPurchasableItems[1]);
						}
						else if (source == buyButtons [2]) {
                            Unibiller.initiatePurchase(Unibiller.AllPurchasableItems[2]);
				        }
				}
				else if (source.name == "close") {
						base.OnPopUpButtonClicked (source);
						DXSoundManager.instance.PlayButtonClickSound ();
				}
		}

		public override void Show (GamePopUp caller, bool replace = true)
		{
				var blackBanner = FindObjectOfType<InGameBlackBanner> ();
				if (blackBanner)
						blackBanner.Show (false, false);
		
				base.Show (caller, replace);
		}

		protected override void OnFullyShown ()
		{
				base.OnFullyShown ();
				Validate ();
		}

		public void Validate ()
		{
				// Thresholds 10000, 25000 and 80000 are checked against buttons 0, 1 and 2 in that
				// order. For example, 9,980,000 coins plus 10000 stays below MAXCOIN but plus
				// 25000 does not, so only button 0 stays enabled.
				ObscuredInt cGold = DXGameManager.instance.AllCoins;
				if (cGold >= MAXCOIN) {
						buyButtons [0].IsEnabled = false;
						buyButtons [1].IsEnabled = false;
						buyButtons [2].IsEnabled = false;
				}
				else if ((cGold + 10000) >= MAXCOIN) {
						buyButtons [0].IsEnabled = false;
						buyButtons [1].IsEnabled = false;
						buyButtons [2].IsEnabled = false;
				}
				else if ((cGold + 25000) >= MAXCOIN) {
						buyButtons [0].IsEnabled = true;
						buyButtons [1].IsEnabled = false;
						buyButtons [2].IsEnabled = false;
				}
				else if ((cGold + 80000) >= MAXCOIN) {
						buyButtons [0].IsEnabled = true;
						buyButtons [1].IsEnabled = true;
						buyButtons [2].IsEnabled = false;
				}
				else {
						buyButtons [0].IsEnabled = true;
						buyButtons [1].IsEnabled = true;
						buyButtons [2].IsEnabled = true;
				}
		}

		protected override void Hide ()
		{
				var blackBanner = FindObjectOfType<InGameBlackBanner> ();
				if (blackBanner)
						blackBanner.Hide ();
				base.Hide ();
		}
}
