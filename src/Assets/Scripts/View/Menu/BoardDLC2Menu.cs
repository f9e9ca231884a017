using App.View.Screens;

namespace Assets.Scripts.View.Menu
{
    /// <summary>
    /// The level choice of the second add-on's board.
    /// </summary>
    public class BoardDLC2Menu : ScreenComponent
    {
        public BoardDLC2Menu() : base("BoardDLC2Menu", 0)
        {
        }
    }
}
