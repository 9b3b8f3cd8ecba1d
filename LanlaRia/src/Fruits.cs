/*
 * A fruit that restores HP. Its sprite is found by partial name match. When knocked loose it falls
 * with a small sideways push, and after landing it hands its look over to its Animator.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
public class Fruits : ConsumableItems
{
    /// <summary>
    /// The amount passed to the player's RegainHP on pickup.
    /// </summary>
    [SerializeField]
    private int HPReturn = 10;                                          //血量回復

    #region Cache
    protected override void Start()
    {
        base.Start();
        Sprite[] sprites = Resources.LoadAll<Sprite>("Sprites/ConsumableItemsSprite");
        if (sprites != null && sprites.Length > 0)
        {
            for (int i = 0; i < sprites.Length; i++)
            {
                // Matches when the object name contains the sprite name. For example, an object
                // named "X(Clone)" matches sprite "X"; the first match in load order wins.
                if (name.Contains(sprites[i].name))
                {
                    itemSprite = sprites[i];
                    break;
                }
            }
        }
    }
    #endregion

    #region ComsumableItems
    public override void Fall ()
    {
        base.Fall();
        rigidbody2D.isKinematic = false;
        // Adds a random rightward speed of 0.5 to 0.6 on top of the current velocity as it drops.
        rigidbody2D.velocity += Vector2.right * Random.Range(0.5f, 0.6f);
    }

    protected override void OnCollidedWithPlayer(GameObject player)
    {
        PlayerStatus ps = player.GetComponent<PlayerStatus>();
        // The touching object must have a PlayerStatus, or this throws before the base pickup
        // runs.
        ps.RegainHP(HPReturn);
        base.OnCollidedWithPlayer(player);
	}

    protected override void OnGrounded()
    {
        base.OnGrounded();
        if (renderer)
        {
            // Hides the root's own renderer once it has landed. An Animator component is required.
            renderer.enabled = false;
        }
        GetComponent<Animator>().enabled = true;
    }
    #endregion
}
