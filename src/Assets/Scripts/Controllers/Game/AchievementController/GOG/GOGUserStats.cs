/*
 * Keeps GOG achievement progress in a static dictionary that is keyed by achievement id and
 * persisted to one binary file under Application.persistentDataPath. Init must run first: it loads
 * the file if it exists, and otherwise builds fresh zero-progress records from the
 * gog_Achievements table. Callers then read and update records by passing the id's enum member
 * name as a string. StoreStats writes the whole dictionary back to disk. When loading, a custom
 * SerializationBinder limits which types the BinaryFormatter may create from the file.
 */
using System.Collections.Generic;
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Assets.Scripts.Controllers.Game.AchievementController.GOG;

namespace Assets.Scripts.Controllers.Game.AchievementController.GOG
{
/// <summary>
/// Root object written to and read from the save file, so the dictionary is serialized as a single
/// graph.
/// </summary>
[System.Serializable]
	public class GOGAchievement_File {
        public Dictionary<GOGStatsAndAchievements.AchievementGOG, GOGAchievement_Save> g_achievements;

        public GOGAchievement_File(Dictionary<GOGStatsAndAchievements.AchievementGOG, GOGAchievement_Save> dict) {
            this.g_achievements = dict;
        }
    }


    /// <summary>
    /// Mutable per-achievement record, and the public fields are the serialized state. The setters
    /// in GOGUserStats change progress and completed in place on the instance held by the
    /// dictionary.
    /// </summary>
    [System.Serializable]
    public class GOGAchievement_Save
    {       
        public GOGStatsAndAchievements.AchievementGOG id;
		public string name;
		public string description;
		public int progress;
		public int maxCount;
        public bool completed;

        /// <summary>
        /// A new record always starts with completed false. Progress is taken as given, and
        /// InitDictionary passes 0.
        /// </summary>
        public GOGAchievement_Save(GOGStatsAndAchievements.AchievementGOG id, string name, string desc, int count, int maxcount)
        {
            this.id = id;
            this.name = name;
            this.progress = count;
            this.description = desc;
            this.maxCount = maxcount;
            this.completed = false;
        }
      }

    /// <summary>
    /// Installed only on the deserializing formatter in Load. Any type it rejects makes Deserialize
    /// throw, so Load fails rather than returning partial data.
    /// </summary>
    internal sealed class AchievementSaveBinder : SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            // Joins the names into an assembly-qualified string. If the type cannot be resolved,
            // GetType returns null and the code falls through to the exception.
            Type type = Type.GetType(typeName + ", " + assemblyName);
            if (type != null && IsAllowed(type))
                return type;

