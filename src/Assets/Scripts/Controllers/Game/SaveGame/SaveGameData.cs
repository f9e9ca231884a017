/*
 * Holds one player's progress as serializable data: a pool of stage records, a pool of item
 * unlocks, a pool of character unlocks, the current stage number and two version stamps. The
 * constructor builds fresh pools and stamps the newest versions. CheckForUpdates upgrades a save
 * with an older stamp one step at a time, adding stage and character records and collapsing
 * duplicate stage numbers. Stage lookups scan the pool for a matching LevelNumber, and a stage
 * counts as open once its completed flag is set, which NextLevel does for the stage it moves to.
 * Some methods call SaveGameController.Instance.Save themselves, while others leave saving to the
 * caller.
 */
namespace Assets.Scripts.Controllers.Game.SaveGame
{
    using Assets.Scripts.Item;
    using Assets.Scripts.Npc;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;

    [Serializable]
    public class SaveGameData
    {
        /// <summary>
        /// Newest save layout; CheckForUpdates upgrades any save whose currentVersion is lower,
        /// comparing by the enum's numeric values.
        /// </summary>
        private const SaveVersionList VERSION = SaveVersionList.v5;
        /// <summary>
        /// Compared for exact equality in NeedRewriteSavegameAndLoosAllProgress; unlike VERSION, it
        /// has no upgrade path.
        /// </summary>
        private const int ASSEMBLE_VERSION = 10;
        /// <summary>
        /// Written only through the CurrentLevelNum setter, so NextLevel, which changes
        /// currentLevelNum directly, leaves it unchanged.
        /// </summary>
        private int playedLevelNum;
        /// <summary>
        /// Matched against SaveGameLevelData.LevelNumber rather than used as a list index, so it
        /// can also hold the file id of a workshop entry.
        /// </summary>
        private int currentLevelNum;
        private List<int> completedLevels;
        /// <summary>
        /// Built-in stages use numbers 0 to 28 in list order, and workshop stages are appended with
        /// their file id as the number. Most lookups take the first entry with a matching number.
        /// </summary>
        private List<SaveGameLevelData> levelPool;
        private List<SaveGameItemData> itemPool;
        private List<SaveGameCharacterData> characterPool;
        /// <summary>
        /// Version stamp of the stored data; the constructor sets it to VERSION, so only saves
        /// stamped by an older layout go through the upgrade steps.
        /// </summary>
        private SaveVersionList currentVersion;
        private int currentAssembleVesion;

        /// <summary>
        /// ResetSaveGameToDefault runs first and already calls Save, so at that moment itemPool,
        /// characterPool and both version fields still hold their default values.
        /// </summary>
        public SaveGameData()
        {
            this.ResetSaveGameToDefault();
            this.completedLevels = new List<int>();
            this.itemPool = new List<SaveGameItemData>();
            this.GenerateItemPool();
            this.characterPool = new List<SaveGameCharacterData>();
            this.GenerateCharacterPool();
            // Stamping the newest versions means a fresh save never runs the upgrade steps in
            // CheckForUpdates, and NeedRewriteSavegameAndLoosAllProgress returns false for it.
            this.currentVersion = VERSION;
            this.currentAssembleVesion = ASSEMBLE_VERSION;
        }

        /// <summary>
        /// Drops all stage progress, sets currentLevelNum back to 0, rebuilds the stage pool from
        /// GenerateLevelPool and then saves; item and character unlocks are left as they are.
        /// </summary>
        public void ResetSaveGameToDefault()
        {
            if (this.completedLevels != null)
            {
                this.completedLevels.Clear();
            }
            this.completedLevels = new List<int>();
            
            // Clearing the old list before replacing it means a caller still holding it from
            // LevelPool or GetLevelPool sees it empty rather than with stale progress.
            if (this.levelPool != null)
            {
                this.levelPool.Clear();
            }
            this.levelPool = new List<SaveGameLevelData>();
            this.currentLevelNum = 0;
            // The list is new and empty here, so GenerateLevelPool leaves exactly its 29 default
            // entries.
            this.GenerateLevelPool();
            SaveGameController.Instance.Save();
        }

