/*
 * Opens the gold shop, plays the click sound and pauses the game when its control is clicked; the
 * Click handler is removed on disable.
 */
using UnityEngine;

public class AddGoldButton : MonoBehaviour
{
		dfControl self;

		void Start ()
		{
				self = GetComponent<dfControl> ();
				self.Click += OnAddGoldButtonClicked;
		}

		void OnEnable ()
		{
				// Start subscribes first; a button enabled again subscribes again.
				if (self)
						self.Click += OnAddGoldButtonClicked;
		}

		void OnDisable ()
		{
				self.Click -= OnAddGoldButtonClicked;
		}

		void OnAddGoldButtonClicked (dfControl control, dfMouseEventArgs mouseEvent)
		{
				DXSoundManager.instance.PlayButtonClickSound ();
				// A null caller with replace false leaves the shop's recorded caller as it was.
				FindObjectOfType<GoldShop> ().Show (null, false);
				DXGameManager.instance.Pause ();
		}
}
