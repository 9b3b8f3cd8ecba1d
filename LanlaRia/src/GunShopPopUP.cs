/*
 * Builds and runs the gun shop. GunPanel creates one GunItems row per gun from ItemManager and
 * calls Load on each. GunShop reads a clicked button's name: "use" equips that gun, and "buy"
 * spends coins to own and equip it, or opens GoldShop when coins fall short. After a use or buy,
 * every row is reloaded and ItemManager serializes the result.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using LanlaRia;
using UnityEngine;

public class GunItems : MonoBehaviour
{
    public dfLabel gunNameLabel;

    public dfLabel gunPriceLabel;

    public dfSprite gunSprite;

    public dfButton gunButton;

    public GunsInfo gInfo;
    public void Load(GunsInfo info)
    {
        // Owned guns hide the price row, switch to the owned sprites and rename the button to
        // "use", the name GunShop acts on. Unowned guns keep the prefab's button name and show the
        // price. An equipped gun's button is disabled.
        if (info.IsOwned)
        {
            if (gunPriceLabel.Parent)
                gunPriceLabel.Parent.SetControlActive(false);
            gunButton.BackgroundSprite = "GUI_atlas2_small_42";
            gunButton.PressedSprite = "GUI_atlas2_smal_hoverl_42";
            if (info.IsEquiped)
                gunButton.IsEnabled = false;
            gunButton.name = "use";
        }
        else
        {
            gunPriceLabel.Text = info.Price.ToString();            
        }

        gunNameLabel.Text = info.DisplayName;
        gunSprite.SpriteName = AtlasNames.GetAtlasName(info.Name);
        gInfo = info;
    }

    public void Reload()
    {
        // Does nothing before Load has set gInfo.
        if (!gInfo)
            return;
        if (gInfo.IsOwned)
        {
            if (gunPriceLabel.Parent)
                gunPriceLabel.Parent.SetControlActive(false);
            gunButton.BackgroundSprite = "GUI_atlas2_small_42";
            gunButton.PressedSprite = "GUI_atlas2_smal_hoverl_42";
            // Unlike Load, this also re-enables the button of a gun that is no longer equipped, so
            // an equipment change updates every owned row. Unowned rows are left unchanged.
            if (gInfo.IsEquiped)
                gunButton.IsEnabled = false;
            else
            {
                gunButton.IsEnabled = true;
            }
            gunButton.name = "use";
        }
    }
}

public class GunPanel : MonoBehaviour
{
    public GameObject GunItemPrefab;

    void Start()
    {
        var itemManager = ItemManager.instance;
        int order = 0;

        // owned guns are listed first
        for (int i = 0; i < itemManager.AllGuns.Length; i++)
        {
            var info = itemManager.AllGuns[i];
            if (info.IsOwned)
            {
                var itemObject = (GameObject)Instantiate(GunItemPrefab);
                itemObject.transform.parent = transform;
                itemObject.GetComponent<GunItems>().Load(info);
                // ZOrder follows one counter across both loops. With 2 owned guns out of 5, the
                // owned rows get 0 and 1 and the rest get 2 to 4.
                itemObject.GetComponent<dfControl>().ZOrder = order;
                order++;
            }
        }

        for (int i = 0; i < itemManager.AllGuns.Length; i++)
        {
            var info = itemManager.AllGuns[i];
            if (!info.IsOwned)
            {
                var itemObject = (GameObject)Instantiate(GunItemPrefab);
                itemObject.transform.parent = transform;
                itemObject.GetComponent<GunItems>().Load(info);
                itemObject.GetComponent<dfControl>().ZOrder = order;
                order++;
            }
        }
    }
}

public class GunShop : GamePopUp
{
    GunItems [] AllGuns;
    public AudioClip useClip;
    protected override void AfterStart()
    {
        var sp = GetComponentInChildren<dfScrollPanel>();
        // Only rows that sit under the scroll panel at this moment are stored, and only those are
        // reloaded after a click.
        AllGuns = sp.GetComponentsInChildren<GunItems>();
       
    }

    protected override void OnPopUpButtonClicked(dfControl source)
    {
        var sManager = DXSoundManager.instance;
        // This is an exact type check, so only plain dfButton clicks take this path. The button's
        // parent must carry GunItems.
        if (source.GetType() == typeof(dfButton))
        {
            var gunItem = source.transform.parent.GetComponent<GunItems>();
            var itemManager = ItemManager.instance;
            if (source.name == "use")
            {
                // The current gun is unequipped before the clicked one is equipped, so only one
                // gun stays equipped.
                itemManager.GetEquipedGun().IsEquiped = false;
                gunItem.gInfo.IsEquiped = true;
                sManager.PlaySound(useClip,false,DXSoundManager.AudioPriority.Effect);
            }
            else if (source.name == "buy")
            {
                var gManager = DXGameManager.instance;
                // Example: with 1000 coins and a price of 800, the player keeps 200 and the gun
                // becomes owned and equipped. With 700 coins, the shop hides and GoldShop opens
                // with this popup as caller. That branch returns before any rows are reloaded or
                // saved.
                if (gManager.AllCoins >= gunItem.gInfo.Price)
                {
                    sManager.PlayPurchasedSound();
                    gManager.AllCoins -= gunItem.gInfo.Price;
                    gunItem.gInfo.IsOwned = true;
                    itemManager.GetEquipedGun().IsEquiped = false;
                    gunItem.gInfo.IsEquiped = true;
                }
                else
                {
                    Hide(false);
                    FindObjectOfType<GoldShop>().Show(this);
                    return;
                }
            }
            foreach (var item in AllGuns)
            {
                item.Reload();
            }

            itemManager.Serialize();
            return;
        }

        // Clicks that are not dfButton and not named "close" are ignored.
        if (source.name == "close")
        {
            base.OnPopUpButtonClicked(source);
            sManager.PlayButtonClickSound();
        }
    }
}
