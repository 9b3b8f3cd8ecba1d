/*
 * Shows one world's levels and loads a level when it is clicked. Awake makes sure "Level 1(1)" has
 * its Locked key at 0. Show first gives each LevelItem the suffix "(world)" and calls Initialize
 * on it.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class LevelSelectPopUP : GamePopUp
{
    public int world;

    public LevelItem[] levelItems;

    protected void Awake()
    {
        ObscuredPrefs.SetInt("Level 1(1) Locked",0);
        ObscuredPrefs.Save();
    }
    protected override void OnPopUpButtonClicked(dfControl source)
    {
        // The click sound plays for every click, including close and locked levels.
        DXSoundManager.instance.PlayButtonClickSound();
        if (source.name == "close")
        {
            base.OnPopUpButtonClicked(source);
            return;
        }

        if (source.name.Contains("level"))
        {
            var lItem = source.GetComponent<LevelItem>();
            // Locked levels are ignored and the popup stays open.
            if (lItem.IsLocked)
                return;

            Hide(false);
            // The scene to load is the item's name plus its suffix. For world 2 the suffix is
            // "(2)".
            LoaderScript.LevelToLoad = lItem.LevelName + lItem.LevelNameSuffix;

            Application.LoadLevel("LoadingScreen");
        }
    }

    void RefreshLevelBox()
    {
        // For world 3 this gives "(3)". When levelItems is null or empty, nothing is refreshed.
        var sfx = string.Format("({0})", world);
        if (levelItems != null && levelItems.Length > 0)
        {
            foreach (var item in levelItems)
            {
                item.LevelNameSuffix = sfx;
                item.Initialize();
            }
        }
    }
    public override void Show(GamePopUp caller, bool replace)
    {
        RefreshLevelBox();
        base.Show(caller, replace);
    }



}
