namespace Assets.Scripts.Core.Localization
{
    /// <summary>
    /// Short form for the game's interface texts, read from the main string table.
    /// </summary>
    public static class Lang
    {
        /// <summary>
        /// The text for key in the current language; the key itself when the table has none.
        /// </summary>
        public static string Transl(string key)
        {
            return Localisator.TranslateString(key);
        }
    }
}
