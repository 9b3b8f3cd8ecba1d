/*
 * A popup that, when shown, fills its kill and collect slots with each task's thumbnail sprite
 * name and amount, taken from the mission named after the loaded scene. It shows itself after
 * start with the black banner on. Pressing Start hides it, turns the banner off and clears the
 * pause menu's justLoaded flag, and the back button does nothing.
 */
using UnityEngine;

public class LevelMissionLoader : GamePopUp
{
       
    public dfSprite[] KillSprites;
    public dfLabel[] KillLabels;

    public dfSprite[] CollectSprites;
    public dfLabel[] CollectLabels;

    public override void Show(GamePopUp caller, bool replace)
    {
        base.Show(caller, replace);
        var mission = MissionAndAchivement.instance.GetMission(Application.loadedLevelName);
        if(mission)
        {
            // The slot arrays must be at least as long as the task arrays; each mission built by
            // MissionAndAchivement has two of each.
            for (int i = 0; i < mission.KillTasks.Length; i++)
            {
                KillSprites[i].SpriteName = AtlasNames.GetAtlasName(mission.KillTasks[i].Name);
                KillLabels[i].Text = "x " + mission.KillTasks[i].Amount;
            }

            for (int i = 0; i < mission.CollectTasks.Length; i++)
            {
                CollectSprites[i].SpriteName = AtlasNames.GetAtlasName(mission.CollectTasks[i].Name);
                CollectLabels[i].Text = "x " + mission.CollectTasks[i].Amount;
            }
        }
    }

    protected override void OnBackButtonPress()
    {
    }
    protected override void OnPopUpButtonClicked(dfControl source)
    {
        if(source.name == "Start")
        {
            Hide();
            FindObjectOfType<InGameBlackBanner>().show = false;
            FindObjectOfType<PauseMenu>().justLoaded = false;
        }
    }

    protected override void Hide()
    {
        base.Hide();
    }

    protected override void AfterStart()
    {
        base.AfterStart();
        FindObjectOfType<InGameBlackBanner>().show = true;
        Show(null, false);
    }
}
