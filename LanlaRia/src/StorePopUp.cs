/*
 * Store menu that opens a sub-shop for clicks on names containing "Panel". "GoldPanel" opens
 * GoldShop, "GunPanel" opens GunShop, and any other such name opens GrenadeShop, each with this
 * popup as caller.
 */
using System;
using UnityEngine;

[AddComponentMenu("LanlaRia/StorePopUp")]
public class StorePopUp : GamePopUp
{
   
    protected override void OnPopUpButtonClicked(dfControl source)
    {
        DXSoundManager.instance.PlayButtonClickSound();
        if (source.name.Contains("Panel"))
        {
            Hide(false);
			if (source.name == "GoldPanel")
			{
                FindObjectOfType<GoldShop>().Show(this);
			}
			else if (source.name == "GunPanel")
			{
				FindObjectOfType<GunShop>().Show(this);
			}
			else
			{
				FindObjectOfType<GrenadeShop>().Show(this);
			}
            return;
        }

        if (source.name == "close")
        {
            base.OnPopUpButtonClicked(source);
        }
 
    }
}
