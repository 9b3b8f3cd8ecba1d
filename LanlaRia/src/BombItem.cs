/*
 * A bomb pickup. Its bomb data and its sprite are both looked up by BombName. When the player
 * touches it, it announces the bomb through "PickedUpNewItem" and then takes the shared pickup
 * path.
 */
using UnityEngine;
using LanlaRia;

public class BombItem : ConsumableItems
{
    private BombsInfo bInfo;                //保存炸彈信息
    public string BombName;                 //帶進來的炸彈名稱

    protected override void Start()
    {
        // Info is fetched before base.Start. That way, when preInitialize makes base.Start call
        // OnGrounded, the matching sprite is already known.
        bInfo = ItemManager.instance.GetBombInfoByName(BombName);
        Sprite[] allSprites = Resources.LoadAll<Sprite>("Sprites/BulletSprites");
        if (allSprites != null && allSprites.Length > 0)
        {
            for (int i = 0; i < allSprites.Length; i++)
            {
                // The sprite name must equal BombName exactly. If no sprite matches, itemSprite
                // stays unset and the renderer keeps its current sprite.
                if (allSprites[i].name == BombName)
                {
                    itemSprite = allSprites[i];
                    break;
                }
            }
        }
        base.Start();
    }

    protected override void OnCollidedWithPlayer(GameObject player)
    {
        EventManager<GameItemsInfo>.Broadcast("PickedUpNewItem", bInfo);
        base.OnCollidedWithPlayer(player);
    }

    protected override void OnGrounded()
    {
        base.OnGrounded();
        // Requires an Animator on the item; it starts playing only once the item has settled.
        GetComponent<Animator>().enabled = true;
    }
}
