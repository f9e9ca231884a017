using App.View.Gui;
using Assets.Scripts.Controllers.Game;
using Assets.Scripts.Controllers.Game.SaveGame;
using UnityEngine;
using DisplayManager = Assets.Scripts.Core.DisplayManager.DisplayController;
using GOManager = Assets.Scripts.Core.GameObjectManager.GOManager;
using InputButtonSignController = Assets.Scripts.Controllers.InputButton.InputButtonSignController;
using AlignerController = Assets.Scripts.Core.AlignManager.AlignerController;
using FrameCreator = Assets.Scripts.Core.FrameManager.FrameCreator;

namespace App.Loaders
{
    /// <summary>
    /// Boots the main menu: the same subsystems as the other scenes, a game controller, the
    /// player's save game (a new one on the first start), then what Action asks for.
    /// </summary>
    public static class AppLoaderMainMenu
    {
        public enum AppLoaderAction
        {
            OpenTitleMenu
        }

        /// <summary>
        /// What the menu opens when it loads.
        /// </summary>
        public static AppLoaderAction Action = AppLoaderAction.OpenTitleMenu;

        public static bool Init()
        {
            // Requires an object named "EnterPoint" with an EnterPointMainMenu component.
            var enterPoint = GameObject.Find("EnterPoint").GetComponent<EnterPointMainMenu>();
            DisplayManager.Init(enterPoint.Override, (int)enterPoint.ScreenOverride.x, (int)enterPoint.ScreenOverride.y, 1f);
            FrameCreator.Init();
            InputButtonSignController.Instance.Init();
            GOManager.Init();
            AlignerController.Init();
            AlignerController.UpdateEditorScene();
            Cursor.visible = false;

            enterPoint.gameObject.AddComponent<GameController>();
            if (!SaveGameController.Instance.SaveGameDataExists())
                SaveGameController.Instance.CreateSaveGameData();

            GamePauseScrn.Init();
            if (Action == AppLoaderAction.OpenTitleMenu)
                GamePauseScrn.Show();
            return true;
        }
    }
}
