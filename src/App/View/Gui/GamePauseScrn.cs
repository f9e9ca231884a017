using App.View.Interface;
using Assets.Scripts.Controllers.Game.SaveGame;

namespace App.View.Gui
{
    /// <summary>
    /// The pause screen: the board, over a paused game or on the main menu. Each scene that shows
    /// it builds its own with Init.
    /// </summary>
    public static class GamePauseScrn
    {
        public static BoardSceeen Board { get; private set; }

        public static void Init()
        {
            Board = new BoardSceeen();
            Board.Init();
        }

        /// <summary>
        /// Shows the board with the best score and time of the save game's current level.
        /// </summary>
        public static void Show()
        {
            Board.Show();
            SaveGameLevelData level = SaveGameController.Instance.GetSaveGameData().GetCurrentLevelData();
            if (level != null)
                Board.UpdateScoreAndTime(level.Score, level.Time);
        }

        public static void Hide()
        {
            if (Board != null)
                Board.Hide();
        }
    }
}