            throw new SerializationException("Unexpected type in achievement save: " + typeName);
        }

        private static bool IsAllowed(Type type)
        {
            // Arrays are judged by their innermost element type, so int[][] is checked as int.
            while (type.IsArray)
                type = type.GetElementType();

            if (type.IsPrimitive || type == typeof(string))
                return true;

            // Admits every type defined in the same assembly as GOGUserStats.
            if (type.Assembly == typeof(GOGUserStats).Assembly)
                return true;

            // Admits Dictionary, List and other generic collection types by namespace alone,
            // without checking their type arguments.
            return type.Namespace == "System.Collections.Generic";
        }
    }

    public class GOGUserStats
    {
        /// <summary>
        /// Guards Init, so the load-or-build step runs at most once per process.
        /// </summary>
        private static bool isInited = false;

        /// <summary>
        /// The dictionary that all lookups and setters read. Load replaces the whole object, while
        /// InitDictionary points it at g_achievements.
        /// </summary>
        public static GOGAchievement_File ach_file = new GOGAchievement_File(new Dictionary<GOGStatsAndAchievements.AchievementGOG, GOGAchievement_Save>());
        /// <summary>
        /// Filled only by InitDictionary. After a successful Load it stays empty and is no longer
        /// the dictionary in use.
        /// </summary>
        public static Dictionary<GOGStatsAndAchievements.AchievementGOG, GOGAchievement_Save> g_achievements = new Dictionary<GOGStatsAndAchievements.AchievementGOG, GOGAchievement_Save>();


        /// <summary>
        /// Default table used only when no save file exists. The last number in each entry becomes
        /// maxCount, the clamp for progress. Once a file has been loaded, entries added here do not
        /// appear until that file is gone. The ACH_COMPLETE_ALL_ACHIEVEMENTS maxCount of 25 equals
        /// the number of other entries.
        /// </summary>
        public static GOGStatsAndAchievements.GOGAchievement_t[] gog_Achievements =
        {
            new GOGStatsAndAchievements.GOGAchievement_t(GOGStatsAndAchievements.AchievementGOG.ACH_START_PARTY_HARD, "Start Party Hard", "Start Party Hard", 1),
            new GOGStatsAndAchievements.GOGAchievement_t(GOGStatsAndAchievements.AchievementGOG.ACH_PLAY_100_TIMES, "Clubber", "Play Party Hard 100 times",100),
            new GOGStatsAndAchievements.GOGAchievement_t(GOGStatsAndAchievements.AchievementGOG.ACH_KILL_1K_PEOPLE, "Butcher", "Kill 1000 people",1000),
            new GOGStatsAndAchievements.GOGAchievement_t(GOGStatsAndAchievements.AchievementGOG.ACH_USE_TRAPS_50_TIMES, "Wait, It Will Be Fun", "Use traps 50 times",50),
            new GOGStatsAndAchievements.GOGAchievement_t(GOGStatsAndAchievements.AchievementGOG.ACH_HIDE_30_BODIES, "Garbage Collector", "Hide body 30 times",30),
            new GOGStatsAndAchievements.GOGAchievement_t(GOGStatsAndAchievements.AchievementGOG.ACH_PASS_LEVEL_WITHOUT_TRAPS, "Blind", "Pass level without traps 3 times",3),
            new GOGStatsAndAchievements.GOGAchievement_t(GOGStatsAndAchievements.AchievementGOG.ACH_KILL_5_PEOPLE_IN_ROW, "Murderer", "Kill 10 people in a row",1),
            new GOGStatsAndAchievements.GOGAchievement_t(GOGStatsAndAchievements.AchievementGOG.ACH_KILL_10_PEOPLE_IN_ROW, "Slayer", "Kill 15 people in a row",1),
            new GOGStatsAndAchievements.GOGAchievement_t(GOGStatsAndAchievements.AchievementGOG.ACH_KILL_15_PEOPLE_IN_ROW, "Hellhound", "Kill 20 people in a row",1),
            new GOGStatsAndAchievements.GOGAchievement_t(GOGStatsAndAchievements.AchievementGOG.ACH_ESCAPE_FROM_COP, "Catch me if you can", "Escape from cop",1),
            new GOGStatsAndAchievements.GOGAchievement_t(GOGStatsAndAchievements.AchievementGOG.ACH_DIE_100_TIMES, "Unbowed", "Die 100 times",100),
            new GOGStatsAndAchievements.GOGAchievement_t(GOGStatsAndAchievements.AchievementGOG.ACH_KILL_CALLING_COP, "Hey, Stop!", "Kill person who runs to call police 15 times",15),
            new GOGStatsAndAchievements.GOGAchievement_t(GOGStatsAndAchievements.AchievementGOG.ACH_KILL_VEGAS_THIEVES, "Retribution", "Kill all robers in Casino level",1),
            new GOGStatsAndAchievements.GOGAchievement_t(GOGStatsAndAchievements.AchievementGOG.ACH_COMPLETE_GAME, "Mmmaniac!", "Complete the game",1),
            new GOGStatsAndAchievements.GOGAchievement_t(GOGStatsAndAchievements.AchievementGOG.ACH_LOSE_LEVEL_1_ALIVE, "Loser", "Lose level with 1 alive person",1),   
            new GOGStatsAndAchievements.GOGAchievement_t(GOGStatsAndAchievements.AchievementGOG.ACH_COMPLETE_ALL_ACHIEVEMENTS, "Lol, Really?", "Complete all achievements",25),            
            new GOGStatsAndAchievements.GOGAchievement_t(GOGStatsAndAchievements.AchievementGOG.ACH_GET_ASS_KICKING_FOR_DANCE, "I'm sexy and i know it!", "Get your ass kicked for dance",1),
            new GOGStatsAndAchievements.GOGAchievement_t(GOGStatsAndAchievements.AchievementGOG.ACH_KILL_30_STUNNED, "Sweet dreams", "Kill 50 stunned persons",50),
            new GOGStatsAndAchievements.GOGAchievement_t(GOGStatsAndAchievements.AchievementGOG.ACH_KILL_50_WITH_HORSE, "Jokey", "Kill 50 persons with horse",50),
            new GOGStatsAndAchievements.GOGAchievement_t(GOGStatsAndAchievements.AchievementGOG.ACH_COMPLETE_LEVEL_IN_3_MIN, "Runner", "Complete level in 3 minutes",1),
            new GOGStatsAndAchievements.GOGAchievement_t(GOGStatsAndAchievements.AchievementGOG.ACH_KILL_10_PEOPLE_WITH_CAR, "Rider on the storm", "Kill 15 persons with one car",1),
            new GOGStatsAndAchievements.GOGAchievement_t(GOGStatsAndAchievements.AchievementGOG.ACH_POISON_100_PEOPLE, "Venomous rush", "Poison 100 people",100),
            new GOGStatsAndAchievements.GOGAchievement_t(GOGStatsAndAchievements.AchievementGOG.ACH_COMPLETE_LEVEL_WITH_FBI, "Cunning", "Complete level with FBI",1),
            new GOGStatsAndAchievements.GOGAchievement_t(GOGStatsAndAchievements.AchievementGOG.ACH_KILL_20_PEOPLE_WITHOUT_ALARM, "Shadow master", "Kill 30 people without alarm in one level",1),
            new GOGStatsAndAchievements.GOGAchievement_t(GOGStatsAndAchievements.AchievementGOG.ACH_COMPLETE_LEVEL_WITHOUT_FOUND_BODY, "Ninja", "Complete level without found body",1 ),
            new GOGStatsAndAchievements.GOGAchievement_t(GOGStatsAndAchievements.AchievementGOG.ACH_ESCAPE_COP_5_TIMES, "Chase breakers","Escape cop 5 times",1)
        };


        /// <summary>
        /// Scans every record and compares the string with the enum member name using
        /// case-sensitive ordinal Equals. An unknown name changes nothing. This method never sets
        /// completed.
        /// </summary>
        public static void SetStat(string name, int nData)
        {
	        // Find stat 	        
            foreach(KeyValuePair<GOGStatsAndAchievements.AchievementGOG, GOGAchievement_Save> ach in ach_file.g_achievements)
            {
                if (ach.Key.ToString().Equals(name))
                {
                    ach.Value.progress = nData;

                    // Only the upper bound is clamped. For example, 1200 on ACH_KILL_1K_PEOPLE
                    // stores 1000, 400 stores 400, and a negative value is stored unchanged.
                    if (ach.Value.maxCount < nData)
                        ach.Value.progress = ach.Value.maxCount;

                    break;
                }
            }
        }


        /// <summary>
        /// Changes exist only in memory until this is called. It always returns true if no
        /// exception is thrown.
        /// </summary>
        public static bool StoreStats()
        {
            return Save();
        }

        // This is called whenever a user has got an achievement, more or less.
        public static void SetAchievement(string name)
        {
            foreach (KeyValuePair<GOGStatsAndAchievements.AchievementGOG, GOGAchievement_Save> ach in ach_file.g_achievements)
            {
                if (ach.Key.ToString().Equals(name))
                {
                    // Filling progress to maxCount keeps GetStat consistent with the unlocked
                    // state.
                    ach.Value.progress = ach.Value.maxCount;
                    ach.Value.completed = true;
                    break;
                }
            }
        }

        /// <summary>
        /// Reads only the in-memory state, so before Init every name is reported as unknown.
        /// </summary>
        public static bool GetAchievement(string name,out bool completed)
        {
            foreach (KeyValuePair<GOGStatsAndAchievements.AchievementGOG, GOGAchievement_Save> ach in ach_file.g_achievements)
            {
                if (ach.Key.ToString().Equals(name))
                {
                    completed = ach.Value.completed;
                    // True for a record that exists, locked or not; an unknown name yields false
                    // for both.
                    return true;
                }
            }

            completed = false;
            return completed;
        }

        /// <summary>
        /// Looks up the display text stored in the record. For loaded data this is the text saved
        /// in the file, not the text in gog_Achievements.
        /// </summary>
        public static string GetAchievementDisplayAttribute(string name,string attribute)
        {
            foreach (KeyValuePair<GOGStatsAndAchievements.AchievementGOG, GOGAchievement_Save> ach in ach_file.g_achievements)
            {
                if (ach.Key.ToString().Equals(name))
                {
                    // Only "name" and "desc" return a value. Any other attribute falls through to
                    // String.Empty. A null attribute throws NullReferenceException once a record matches.
                    if (attribute.Equals("name"))                    
                        return ach.Value.name;                    
                    else if (attribute.Equals("desc"))                    
                        return ach.Value.description;                    
                }
            }

            return String.Empty;
        }


        /// <summary>
        /// An unknown name reports 0, the same value as a known record with no progress.
        /// </summary>
        public static void GetStat(string name, out int value)
        {
            foreach (KeyValuePair<GOGStatsAndAchievements.AchievementGOG, GOGAchievement_Save> ach in ach_file.g_achievements)
            {
                if (ach.Key.ToString().Equals(name))
                {
                    value = ach.Value.progress;
                    return;
                }
            }
            value = 0;
        }


        /// <summary>
        /// If Load throws, for example on a binder rejection or a corrupt file, isInited stays
        /// false and the exception reaches the caller.
        /// </summary>
        public static void Init()
        {
            if (!isInited)
            {
                // An existing file takes priority over the default table, so saved progress is
                // never reset by this call.
                bool loaded = Load();
                if (!loaded)                
                        InitDictionary();               
                    
                isInited = true;
            }
        }


        /// <summary>
        /// Add throws on a duplicate key, so this must run only once and the table must not repeat
        /// an id. The isInited guard in Init ensures the single run.
        /// </summary>
        private static void InitDictionary()
        {
            foreach(GOGStatsAndAchievements.GOGAchievement_t ach in gog_Achievements)
            {
                g_achievements.Add(ach.id, new GOGAchievement_Save(ach.id, ach.name, ach.description, 0, ach.maxCount));
            }

            // Makes ach_file share the same dictionary instance, so updates through either
            // reference are the same updates.
            ach_file.g_achievements = g_achievements;
        }


        private static bool Save()
        {
            // No binder is set here, because the binder only matters when reading.
            BinaryFormatter bf = new BinaryFormatter();
            // File.Create truncates any existing save, so each call writes a full snapshot. If
            // Serialize throws, the stream is not closed here.
            FileStream file = File.Create(Application.persistentDataPath + "/stnemeveihca.gd"); 

            bf.Serialize(file, ach_file); // ach_file contem a lista com os dados.
            file.Close();
            return true;
        }

        private static bool Load()
        {
            // A missing file returns false, which makes Init build defaults instead.
            if (File.Exists(Application.persistentDataPath + "/stnemeveihca.gd"))
            {
                BinaryFormatter bf = new BinaryFormatter();
                bf.Binder = new AchievementSaveBinder();
                FileStream file = File.Open(Application.persistentDataPath + "/stnemeveihca.gd", FileMode.Open);
                try
                {
                    // The cast assumes the root object is a GOGAchievement_File. Any other root
                    // type throws InvalidCastException after deserialization.
                    ach_file = (GOGAchievement_File)bf.Deserialize(file);
                }
                finally
                {
                    // The finally block closes the stream even when deserialization or the cast
                    // throws.
                    file.Close();
                }
                return true;
            }
            return false;

        }


    }

}
