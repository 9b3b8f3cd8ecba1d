/*
 * Holds the fixed table of level missions and returns them by level name. The lazily created
 * singleton builds sixteen missions on the first read of instance, each with two kill tasks and
 * two collect tasks. The tasks come from nested arrays indexed by map, level within the map, and
 * task slot. GetMission then finds a mission by name with a linear search. Because the singleton
 * returns the same Mission and Task objects each time, progress written to a mission's tasks is
 * seen by every caller that fetched it.
 */
using UnityEngine;

public class MissionAndAchivement
{
    /// <summary>
    /// Backing field for instance; it stays null until the first read of instance, and nothing in
    /// this class resets it.
    /// </summary>
    private static MissionAndAchivement _instance;

    /// <summary>
    /// Public and replaceable from outside; GetMission searches whatever array is here when it is
    /// called.
    /// </summary>
    public Mission[] AllMissions;

    public MissionAndAchivement ()
    {

    }

    /// <summary>
    /// Not a MonoBehaviour, so it needs no scene object; the first read creates the object and runs
    /// Initialize before returning it.
    /// </summary>
    public static MissionAndAchivement instance
    {

        get
        {
            // Uses this class's own bool conversion, which is a plain reference null check.
            if (!_instance)
            {
                _instance = new MissionAndAchivement();
                // Initialize runs here rather than in the constructor, so an object made with new
                // elsewhere keeps AllMissions null, and GetMission on it returns null, until
                // Initialize is called.
                _instance.Initialize();
            }

            return _instance;
        }
    }

