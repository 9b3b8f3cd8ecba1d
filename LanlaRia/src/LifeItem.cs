/*
 * An extra-life pickup. It finds its sprite by exact name, drops with a small sideways push when
 * knocked loose, and calls AddLife on the player before the shared pickup path.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
public class LifeItem : ConsumableItems
{
    #region Cache
    protected override void Start()
    {
        base.Start();
        Sprite[] sprites = Resources.LoadAll<Sprite>("Sprites/ConsumableItemsSprite");
        if (sprites != null && sprites.Length > 0)
        {
            for (int i = 0; i < sprites.Length; i++)
            {
                // The sprite name must equal the object name exactly, so a name with a "(Clone)"
                // suffix finds no sprite.
                if (sprites[i].name == name)
                {
                    itemSprite = sprites[i];
                    break;
                }
            }
        }
    }
    #endregion

    #region ComsumableItems
    public override void Fall()
    {
        base.Fall();
        rigidbody2D.isKinematic = false;
        // The same random 0.5 to 0.6 rightward push as Fruits.
        rigidbody2D.velocity += Vector2.right * Random.Range(0.5f, 0.6f);
    }

    protected override void OnCollidedWithPlayer(GameObject player)
    {
        PlayerStatus ps = player.GetComponent<PlayerStatus>();
        ps.AddLife();
        base.OnCollidedWithPlayer(player);
    }

    protected override void OnGrounded()
    {
        base.OnGrounded();
        if (renderer)
        {
            // After landing, the root renderer is hidden and the required Animator takes over.
            renderer.enabled = false;
        }
        GetComponent<Animator>().enabled = true;
    }
    #endregion
}
