using App.View.Screens;
using InControl;
using UnityEngine;

namespace Assets.Scripts.Controllers.Game
{
    /// <summary>
    /// Knows the players that take part in the game being played, as the menu took them in.
    /// </summary>
    public class MenuInputManager
    {
        private static MenuInputManager _instance;

        public static MenuInputManager Instance
        {
            get { return _instance ?? (_instance = new MenuInputManager()); }
        }

        /// <summary>
        /// The menu that menu input goes to; null while none takes it.
        /// </summary>
        public ScreenComponent MenuContext { get; private set; }

        public void SetMenuContext(ScreenComponent context)
        {
            MenuContext = context;
        }

        /// <summary>
        /// One player per attached pad in a local co-op game (player 1 also has the keyboard, so
        /// there is always one); one local player in any other game.
        /// </summary>
        public int GetPlayersCount()
        {
            if (GameController.Instance.GameType == GameController.GameTypeE.LocalCoop)
                return Mathf.Max(1, InputManager.Devices.Count);
            return 1;
        }
    }
}
