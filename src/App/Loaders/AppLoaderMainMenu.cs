using App.View.Gui;
using Assets.Scripts.Controllers.Game;
using Assets.Scripts.Controllers.Game.SaveGame;
using UnityEngine;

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
            AppLoaderGame.InitSubsystems(enterPoint.Override, enterPoint.ScreenOverride);

            enterPoint.gameObject.AddComponent<GameController>();
            SaveGameController.Instance.Init();

            GamePauseScrn.Init();
            MenuInputManager.Instance.Init();
            if (Action == AppLoaderAction.OpenTitleMenu)
                GamePauseScrn.Show();
            return true;
        }
    }
}
