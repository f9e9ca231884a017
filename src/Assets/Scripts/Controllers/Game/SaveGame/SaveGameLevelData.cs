/*
 * Stores one stage's saved progress: its number and stage enum, a flyer name, a completed flag
 * that SaveGameData also treats as unlocked, the best score, the best time and the characters it
 * was finished with. Number, enum and flyer are fixed at construction. The flag is set and never
 * cleared, the score and time setters keep only the best value, and AddCompletedCharacter skips
 * repeats.
 */
namespace Assets.Scripts.Controllers.Game.SaveGame
{
    using Assets.Scripts.Npc;
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    [Serializable]
    public class SaveGameLevelData
    {
        private int levelNumber;
        private LevelManager.Levels level;
        private bool completed;
        private string flyerName;
        private int score;
        private int time;
        private List<NpcStatusData.PlayerTypeE> completedWithCharacter;
        private List<NpcStatusData.PlayerTypeE> completedWithCharacterNew;

        public SaveGameLevelData(int num, LevelManager.Levels lev, string flyer)
        {
            this.levelNumber = num;
            this.level = lev;
            this.flyerName = flyer;
            this.score = 0;
            this.time = 0;
            this.completedWithCharacter = new List<NpcStatusData.PlayerTypeE>();
            this.completedWithCharacterNew = new List<NpcStatusData.PlayerTypeE>();
        }

        public int LevelNumber
        {
            get
            {
                return this.levelNumber;
            }
        }

        public LevelManager.Levels Level
        {
            get
            {
                return this.level;
            }
        }

        public bool IsCompleted
        {
            get
            {
                return this.completed;
            }
        }

        public string FlyerName
        {
            get
            {
                return this.flyerName;
            }
        }

        public void CompleteLevel()
        {
            this.completed = true;
        }

        /// <summary>
        /// Keeps the highest value: at 120, setting 90 leaves 120 and setting 150 stores 150.
        /// </summary>
        public int Score
        {
            get
            {
                return this.score;
            }
            set
            {
                if (value > this.score)
                {
                    this.score = value;
                }
            }
        }

        /// <summary>
        /// Zero means no time yet, so the first value is taken as it is; after that only a
        /// positive, smaller value replaces it. Example: 45 is stored, 60 is ignored, 30 replaces
        /// it, and 0 is ignored.
        /// </summary>
        public int Time
        {
            get
            {
                return this.time;
            }
            set
            {
                if (this.time == 0)
                {
                    this.time = value;
                }
                else if ((value > 0) && (value < this.time))
                {
                    this.time = value;
                }
            }
        }

        /// <summary>
        /// Returns completedWithCharacterNew itself rather than a copy, so callers change the
        /// stored list directly; unlike the methods below, it does not replace a null list.
        /// </summary>
        public List<NpcStatusData.PlayerTypeE> CompletedWithCharacter
        {
            get
            {
                return this.completedWithCharacterNew;
            }
        }

        /// <summary>
        /// Builds a new list of distinct entries in first-seen order, recreating the stored list
        /// first if it is null.
        /// </summary>
        public List<NpcStatusData.PlayerTypeE> GetUniqueCompletedWithCharacterList()
        {
            if (this.completedWithCharacterNew == null)
            {
                this.completedWithCharacterNew = new List<NpcStatusData.PlayerTypeE>();
            }
            List<NpcStatusData.PlayerTypeE> uniqueList = new List<NpcStatusData.PlayerTypeE>();
            this.completedWithCharacterNew.ForEach(delegate(NpcStatusData.PlayerTypeE npc)
            {
                if (!uniqueList.Contains(npc))
                {
                    uniqueList.Add(npc);
                }
            });
            return uniqueList;
        }

        public void AddCompletedCharacter(NpcStatusData.PlayerTypeE npc)
        {
            Debug.Log("AddCompletedCharacter" + npc);
            if (this.completedWithCharacterNew == null)
            {
                this.completedWithCharacterNew = new List<NpcStatusData.PlayerTypeE>();
            }
            // Common is never recorded, and a type already present is not added twice.
            if (npc.Equals(NpcStatusData.PlayerTypeE.Common))
            {
                return;
            }
            if (!this.completedWithCharacterNew.Contains(npc))
            {
                this.completedWithCharacterNew.Add(npc);
            }
            Debug.Log("AddCompletedCharacter" + npc);
        }

        /// <summary>
        /// Each call creates a new record that belongs to no pool; FindLevelData returns it on a
        /// miss.
        /// </summary>
        public static SaveGameLevelData NullSaveGameLevelData()
        {
            return new SaveGameLevelData(0, LevelManager.Levels.Lvl01, string.Empty);
        }
    }
}