        /// <summary>
        /// Returns the live list, not a copy; an upgrade in UpdateSaveGameData replaces levelPool,
        /// so a reference taken earlier no longer matches it.
        /// </summary>
        public List<SaveGameLevelData> LevelPool
        {
            get { return this.levelPool; }
        }

        /// <summary>
        /// Numbers run 0 to 28 in the order added, so in a fresh pool an entry's LevelNumber equals
        /// its index. Calling this on a non-empty pool appends duplicates that first-match lookups
        /// never return.
        /// </summary>
        public void GenerateLevelPool()
        {
            SaveGameLevelData tutorial = new SaveGameLevelData(0, LevelManager.Levels.DevLv08Tutorial, "Flyer_House");
            this.levelPool.Add(tutorial);
            SaveGameLevelData neighborhood = new SaveGameLevelData(1, LevelManager.Levels.Lvl01, "Flyer_House");
            this.levelPool.Add(neighborhood);
            SaveGameLevelData rancho = new SaveGameLevelData(2, LevelManager.Levels.Lvl03Rancho, "Flyer_Biker");
            this.levelPool.Add(rancho);
            SaveGameLevelData vegas = new SaveGameLevelData(3, LevelManager.Levels.Lvl05Vegas, "Flyer_Casino");
            this.levelPool.Add(vegas);
            SaveGameLevelData neon = new SaveGameLevelData(4, LevelManager.Levels.Lvl02Neon, "Flyer_Pool");
            this.levelPool.Add(neon);
            SaveGameLevelData yacht = new SaveGameLevelData(5, LevelManager.Levels.DevLvl06Yacht, "Flyer_Boat");
            this.levelPool.Add(yacht);
            SaveGameLevelData miami = new SaveGameLevelData(6, LevelManager.Levels.DevLvl07Miami, "Flyer_Miami");
            this.levelPool.Add(miami);
            SaveGameLevelData bus = new SaveGameLevelData(7, LevelManager.Levels.DevLv010Bus, "Flyer_Bus");
            this.levelPool.Add(bus);
            SaveGameLevelData sawmill = new SaveGameLevelData(8, LevelManager.Levels.Lvl04SawmillP, "Flyer_OpenAir");
            this.levelPool.Add(sawmill);
            SaveGameLevelData roof = new SaveGameLevelData(9, LevelManager.Levels.Lvl02Roof, "Flyer_Neon");
            this.levelPool.Add(roof);
            SaveGameLevelData halloween = new SaveGameLevelData(10, LevelManager.Levels.DevLv09Halloween, "Flyer_Halloween");
            this.levelPool.Add(halloween);
            SaveGameLevelData campus = new SaveGameLevelData(11, LevelManager.Levels.DevLv011Campus, "Flyer_Campus");
            this.levelPool.Add(campus);
            SaveGameLevelData metro = new SaveGameLevelData(12, LevelManager.Levels.DevLv012Metro, "Flyer_Metro");
            this.levelPool.Add(metro);
            SaveGameLevelData hellsing = new SaveGameLevelData(13, LevelManager.Levels.DevLvl01Dirt, "Flyer_House");
            this.levelPool.Add(hellsing);
            SaveGameLevelData metro_bonus = new SaveGameLevelData(14, LevelManager.Levels.DevLv012MetroBonus, "Flyer_House");
            this.levelPool.Add(metro_bonus);
            SaveGameLevelData neon_bonus = new SaveGameLevelData(15, LevelManager.Levels.Lvl02NeonBonus, "Flyer_Biker");
            this.levelPool.Add(neon_bonus);
            SaveGameLevelData sawmill_bonus = new SaveGameLevelData(16, LevelManager.Levels.Lvl04SawmillBonus, "Flyer_Casino");
            this.levelPool.Add(sawmill_bonus);
            SaveGameLevelData vegas_bonus = new SaveGameLevelData(17, LevelManager.Levels.Lvl05VegasBonus, "Flyer_Pool");
            this.levelPool.Add(vegas_bonus);
            SaveGameLevelData yacht_bonus = new SaveGameLevelData(18, LevelManager.Levels.DevLvl06YachtBonus, "Flyer_Boat");
            this.levelPool.Add(yacht_bonus);
            SaveGameLevelData miami_bonus = new SaveGameLevelData(19, LevelManager.Levels.Lvl01Bonus, "Flyer_Miami");
            this.levelPool.Add(miami_bonus);
            SaveGameLevelData halloween_bonus = new SaveGameLevelData(20, LevelManager.Levels.DevLv09HalloweenBonus, "Flyer_Bus");
            this.levelPool.Add(halloween_bonus);
            SaveGameLevelData van_killer = new SaveGameLevelData(21, LevelManager.Levels.LvlVanKiller, "Flyer_Bus");
            this.levelPool.Add(van_killer);
            SaveGameLevelData dlc2_getto = new SaveGameLevelData(22, LevelManager.Levels.DLC2Getto, "Flyer_Bus");
            this.levelPool.Add(dlc2_getto);
            // Stage 22 is marked completed as soon as it is created, which makes it open from the
            // start in IsLevelOpen; the upgrade steps do the same for their copies.
            dlc2_getto.CompleteLevel();
            SaveGameLevelData dlc2_police = new SaveGameLevelData(23, LevelManager.Levels.DLC2PoliceDepartment, "Flyer_Bus");
            this.levelPool.Add(dlc2_police);
            SaveGameLevelData dlc2_porn = new SaveGameLevelData(24, LevelManager.Levels.DLC2PornStudio, "Flyer_Bus");
            this.levelPool.Add(dlc2_porn);
            SaveGameLevelData dlc2_sky = new SaveGameLevelData(25, LevelManager.Levels.DLC2SkyScrapper, "Flyer_Bus");
            this.levelPool.Add(dlc2_sky);
            SaveGameLevelData dlc2_airport = new SaveGameLevelData(26, LevelManager.Levels.DLC2BonusAirport, "Flyer_Bus");
            this.levelPool.Add(dlc2_airport);
            SaveGameLevelData dlc2_lab = new SaveGameLevelData(27, LevelManager.Levels.DLC2BonusLab, "Flyer_Bus");
            this.levelPool.Add(dlc2_lab);
            SaveGameLevelData dlc2_desert = new SaveGameLevelData(28, LevelManager.Levels.DLC2BonusDesert, "Flyer_Bus");
            this.levelPool.Add(dlc2_desert);
        }
        /// <summary>
        /// The generated pool holds only these two ids, so IsOpenItem returns false for any other
        /// id, and OpenItem on another id changes nothing but still saves.
        /// </summary>
        public void GenerateItemPool()
        {
            this.itemPool.Add(new SaveGameItemData(ItemTemplate.ItemTidE.Baton));
            this.itemPool.Add(new SaveGameItemData(ItemTemplate.ItemTidE.BombWithRemoteControll));
        }

