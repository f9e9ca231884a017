using App.View.Gui;
using Assets.Scripts.Controllers.Game;
using Assets.Scripts.Controllers.Game.AchievementController;
using Assets.Scripts.Controllers.Game.SaveGame;
using Assets.Scripts.Controllers.Game.TriggerController;
using Assets.Scripts.Controllers.Npc;
using Assets.Scripts.Controllers.UObjects;
using Assets.Scripts.Item;
using UnityEngine;
using DisplayManager = Assets.Scripts.Core.DisplayManager.DisplayController;
using GOManager = Assets.Scripts.Core.GameObjectManager.GOManager;
using InputButtonSignController = Assets.Scripts.Controllers.InputButton.InputButtonSignController;
using AlignerController = Assets.Scripts.Core.AlignManager.AlignerController;
using FrameCreator = Assets.Scripts.Core.FrameManager.FrameCreator;

namespace App.Loaders
{
    /// <summary>
    /// Boots a gameplay level: the same subsystems as the cutscene scene, then the level's
    /// controllers, and finally the spawners.
    /// </summary>
    public static class AppLoaderGame
    {
        /// <summary>
        /// What every scene sets up first: display, frames, input signs, object manager, aligner.
        /// </summary>
        internal static void InitSubsystems(bool screenOverride, Vector2 screenSize)
        {
            DisplayManager.Init(screenOverride, (int)screenSize.x, (int)screenSize.y, 1f);
            FrameCreator.Init();
            InputButtonSignController.Instance.Init();
            GOManager.Init();
            AlignerController.Init();
            AlignerController.UpdateEditorScene();
            Cursor.visible = false;
        }

        public static bool Init()
        {
            // Requires an object named "EnterPoint" with an EnterPointGame component.
            var enterPoint = GameObject.Find("EnterPoint").GetComponent<EnterPointGame>();
            InitSubsystems(enterPoint.Override, enterPoint.ScreenOverride);

            // The player's progress, which the level's controllers read: from its file, or a new game.
            SaveGameController.Instance.Init();
            // The stage played is the save game's current level.
            var save = SaveGameController.Instance.GetSaveGameData();
            save.PlayedLevelNum = save.CurrentLevelNum;
            LevelManager.Level = save.GetLevel();
            Debug.Log("AppLoaderGame: stage " + save.PlayedLevelNum + ", " + LevelManager.Level);

            // The controllers live on the enter point; the NPC templates come with their farm.
            enterPoint.gameObject.AddComponent<GameController>().Init();
            GameController.Instance.IsWorkshop = EnterPointGame.IsWorkshop;
            GOManager.LoadFromResources("Stuff/NpcCompsFarm", enterPoint.gameObject);
            NpcController.Init();
            BehaviourFarm.Init();
            ItemTemplateList.Instance.Create();
            AreaManager.Init();
            UObjectsController.Init();
            TriggerController.Instance.Init();
            AchievementController.Instance.Init();
            // The board is the level's pause screen, shown by menu input.
            GamePauseScrn.Init();
            MenuInputManager.Instance.Init();

            // Runs last so the spawners find every controller ready.
            SpawnerController.Init();
            SpawnerController.Instance.LaunchAllAutoSpawn();
            if (GameController.Instance.IsWorkshop)
                enterPoint.gameObject.AddComponent<Assets.Scripts.Workshop.WorkshopController>().Init();
            return true;
        }
    }
}
