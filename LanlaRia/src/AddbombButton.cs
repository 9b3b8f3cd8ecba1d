/*
 * Sells one bomb for the gun on a click of the attached control: with enough coins it takes 500 of
 * them, adds a bomb and shows the amount spent; otherwise it opens the gold shop and pauses the
 * game.
 */
using UnityEngine;

public class AddbombButton : MonoBehaviour {
	dfControl _myControl;	
	public ActualGun pGun;
	public MoneyspendLabel spendLabel;
	int bombsPrice=500;
	
	// Use this for initialization
	void Start () {
		_myControl = GetComponent<dfControl>();
		_myControl.Click += OnAddButtonClicked;	
		// Replaces any gun set in the Inspector with the first ActualGun found in the scene.
		pGun = FindObjectOfType<ActualGun>();
	}

	void OnAddButtonClicked(dfControl control, dfMouseEventArgs mouseEvent) {
		if(DXGameManager.instance.AllCoins>=bombsPrice)
		{
            DXSoundManager.instance.PlayPurchasedSound();
            DXGameManager.instance.AllCoins -= bombsPrice;
			pGun.BombsLeft++;
            // With bombsPrice 500 the label reads "-500 [color yellow]G[/color]".
            spendLabel.GetComponent<dfLabel>().Text = string.Format("-{0} [color yellow]G[/color]", bombsPrice);
            spendLabel.Show();
		}
		else
		{
			FindObjectOfType<GoldShop>().Show(null, false);
			DXGameManager.instance.Pause();
		}
	}

    /// <summary>
    /// Start subscribes first; a button enabled again subscribes again.
    /// </summary>
    void OnEnable() {
        if(_myControl)
            _myControl.Click += OnAddButtonClicked;
    }

    void OnDisable() {
        if(_myControl)
            _myControl.Click -= OnAddButtonClicked;	
    }


}
