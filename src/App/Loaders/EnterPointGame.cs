namespace App.Loaders
{
    using UnityEngine;

    /// <summary>
    /// The start of a gameplay level, as EnterPointCutscene is of the cutscene scene.
    /// </summary>
    public class EnterPointGame : MonoBehaviour
    {
        public Vector2 ScreenOverride = new Vector2(640, 480);
        public bool Override = true;

        /// <summary>
        /// Set by the start before the level loads: the level opens in the level editor.
        /// </summary>
        public static bool IsWorkshop;

        void Awake()
        {
            Time.timeScale = 1f;
            AppLoaderGame.Init();
        }
    }
}
