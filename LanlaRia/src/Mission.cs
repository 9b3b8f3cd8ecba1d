/*
 * Defines the data behind missions: sprite names for enemies, items, buttons and guns with a
 * case-insensitive lookup, a Task with a target amount and a remaining count, and a Mission with
 * kill and collect tasks and completion checks. AchivableItem's bool conversion lets callers test
 * a mission with if(mission).
 */
using System;
using UnityEngine;

public struct AtlasNames
{
    public const string SPIDER = "SpiderThumb";
    public const string SCORPION = "ScorpionThumb";
    public const string PUPAL = "PupalThumb";
    public const string LARVAL = "LarvalThumb";
    public const string VENUS = "VenusThumb";
    public const string COCKOROACH = "CockroachThumb";
    public const string TICK = "TickThumb";
    public const string GOLEM = "GolemThumb";
    public const string GEM = "Diamond";
    public const string MOSQUITO = "MosquitoThumb";

    public const string BTNUSECLICK = "GUI_atlas2_smal_hoverl_42";
    public const string BTNUSE = "GUI_atlas2_small_42";

    public const string GUN1 = "GUI_atlas2_small_127";
    public const string GUN5 = "GUI_atlas2_small_89";
    public const string GUN4 = "GUI_atlas2_small_110";
    public const string GUN7 = "GUI_atlas2_small_94";
    public const string GUN6 = "GUI_atlas2_small_51";
    public const string GUN3 = "GUI_atlas2_small_96";
    public const string GUN2 = "GUI_atlas2_small_71";

    /// <summary>
    /// Lowercases first, so "WaterMelon" and "Rock_man" from mission data match "watermelon" and
    /// "rock_man". Some names share a sprite, such as golem and rock_man or gem and diamond; an
    /// unknown name returns "NONE", and a null name throws on ToLower.
    /// </summary>
    public static string GetAtlasName(string name)
    {
        name = name.ToLower();
        switch (name)
        {
            case "spider":
                return SPIDER;
            case "scorpion":
                return SCORPION;
            case "pupal":
                return PUPAL;
            case "larval":
                return LARVAL;
            case "venus":
                return VENUS;
            case "cockroach":
                return COCKOROACH;
            case "tick":
                return TICK;
            case "golem":
                return GOLEM;
            case "rock_man":
                return GOLEM;
            case "gem":
                return GEM;
            case "diamond":
                return GEM;
            case "watermelon":
                return "Watermelon";
            case "papaya":
                return "Papaya";
            case "cup":
                return "Cup";
            case "cake":
                return "Cake";
            case "book":
                return "Book";
            case "banana":
                return "Banana";
            case "mosquito":
                return MOSQUITO;
            case "btnuse":
                return BTNUSE;
            case "btnuseclick":
                return BTNUSECLICK;
            case "gun1":
                return GUN1;
            case "gun2":
                return GUN2;
            case "gun3":
                return GUN3;
            case "gun4":
                return GUN4;
            case "gun5":
                return GUN5;
            case "gun6":
                return GUN6;
            case "gun7":
                return GUN7;
        }
        
        return "NONE";
    }
}

[Serializable]
public class Task {
	public string Name;
	public int Amount;
	/// <summary>
	/// Done when remaining is 0 or below; neither constructor sets remaining, so it holds 0 until
	/// something assigns it.
	/// </summary>
	public bool IsDone { get { return remaining <= 0; } }
	public int remaining { get; set; }

    public Task()
    {
        
    }

	public Task(string name, int amount){
		Name = name;
		Amount = amount;
	}

}

[Serializable]
public class AchivableItem{
    public string Name;
    public int GoldReward;

    public static implicit operator bool(AchivableItem i)
    {
        // The class defines no != operator, so this is a reference null check and does not recurse
        // into the conversion.
        return i != null;    
    }
}

[Serializable]
public class Mission : AchivableItem{

	public Task[] KillTasks;
	public Task[] CollectTasks;
	public bool IsDone { 
		get {
			// Null arrays make the mission not done, but empty arrays pass, so a mission with zero
			// tasks counts as done.
			if (KillTasks == null || CollectTasks == null)
				return false;

			foreach (var task in CollectTasks) {
				if (task.remaining > 0)
					return false;
			}
			foreach (var task in KillTasks) {
				if (task.remaining > 0)
					return false;
			}
			return true;
		}
	}

	/// <summary>
	/// Checks kill tasks alone, so it can be true while collect tasks still have remaining counts.
	/// </summary>
	public bool IsKillTasksDone { 
		get {
			if (KillTasks == null)
				return false;
			
			foreach (var task in KillTasks) {
				if (task.remaining > 0)
					return false;
			}
			return true;
		}
	}

	public bool IsCollectTasksDone { 
		get {
			if (CollectTasks == null)
				return false;
			
			foreach (var task in CollectTasks) {
				if (task.remaining > 0)
					return false;
			}
			return true;
		}
	}


}