        /// <summary>
        /// Common is opened at creation and sits at index 0; the other five start locked.
        /// </summary>
        public void GenerateCharacterPool()
        {
            this.characterPool.Add(new SaveGameCharacterData(NpcStatusData.PlayerTypeE.Common));
            this.characterPool[0].OpenCharacter();
            this.characterPool.Add(new SaveGameCharacterData(NpcStatusData.PlayerTypeE.Policeman));
            this.characterPool.Add(new SaveGameCharacterData(NpcStatusData.PlayerTypeE.Ninja));
            this.characterPool.Add(new SaveGameCharacterData(NpcStatusData.PlayerTypeE.Girl));
            this.characterPool.Add(new SaveGameCharacterData(NpcStatusData.PlayerTypeE.Woodman));
            this.characterPool.Add(new SaveGameCharacterData(NpcStatusData.PlayerTypeE.Hellsing));
        }

        /// <summary>
        /// Marks every entry carrying currentLevelNum, not just the first, with the same effect as
        /// CompleteLevel(); it does not save.
        /// </summary>
        public void CompleteCurrentLevel()
        {
            this.levelPool.ForEach(delegate(SaveGameLevelData e)
            {
                if (e.LevelNumber == this.currentLevelNum)
                {
                    e.CompleteLevel();
                }
            });
        }

