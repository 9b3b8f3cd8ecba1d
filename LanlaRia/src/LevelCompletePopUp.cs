/*
 * Shows the end-of-level result and tracks mission progress during the level. AfterStart finds
 * this level's mission, resets each task's remaining count and subscribes to kill and collect
 * events. Those events decrement the matching task and report progress on the mission item panel.
 * Show fills the task panels, turns finished tasks into a star count, stores the best stars and
 * sets the next level's Locked key to 0. OnFullyShown then reveals the stars. The buttons
 * continue, restart or go home, and take the next level from the loaded scene name.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

[Serializable]
public class TaskPanel
{
    public dfSprite objSprite;

    public dfSprite checkSprite;

    public dfLabel amountLabel;
}

public class LevelCompletePopUp : GamePopUp
{

    public AudioClip completeClip;

    public dfControl[] AllGUIs;

    public dfControl[] Stars;

    public int starAquired;

    public TaskPanel[] AllTaskPanel;

    public dfLabel rewardLabel;

    Mission mission;

    MissionItemPanel mIP;

    /// <summary>
    /// Left empty, so the back button does nothing while this popup is open.
    /// </summary>
    protected override void OnBackButtonPress()
    {
    }

    protected override void OnPopUpButtonClicked(dfControl source)
    {
        if (source.name == "continue")
        {
            var currentLevelString = Application.loadedLevelName;
            // The scene name must look like "Level N(W)" with single digits. For "Level 3(2)", '('
            // is at 7, so index is 6, which gives level 3 and world 2.
            var index = currentLevelString.IndexOf('(') - 1;
            var level = currentLevelString.Substring(index, 1).ToInt();
            var world = currentLevelString.Substring(index + 2, 1).ToInt();

            // Level 4 wraps to level 1 of the next world. From "Level 4(4)" the target becomes
            // "Finale".
            level += 1;
            if (level > 4)
            {
                level = 1;
                world += 1;
            }

            if (world <= 4)
                currentLevelString = string.Format("Level {0}({1})", level, world);
            else
                currentLevelString = "Finale";
            LoaderScript.LevelToLoad = currentLevelString;
            Application.LoadLevel("LoadingScreen");
        }
        else if (source.name == "restart")
        {
            // Restart reloads the current scene directly and asynchronously, not through
            // LoadingScreen.
            Application.LoadLevelAsync(Application.loadedLevel);
        }
        else if (source.name == "home")
        {
            LoaderScript.LevelToLoad = "Main Menu";
            Application.LoadLevel("LoadingScreen");
        }
    }

    protected override void OnFullyShown()
    {
        base.OnFullyShown();
        // Activates and tweens the first starAquired entries of Stars.
        for (int i = 0; i < starAquired; i++)
        {
            var star = Stars[i];
            star.SetControlActive(true);
            star.GetComponent<dfTweenVector3>().Play();
        }
    }

    public override void Show(GamePopUp caller, bool replace)
    {
        var bnr = FindObjectOfType<InGameBlackBanner>();
        // The banner is shown with an interstitial ad.
        if (bnr)
            bnr.Show(true);
        var sManager = DXSoundManager.instance;
        // Other audio is stopped first so the completion clip plays alone.
        sManager.StopAudios(true);
        sManager.PlaySound(completeClip,false,DXSoundManager.AudioPriority.Effect);
        base.Show(caller, replace);
        foreach (var item in AllGUIs)
        {
            item.SetControlActive(false);
        }
        if (mission)
        {
            int count = 0;
            // Panels 0 and 1 show the first two kill tasks. Panels 2 onward show collect tasks in
            // order, so the length of AllTaskPanel sets how many collect tasks are read.
            for (int i = 0; i < 2; i++)
            {
                var task = mission.KillTasks[i];                
                AllTaskPanel[i].objSprite.SpriteName = AtlasNames.GetAtlasName(task.Name);                
                AllTaskPanel[i].checkSprite.SetControlActive(task.IsDone);
                if (task.IsDone)
                    count++;
                // The amount shown is Amount minus remaining. With Amount 5 and 2 remaining, the
                // label reads " x 3".
                AllTaskPanel[i].amountLabel.Text = " x " + (task.Amount - task.remaining);
            }

            for (int i = 2; i < AllTaskPanel.Length; i++)
            {
                var task = mission.CollectTasks[i - 2];
                AllTaskPanel[i].objSprite.SpriteName = AtlasNames.GetAtlasName(task.Name);
                AllTaskPanel[i].amountLabel.Text = " x " + (task.Amount - task.remaining);
                AllTaskPanel[i].checkSprite.SetControlActive(task.IsDone);
                if (task.IsDone)
                    count++;
            }
            // Three or more finished tasks give 2 stars and fewer give 1. A finished mission
            // overrides both with 3, so 4 finished tasks without a finished mission still give 2.
            if (count >= 3)
            {
                starAquired = 2;
            }
            else
                starAquired = 1;

            if (mission.IsDone)
                starAquired = 3;
            rewardLabel.Text = DXGameManager.instance.CollectedCoins.ToString();

            //unlock next level
            var currentLevelString = Application.loadedLevelName;
            var index = currentLevelString.IndexOf('(') - 1;
            var level = currentLevelString.Substring(index, 1).ToInt();
            var world = currentLevelString.Substring(index + 2, 1).ToInt();
            
            level += 1;
            if (level > 4)
            {
                level = 1;
                world += 1;
            }

            // This uses the same single-digit parse as the continue button. After "Level 4(1)" the
            // key is "Level 1(2) Locked", and after "Level 4(4)" it is "Level 1(5) Locked".
            currentLevelString = string.Format("Level {0}({1}) Locked",level,world);
            ObscuredPrefs.SetInt(currentLevelString,0);
            var currentStar = ObscuredPrefs.GetInt(Application.loadedLevelName + " Stars", 0);
            // Stars are saved only when they beat the stored value, so a worse replay keeps the
            // best result.
            if (starAquired > currentStar)
            {
                ObscuredPrefs.SetInt(Application.loadedLevelName + " Stars",starAquired);
            }
            ObscuredPrefs.Save();
            MissionAndAchivement.instance.Requiry();
        }
    }

    protected override void AfterStart()
    {
        base.AfterStart();
        // When no mission exists, no listeners are added and Show skips the whole task and reward
        // section.
        mission = MissionAndAchivement.instance.GetMission(Application.loadedLevelName);
        if (mission)
        {
            EventManager<string>.AddListener("EnemyKilled", OnEnemyKilled);
            EventManager<string>.AddListener("CollectedMissionItem", OnCollectedMissionItem);

            // Counts are reset to the full Amount so each play starts from zero progress.
            for (int i = 0; i < mission.KillTasks.Length; i++)
            {
                mission.KillTasks[i].remaining = mission.KillTasks[i].Amount;
            }

            for (int i = 0; i < mission.CollectTasks.Length; i++)
            {
                mission.CollectTasks[i].remaining = mission.CollectTasks[i].Amount;
            }

            mIP = FindObjectOfType<MissionItemPanel>();
        }
    }
    protected override void OnEnable()
    {
        base.OnEnable();
        // Listeners are re-added on re-enable only once AfterStart has found a mission.
        if (mission)
        {
            EventManager<string>.AddListener("EnemyKilled", OnEnemyKilled);
            EventManager<string>.AddListener("CollectedMissionItem", OnCollectedMissionItem);
        }
    }
    protected override void OnDisable()
    {
        base.OnDisable();
        if (mission)
        {
            EventManager<string>.RemoveListener("EnemyKilled", OnEnemyKilled);
            EventManager<string>.RemoveListener("CollectedMissionItem", OnCollectedMissionItem);
        }
    }

    void OnEnemyKilled(string eName)
    {
        for (int i = 0; i < mission.KillTasks.Length; i++)
        {
            var k = mission.KillTasks[i];
            // Matching is a case-insensitive substring test, so an enemy named "BigHunter" counts
            // for a task named "hunter". Only the first matching task that still has remaining > 0
            // is decremented, and break keeps one kill from counting twice.
            if (eName.ToLower().Contains(k.Name.ToLower()) && k.remaining > 0)
            {
                k.remaining -= 1;
                if (mIP)
                {
                    mIP.Show(AtlasNames.GetAtlasName(k.Name), string.Format(" {0} / {1}", k.Amount - k.remaining, k.Amount));
                }
                break;
            }
        }
    }

    void OnCollectedMissionItem(string itemName)
    {
        for (int i = 0; i < mission.CollectTasks.Length; i++)
        {
            var k = mission.CollectTasks[i];
            // Collect tasks need the whole name to match, ignoring case. A task that has reached 0
            // stops counting.
            if (k.Name.ToLower() == itemName.ToLower() && k.remaining > 0)
            {
                k.remaining -= 1;
                if (mIP)
                {
                    mIP.Show(AtlasNames.GetAtlasName(k.Name), string.Format(" {0} / {1}", k.Amount - k.remaining, k.Amount));
                }
                break;
            }
        }
    }
}
