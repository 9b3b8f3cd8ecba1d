/*
 * The base for pickups. It finds its sprite renderer on Awake. An item either falls and settles on
 * first Ground contact or, with preInitialize, starts out settled. While it has no parent, it is
 * collected when a player comes within one unit. Subclasses add their own effect in
 * OnCollidedWithPlayer and OnGrounded and then call the base, which adds coins, plays effects and
 * destroys the item.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

[RequireComponent(typeof(Rigidbody2D))]
[RequireComponent(typeof(Collider2D))]
public abstract class ConsumableItems : MonoBehaviour
{
    public string ItemName;                 //物品名稱
    public int returnScore = 90;            //換分比
    public SpriteRenderer sprRenderer;      //圖片渲染器
    public Renderer[] subRenderers;         //其他子類別渲染器
    protected Sprite itemSprite;            //物品圖片
    private bool isGrounded;                //落地了嗎?
    public AudioClip pickedSound;           //被玩家撿到的聲音
    public bool preInitialize;              //預先初始化
    # region Cache
    void Awake()
    {
        if (!sprRenderer)
        {
            sprRenderer = GetComponent<SpriteRenderer>();
        }
        // Falls back to a child SpriteRenderer. With none at all, the item is switched off,
        // because pickup and settling both use sprRenderer.
        if (!sprRenderer)
        {
            sprRenderer = transform.GetComponentInChildren<SpriteRenderer>();
        }
        if (!sprRenderer)
        {
            gameObject.SetActive(false);
        }
    }

    protected virtual void Start()
    {
        if (preInitialize)
        {
            // A preinitialized item is placed as a kinematic trigger and settles at once without
            // falling.
            collider2D.isTrigger = true;
            rigidbody2D.isKinematic = true;
            OnGrounded();
        }
    }

    protected virtual void Update()
    {
        // Items still attached to a parent, such as one carried by a DragonFly, cannot be
        // collected until Fall detaches them.
        if (transform.parent)
        {
            return;
        }
        Collider2D col = Physics2D.OverlapCircle((Vector2)transform.position, 1, Mask.Player);
        if (col)
        {
            OnCollidedWithPlayer(col.gameObject);
        }
    }
    # endregion
    //讓物體掉落並且脫離父層
    public virtual void Fall()
    {
        transform.parent = null;
        collider2D.isTrigger = false;
        // Gravity is turned on and the collider becomes solid, so the item falls until it lands on
        // Ground.
        rigidbody2D.gravityScale = 1f;
    }
    #region CollisionEvent
    protected virtual void OnCollisionEnter2D(Collision2D col)
    {
        if (col.gameObject.layer == Layers.Ground)
        {
            //如果還沒掉落到地面上的話
            if (!isGrounded)
            {
                // On first contact with Ground the item moves to CollideGroundOnly and settles;
                // later contacts are ignored.
                gameObject.layer = Layers.CollideGroundOnly;
                OnGrounded();
            }
        }
    }
    //掉到地面之後的行為(可寫入每個物體個別的行為)
    protected virtual void OnGrounded()
    {
        isGrounded = true;
        if (itemSprite)
        {
            sprRenderer.sprite = itemSprite;
        }
        // Preinitialized items take the sprite swap but keep their subRenderers as they are.
        if (preInitialize)
        {
            return;
        }
        if (subRenderers != null && subRenderers.Length > 0)
        {
            foreach (Renderer r in subRenderers)
            {
                r.enabled = true;
            }
        }
    }

    protected virtual void OnCollidedWithPlayer(GameObject player)
    {
        GameObject fx = DXFXManager.instance.GetPickedItemFX();
        // The pickup effect goes at the sprite's position when there is a renderer, because the
        // sprite may be offset from the root.
        fx.transform.position = sprRenderer ? sprRenderer.transform.position : transform.position;
        fx.SetActive(true);
        // Reports ItemName, or the GameObject name when ItemName is empty, for mission tracking.
        EventManager<string>.Broadcast("CollectedMissionItem", ItemName==string.Empty ? name: ItemName);
        // With the default returnScore of 90, each pickup adds 90 to both the overall and this
        // run's collected coins.
        DXGameManager.instance.AllCoins += returnScore;
        DXGameManager.instance.CollectedCoins += returnScore;
        DXSoundManager.instance.PlaySound(pickedSound, false, DXSoundManager.AudioPriority.InteractiveObject);
        Destroy(gameObject);
    }
    # endregion
}
