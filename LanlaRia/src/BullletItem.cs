/*
 * A special-ammo pickup. The chosen BulletType decides both its BulletsInfo and its sprite name.
 * When the player touches it, it announces the ammo through "PickedUpNewItem" and then takes the
 * shared pickup path.
 */
using UnityEngine;
using LanlaRia;

public class BullletItem : ConsumableItems
{
    public enum BulletType
    {
        /// <summary>
        /// The enum names must match the bullet names known to ItemManager, because ToString feeds
        /// the lookup.
        /// </summary>
        WaterBullet,            //水
        FireBullet,             //火
        NeedleBullet,           //針
        LightningBullet,        //閃電
        MissileBullet,          //飛彈
        PoisonBullet,           //毒針
    }

    public BulletType bulletType;           //子彈類型
    private BulletsInfo bInfo;              //特種子彈信息
    
    public string BulletName;               //子彈會自動轉換為String, 然後自動掛上"Pack"區別是彈包

    #region Cache
    protected override void Start()
    {
        // Resolved before base.Start, so a preInitialized item already has its sprite when
        // OnGrounded runs.
        ReInitialize();
        base.Start();
    }

    /// <summary>
    /// Public so that bulletType can be changed at runtime and the info and sprite looked up again.
    /// </summary>
    public void ReInitialize()
    {
        BulletName = this.bulletType.ToString();
        bInfo = ItemManager.instance.GetBulletInfoByName(BulletName);
        Sprite[] allSprites = Resources.LoadAll<Sprite>("Sprites/BulletSprites");
        if (allSprites != null && allSprites.Length > 0)
        {
            // For example, FireBullet looks for a sprite named "FireBulletPack". If there is no
            // match, the current sprite is kept.
            string actualName = BulletName + "Pack";
            for (int i = 0; i < allSprites.Length; i++)
            {
                if (allSprites[i].name == actualName)
                {
                    itemSprite = allSprites[i];
                    break;
                }
            }
        }
    }
    #endregion

    #region PlayerControl
    protected override void OnCollidedWithPlayer(GameObject player)
    {
        EventManager<GameItemsInfo>.Broadcast("PickedUpNewItem", bInfo);
        base.OnCollidedWithPlayer(player);
    }
    #endregion

    protected override void OnGrounded()
    {
        base.OnGrounded();
        // Needs an Animator component; playback starts only after the item has landed.
        GetComponent<Animator>().enabled = true;
    }
}
