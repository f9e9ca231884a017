using Assets.Scripts.Core.GameObjectManager;
using UnityEngine;

namespace Assets.Scripts.Controllers.Game
{
    /// <summary>
    /// The level being played.
    /// </summary>
    public static class LevelManager
    {
        public enum Levels
        {
            Lvl01,
            PornStudioWorkshop,
            DevLv08Tutorial,
            Lvl03Rancho,
            Lvl05Vegas,
            Lvl02Neon,
            DevLvl06Yacht,
            DevLvl07Miami,
            DevLv010Bus,
            Lvl04SawmillP,
            Lvl02Roof,
            DevLv09Halloween,
            DevLv011Campus,
            DevLv012Metro,
            DevLvl01Dirt,
            DevLv012MetroBonus,
            Lvl02NeonBonus,
            Lvl04SawmillBonus,
            Lvl05VegasBonus,
            DevLvl06YachtBonus,
            Lvl01Bonus,
            DevLv09HalloweenBonus,
            LvlVanKiller,
            DLC2Getto,
            DLC2PoliceDepartment,
            DLC2PornStudio,
            DLC2SkyScrapper,
            DLC2BonusAirport,
            DLC2BonusLab,
            DLC2BonusDesert,
            /// <summary>
            /// No stage: what the save gives past its last stage.
            /// </summary>
            Random,
            /// <summary>
            /// A stage made in the workshop.
            /// </summary>
            CustomLevel,
        }

        /// <summary>
        /// Set by whoever starts the level.
        /// </summary>
        public static Levels Level;

        /// <summary>
        /// Lays the level's fog of war (AssetRoot/Level/WarFog) over it, on levels that have one.
        /// </summary>
        public static void InitWarFog()
        {
            var level = GOManager.GetChildByName(GameObject.Find("AssetRoot"), "Level");
            GOManager.SetActive(GOManager.GetChildByName(level, "WarFog"), true);
        }
    }
}
