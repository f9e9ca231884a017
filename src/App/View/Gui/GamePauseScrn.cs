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
        /// Shows the board with the best score and time of the level last played (a won level
        /// moves the save's current level on).
        /// </summary>
        public static void Show()
        {
            Board.Show();
            SaveGameData save = SaveGameController.Instance.GetSaveGameData();
            SaveGameLevelData level = save.FindLevelData(save.PlayedLevelNum);
            Board.UpdateScoreAndTime(level.Score, level.Time);
        }

        public static void Hide()
        {
            if (Board != null)
                Board.Hide();
        }
    }
}
