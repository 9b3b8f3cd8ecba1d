/*
 * A pooled projectile that damages whatever it enters and then hides itself. OnTriggerEnter2D
 * sends damage by layer and component, and ShowFX plays the impact effect and sound and
 * deactivates the bullet. LateUpdate hides bullets that are off screen, or destroys them if
 * selfDestruct is set. OnDisable resets the frame countdown so that each reuse waits again.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using LanlaRia;

public class Bullet : MonoBehaviour, IDamager
{
    public bool selfDestruct;                                           //這個物件會自動銷毀?

    /// <summary>
    /// Replaced by Init from BulletsInfo; 10 is only the value before Init.
    /// </summary>
    protected int Damage = 10;                                          //傷害

    public GameObject smoke;                                            //在背景場景中的【煙】

    public AudioClip impactClip;                                        //產生撞擊時要播放的【Audio】

    private int frameCount = 3;                                         //幀數計數, 3幀後開始進行剔除(Culling)
    /// <summary>
    /// Set by Init. It picks the pooled impact effect and decides whether a water splash plays.
    /// </summary>
    protected string bulletName;

    public int GetDamage()
    {
        return Damage;
    }

    public bool IsBlockable
    {
        get { return false; }
    }

    /// <summary>
    /// Call this before firing. ShowFX and the water check both read bulletName.
    /// </summary>
    public void Init(BulletsInfo bInfo)
    {
        Damage = bInfo.Damage;
        bulletName = bInfo.Name;
    }

    #region Cache
    protected virtual void Start()
    {
        // Looks up a scene object named "Smoke" by name. If there is none, the impact sound and
        // animation are skipped.
        smoke = GameObject.Find("Smoke");
        if (smoke)
        {
            smoke.audio.priority = (int)DXSoundManager.AudioPriority.Effect;
        }
    }
    #endregion

    protected virtual void OnTriggerEnter2D(Collider2D col)
    {
        if (col != null)
        {
            int layer = col.gameObject.layer;
            if (layer == Layers.Enemy)
            {
                if (col.gameObject.tag != "Boss")
                {
                    // Unlike Bomb, this checks CharacterBase first. On the parent it looks up both
                    // components, and CharacterBase wins.
                    CharacterBase cb = col.gameObject.GetComponent<CharacterBase>();
                    CharacterStatus cs = col.gameObject.GetComponent<CharacterStatus>();
                    if (!cb && !cs)
                    {
                        if (col.transform.parent)
                        {
                            cb = col.transform.parent.GetComponent<CharacterBase>();
                            cs = col.transform.parent.GetComponent<CharacterStatus>();
                        }
                    }
                    if (cb)
                    {
                        cb.RecieveDamage(this);
                    }
                    else
                    {
                        if (cs)
                        {
                            cs.RecieveDamage(this);
                        }
                        else
                        {
                            BackgroundEnemy be = col.gameObject.GetComponent<BackgroundEnemy>();
                            if (be)
                            {
                                be.OnBulletHit();
                            }
                            else
                            {
                                // A DragonFly drops any item it carries before it dies, so the
                                // item falls instead of vanishing with it.
                                DragonFly df = col.gameObject.GetComponent<DragonFly>();
                                if (df)
                                {
                                    if (df.carryingItem)
                                    {
                                        df.carryingItem.Fall();

                                    }
                                    df.Die();
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Boss-tagged colliders take damage only through a BWeakSpot; any other Boss
                    // part still gets the impact effect.
                    BWeakSpot ws = col.gameObject.GetComponent<BWeakSpot>();
                    if (ws)
                    {
                        ws.RecieveDamage(this);
                    }
                }
            }
            else if (layer == Layers.Consumable)
            {
                ConsumableItems ci = col.gameObject.GetComponent<ConsumableItems>();
                if (ci)
                {
                    ci.Fall();
                    // Hitting a consumable drops it and returns early, so the bullet stays active and no
                    // impact effect plays.
                    return;
                }
            }
            else if (layer == Layers.Ground)
            {
                // Background enemies standing on Ground react even though they are not on the
                // Enemy layer.
                BackgroundEnemy be = col.gameObject.GetComponent<BackgroundEnemy>();
                if (be)
                {
                    be.OnBulletHit();
                }
            }
            // This runs for every hit that did not return early, on any layer, and it deactivates
            // the bullet.
            ShowFX(col.gameObject);
            // Poison and fire bullets never splash. All others make a pooled "WaterSplash" when
            // they hit the Water layer.
            if (!bulletName.HasIn(new string[]{"PoisonBullet", "FireBullet"}))
            {
                if (col.gameObject.layer == Layers.Water)
                {
                    GameObject fx = DXFXManager.instance.GetAvailableFX("WaterSplash");
                    if (fx)
                    {
                        fx.transform.position = transform.position;
                        fx.SetActive(true);
                    }
                }
            }
        }
    }

    protected virtual void OnDisable()
    {
        // Resets the countdown so a bullet taken again from the pool gets three more frames before
        // the visibility check.
        frameCount = 3;
    }

    public virtual void ShowFX(GameObject objTarget)
    {
        GameObject fx = DXFXManager.instance.GetAvailableFX(bulletName);
        if (fx)
        {
            fx.transform.position = transform.position;
            // Binds the effect to the target's position through BindObjectPositionWith.
            fx.BindObjectPositionWith(objTarget);
            fx.SetActive(true);
        }
        if (smoke)
        {
            smoke.audio.clip = impactClip;

            // The volume comes from the "SFX" player preference and falls back to 0.5 when it is
            // not set.
            smoke.audio.volume = PlayerPrefs.GetFloat("SFX", 0.5f);
            smoke.audio.Play();
            smoke.transform.position = transform.position;
            Animator anim = smoke.GetComponent<Animator>();
            if (anim)
            {
                anim.Play("Explode");
            }
        }
        // The bullet is deactivated, not destroyed, so its pool can fire it again.
        gameObject.SetActive(false);
    }

    protected virtual void LateUpdate()
    {
        frameCount--;
        // With frameCount at 3, the first check happens on the third LateUpdate after the bullet
        // is enabled.
        if (frameCount <= 0)
        {
            if (renderer)
            {
                // 3幀後,不可見且為自動銷毀的時候直接銷毀 | 否則透過可視性決定物件顯示或隱藏
                if (!renderer.isVisible && selfDestruct)
                {
                    Destroy(gameObject);
                }
                else
                {
                    // Once the bullet is inactive, LateUpdate stops running. It stays hidden until
                    // something enables it again.
                    gameObject.SetActive(renderer.isVisible);
                }
            }
            else
            {
                Renderer tempRenderer = gameObject.GetComponentInChildren<Renderer>();
                if (tempRenderer)
                {
                    // 3幀後,不可見且為自動銷毀的時候直接銷毀 | 否則透過可視性決定物件顯示或隱藏
                    if (!tempRenderer.isVisible && selfDestruct)
                    {
                        Destroy(gameObject);
                    }
                    else
                    {
                        gameObject.SetActive(tempRenderer.isVisible);
                    }
                }
                else
                {
                    // This is the last fallback. With no renderer and no ParticleSystem in the
                    // hierarchy, the bullet is never culled here.
                    ParticleSystem ps = gameObject.GetComponentInChildren<ParticleSystem>();
                    if (ps)
                    {
                        // 3幀後,不可見且為自動銷毀的時候直接銷毀 | 否則透過可視性決定物件顯示或隱藏
                        if (!ps.renderer.isVisible && selfDestruct)
                        {
                            Destroy(gameObject);
                        }
                        else
                        {
                            gameObject.SetActive(ps.renderer.isVisible);
                        }
                    }
                }
            }
        }
    }

    public string  GetBulletName()
    {
        return bulletName;
    }
}