        /// <summary>
        /// Sets the flag on every record with this id, then saves even if none matched.
        /// </summary>
        public void OpenItem(ItemTemplate.ItemTidE tid)
        {
            this.itemPool.ForEach(delegate(SaveGameItemData e)
            {
                if (e.ItemTid == tid)
                {
                    e.OpenItem();
                }
            });
            SaveGameController.Instance.Save();
        }

        /// <summary>
        /// Opens every matching record, then reports the event to analytics and saves; both happen
        /// even when no record has this type.
        /// </summary>
        public void OpenCharacter(NpcStatusData.PlayerTypeE type)
        {
            this.characterPool.ForEach(delegate(SaveGameCharacterData e)
            {
                if (e.CharacterType == type)
                {
                    e.OpenCharacter();
                }
            });
            GameAnalyticsController.OpenCharacterEvent(type);
            SaveGameController.Instance.Save();
        }

        /// <summary>
        /// Reads only the first record with this id; an id with no record counts as locked.
        /// </summary>
        public bool IsOpenItem(ItemTemplate.ItemTidE tid)
        {
            foreach (SaveGameItemData item in this.itemPool)
            {
                if (item.ItemTid == tid)
                {
                    return item.IsOpen;
                }
            }
            return false;
        }

        /// <summary>
        /// Reads only the first matching record; a save upgraded through UpdateToVersion3 can hold
        /// Hellsing twice, and both copies agree as long as they are opened through OpenCharacter.
        /// </summary>
        public bool IsOpenCharacter(NpcStatusData.PlayerTypeE type)
        {
            foreach (SaveGameCharacterData character in this.characterPool)
            {
                if (character.CharacterType == type)
                {
                    return character.IsOpen;
                }
            }
            return false;
        }

        /// <summary>
        /// Each pass calls CreateCopy, runs one step and recurses through UpdateSaveGameData, then
        /// saves again as each frame unwinds. Example: a v2 save runs CreateCopy at v2, v3 and v4,
        /// then the steps to v3, v4 and v5. It saves six times, once inside each step and once per
        /// frame. A save stamped at v5 or above is left untouched.
        /// </summary>
        public void CheckForUpdates()
        {
            if (this.currentVersion < VERSION)
            {
                SaveGameController.Instance.CreateCopy();
                this.UpdateSaveGameData();
                SaveGameController.Instance.Save();
            }
        }

        /// <summary>
        /// Each case bumps currentVersion before it recurses, so the recursion ends. A save with no
        /// version (def) is upgraded as a v1 save.
        /// </summary>
        private void UpdateSaveGameData()
        {
            switch (this.currentVersion)
            {
                case SaveVersionList.def:
                case SaveVersionList.v1:
                    this.UpdateToVersion2();
                    break;

                case SaveVersionList.v2:
                    this.UpdateToVersion3();
                    break;

                case SaveVersionList.v3:
                    this.UpdateToVersion4();
                    break;

                case SaveVersionList.v4:
                    this.UpdateToVersion5();
                    break;
            }
            // Later steps add some stages again; only the first entry of each stage is kept.
            this.levelPool = this.levelPool.GroupBy(e => e.LevelNumber).Select(e => e.First()).ToList();
            this.CheckForUpdates();
        }

