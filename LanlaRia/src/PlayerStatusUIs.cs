/*
 * Keeps the HUD in step with the player. The life icons, HP bar and bomb count are updated by
 * events registered while the object is enabled. The special-bullet counter is read from ActualGun
 * every frame. The bomb button is shown only while the gun still has bombs.
 */
using UnityEngine;

public class PlayerStatusUIs : MonoBehaviour
{
    public dfSprite[] liveUIs;                              //生命UI
    public dfProgressBar HPProgUI;                          //血量條UI
    public dfLabel BombLabel;                               //炸彈Label

    public dfLabel SpecialBulletLabel;                      //特殊子彈Label
    
    public dfControl bombButton;                            //炸彈按鈕
    /// <summary>
    /// Found once in Start. The HUD assumes an ActualGun exists in the scene, because LateUpdate
    /// uses it without checking.
    /// </summary>
    private ActualGun acGun;
    #region Cache
    void OnEnable()
    {
        EventManager<int>.AddListener("PlayerLivesChanged", OnPlayerLivesChanged);
        EventManager<int>.AddListener("PlayerHPChanged", OnPlayerHPChanged);
        EventManager<int>.AddListener("BombAmountChanged", OnBombAmountChanged);
    }

    void OnDisable()
    {
        EventManager<int>.RemoveListener("PlayerLivesChanged", OnPlayerLivesChanged);
        EventManager<int>.RemoveListener("PlayerHPChanged", OnPlayerHPChanged);
        EventManager<int>.RemoveListener("BombAmountChanged", OnBombAmountChanged);
    }

    void Start()
    {
        // Starts from the saved "OwnedBombs" value, or 3 if none is saved, until the first
        // BombAmountChanged event.
        BombLabel.Text = " x " + PlayerPrefs.GetInt("OwnedBombs", 3).ToString();
        acGun = FindObjectOfType<ActualGun>();
    }

    void LateUpdate()
    {
        if (acGun.GetSpecialBulletAmount() == 0)
        {
            // The whole parent control is hidden when there is no special ammo, not just the
            // label.
            SpecialBulletLabel.Parent.SetControlActive(false);
        }
        else
        {
            SpecialBulletLabel.Parent.SetControlActive(true);
            SpecialBulletLabel.Text = " x " + acGun.GetSpecialBulletAmount().ToString();
        }
    }
    #endregion

    void OnPlayerLivesChanged(int lives)
    {
        int preservedLives = lives;
        // Shows the first `lives` icons, capped at three. For example, lives = 2 gives 1 and 0
        // (shown), then -1 (hidden). liveUIs needs at least three entries.
        for (int i = 0; i < 3; i++ )
        {
            preservedLives--;
            if (preservedLives >= 0)
            {
                liveUIs[i].SetControlActive(true);
            }
            else
            {
                liveUIs[i].SetControlActive(false);
            }
        }
    }

    void OnPlayerHPChanged(int HP)
    {
        // The raw HP goes straight into the bar, so the bar's range must match the player's HP
        // scale.
        HPProgUI.Value = HP;
    }

    void OnBombAmountChanged(int amount)
    {
        BombLabel.Text = " x " + amount.ToString();
        if (bombButton && acGun)
        {
            // Visibility follows the gun's BombsLeft, not the amount passed to this handler.
            bombButton.SetControlActive(acGun.BombsLeft > 0);
        }
    }
}