    /// <summary>
    /// Builds both task tables and the sixteen missions; calling it again replaces AllMissions with
    /// new Mission and Task objects, and missions fetched earlier keep their old tasks.
    /// </summary>
    public void Initialize()
    {
        #region Init Level Tasks
        // Indexed [map, level, slot] with zero-based map and level: the first block is map 1, its
        // rows are levels 1 to 4, and each row holds two kill tasks. For example [1, 0, *] is
        // Mosquito 10 and Rock_man 3, used by "Level 1(2)". GetAtlasName maps Rock_man to the
        // golem thumbnail.
        Task[,,] levelKillTasks = new Task[4, 4, 2] {
                                                        {
                                                            {
                                                                new Task("Mosquito", 10),
                                                                new Task("Venus", 2)
                                                            },                                                            
                                                            {   
                                                                new Task("Mosquito", 15),
                                                                new Task("Spider", 4)
                                                            },
                                                            {   
                                                                new Task("Spider", 2),
                                                                new Task("Pupal", 3)
                                                            },
                                                            {
                                                                new Task("Pupal", 2),
                                                                new Task("Spider", 2)
                                                            }
                                                        },

                                                        {
                                                            {                                                           
                                                                new Task("Mosquito", 10),
                                                                new Task("Rock_man", 3)
                                                            },
                                                            {   
                                                                new Task("Spider", 6),
                                                                new Task("Cockroach", 1)
                                                            },
                                                            {
                                                                 new Task("Mosquito", 10),
                                                                new Task("Venus", 2)
                                                            },
                                                            {
                                                                 new Task("Pupal", 2),
                                                                new Task("Scorpion", 2)
                                                            },
                                                        },

                                                        {                                                             


                                                            {
                                                                new Task("Cockroach", 2),
                                                                new Task("Scorpion", 6)
                                                            },

                                                            {                                                                
                                                                new Task("Spider", 4),
                                                                new Task("Scorpion", 2)
                                                            },

                                                            {
                                                                new Task("Mosquito", 15),
                                                                new Task("Scorpion", 4)
                                                            },

                                                            {
                                                                new Task("Spider", 6),
                                                                new Task("Scorpion", 2)
                                                            }
                                                        },

                                                        {
                                                            
                                                            {
                                                                new Task("Rock_man", 5),
                                                                new Task("Scorpion", 4)
                                                            },

                                                            {
                                                                new Task("Rock_man", 5),
                                                                new Task("Mosquito", 10)
                                                            },

                                                            {
                                                                new Task("Cockroach", 4),
                                                                new Task("Spider", 2)
                                                            },

                                                            {
                                                                new Task("Tick", 7),
                                                                new Task("Venus", 2)
                                                            }
                                                        }
                                                    };


        // Same [map, level, slot] layout as the kill table, holding collectible names.
        // "WaterMelon" and "Diamond" still resolve in GetAtlasName because it lowercases first,
        // giving "Watermelon" and the gem sprite. For example [2, 0, *] is WaterMelon 3 and Cake 1
        // for "Level 1(3)".
        Task[,,] levelCollectTasks = new Task[4, 4, 2] {
                                                            {
                                                                {
                                                                    new Task("Diamond", 2),
                                                                    new Task("Banana", 1)
                                                                },                                                            
                                                                {   
                                                                    new Task("Diamond", 1),
                                                                    new Task("Papaya", 1)
                                                                },
                                                                {   
                                                                    new Task("Diamond", 3),
                                                                    new Task("Banana", 4)
                                                                },
                                                                {
                                                                    new Task("Diamond", 3),
                                                                    new Task("Cup", 1)
                                                                }
                                                            },

                                                            {
                                                                {                                                           
                                                                    new Task("Diamond", 4),
                                                                    new Task("Cup", 1)
                                                                },
                                                                {   
                                                                    new Task("Diamond", 3),
                                                                    new Task("Banana", 2)
                                                                },
                                                                {
                                                                     new Task("Diamond", 3),
                                                                    new Task("Cup", 1)
                                                                },
                                                                {
                                                                     new Task("Diamond", 3),
                                                                    new Task("Cup", 1)
                                                                },
                                                            },

                                                            {                                                             


                                                                {
                                                                    new Task("WaterMelon", 3),
                                                                    new Task("Cake", 1)
                                                                },

                                                                {                                                                
                                                                    new Task("Diamond", 3),
                                                                    new Task("Cake", 2)
                                                                },

                                                                {
                                                                    new Task("Diamond", 3),
                                                                    new Task("Book", 1)
                                                                },

                                                                {
                                                                    new Task("Diamond", 3),
                                                                    new Task("Book", 2)
                                                                }
                                                            },

                                                            {                                                            
                                                                {
                                                                    new Task("WaterMelon", 2),
                                                                    new Task("Book", 1)
                                                                },

                                                                {
                                                                    new Task("Diamond", 3),
                                                                    new Task("WaterMelon", 1)
                                                                },

                                                                {
                                                                    new Task("Diamond", 3),
                                                                    new Task("WaterMelon", 1)
                                                                },

                                                                {
                                                                    new Task("Diamond", 3),
                                                                    new Task("Cup", 1)
                                                                }
                                                            }
                                                        };

        #endregion
        // Sixteen slots, one per map and level pair from the loops below; the table sizes, this
        // length and the loop bounds must change together, or indexing goes out of range.
        AllMissions = new Mission[16];
        int ID = 0;
        // Maps and levels are one-based here and shifted to zero-based when indexing the tables.
        for (int map = 1;map <= 4; map++ )
        {
            // Levels form the inner loop, so IDs cover all four levels of map 1 before map 2, and
            // ID equals (map - 1) * 4 + (lvl - 1); "Level 3(2)" lands at index 6.
            for(int lvl = 1;lvl <= 4;lvl++)
            {
                // Level comes first and map in parentheses: map 2, level 3 gives "Level 3(2)".
                // GetMission compares against this exact string, and LoaderScript's default "Level
                // 1(1)" follows the same pattern.
                string levelName = string.Format("Level {0}({1})",lvl, map);
                Mission mission = new Mission();
                mission.Name = levelName;
                // Each mission gets exactly two slots of each kind, matching the last table
                // dimension.
                mission.KillTasks = new Task[2]; mission.CollectTasks = new Task[2];
                // Slots 0 and 1 keep their table order, which is the order LevelMissionLoader
                // fills its sprites and labels in.
                for (int i = 0;i < 2;i++)
                {
                    // Copies references rather than creating new tasks, so the table entry and the
                    // mission share one Task object.
                    mission.KillTasks[i] = levelKillTasks[map - 1, lvl - 1, i];
                    mission.CollectTasks[i] = levelCollectTasks[map - 1, lvl - 1, i];
                }

                AllMissions[ID] = mission;
                ID++;
            }
        }
    }

    /// <summary>
    /// Searches by exact, case-sensitive name and returns the first match, or null when nothing
    /// matches or AllMissions is null or empty. Callers test the result with if(mission) through
    /// AchivableItem's bool conversion.
    /// </summary>
    public Mission GetMission(string name)
    {
        if(AllMissions != null && AllMissions.Length > 0)
        {
            for (int i = 0; i < AllMissions.Length; i++)
            {
                // Each slot must be non-null here; Initialize fills all sixteen.
                if (AllMissions[i].Name == name) 
                    return AllMissions[i];
            }
        }


        // Also reached for a scene name outside the four-by-four grid; LevelMissionLoader then
        // leaves its slots as they were.
        return null;
    }

    public void Requiry()
    {

    }

    /// <summary>
    /// Lets callers write if(instance)-style tests; the != inside is a reference comparison because
    /// the class defines no != operator.
    /// </summary>
    public static implicit operator bool(MissionAndAchivement obj)
    {
        return obj != null;
    }
}