        /// <summary>
        /// Each step saves after bumping the version but before adding its stages. Example: a v1
        /// save passes through all four steps and is given stages 22 to 25 four times and 26 to 28
        /// three times; UpdateSaveGameData keeps only the first copy, the one the lookups see.
        /// </summary>
        private void UpdateToVersion2()
        {
            Debug.Log("UpdateToVersion2");
            this.currentVersion = SaveVersionList.v2;
            SaveGameController.Instance.Save();
            // Stages 14 to 20 are added only by this step; 21 is added again by UpdateToVersion3.
            SaveGameLevelData metro_bonus = new SaveGameLevelData(14, LevelManager.Levels.DevLv012MetroBonus, "Flyer_House");
            this.levelPool.Add(metro_bonus);
            SaveGameLevelData neon_bonus = new SaveGameLevelData(15, LevelManager.Levels.Lvl02NeonBonus, "Flyer_Biker");
            this.levelPool.Add(neon_bonus);
            SaveGameLevelData sawmill_bonus = new SaveGameLevelData(16, LevelManager.Levels.Lvl04SawmillBonus, "Flyer_Casino");
            this.levelPool.Add(sawmill_bonus);
            SaveGameLevelData vegas_bonus = new SaveGameLevelData(17, LevelManager.Levels.Lvl05VegasBonus, "Flyer_Pool");
            this.levelPool.Add(vegas_bonus);
            SaveGameLevelData yacht_bonus = new SaveGameLevelData(18, LevelManager.Levels.DevLvl06YachtBonus, "Flyer_Boat");
            this.levelPool.Add(yacht_bonus);
            SaveGameLevelData miami_bonus = new SaveGameLevelData(19, LevelManager.Levels.Lvl01Bonus, "Flyer_Miami");
            this.levelPool.Add(miami_bonus);
            SaveGameLevelData halloween_bonus = new SaveGameLevelData(20, LevelManager.Levels.DevLv09HalloweenBonus, "Flyer_Bus");
            this.levelPool.Add(halloween_bonus);
            SaveGameLevelData van_killer = new SaveGameLevelData(21, LevelManager.Levels.LvlVanKiller, "Flyer_Bus");
            this.levelPool.Add(van_killer);
            SaveGameLevelData dlc2_getto = new SaveGameLevelData(22, LevelManager.Levels.DLC2Getto, "Flyer_Bus");
            this.levelPool.Add(dlc2_getto);
            dlc2_getto.CompleteLevel();
            SaveGameLevelData dlc2_police = new SaveGameLevelData(23, LevelManager.Levels.DLC2PoliceDepartment, "Flyer_Bus");
            this.levelPool.Add(dlc2_police);
            SaveGameLevelData dlc2_porn = new SaveGameLevelData(24, LevelManager.Levels.DLC2PornStudio, "Flyer_Bus");
            this.levelPool.Add(dlc2_porn);
            SaveGameLevelData dlc2_sky = new SaveGameLevelData(25, LevelManager.Levels.DLC2SkyScrapper, "Flyer_Bus");
            this.levelPool.Add(dlc2_sky);
        }

