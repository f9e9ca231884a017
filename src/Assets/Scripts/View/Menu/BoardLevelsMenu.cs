using App.View.Screens;

namespace Assets.Scripts.View.Menu
{
    /// <summary>
    /// The level choice of the main board.
    /// </summary>
    public class BoardLevelsMenu : ScreenComponent
    {
        public BoardLevelsMenu() : base("BoardLevelsMenu", 0)
        {
        }
    }
}
