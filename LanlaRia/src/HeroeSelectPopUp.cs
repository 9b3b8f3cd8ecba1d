/*
 * Lets the player pick hero "Sao" or "Sok". The choice is stored in ObscuredPrefs "SaoSelected",
 * where 1, the default, means Sao. Sok can be picked only after "SokUnlocked" is 1, which the
 * unlock button sets for 85000 coins. AfterStart restores the stored unlock state and selection,
 * and clicks switch the highlight with a fade-in tween.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class HeroeSelectPopUp : GamePopUp {
	public dfSprite saoSprite;
	public dfSprite sokSprite;
	public dfSprite saoSelectedSprite;
	public dfSprite sokSelectedSprite;
	public dfControl priceLabel;
	public dfButton unlockButton;
	public AudioClip selectClip;
	protected override void OnPopUpButtonClicked(dfControl source) {
		if (source.name == "close") {
			base.OnPopUpButtonClicked(source);
			DXSoundManager.instance.PlayButtonClickSound();
		}

		else {
			// The select sound plays for every non-close click, including a click on a Sok that is
			// still locked.
			DXSoundManager.instance.PlaySound(selectClip,false,DXSoundManager.AudioPriority.Effect);
			if (source.name.Contains("Sao")) {
				// An already highlighted hero is not re-tweened or saved again. Opacity is reset
				// to 0 so the tween fades the highlight in.
				if (!saoSelectedSprite.IsEnabled)
				{
					sokSelectedSprite.SetControlActive(false);
					saoSelectedSprite.Opacity = 0;
					saoSelectedSprite.SetControlActive(true);
					saoSelectedSprite.GetComponent<dfTweenFloat>().Play();
					ObscuredPrefs.SetInt("SaoSelected", 1);
					ObscuredPrefs.Save();
				}
			}

			else if (source.name.Contains("Sok") && ObscuredPrefs.GetInt("SokUnlocked",0) == 1) {
				if (!sokSelectedSprite.IsEnabled)
				{
					saoSelectedSprite.SetControlActive(false);
					sokSelectedSprite.Opacity = 0;
					sokSelectedSprite.SetControlActive(true);
					sokSelectedSprite.GetComponent<dfTweenFloat>().Play();
					ObscuredPrefs.SetInt("SaoSelected", 0);
					ObscuredPrefs.Save();
				}
			}
		}
	}

	protected override void AfterStart() {
		base.AfterStart();
		var sokUnlocked = ObscuredPrefs.GetInt("SokUnlocked",0);
		if (sokUnlocked == 1) {
			priceLabel.SetControlActive(false);
			unlockButton.SetControlActive(false);
			sokSprite.Color = Color.white;
		}

		// The highlight scale is set to 1 directly here, so the stored selection appears without
		// the click tween.
		var saoSelected = ObscuredPrefs.GetInt("SaoSelected",1);
		if (saoSelected == 1) {
			sokSelectedSprite.SetControlActive(false);
			saoSelectedSprite.transform.localScale = new Vector3(1,1,1);
			saoSelectedSprite.SetControlActive(true);
		}

		else {
			saoSelectedSprite.SetControlActive(false);
			sokSelectedSprite.transform.localScale = new Vector3(1,1,1);
			sokSelectedSprite.SetControlActive(true);
		}
		
		// Subscribed here and again in OnEnable, and removed in OnDisable.
		unlockButton.Click += OnUnlockButtonClicked;
	}

	void OnUnlockButtonClicked (dfControl control, dfMouseEventArgs mouseEvent)
	{
		var gameManager = DXGameManager.instance;
		// With 90000 coins, the unlock leaves 5000. With 80000, this popup hides and GoldShop
		// opens with it as caller.
		if (gameManager.AllCoins - 85000 >= 0) {
			DXSoundManager.instance.PlayPurchasedSound();
			gameManager.AllCoins -= 85000;
			ObscuredPrefs.SetInt("SokUnlocked",1);
			priceLabel.SetControlActive(false);
			unlockButton.SetControlActive(false);
			sokSprite.Color = Color.white;
		}
		else {
			Hide(false);
			FindObjectOfType<GoldShop>().Show(this);
		}
	}

	protected override void OnEnable() {
		base.OnEnable();
		// self is checked first because OnEnable can run before the popup has set it up.
		if (self)
			unlockButton.Click += OnUnlockButtonClicked;
	}

	protected override void OnDisable() {
		base.OnDisable();
		unlockButton.Click -= OnUnlockButtonClicked;
	}
}