        /// <summary>
        /// Runs for every save stamped below v3, after UpdateToVersion2 where needed, and adds
        /// stages 21 to 28.
        /// </summary>
        private void UpdateToVersion3()
        {
            Debug.Log("UpdateToVersion3");
            this.currentVersion = SaveVersionList.v3;
            SaveGameController.Instance.Save();
            SaveGameLevelData van_killer = new SaveGameLevelData(21, LevelManager.Levels.LvlVanKiller, "Flyer_Bus");
            this.levelPool.Add(van_killer);
            // Appends a Hellsing record without checking for one already present; unlike the stage
            // pool, the character pool is never deduplicated.
            this.characterPool.Add(new SaveGameCharacterData(NpcStatusData.PlayerTypeE.Hellsing));
            SaveGameLevelData dlc2_getto = new SaveGameLevelData(22, LevelManager.Levels.DLC2Getto, "Flyer_Bus");
            this.levelPool.Add(dlc2_getto);
            dlc2_getto.CompleteLevel();
            SaveGameLevelData dlc2_police = new SaveGameLevelData(23, LevelManager.Levels.DLC2PoliceDepartment, "Flyer_Bus");
            this.levelPool.Add(dlc2_police);
            SaveGameLevelData dlc2_porn = new SaveGameLevelData(24, LevelManager.Levels.DLC2PornStudio, "Flyer_Bus");
            this.levelPool.Add(dlc2_porn);
            SaveGameLevelData dlc2_sky = new SaveGameLevelData(25, LevelManager.Levels.DLC2SkyScrapper, "Flyer_Bus");
            this.levelPool.Add(dlc2_sky);
            SaveGameLevelData dlc2_airport = new SaveGameLevelData(26, LevelManager.Levels.DLC2BonusAirport, "Flyer_Bus");
            this.levelPool.Add(dlc2_airport);
            SaveGameLevelData dlc2_lab = new SaveGameLevelData(27, LevelManager.Levels.DLC2BonusLab, "Flyer_Bus");
            this.levelPool.Add(dlc2_lab);
            SaveGameLevelData dlc2_desert = new SaveGameLevelData(28, LevelManager.Levels.DLC2BonusDesert, "Flyer_Bus");
            this.levelPool.Add(dlc2_desert);
        }

        /// <summary>
        /// Adds the same stages 22 to 28 as UpdateToVersion3 and nothing else, so for a save that
        /// went through that step every appended entry is a duplicate that the following
        /// deduplication drops.
        /// </summary>
        private void UpdateToVersion4()
        {
            Debug.Log("UpdateToVersion4");
            this.currentVersion = SaveVersionList.v4;
            SaveGameController.Instance.Save();
            SaveGameLevelData dlc2_getto = new SaveGameLevelData(22, LevelManager.Levels.DLC2Getto, "Flyer_Bus");
            this.levelPool.Add(dlc2_getto);
            dlc2_getto.CompleteLevel();
            SaveGameLevelData dlc2_police = new SaveGameLevelData(23, LevelManager.Levels.DLC2PoliceDepartment, "Flyer_Bus");
            this.levelPool.Add(dlc2_police);
            SaveGameLevelData dlc2_porn = new SaveGameLevelData(24, LevelManager.Levels.DLC2PornStudio, "Flyer_Bus");
            this.levelPool.Add(dlc2_porn);
            SaveGameLevelData dlc2_sky = new SaveGameLevelData(25, LevelManager.Levels.DLC2SkyScrapper, "Flyer_Bus");
            this.levelPool.Add(dlc2_sky);
            SaveGameLevelData dlc2_airport = new SaveGameLevelData(26, LevelManager.Levels.DLC2BonusAirport, "Flyer_Bus");
            this.levelPool.Add(dlc2_airport);
            SaveGameLevelData dlc2_lab = new SaveGameLevelData(27, LevelManager.Levels.DLC2BonusLab, "Flyer_Bus");
            this.levelPool.Add(dlc2_lab);
            SaveGameLevelData dlc2_desert = new SaveGameLevelData(28, LevelManager.Levels.DLC2BonusDesert, "Flyer_Bus");
            this.levelPool.Add(dlc2_desert);
        }

