namespace Assets.Scripts.Controllers.Engine
{
    /// <summary>
    /// Options of the running game.
    /// </summary>
    public class GameOptionsController
    {
        private static readonly GameOptionsController _instance = new GameOptionsController();

        public static GameOptionsController Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// The edition sold on the GOG storefront: its achievements go to GOG instead of Steam.
        /// </summary>
        public bool IsGOG;

        /// <summary>
        /// The player's sound volume option, in percent.
        /// </summary>
        private int _soundVolume = 100;

        public int GetSoundVolume()
        {
            return _soundVolume;
        }
    }
}
