using App.View.Gui;
using App.View.Screens;
using Assets.Scripts.Char;
using Assets.Scripts.Core.FrameManager;
using InControl;
using UnityEngine;

namespace Assets.Scripts.Controllers.Game
{
    /// <summary>
    /// Knows the players that take part in the game being played, as the menu took them in, and
    /// takes the menu input of the board (GamePauseScrn) each frame, paused or not: the change
    /// button (Tab, the pad's left trigger) switches between the level choice and the skin list,
    /// left and right (A/D, the arrows, the pad's stick or DPad) move the menu context's selection,
    /// play (E, the pad's Action1) resumes a paused level or, on the main menu, loads the level
    /// scene (whose start plays the save game's current stage); in a level, Escape pauses and
    /// shows the board.
    /// </summary>
    public class MenuInputManager
    {
        /// <summary>
        /// The scene that plays a level.
        /// </summary>
        private const string LEVEL_SCENE = "Level";

        private static MenuInputManager _instance;
        private KeyboardInputMapper _keyboard;
        private bool _changeHeld;
        private int _lastMove;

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
        /// Called by the loaders of the level and the main menu, after the frame manager's Init.
        /// Needs the object tagged "KeyboardMapper" of the scene.
        /// </summary>
        public void Init()
        {
            MenuContext = null;
            _keyboard = GameObject.FindGameObjectWithTag("KeyboardMapper").GetComponent<KeyboardInputMapper>();
            FrameCreator.AddNormal(Update, 0f, false);
        }

        private void Update()
        {
            var board = GamePauseScrn.Board;
            if (!board.IsShown)
            {
                if (Input.GetKeyDown(KeyCode.Escape))
                {
                    Debug.Log("Pause");
                    GameController.Instance.Paused = true;
                    GamePauseScrn.Show();
                }
                return;
            }

            var pad = InputManager.ActiveDevice;
            var change = _keyboard.GetAction(GameEventE.ShowSuspect) || pad.LeftTrigger.IsPressed;
            if (change && !_changeHeld)
            {
                if (MenuContext == null)
                    board.SelectItemsMenu();
                else
                    board.DisableItemsContainer();
            }
            _changeHeld = change;

            var horizontal = _keyboard.GetAxis("Horizontal") + pad.LeftStickX.Value + (pad.DPadRight.IsPressed ? 1f : 0f) - (pad.DPadLeft.IsPressed ? 1f : 0f);
            var move = horizontal > 0f ? 1 : horizontal < 0f ? -1 : 0;
            if (move != 0 && move != _lastMove && MenuContext != null)
                MenuContext.MoveSelection(move);
            _lastMove = move;

            if (_keyboard.GetAction(GameEventE.UseEnvironment) || pad.Action1.WasPressed)
            {
                board.PlayCurrentInputSignAnimation();
                if (GameController.Instance.Paused)
                {
                    Debug.Log("Continue");
                    board.Continue();
                    GameController.Instance.IgnoreControllCheck = true;
                }
                else
                {
                    Application.LoadLevel(LEVEL_SCENE);
                }
            }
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