        /// <summary>
        /// Repeats UpdateToVersion4's additions; a v4 save reaches only this step, so this is where
        /// such a save picks up any of stages 22 to 28 it lacks.
        /// </summary>
        private void UpdateToVersion5()
        {
            Debug.Log("UpdateToVersion5");
            this.currentVersion = SaveVersionList.v5;
            SaveGameController.Instance.Save();
            SaveGameLevelData dlc2_getto = new SaveGameLevelData(22, LevelManager.Levels.DLC2Getto, "Flyer_Bus");
            this.levelPool.Add(dlc2_getto);
            // This completed copy survives only if the save had no stage 22 entry yet; otherwise
            // the older entry wins in the deduplication.
            dlc2_getto.CompleteLevel();
            SaveGameLevelData dlc2_police = new SaveGameLevelData(23, LevelManager.Levels.DLC2PoliceDepartment, "Flyer_Bus");
            this.levelPool.Add(dlc2_police);
            SaveGameLevelData dlc2_porn = new SaveGameLevelData(24, LevelManager.Levels.DLC2PornStudio, "Flyer_Bus");
            this.levelPool.Add(dlc2_porn);
            SaveGameLevelData dlc2_sky = new SaveGameLevelData(25, LevelManager.Levels.DLC2SkyScrapper, "Flyer_Bus");
            this.levelPool.Add(dlc2_sky);
            SaveGameLevelData dlc2_airport = new SaveGameLevelData(26, LevelManager.Levels.DLC2BonusAirport, "Flyer_Bus");
            this.levelPool.Add(dlc2_airport);
            SaveGameLevelData dlc2_lab = new SaveGameLevelData(27, LevelManager.Levels.DLC2BonusLab, "Flyer_Bus");
            this.levelPool.Add(dlc2_lab);
            SaveGameLevelData dlc2_desert = new SaveGameLevelData(28, LevelManager.Levels.DLC2BonusDesert, "Flyer_Bus");
            this.levelPool.Add(dlc2_desert);
        }

