using UnityEngine;

namespace Assets.Scripts.Core.DisplayManager
{
    /// <summary>
    /// Sets the game window's size when a scene starts.
    /// </summary>
    public static class DisplayController
    {
        /// <summary>
        /// With overrideSize the screen is set to width x height times scale, keeping its full-screen
        /// mode; without it the screen keeps the size it has.
        /// </summary>
        public static void Init(bool overrideSize, int width, int height, float scale)
        {
            if (!overrideSize)
                return;

            Screen.SetResolution((int)(width * scale), (int)(height * scale), Screen.fullScreen);
        }
    }
}
