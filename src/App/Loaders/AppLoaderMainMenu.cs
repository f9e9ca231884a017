namespace App.Loaders
{
    /// <summary>
    /// The main menu's start: what the menu opens with when a scene hands over to it.
    /// </summary>
    public static class AppLoaderMainMenu
    {
        public enum AppLoaderAction
        {
            OpenTitleMenu,
        }

        /// <summary>
        /// Set by the scene that loads the main menu.
        /// </summary>
        public static AppLoaderAction Action;
    }
}