        /// <summary>
        /// True whenever the stored stamp differs from ASSEMBLE_VERSION, whether older or newer; it
        /// only reports the mismatch and changes nothing itself.
        /// </summary>
        public bool NeedRewriteSavegameAndLoosAllProgress()
        {
            if (this.currentAssembleVesion == ASSEMBLE_VERSION)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Marks the current stage, moves to the next number and marks that one too, so the stage
        /// being entered counts as open. Example: at 3, stages 3 and 4 get completed flags and
        /// currentLevelNum becomes 4. From 28 the number becomes 29, nothing is marked and GetLevel
        /// returns Random. It does not save.
        /// </summary>
        public void NextLevel()
        {
            this.CompleteLevel();
            this.currentLevelNum++;
            this.CompleteLevel();
            Debug.Log("NextLevel=" + this.currentLevelNum);
        }

        /// <summary>
        /// Falls back to Levels.Random when no entry has currentLevelNum, for example past the last
        /// number or for a workshop id whose entry was never added.
        /// </summary>
        public LevelManager.Levels GetLevel()
        {
            foreach (SaveGameLevelData level in this.levelPool)
            {
                if (level.LevelNumber == this.currentLevelNum)
                {
                    return level.Level;
                }
            }
            return LevelManager.Levels.Random;
        }

        /// <summary>
        /// Marks every matching entry, not only the first, so duplicates stay in agreement; an
        /// unknown number is ignored.
        /// </summary>
        public void CompleteLevel()
        {
            foreach (SaveGameLevelData level in this.levelPool)
            {
                if (level.LevelNumber == this.currentLevelNum)
                {
                    level.CompleteLevel();
                }
            }
        }

        /// <summary>
        /// Logs each entry's number and completed flag, duplicates included.
        /// </summary>
        public void PrintAll()
        {
            foreach (SaveGameLevelData level in this.levelPool)
            {
                Debug.Log("PrintAll lvl = " + level.LevelNumber + " " + level.IsCompleted);
            }
        }

        /// <summary>
        /// Same as CompleteLevel() for an explicit number; an unknown number is ignored and nothing
        /// is saved.
        /// </summary>
        public void CompleteLevel(int num)
        {
            foreach (SaveGameLevelData level in this.levelPool)
            {
                if (level.LevelNumber == num)
                {
                    level.CompleteLevel();
                }
            }
        }

        /// <summary>
        /// True if any entry for this stage is completed, even when the first one FindLevelData
        /// returns is not. All workshop entries share CustomLevel, so for that value one completed
        /// workshop stage is enough.
        /// </summary>
        public bool IsLevelOpen(LevelManager.Levels level)
        {
            foreach (SaveGameLevelData generatedLevel in this.levelPool)
            {
                if ((generatedLevel.Level == level) && generatedLevel.IsCompleted)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Numeric counterpart of the overload above; in a freshly generated pool it returns true
        /// only for 22.
        /// </summary>
        public bool IsLevelOpen(int level)
        {
            foreach (SaveGameLevelData generatedLevel in this.levelPool)
            {
                if ((generatedLevel.LevelNumber == level) && generatedLevel.IsCompleted)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Same live list as LevelPool.
        /// </summary>
        public List<SaveGameLevelData> GetLevelPool()
        {
            return this.levelPool;
        }

        /// <summary>
        /// Setting it also records the value in PlayedLevelNum; NextLevel bypasses this setter.
        /// </summary>
        public int CurrentLevelNum
        {
            get
            {
                return this.currentLevelNum;
            }
            set
            {
                this.currentLevelNum = value;
                this.PlayedLevelNum = value;
            }
        }

        public int PlayedLevelNum
        {
            get
            {
                return this.playedLevelNum;
            }
            set
            {
                this.playedLevelNum = value;
            }
        }

        /// <summary>
        /// Returns null when nothing matches, unlike FindLevelData, which returns a placeholder.
        /// </summary>
        public SaveGameLevelData GetCurrentLevelData()
        {
            foreach (SaveGameLevelData level in this.levelPool)
            {
                if (level.LevelNumber == this.currentLevelNum)
                {
                    return level;
                }
            }
            return null;
        }

        /// <summary>
        /// On a miss it returns a new placeholder that is not in the pool, so changes to it are not
        /// kept. The placeholder's LevelNumber is 0, the tutorial's number, so the number alone
        /// does not reveal a miss.
        /// </summary>
        public SaveGameLevelData FindLevelData(int index)
        {
            foreach (SaveGameLevelData level in this.levelPool)
            {
                if (level.LevelNumber == index)
                {
                    return level;
                }
            }
            return SaveGameLevelData.NullSaveGameLevelData();
        }

        /// <summary>
        /// Matches by stage enum; for CustomLevel it returns the first workshop entry added.
        /// </summary>
        public SaveGameLevelData FindLevelData(LevelManager.Levels lvl)
        {
            foreach (SaveGameLevelData level in this.levelPool)
            {
                if (level.Level == lvl)
                {
                    return level;
                }
            }
            return SaveGameLevelData.NullSaveGameLevelData();
        }

        /// <summary>
        /// The file id becomes the entry's LevelNumber, sharing one number space with the built-in
        /// stages. An id from 0 to 28, or one already present, is ignored. It does not save.
        /// </summary>
        public void AddWorkshopLevel(int publishedFileId)
        {
            foreach (SaveGameLevelData level in this.levelPool)
            {
                if (level.LevelNumber == publishedFileId)
                {
                    return;
                }
            }
            Debug.Log("Save game AddWorkshopLevel" + publishedFileId);
            SaveGameLevelData workshop_level = new SaveGameLevelData(publishedFileId, LevelManager.Levels.CustomLevel, "Flyer_Bus");
            this.levelPool.Add(workshop_level);
        }

        /// <summary>
        /// CheckForUpdates relies on the numeric order of these values. A value added without its
        /// own case in UpdateSaveGameData would recurse without end, since nothing would bump
        /// currentVersion.
        /// </summary>
        public enum SaveVersionList
        {
            def = 0,
            v1 = 1,
            v2 = 2,
            v3 = 3,
            v4 = 4,
            v5 = 5
        }
    }
}
