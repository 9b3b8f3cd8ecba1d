/*
 * A level-select entry whose lock state and star count are read from ObscuredPrefs under keys
 * built from LevelName plus LevelNameSuffix; with no stored key, a level reads as locked with zero
 * stars.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class LevelItem : MonoBehaviour
{
    public string LevelName;

    public string LevelNameSuffix = "(1)";

    public dfLabel levelLabel;

    public dfSprite[] starSprites;

    public dfSprite lockedSprite;

    public bool IsLocked
    {
        get { return ObscuredPrefs.GetInt(LevelName + LevelNameSuffix + " Locked", 1) != 0 ? true : false; }
        set { ObscuredPrefs.SetInt(LevelName + LevelNameSuffix + " Locked", (value ? 1 : 0)); ObscuredPrefs.Save(); }
    }

    public int Stars
    {
        get { return ObscuredPrefs.GetInt(LevelName + LevelNameSuffix + " Stars", 0); }
    }

    public void Initialize()
    {
        bool isLocked = IsLocked;
        levelLabel.SetControlActive(!isLocked);
        lockedSprite.SetControlActive(isLocked);

        int starVal = Stars;
        for (int i = 0; i < starSprites.Length; ++i)
        {
            // Pre-decrement lights the first Stars sprites: with 2 stars and 3 sprites, starVal
            // becomes 1, 0, -1, so sprites 0 and 1 are on.
            starSprites[i].SetControlActive(--starVal >= 0);
        }
    }
}
