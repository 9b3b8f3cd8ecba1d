/*
 * A rolling hazard. When it hits a player it applies its damage, shows a pre-made smoke effect at
 * the impact point and destroys itself. Activate arms it and, when it rolls left, pushes it left.
 * Culling needs a renderer on the stone or one of its children; without one, culling is turned off
 * in Start.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
public class RollingStone : MonoBehaviour, IDamager
{
    public bool enableCulling = true;           //Culling-啟動
    public bool moveLeft = true;                //是否往左滾
    /// <summary>
    /// With the default of 0, a hit still counts as damage but removes no HP until a value is set.
    /// </summary>
    public int Damage = 0;                      //傷害
    /// <summary>
    /// Exposed through IsBlockable; the damage receiver uses this to decide whether it can be
    /// blocked.
    /// </summary>
    public bool canBeBlock = false;             //能否擋下
    public GameObject FXPrefab;                 //產生的特效
    private bool _activate;                     //啟動
    private Renderer _renderer;                 //渲染器
    private GameObject _fx;                     //煙幕-特效

    public int GetDamage()
    {
        return Damage;
    }

    public bool IsBlockable
    {
        get { return canBeBlock; }
    }

    public void Activate()
    {
        _activate = true;
        if (moveLeft)
        {
            // A single push of 30 units to the left. With moveLeft false, only the active flag is
            // set.
            rigidbody2D.AddForce(-Vector2.right * 30f);
        }
    }

    void Start()
    {
        if (FXPrefab)
        {
            // The effect is made once in Start and kept until impact, so it can be placed and
            // shown without spawning during the hit.
            _fx = Instantiate(FXPrefab) as GameObject;
        }
        if (enableCulling)
        {
            if (renderer)
            {
                _renderer = renderer;
            }
            else
            {
                _renderer = GetComponentInChildren<Renderer>();
            }
            if (!_renderer)
            {
                // Turns culling off when no renderer exists, so Update never reads a missing
                // renderer.
                enableCulling = false;
            }
        }
    }

    void Update()
    {
        if (_activate)
        {
            if (enableCulling)
            {
                if (_renderer.isVisible)
                {
                    Destroy(_fx);
                    Destroy(gameObject);
                }
            }
        }
    }
    //現世碰撞
    void OnCollisionEnter2D(Collision2D col)
    {
        if (col.gameObject.layer == Layers.Player)
        {
            // Player-layer objects must carry a PlayerStatus, or this throws.
            col.gameObject.GetComponent<PlayerStatus>().RecieveDamage(this);
            // Velocity is cleared before the stone is destroyed at the end of the frame.
            rigidbody2D.velocity = Vector2.zero;
            if (_fx)
            {
                _fx.transform.position = transform.position;
                _fx.SetActive(true);
            }
            Destroy(gameObject);
        }
    }
}
